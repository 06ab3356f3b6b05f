/*
 * Possible bot states, covering lobby, helicopter, drop, movement, combat and death.
 */
namespace Battle_Royale
{
    public enum BotState
    {
        Disabled,
        Lobby,
        Heli,
        HeliDropped,
        GoToNode,
        Attack,
        Defence,
        Dead,
        LookAround
    }
}
