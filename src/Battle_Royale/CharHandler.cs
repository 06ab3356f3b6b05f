/*
 * Callback signature taking a character and an integer killer value.
 */
namespace Battle_Royale
{
    public delegate void CharHandler(Character character, int killer);
}
