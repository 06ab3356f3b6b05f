/*
 * Gives out rising group ids, so each player gets its own group. The first id after a Reset is 2.
 */
namespace Battle_Royale
{
public class GroupIDCreatorAgainstEveryone : IGroupIDCreator
{
    private int lastID = 1;

    public int GetID()
    {
        return ++lastID;
    }

    public void Reset()
    {
        lastID = 1;
    }

    public int GetID(int currentID)
    {
        return ++currentID;
    }

    public void SetLastID(int id)
    {
        lastID = id;
    }
}
}
