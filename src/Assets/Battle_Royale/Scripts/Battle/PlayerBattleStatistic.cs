/*
 * Gathers one player's gameplay stats for a battle by registering ten listeners. The constructor
 * also stores the battle id, map and game mode. GetStatsForAnalytics reports those values together
 * with the merged listener stats and the current control and quality settings.
 */
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.Battle.BattleEventListeners;
using Battle_Royale;

namespace Assets.Battle_Royale.Scripts.Battle
{
    public class PlayerBattleStatistic : BattleEventsDispatcher
    {
        string _battleId;
        string _mapName;
        GameMode _mode;

        public PlayerBattleStatistic(string battleId, string mapName, GameMode gameMode)
        {
            AddListener(new BattleTimeListener());
            
            AddListener(new VehicleUseListener());
            
            AddListener(new PickupItemListener());
            
            AddListener(new KillsListeners());
            
            AddListener(new DamageListener());
            
            AddListener(new HealListener());
            
            AddListener(new UseItemListener());
            
            AddListener(new ChangeGroupIdListener());
            
            AddListener(new BotsAmountListener());
            
            // If no End event arrives before stats are read, this listener logs an error and
            // contributes no keys.
            AddListener(new BattleFinishListener());
           
            _battleId = battleId;
            _mapName = mapName;
            _mode = gameMode;
        }

        public override Dictionary<string, object> GetStatsForAnalytics()
        {
            var stats = new Dictionary<string, object>();
            stats.Add("battle_id", _battleId);
            stats.Add("map", _mapName);
            // Sends the enum member's name, not its number.
            stats.Add("game_mode", _mode.ToString());

            // Listener keys must not repeat battle_id, map, game_mode, control_set or quality_set,
            // or Add throws.
            base.GetStatsForAnalytics().ForEach(a =>
            {
                stats.Add(a.Key, a.Value);
            });

            // Settings are read when the stats are built, not when the battle starts, so the
            // values reflect whatever is set at reporting time.
            stats.Add("control_set", Settings.Inst.Controller.Int);
            stats.Add("quality_set", Settings.Inst.Quality.Int);

            return stats;
        }
    }
}
