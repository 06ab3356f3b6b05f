/*
 * Per-mode rules: map index and mode, user setup, random-map permission, rewards and skins.
 * HandleDeath routes deaths through the two callbacks registered with Set.
 */
using System;

namespace Battle_Royale
{
    public interface IGameModeHandler
    {
        int MapIndex { get; }
        GameMode GameMode { get; }
        void Initialize();
        bool CanUseRandomMap();
        void AddUser(Character character);
        int GetReward(int targets, int allies, int kills);
        void UpdateSkin(Character character);
        void Set(Action<IAttacker, PlayerData, bool> handleDead, Action<IAttacker, PlayerData, bool> handleReincarnation);
        void HandleDeath(IAttacker attacker, PlayerData data, bool isHeadshot);
    }
}
