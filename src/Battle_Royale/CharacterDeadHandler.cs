/*
 * Implements ICharacterDeadHandler: it keeps the INetGame passed in, and OnCharDeath does nothing.
 */
namespace Battle_Royale
{
    public class CharacterDeadHandler : ICharacterDeadHandler
    {
        private readonly INetGame _netGame;

        public CharacterDeadHandler(INetGame netGame)
        {
            _netGame = netGame;
        }

        public void OnCharDeath(Character character, int killer)
        {
        }
    }
}
