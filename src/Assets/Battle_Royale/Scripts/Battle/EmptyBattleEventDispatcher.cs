/*
 * Registers no listeners, so events are dropped silently and its stats are empty.
 */
namespace Assets.Battle_Royale.Scripts.Battle
{
    public class EmptyBattleEventDispatcher : BattleEventsDispatcher
    {
    }
}
