// Stand-in for UnityEngine.Advertisements (Unity Ads), which the game's uAd wrapper calls: readiness and Show with a
// result callback. No ad is ready yet: IsReady answers false and Show reports ShowResult.Failed.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool IsReady(string placementId) {
			return false;
		}

		public static void Show(string placementId, ShowOptions options) {
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
		}
	}
}
