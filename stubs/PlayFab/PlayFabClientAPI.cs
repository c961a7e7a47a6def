// Stand-in for PlayFab.PlayFabClientAPI (PlayFab client SDK): the client calls the game makes, each as (request, result callback,
// error callback), answered at once by the stand-in's server (PlayFabServer, CloudScript). As in the SDK, an exception thrown
// by a callback is logged and goes no further.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab {
	public static class PlayFabClientAPI {
		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => {
				var user = Facebook.Unity.FacebookUsers.ByToken(request.AccessToken);
				if (user == null) throw new PlayFabException(PlayFabErrorCode.InvalidParams, "Invalid Facebook access token", "AccessToken");
				return Login(p => p.FacebookId == user.id, p => p.FacebookId = user.id, request.CreateAccount);
			}, resultCallback, errorCallback);
		}

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => Login(p => p.CustomId == request.CustomId, p => p.CustomId = request.CustomId, request.CreateAccount), resultCallback, errorCallback);
		}

		static LoginResult Login(Func<PlayerRecord, bool> match, Action<PlayerRecord> link, bool? createAccount) {
			var player = PlayFabServer.Players().FirstOrDefault(match);
			bool created = player == null;
			if (created) {
				if (createAccount != true) throw new PlayFabException(PlayFabErrorCode.AccountNotFound, "User not found");
				player = PlayFabServer.NewPlayer();
				link(player);
				PlayFabServer.Save(player);
			}
			PlayFabServer.SignedIn = player.PlayFabId;
			return new LoginResult { PlayFabId = player.PlayFabId, SessionTicket = player.PlayFabId + "-" + Guid.NewGuid().ToString("N"), NewlyCreated = created };
		}

		// Another player's data shows only its public keys.
		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => {
				var me = PlayFabServer.Me;
				var player = request.PlayFabId == null || request.PlayFabId == me.PlayFabId ? me : PlayFabServer.Load(request.PlayFabId);
				return new GetUserDataResult { Data = player.Data
					.Where(d => (player == me || d.Value.Permission == "Public") && (request.Keys == null || request.Keys.Contains(d.Key)))
					.ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value.Value }) };
			}, resultCallback, errorCallback);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => {
				var me = PlayFabServer.Me;
				foreach (var d in request.Data)
					me.Data[d.Key] = new PlayerData { Value = d.Value, Permission = (request.Permission ?? UserDataPermission.Private).ToString() };
				PlayFabServer.Save(me);
				return new UpdateUserDataResult();
			}, resultCallback, errorCallback);
		}

		public static void GetPlayFabIDsFromFacebookIDs(GetPlayFabIDsFromFacebookIDsRequest request, Action<GetPlayFabIDsFromFacebookIDsResult> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => {
				// Only the sign-in check runs: the requested Facebook ids are not looked up,
				// whereas the SDK answers with the players linked to them.
				_ = PlayFabServer.Me;
				return new GetPlayFabIDsFromFacebookIDsResult();
			}, resultCallback, errorCallback);
		}

		public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => {
				// Only Facebook friends exist here, so without IncludeFacebookFriends the list is
				// empty, unlike the SDK, which still returns the friends added on PlayFab itself.
				var friends = request.IncludeFacebookFriends == true ? PlayFabServer.FacebookFriends(PlayFabServer.Me) : new List<PlayerRecord>();
				return new GetFriendsListResult { Friends = friends.Select(f => new FriendInfo { FriendPlayFabId = f.PlayFabId,
					FacebookInfo = new UserFacebookInfo { FacebookId = f.FacebookId, FullName = Facebook.Unity.FacebookUsers.ById(f.FacebookId).name } }).ToList() };
			}, resultCallback, errorCallback);
		}

		// The player and their friends who have the statistic, highest first.
		public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => {
				var me = PlayFabServer.Me;
				var players = new List<PlayerRecord> { me };
				if (request.IncludeFacebookFriends == true) players.AddRange(PlayFabServer.FacebookFriends(me));
				// Without MaxResultsCount up to 100 entries come back, unlike the SDK, whose
				// default is 10.
				var ranked = players.Where(p => p.Statistics.ContainsKey(request.StatisticName))
					.OrderByDescending(p => p.Statistics[request.StatisticName]).Take(request.MaxResultsCount ?? 100).ToList();
				return new GetLeaderboardResult { Leaderboard = ranked.Select((p, i) => new PlayerLeaderboardEntry {
					PlayFabId = p.PlayFabId, DisplayName = p.DisplayName, Position = i, StatValue = p.Statistics[request.StatisticName] }).ToList() };
			}, resultCallback, errorCallback);
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => {
				var me = PlayFabServer.Me;
				me.DisplayName = request.DisplayName;
				PlayFabServer.Save(me);
				return new UpdateUserTitleDisplayNameResult();
			}, resultCallback, errorCallback);
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => {
				var me = PlayFabServer.Me;
				foreach (var s in request.Statistics) me.Statistics[s.StatisticName] = s.Value;
				PlayFabServer.Save(me);
				return new UpdatePlayerStatisticsResult();
			}, resultCallback, errorCallback);
		}

		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => {
				var me = PlayFabServer.Me;
				var args = request.FunctionParameter == null ? new JObject() : JObject.FromObject(request.FunctionParameter);
				var result = new ExecuteCloudScriptResult { FunctionResult = CloudScript.Run(me, request.FunctionName, args), Logs = new List<LogStatement>() };
				PlayFabServer.Save(me);
				return result;
			}, resultCallback, errorCallback);
		}

		public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback) {
			Answer(() => {
				// The event and its name are dropped after the sign-in check, unlike the SDK,
				// which writes the event for the player.
				_ = PlayFabServer.Me;
				return new WriteEventResponse();
			}, resultCallback, errorCallback);
		}

		static void Answer<T>(Func<T> serve, Action<T> resultCallback, Action<PlayFabError> errorCallback) {
			T result;
			try {
				result = PlayFabServer.Locked(serve);
			} catch (PlayFabException e) {
				Callback(errorCallback, e.Error);
				return;
			}
			Callback(resultCallback, result);
		}

		static void Callback<T>(Action<T> callback, T value) {
			try {
				if (callback != null) callback(value);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}
	}
}
