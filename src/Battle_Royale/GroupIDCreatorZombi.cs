/*
 * Hands out squad group numbers by stepping a cursor through a list holding 0 to countSquads-1,
 * which Reset fills and seeds with a random start of 0 or 1. GetID() advances the shared cursor
 * and wraps to zero past the end. It skips the local player's own group when AlliesCount plus one
 * exceeds Targets. GetID(int) takes the same step from a caller's index and leaves the cursor
 * alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class GroupIDCreatorZombi : IGroupIDCreator
    {
        private int _lastID;
        private List<int> ids = new List<int>();
        private int squads = 2;
        public GroupIDCreatorZombi(int countSquads)
        {
            squads = countSquads;
            Reset();
        }

        public int GetID()
        {
            _lastID++;
            _lastID = CheckID(_lastID);

            // When the condition holds, it recurses to take the next group, so the local
            // character's own group is never returned.
            if (Boot.NetGame.AlliesCount + 1 > Boot.NetGame.Targets && Boot.NetGame.SelfPlayer != null )
                if(Boot.NetGame.SelfPlayer.Character != null)
                    if (Boot.NetGame.SelfPlayer.Character.GroupID == GetGroup(_lastID))
                        return GetID();

            return GetGroup(_lastID);
        }

        public void SetLastID(int lastID) {
        }

        private int GetGroup(int currentID) {
            // ids holds 0, 1, 2 … in order, so the value equals the index.
            return ids[currentID];
        }

        public int GetID(int currentID) {
            currentID++;
            currentID = CheckID(currentID);

            return GetGroup(currentID);
        }

        private int CheckID(int id)
        {
            // Wraps the index to the start; with 2 squads, index 2 becomes 0.
            if (id >= ids.Count)
            {
                id = 0;
            }

            return id;
        }

        public void Reset() {
            _lastID = UnityEngine.Random.Range(0,2);

            int id = 0;
            int count = squads;

            while(count-- > 0) {
                ids.Add(id++);
            }
        }
    }
}
