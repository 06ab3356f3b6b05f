/*
 * Cycles group ids through a fixed number of squads numbered from 1. The counter is raised before
 * use, so with 2 squads GetID returns 2, 1, 2, 1.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
public class GroupIDCreatorSquad : IGroupIDCreator
{
    private int _lastID = 0;
    private List<int> ids = new List<int>();
    private int squads = 2;

    /// <summary>
    /// Reset is called here to fill ids with the values 1 through countSquads.
    /// </summary>
    public GroupIDCreatorSquad(int countSquads)
    {
        squads = countSquads;
        Reset();
    }

    public int GetID()
    {
        _lastID++;
        _lastID = CheckID(_lastID);
        int id = GetGroup(_lastID);
        // When allies outnumber targets, the local player's own group is skipped by moving on to
        // the next id.
        if(Boot.NetGame.AlliesCount > Boot.NetGame.Targets && Boot.NetGame.SelfPlayer.Character.GroupID == id)
        {
            return GetID();
        }
        return id;
    }

    /// <summary>
    /// Gives the squad after currentID's position, wrapping to the first squad, without changing
    /// the stored counter.
    /// </summary>
    public int GetID(int currentID)
    {
        currentID++;
        currentID = CheckID(currentID);
        return GetGroup(currentID);
    }

    /// <summary>
    /// Left empty, because this creator keeps its own counter.
    /// </summary>
    public void SetLastID(int lastID)
    {
    }

    private int GetGroup(int currentID)
    {
        return ids[currentID];
    }

    private int CheckID(int id)
    {
        if (id >= ids.Count) id = 0;
        return id;
    }

    public void Reset()
    {
        _lastID = 0;

        int id = 1;
        int count = squads;

        // Each call appends squads more entries to ids and resets the counter.
        while (count-- > 0)
            ids.Add(id++);
    }
}
}
