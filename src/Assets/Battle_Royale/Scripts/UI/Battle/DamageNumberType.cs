/*
 * Damage number kinds; UIDamageNumber gives Headshot and Armor their own colors.
 */
namespace Assets.Battle_Royale.Scripts.UI.Battle
{
    public enum DamageNumberType
    {
        Unknown,
        Armor,
        Headshot,
        Damage
    }
}
