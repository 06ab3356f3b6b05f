/*
 * Contract notified of a character's death together with an integer killer value.
 */
namespace Battle_Royale
{
    public interface ICharacterDeadHandler
    {
        void OnCharDeath(Character character, int killer);
    }
}
