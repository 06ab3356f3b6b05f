/*
 * Melee animation kinds, numbered 0, 1 and 2 in declaration order.
 */
namespace Battle_Royale
{
    public enum AnimMelee
    {
        Unknown,
        Punch,
        OneHanded
    }
}
