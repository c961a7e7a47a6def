// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity): init, login state, login, logout, Graph API and the mobile calls
// the game makes. Init succeeds and calls back; no sign-in stands behind the rest yet: they call back with an error result.
using System;
using System.Collections.Generic;

namespace Facebook.Unity {
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET }

	public static class FB {
		const string NoService = "No Facebook service here";

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete) {
			IsInitialized = true;
			onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			callback(new FacebookResult { Error = NoService, RawResult = string.Empty });
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) {
			callback(new FacebookResult { Error = NoService, RawResult = string.Empty });
		}

		public static class Mobile {
			public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) {
				callback(new FacebookResult { Error = NoService, RawResult = string.Empty });
			}

			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) {
				callback(new FacebookResult { Error = NoService, RawResult = string.Empty });
			}
		}
	}
}
