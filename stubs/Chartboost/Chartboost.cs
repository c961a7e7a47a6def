// Stand-in for ChartboostSDK (Chartboost ads SDK for Unity): the static interstitial and rewarded-video calls, the
// rewarded-video events AdManager subscribes to, CBLocation and CBImpressionError. Ads are always cached: an interstitial
// shows at once; a rewarded video asks shouldDisplayRewardedVideo, is displayed, completes after 3 s of game time
// (didCompleteRewardedVideo) and is closed half a second later (didDismissRewardedVideo, didCloseRewardedVideo).
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace ChartboostSDK {
	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name) {
			this.name = name;
		}

		public override string ToString() {
			return name;
		}
	}

	public enum CBImpressionError { NoAdFound }

#pragma warning disable CS0067
	public static class Chartboost {
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;

		public static bool hasInterstitial(CBLocation location) {
			return true;
		}

		public static void cacheInterstitial(CBLocation location) {
		}

		public static void showInterstitial(CBLocation location) {
			Debug.Log("Chartboost shows an interstitial at " + location);
		}

		public static bool hasRewardedVideo(CBLocation location) {
			return true;
		}

		public static void cacheRewardedVideo(CBLocation location) {
		}

		public static void showRewardedVideo(CBLocation location) {
			if (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo(location)) return;
			if (didDisplayRewardedVideo != null) didDisplayRewardedVideo(location);
			ServiceClock.After(3f, () => {
				if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 1);
				ServiceClock.After(0.5f, () => {
					if (didDismissRewardedVideo != null) didDismissRewardedVideo(location);
					if (didCloseRewardedVideo != null) didCloseRewardedVideo(location);
				});
			});
		}
	}
}
