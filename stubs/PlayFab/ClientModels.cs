// Stand-in for the PlayFab client SDK (sign-in and backend): request and result models, with the fields the game uses.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public class GetPlayerCombinedInfoRequestParams { public bool GetUserAccountInfo; }
	public class LoginWithAndroidDeviceIDRequest { public string AndroidDeviceId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
	public class UserAccountInfo { public DateTime Created; }
	public class GetPlayerCombinedInfoResultPayload { public UserAccountInfo AccountInfo; }
	/// <summary>
	/// PlayFab's LoginResult also has SessionTicket and NewlyCreated, which this stub lacks.
	/// </summary>
	public class LoginResult { public string PlayFabId; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

	public class AndroidDevicePushNotificationRegistrationRequest { public string DeviceToken, ConfirmationMessage; public bool? SendPushNotificationConfirmation; }
	public class AndroidDevicePushNotificationRegistrationResult { }

	public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
	public class UpdateUserTitleDisplayNameResult { }

	public class GetTitleDataRequest { }
	public class GetTitleDataResult { public Dictionary<string, string> Data; }

	public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
	public class UpdateUserDataResult { }
	public class GetUserDataRequest { public List<string> Keys; }
	public class UserDataRecord { public string Value; }
	public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }

	public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; }
	/// <summary>
	/// This stub's result is empty; PlayFab's result carries the cloud function's return value in
	/// FunctionResult.
	/// </summary>
	public class ExecuteCloudScriptResult { }

	public class StatisticUpdate { public string StatisticName; public int Value; }
	public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }

	public class PlayerLeaderboardEntry { public string DisplayName, PlayFabId; public int Position, StatValue; }
	public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
	public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
	public class GetLeaderboardAroundPlayerRequest { public string StatisticName, PlayFabId; public int? MaxResultsCount; }
	public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
}
