/*
 * Solo-mode handler that pays the kill prize plus a place prize looked up by the number of
 * remaining targets.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
public class GameModeHandlerPlayAlone : GameModeHandlerBase
{
    public override int MapIndex => 0;
    public override int RewardForKill => 10;
    public override GameMode GameMode => Battle_Royale.GameMode.PlayAlone;

    private List<int> _placeReward = new List<int> { 100, 60, 45, 35, 30, 25, 25, 20, 20, 20, 15, 15, 15, 15, 15, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 };

    public override void AddUser(Character character)
    {
    }

    public override void Initialize()
    {
    }

    public override int GetReward(int targets, int allies, int kills)
    {
        var killedPrize = GetRewardByKill(kills);
        // A target count past the table uses its last entry, 10. Example: 0 targets and 2 kills
        // pay 100 + 20 = 120.
        var index = targets >= _placeReward.Count ? _placeReward.Count - 1 : targets;
        int placePrize = _placeReward[index];

        return killedPrize + placePrize;
    }
}
}
