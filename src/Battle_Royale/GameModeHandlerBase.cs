/*
 * Base for game-mode handlers. Subclasses supply the map index, the per-kill reward, the mode and
 * the reward formula. The base stores the death and reincarnation callbacks given to Set, forwards
 * deaths to the stored death callback, and prices kills linearly.
 */
using System;

namespace Battle_Royale
{
public abstract class GameModeHandlerBase : IGameModeHandler
{
    protected Action<IAttacker, PlayerData, bool> _handleDead;
    protected Action<IAttacker, PlayerData, bool> _handleReincarnation;
    
    public abstract int MapIndex { get; }
    public abstract int RewardForKill { get; }
    public abstract GameMode GameMode { get; }

    public abstract void AddUser(Character character);
    public abstract int GetReward(int targets, int allies, int kills);
    public abstract void Initialize();

    /// <summary>
    /// Example: a RewardForKill of 10 with 3 kills gives 30.
    /// </summary>
    public virtual int GetRewardByKill(int kills)
    {
        return RewardForKill * kills;
    }

    public virtual void UpdateSkin(Character character)
    {
    }

    /// <summary>
    /// Must be called before HandleDeath for deaths to reach a handler. The reincarnation callback
    /// is only stored here for subclasses to use.
    /// </summary>
    public virtual void Set(Action<IAttacker, PlayerData, bool> handleDead, Action<IAttacker, PlayerData, bool> handleReincarnation)
    {
        _handleDead = handleDead;
        _handleReincarnation = handleReincarnation;
    }

    public virtual void HandleDeath(IAttacker attacker, PlayerData data, bool isHeadshot)
    {
        // The null-conditional call makes a death a no-op when Set has supplied no handler.
        _handleDead?.Invoke(attacker, data, isHeadshot);
    }

    public virtual bool CanUseRandomMap()
    {
        return false;
    }
}
}
