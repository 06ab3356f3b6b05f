/*
 * Reads and writes the wins and kills leaderboards through PlayFab. QueryPlayersStatisticsWins
 * starts a chain of asynchronous calls: the top 30 wins, the local player's wins row, then the
 * kills query, the top 30 kills and the local player's kills row. After that chain,
 * PlayersStatistics is raised. Callers should subscribe to the event, start the wins query, and
 * read the getters when the event fires. Statistic updates go through a cloud script call instead
 * of the direct statistics request.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab;
using UnityEngine;

namespace Battle_Royale
{
    public interface ILeaderboardManager
    {
        /// <summary>
        /// Raised once after both leaderboards and both current-user rows have been filled by the
        /// query chain.
        /// </summary>
        event EventHandler PlayersStatistics;
        void UpdatePlayerStatistics(int val, string statisticName);
        void QueryPlayersStatisticsWins(int position);
        void QueryPlayersStatisticsKills(int position);
        List<LeaderboardData> GetDataWins();
        LeaderboardData GetCurrentUserDataWins();
        List<LeaderboardData> GetDataKills();
        LeaderboardData GetCurrentUserDataKills();
    }

    public class LeaderboardData
    {
        /// <summary>
        /// All fields are display strings; position is 1-based.
        /// </summary>
        public string id = string.Empty;
        public string name = string.Empty;
        public string rate = string.Empty;
        public string position = string.Empty;
    }

    public class LeaderboardManager : ILeaderboardManager
    {
        private List<LeaderboardData> _dataWins = new List<LeaderboardData>();
        private LeaderboardData _currentUserDataWins = new LeaderboardData();

        private List<LeaderboardData> _dataKills = new List<LeaderboardData>();
        private LeaderboardData _currentUserDataKills = new LeaderboardData();

        /// <summary>
        /// Number of top rows fetched for each leaderboard.
        /// </summary>
        private const int maxResultCount = 30;
        public const string StatisticsNameWinners = "winners";
        public const string StatisticsNameKills = "kills";
        public event EventHandler PlayersStatistics;

        public void UpdatePlayerStatistics(int val, string statisticName)
        {
            // The standard update request is passed as the parameter of the cloud function
            // UpdateStatistics. A success result is ignored and failures are only logged.
            var request = new UpdatePlayerStatisticsRequest
            {
                Statistics = new List<StatisticUpdate>
                {
                    new StatisticUpdate { StatisticName = statisticName, Value = val }
                }
            };

            PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest() {
                FunctionName = "UpdateStatistics",
                FunctionParameter = request
            }, result => {
            }, error => {
                if (error != null) {
                    Debug.Log(error.ErrorMessage);
                }
            });
        }

        public void QueryPlayersStatisticsWins(int position)
        {
            // Clears the list first so it holds only this query's rows. StartPosition 0 fetches
            // from the top of the board.
            _dataWins.Clear();
            var leaderBoardReq = new GetLeaderboardRequest
            {
                MaxResultsCount = maxResultCount,
                StartPosition = 0,
                StatisticName = StatisticsNameWinners
            };
            PlayFabClientAPI.GetLeaderboard(leaderBoardReq, OnResultLeaderboardWins, er => {
                Debug.Log("Error " + er.ErrorMessage);
            });
           
        }

        public void QueryPlayersStatisticsKills(int position)
        {
            _dataKills.Clear();
            var leaderBoardReq = new GetLeaderboardRequest
            {
                MaxResultsCount = maxResultCount,
                StartPosition = 0,
                StatisticName = StatisticsNameKills
            };
            PlayFabClientAPI.GetLeaderboard(leaderBoardReq, OnResultLeaderboardKills, er => {
                Debug.Log("Error " + er.ErrorMessage);
            });

        }

        /// <summary>
        /// Receives the single row around the local player. PlayFab positions are 0-based, so
        /// Position 0 is shown as "1". With an empty result the previous values stay. It then
        /// continues the chain with the kills query.
        /// </summary>
        private void OnCurrentResultWins(GetLeaderboardAroundPlayerResult res)
        {
            if (res.Leaderboard.Count > 0)
            {
                var data = res.Leaderboard[0];
                _currentUserDataWins.id = data.PlayFabId;
                _currentUserDataWins.name = data.DisplayName;
                _currentUserDataWins.position = (data.Position + 1).ToString();
                _currentUserDataWins.rate = data.StatValue.ToString();
            }

            QueryPlayersStatisticsKills(0);
        }

        private void OnResultLeaderboardWins(GetLeaderboardResult res)
        {
            // Builds one display row per returned entry, then requests the local player's own wins
            // row.
            for (int i = 0; i < res.Leaderboard.Count; i++)
            {
                var data = res.Leaderboard[i];
                LeaderboardData leaderboardData = new LeaderboardData();
                leaderboardData.name = data.DisplayName;
                leaderboardData.rate = data.StatValue.ToString();
                leaderboardData.id = data.PlayFabId;
                leaderboardData.position = (data.Position + 1).ToString();
                _dataWins.Add(leaderboardData);
            }
            var reqCurrent = new GetLeaderboardAroundPlayerRequest
            {
                PlayFabId = Boot.PlayFabClient.PlayFabClientId,
                MaxResultsCount = 1,
                StatisticName = StatisticsNameWinners
            };
            PlayFabClientAPI.GetLeaderboardAroundPlayer(reqCurrent, OnCurrentResultWins, er => {
                Debug.LogError("Error 1 " + er.ErrorMessage);
            });
        }

        /// <summary>
        /// Final step of the chain: it stores the local player's kills row and notifies
        /// subscribers.
        /// </summary>
        private void OnCurrentResultKills(GetLeaderboardAroundPlayerResult res)
        {
            if (res.Leaderboard.Count > 0)
            {
                var data = res.Leaderboard[0];
                _currentUserDataKills.id = data.PlayFabId;
                _currentUserDataKills.name = data.DisplayName;
                _currentUserDataKills.position = (data.Position + 1).ToString();
                _currentUserDataKills.rate = data.StatValue.ToString();
            }

            if (PlayersStatistics != null)
            {
                PlayersStatistics.Invoke(this, System.EventArgs.Empty);
            }
        }

        private void OnResultLeaderboardKills(GetLeaderboardResult res)
        {
            // Mirrors the wins handler for the kills statistic.
            for (int i = 0; i < res.Leaderboard.Count; i++)
            {
                var data = res.Leaderboard[i];
                LeaderboardData leaderboardData = new LeaderboardData();
                leaderboardData.name = data.DisplayName;
                leaderboardData.rate = data.StatValue.ToString();
                leaderboardData.id = data.PlayFabId;
                leaderboardData.position = (data.Position + 1).ToString();
                _dataKills.Add(leaderboardData);
            }
            var reqCurrent = new GetLeaderboardAroundPlayerRequest
            {
                PlayFabId = Boot.PlayFabClient.PlayFabClientId,
                MaxResultsCount = 1,
                StatisticName = StatisticsNameKills
            };
            PlayFabClientAPI.GetLeaderboardAroundPlayer(reqCurrent, OnCurrentResultKills, er => {
                Debug.LogError("Error 1 " + er.ErrorMessage);
            });
        }

        public List<LeaderboardData> GetDataWins()
        {
            // Returns the live list, which the next query clears and refills in place.
            return _dataWins;
        }

        public LeaderboardData GetCurrentUserDataWins()
        {
            return _currentUserDataWins;
        }

        public List<LeaderboardData> GetDataKills()
        {
            return _dataKills;
        }

        public LeaderboardData GetCurrentUserDataKills()
        {
            return _currentUserDataKills;
        }
    }
}
