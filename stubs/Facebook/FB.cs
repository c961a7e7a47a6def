// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity): init, login state, login, logout, the Graph API queries the game sends
// and the mobile calls, answered at once from the users file (FacebookUsers). Login signs in FACEBOOK_USER; with no
// FACEBOOK_USER set the login is cancelled. Graph answers "me" (fields id, first_name, name, friends), "<id>" and
// "<id>/picture" (a picture URL that, with no network here, never loads).
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using Newtonsoft.Json;

namespace Facebook.Unity {
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	/// <summary>
	/// Only GET exists here; the SDK's HttpMethod also has POST and DELETE.
	/// </summary>
	public enum HttpMethod { GET }

	public static class FB {
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		static FacebookUser Current {
			get { return IsLoggedIn ? FacebookUsers.ByToken(AccessToken.CurrentAccessToken.TokenString) : null; }
		}

		/// <summary>
		/// Here IsInitialized is set and onInitComplete runs at once, before Init returns; in the
		/// SDK the callback comes after asynchronous setup.
		/// </summary>
		public static void Init(InitDelegate onInitComplete) {
			IsInitialized = true;
			onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			var user = FacebookUsers.DeviceUser;
			if (user == null) {
				callback(new FacebookResult { Cancelled = true, RawResult = "{\"cancelled\":true}" });
				return;
			}
			AccessToken.CurrentAccessToken = new AccessToken { TokenString = FacebookUsers.TokenOf(user) };
			callback(Answer(new Dictionary<string, object> {
				{ "access_token", AccessToken.CurrentAccessToken.TokenString }, { "user_id", user.id },
				{ "granted_permissions", string.Join(",", permissions) } }));
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) {
			string[] parts = query.TrimStart('/').Split('?');
			string[] path = parts[0].Split('/');
			var user = Current;
			var target = path[0] == "me" ? user : FacebookUsers.ById(path[0]);
			if (user == null || target == null || path.Length > 2 || (path.Length == 2 && path[1] != "picture")) {
				callback(new FacebookResult { Error = "Unsupported Graph query: " + query, RawResult = string.Empty });
				return;
			}
			if (path.Length == 2) {
				callback(Answer(new Dictionary<string, object> { { "data", new Dictionary<string, object> {
					{ "url", "https://graph.facebook.com/" + target.id + "/picture" }, { "is_silhouette", false } } } }));
				return;
			}
			var fields = parts.Length > 1 ? parts[1].Split('&').Where(p => p.StartsWith("fields=")).SelectMany(p => p.Substring(7).Split(',')) : new[] { "id", "name" };
			var answer = new Dictionary<string, object>();
			foreach (string field in fields) {
				switch (field) {
					case "id": answer[field] = target.id; break;
					case "name": answer[field] = target.name; break;
					case "first_name": answer[field] = target.first_name; break;
					case "friends":
						var friends = FacebookUsers.FriendsOf(target).Select(f => new Dictionary<string, object> { { "id", f.id }, { "name", f.name } }).ToList();
						answer[field] = new Dictionary<string, object> { { "data", friends }, { "summary", new Dictionary<string, object> { { "total_count", friends.Count } } } };
						break;
				}
			}
			callback(Answer(answer));
		}

		static FacebookResult Answer(Dictionary<string, object> answer) {
			string raw = JsonConvert.SerializeObject(answer);
			return new FacebookResult { RawResult = raw, ResultDictionary = (IDictionary<string, object>)Json.Deserialize(raw) };
		}

		public static class Mobile {
			// The deferred app link is the one FACEBOOK_USER's install came from (users file field app_link), if any.
			public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) {
				var user = FacebookUsers.DeviceUser;
				string link = user != null ? user.app_link : null;
				var answer = new Dictionary<string, object>();
				if (link != null) {
					answer["url"] = link;
					answer["target_url"] = link;
				}
				var result = Answer(answer);
				result.Url = link;
				result.TargetUrl = link;
				callback(result);
			}

			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) {
				if (!IsLoggedIn) {
					callback(new FacebookResult { Error = "Not logged in", RawResult = string.Empty });
					return;
				}
				callback(Answer(new Dictionary<string, object> { { "didComplete", true } }));
			}
		}
	}
}
