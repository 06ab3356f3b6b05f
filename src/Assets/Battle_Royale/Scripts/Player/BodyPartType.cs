/*
 * Body regions with their own damage coefficients; Head marks headshots.
 */
namespace Assets.Battle_Royale.Scripts.Player
{
    public enum BodyPartType
    {
        Body,
        Head,
        Hand,
        Leg
    }
}
