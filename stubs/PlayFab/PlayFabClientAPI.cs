// Stand-in for the PlayFab client SDK (sign-in and backend): the client calls, answered on a later frame from <persistentDataPath>/playfab.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabClientAPI
	{
		class Account
		{
			public string PlayFabId, AndroidDeviceId, DisplayName;
			public DateTime Created;
			public Dictionary<string, string> UserData = new Dictionary<string, string>();
			public Dictionary<string, int> Statistics = new Dictionary<string, int>();
		}
		class Store { public Dictionary<string, string> TitleData = new Dictionary<string, string>(); public List<Account> Accounts = new List<Account>(); }

		static string session;
		static PlayFabClientAPI() { EngineHost.OnReset += () => session = null; }

		static string FilePath => Path.Combine(Application.persistentDataPath, "playfab.json");
		static Store Load() => File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
		static void Save(Store s)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(s, Formatting.Indented));
		}
		static PlayFabError Fail(PlayFabErrorCode code, string message) => new PlayFabError { Error = code, ErrorMessage = message };

		// Runs the call on the next frame against the stored data; work returns the result or a PlayFabError.
		static void Call<T>(Action<T> ok, Action<PlayFabError> fail, Func<Store, Account, object> work, bool login = true)
		{
			EngineHost.Later(() => {
				var s = Load();
				var a = s.Accounts.Find(x => x.PlayFabId == session);
				var r = login && a == null ? Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method") : work(s, a);
				if (r is PlayFabError e) fail?.Invoke(e);
				else ok?.Invoke((T)r);
			});
		}

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(resultCallback, errorCallback, (s, _) => {
				if (string.IsNullOrEmpty(request.AndroidDeviceId)) return Fail(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required");
				var a = s.Accounts.Find(x => x.AndroidDeviceId == request.AndroidDeviceId);
				if (a == null) {
					if (request.CreateAccount != true) return Fail(PlayFabErrorCode.AccountNotFound, "User not found");
					a = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(), AndroidDeviceId = request.AndroidDeviceId, Created = DateTime.UtcNow };
					s.Accounts.Add(a);
					Save(s);
				}
				session = a.PlayFabId;
				var info = request.InfoRequestParameters?.GetUserAccountInfo == true ? new UserAccountInfo { Created = a.Created } : null;
				return new LoginResult { PlayFabId = a.PlayFabId, InfoResultPayload = new GetPlayerCombinedInfoResultPayload { AccountInfo = info } };
			}, false);
		}

		public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// The request is ignored and nothing is stored, whereas PlayFab registers the device
			// token for push notifications.
			Call(resultCallback, errorCallback, (s, a) => new AndroidDevicePushNotificationRegistrationResult());
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(resultCallback, errorCallback, (s, a) => {
				if (string.IsNullOrEmpty(request.DisplayName)) return Fail(PlayFabErrorCode.InvalidParams, "DisplayName is required");
				if (s.Accounts.Exists(x => x != a && x.DisplayName == request.DisplayName)) return Fail(PlayFabErrorCode.NameNotAvailable, "Name not available");
				a.DisplayName = request.DisplayName;
				Save(s);
				return new UpdateUserTitleDisplayNameResult();
			});
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// request.Keys is ignored and all title data comes back, whereas PlayFab returns only
			// the listed keys when any are given.
			Call(resultCallback, errorCallback, (s, a) => new GetTitleDataResult { Data = s.TitleData });
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(resultCallback, errorCallback, (s, a) => {
				foreach (var kv in request.Data ?? new Dictionary<string, string>())
					if (kv.Value == null) a.UserData.Remove(kv.Key); else a.UserData[kv.Key] = kv.Value;
				Save(s);
				return new UpdateUserDataResult();
			});
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// request.PlayFabId is ignored, so the signed-in account's data always comes back,
			// whereas PlayFab reads the named player. Each record also carries only Value, without
			// PlayFab's update time and permission.
			Call(resultCallback, errorCallback, (s, a) => new GetUserDataResult {
				Data = a.UserData.Where(kv => request.Keys == null || request.Keys.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => new UserDataRecord { Value = kv.Value })
			});
		}

		// Cloud script "UpdateStatistics": the caller passes an UpdatePlayerStatisticsRequest; each statistic it names goes up by its value.
		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(resultCallback, errorCallback, (s, a) => {
				if (request.FunctionName != "UpdateStatistics") return Fail(PlayFabErrorCode.CloudScriptNotFound, "No function named " + request.FunctionName);
				if (!(request.FunctionParameter is UpdatePlayerStatisticsRequest update)) return Fail(PlayFabErrorCode.InvalidParams, "The statistics are required");
				foreach (var stat in update.Statistics)
				{
					a.Statistics.TryGetValue(stat.StatisticName, out var v);
					a.Statistics[stat.StatisticName] = v + stat.Value;
				}
				Save(s);
				return new ExecuteCloudScriptResult();
			});
		}

		static List<PlayerLeaderboardEntry> Rank(Store s, string stat) => s.Accounts.Where(x => x.Statistics.ContainsKey(stat)).OrderByDescending(x => x.Statistics[stat])
			.Select((x, i) => new PlayerLeaderboardEntry { DisplayName = x.DisplayName, PlayFabId = x.PlayFabId, Position = i, StatValue = x.Statistics[stat] }).ToList();

		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// A missing MaxResultsCount gives up to 100 entries here, whereas PlayFab defaults to
			// 10 and caps requests at 100. This stub applies no cap.
			Call(resultCallback, errorCallback, (s, a) => new GetLeaderboardResult {
				Leaderboard = Rank(s, request.StatisticName).Skip(request.StartPosition).Take(request.MaxResultsCount ?? 100).ToList()
			});
		}

		// The window of MaxResultsCount entries around the player; a player without the statistic stands last with 0.
		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call(resultCallback, errorCallback, (s, a) => {
				var p = request.PlayFabId == null ? a : s.Accounts.Find(x => x.PlayFabId == request.PlayFabId);
				if (p == null) return Fail(PlayFabErrorCode.AccountNotFound, "User not found");
				var r = Rank(s, request.StatisticName);
				var i = r.FindIndex(x => x.PlayFabId == p.PlayFabId);
				if (i < 0) { i = r.Count; r.Add(new PlayerLeaderboardEntry { DisplayName = p.DisplayName, PlayFabId = p.PlayFabId, Position = i }); }
				// Without MaxResultsCount the window here is 100 entries, whereas PlayFab defaults
				// to 10.
				int n = request.MaxResultsCount ?? 100, from = Math.Max(0, Math.Min(i - (n - 1) / 2, r.Count - n));
				return new GetLeaderboardAroundPlayerResult { Leaderboard = r.Skip(from).Take(n).ToList() };
			});
		}
	}
}
