/*
 * Match phases, from waiting for players through the helicopter flight to the end.
 */
namespace Battle_Royale
{
    public enum BattleStage
    {
        Wait,
        Heli,
        Battle,
        End
    }
}
