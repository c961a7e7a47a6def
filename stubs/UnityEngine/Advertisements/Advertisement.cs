// Stand-in for UnityEngine.Advertisements (Unity Ads), which the game's uAd wrapper calls: readiness and Show with a
// result callback. Every placement is ready; a shown ad plays for 3 s of game time and then reports ShowResult.Finished.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool IsReady(string placementId) {
			return true;
		}

		public static void Show(string placementId, ShowOptions options) {
			Debug.Log("Unity Ads shows " + placementId);
			ServiceClock.After(3f, () => {
				if (options.resultCallback != null) options.resultCallback(ShowResult.Finished);
			});
		}
	}
}
