/*
 * Enumerates two target kinds, Character and Boss.
 */
namespace Battle_Royale
{
    public enum TargetType
    {
        Character,
        Boss
    }
}
