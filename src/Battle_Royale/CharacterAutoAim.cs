/*
 * Implements ICharacterAutoAim with an UpdateAim that does nothing.
 */
using UnityEngine;
namespace Battle_Royale
{
    public class CharacterAutoAim : ICharacterAutoAim
    {
        public void UpdateAim()
        {
        }
    }
}
