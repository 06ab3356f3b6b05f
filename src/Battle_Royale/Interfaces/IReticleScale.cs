/*
 * Contract for anything that rescales a reticle on request.
 */
namespace Battle_Royale.Interfaces
{
    public interface IReticleScale
    {
        void Scale();
    }
}
