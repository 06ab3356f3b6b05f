/*
 * Contract to vibrate for a given number of milliseconds.
 */
namespace Battle_Royale
{
    public interface IVibrator
    {
        void Vibrate(long milliseconds);
    }
}
