/*
 * Zombie-mode rules. A character in group 0 that is initialized and not yet a zombie is turned
 * into one. If it is local or a master bot, all its weapons are locked and it is given the melee
 * weapon "Zombi". Rewards add a kill bonus to a place reward. A death that has an attacker is
 * routed to the reincarnation callback rather than the dead callback.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
public class GameModeHandlerZombies : GameModeHandlerBase
{
    private const int ZombiGroup = 0;

    public override int MapIndex => 0;
    public override int RewardForKill => 10;
    public override GameMode GameMode => Battle_Royale.GameMode.Zombies;

    private List<int> _placeReward = new List<int> { 100, 50, 40, 30, 25, 20, 15, 10 };

    public override void AddUser(Character character)
    {
        UpdateSkin(character);
    }

    public override void Initialize()
    {
    }

    public override int GetReward(int targets, int allies, int kills)
    {
        // Indexes beyond the table clamp to its last entry, so targets 2 gives 40 and targets 20
        // gives 10.
        var index = targets >= _placeReward.Count ? _placeReward.Count - 1 : targets;
        return GetRewardByKill(kills) + _placeReward[index];
    }

    public override void UpdateSkin(Character character)
    {
        if (!character.Inited || character.IsZombi || character.GroupID != ZombiGroup)
            return;

        character.SetZombi();
        if (!character.IsMine && !character.IsMasterBot)
            return;

        character.LockAllWeapon();
        character.SetWeapon(SlotType.Melees, 0, "Zombi");
    }

    public override void HandleDeath(IAttacker attacker, PlayerData data, bool isHeadshot)
    {
        var handler = attacker != null ? _handleReincarnation : _handleDead;
        handler?.Invoke(attacker, data, isHeadshot);
    }
}
}
