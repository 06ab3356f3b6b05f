/*
 * Kinds of battle events passed to IBattleEventListener.OnEvent; each listener names the ones it
 * accepts in its EventsFilter.
 */
namespace Assets.Battle_Royale.Scripts.Battle
{
    public enum BattleEvent
    {
        Start,
        End,
        BotAmountChanges,
        ChangeGroupId,
        DoneDamage,
        TakeDamage,
        KilledEnemy,
        KilledZombie,
        Heal,
        PickupArmor,
        PickupWeapon,
        PickupMedkit,
        UseEmodji,
        UseMedkit,
        UseRadio,
        UseVehicle,
        SelfKill_Zombi,
        SelfKill_Zombi_Achiv
    }
}
