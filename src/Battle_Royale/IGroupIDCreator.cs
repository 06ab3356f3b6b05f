/*
 * Contract for issuing group ids, tracking the last one and resetting.
 */
namespace Battle_Royale
{
    public interface IGroupIDCreator
    {
        int GetID();
        int GetID(int currentID);
        void SetLastID(int id);
        void Reset();
    }
}
