/*
 * Contract that lets an object report whether it can trigger a map item spawn point.
 */
namespace Battle_Royale
{
    public interface IMapItemSpawnPointUser
    {
        bool IsCanTriggerSpawnPoint();
    }
}
