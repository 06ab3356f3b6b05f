/*
 * Achievement counters; the int value indexes the profile's achievements array.
 */
namespace Battle_Royale
{
    public enum AchievementType
    {
        Kills,
        Wins,
        Rounds
    }
}
