/*
 * Contract for a component that refreshes a character's aim on request.
 */
namespace Battle_Royale
{
    public interface ICharacterAutoAim
    {
        void UpdateAim();
    }
}
