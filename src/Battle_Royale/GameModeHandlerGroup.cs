/*
 * Group-mode handler whose match reward is the kill prize plus a place prize from a fixed table.
 * When no targets remain, the place prize is an even share of the top places.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
public class GameModeHandlerGroup : GameModeHandlerBase
{
    public override int MapIndex => 0;
    public override int RewardForKill => 10;
    public override GameMode GameMode => Battle_Royale.GameMode.Group;

    /// <summary>
    /// Indexed by zero-based finishing place: 100 for first place, falling to 10 from index 10
    /// onward.
    /// </summary>
    private List<int> _rewardByRate  = new List<int> { 100, 50, 45, 41, 39, 37, 31, 25, 19, 13, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10};
   
    public override void AddUser(Character character)
    {
    }

    public override void Initialize()
    {
    }

    public override int GetReward(int targets, int alliesCount, int kills)
    {
        var killedPrize = GetRewardByKill(kills);
        int bank = 0;
        int bankPerUser = 0;

        // No targets remain, so the allies share the prizes of places 0 to allies-1. Example: 3
        // allies sum 100+50+45=195, and integer division gives each one 65.
        if (targets == 0)
        {
            for (int place = 0; place < alliesCount; place++)
                bank += _rewardByRate[place];

            // The guard prevents division by zero when the group has no allies.
            if (alliesCount > 0) 
                bankPerUser = bank / alliesCount;
        }
        else
        {
            // Example: 2 targets and 3 allies give index 4, a prize of 39. An index outside the
            // table logs an error and pays no place prize.
            int index = targets + alliesCount - 1;
            if (index < 0 || index >= _rewardByRate.Count) {
                bankPerUser = 0;
                Debug.LogError("Error Index reward");
            }
            else
            {
                bankPerUser = _rewardByRate[index];
            }
        }

        int reward = killedPrize + bankPerUser;

        Debug.Log($"allies {alliesCount} bank {bank} bankperuser {bankPerUser} forkill {killedPrize} total: {reward}");
        
        return reward;
    }
}
}
