// Stand-in for PlayFab.ClientModels (PlayFab client SDK): the request and result models of the client calls the game makes,
// with the fields the game sets and reads.
using System.Collections.Generic;

namespace PlayFab.ClientModels {
	public class LoginWithFacebookRequest {
		public string TitleId;
		public string AccessToken;
		public bool? CreateAccount;
	}

	public class LoginWithCustomIDRequest {
		public string TitleId;
		public string CustomId;
		public bool? CreateAccount;
	}

	public class LoginResult {
		public string SessionTicket;
		public string PlayFabId;
		public bool NewlyCreated;
	}

	public enum UserDataPermission { Private, Public }

	public class UserDataRecord {
		public string Value;
	}

	public class GetUserDataRequest {
		public string PlayFabId;
		public List<string> Keys;
	}

	public class GetUserDataResult {
		public Dictionary<string, UserDataRecord> Data;
	}

	public class UpdateUserDataRequest {
		public Dictionary<string, string> Data;
		public UserDataPermission? Permission;
	}

	public class UpdateUserDataResult {
	}

	public class GetPlayFabIDsFromFacebookIDsRequest {
		public List<string> FacebookIDs = new List<string>();
	}

	/// <summary>
	/// Has no Data list, unlike the SDK's result, which pairs each requested Facebook id with the
	/// PlayFab id linked to it.
	/// </summary>
	public class GetPlayFabIDsFromFacebookIDsResult {
		public object CustomData;
	}

	public class GetFriendsListRequest {
		public bool? IncludeFacebookFriends;
	}

	public class UserFacebookInfo {
		public string FacebookId;
		public string FullName;
	}

	public class FriendInfo {
		public string FriendPlayFabId;
		public UserFacebookInfo FacebookInfo;
	}

	public class GetFriendsListResult {
		public List<FriendInfo> Friends;
	}

	public class GetFriendLeaderboardRequest {
		public string StatisticName;
		public bool? IncludeFacebookFriends;
		public int? MaxResultsCount;
	}

	public class PlayerLeaderboardEntry {
		public string PlayFabId;
		public string DisplayName;
		public int Position;
		public int StatValue;
	}

	public class GetLeaderboardResult {
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	public class UpdateUserTitleDisplayNameRequest {
		public string DisplayName;
	}

	public class UpdateUserTitleDisplayNameResult {
	}

	public class StatisticUpdate {
		public string StatisticName;
		public int Value;
	}

	public class UpdatePlayerStatisticsRequest {
		public List<StatisticUpdate> Statistics;
	}

	public class UpdatePlayerStatisticsResult {
	}

	public class ExecuteCloudScriptRequest {
		public string FunctionName;
		public object FunctionParameter;
	}

	public class LogStatement {
		public string Message;
	}

	public class ExecuteCloudScriptResult {
		public object FunctionResult;
		public List<LogStatement> Logs;
	}

	public class WriteClientPlayerEventRequest {
		public string EventName;
	}

	public class WriteEventResponse {
	}
}
