/*
 * Wraps Unity Ads. A plain video is shown only when ready, and a rewarded video reports its result
 * to AdManager, granting the reward only when watched to the end.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public static class uAd
{
	const string VIDEO = "video";
	const string REWARDED = "rewardedVideo";

	public static bool ShowAd()
	{
		if (!Advertisement.IsReady(VIDEO)) return false;
		Advertisement.Show(VIDEO, new ShowOptions());
		return true;
	}

	public static bool CheckRewarded()
	{
		return Advertisement.IsReady(REWARDED);
	}

	public static void ShowRewardedAd()
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show(REWARDED, options);
	}

	static void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			// Only a finished view sets the reward; skipped and failed views just record their
			// state.
			case ShowResult.Finished:
				AdManager._AM.SetAdState(AdState.COMPLETE);
				AdManager._AM.SetReward(true);
				break;
			case ShowResult.Skipped:
				AdManager._AM.SetAdState(AdState.CANCEL);
				break;
			case ShowResult.Failed:
				AdManager._AM.SetAdState(AdState.FAILED);
				break;
		}
		AdManager._AM.showRewardedProcess = false;
	}
}
