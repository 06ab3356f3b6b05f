/*
 * Marker interface that declares no members of its own.
 */
namespace Battle_Royale
{
    public interface IJacketHandler
    {
    }
}
