/*
 * Schedules interstitial ads and runs rewarded ads across several providers, and exposes itself as
 * the static _AM instance. DecodeSettingsString parses JSON into AdSettings, drops zero-weight
 * providers and stores the result. ShowIt then uses the Timer coroutine to space interstitials by
 * the configured interval and alternates between uAd and Chartboost. For rewarded ads, IsRewarded
 * must run first to fill lastCheckedProvidersList. ShowRewarded picks one provider from that list
 * by weight and waits until showRewardedProcess is cleared, here by the Chartboost handlers
 * registered in Awake. After a rewarded show, interstitials are held back for 180 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ChartboostSDK;
using UnityEngine.UI;
public class AdManager : MonoBehaviour {
   public static AdManager _AM;
   /// <summary>
   /// True once the interval has elapsed and the next ShowIt call may display an interstitial;
   /// Timer clears it while it counts.
   /// </summary>
   [SerializeField]
   bool show = false;
   /// <summary>
   /// Set while a rewarded ad is running; ShowRewarded polls it each frame, and the Chartboost
   /// handlers clear it to end that wait.
   /// </summary>
   public bool showRewardedProcess = false;
   /// <summary>
   /// Per-provider availability from IsRewarded, later overwritten by ShowRewarded so that only the
   /// chosen provider's flag is true.
   /// </summary>
   bool cb_rew = false;
   bool uad_rew = false;
   bool main_ad = false;
   /// <summary>
   /// Reset to false when a rewarded show starts; it is set through SetReward, including by
   /// didCompleteRewardedVideo for Chartboost.
   /// </summary>
   bool reward = false;
   AdState currentState = AdState.NONE;
   [SerializeField]
   AdSettings currentSettings = null;
   public bool ressurectAd = false;
   /// <summary>
   /// Keeps a second Timer from starting while one is already counting.
   /// </summary>
   bool timerProcess = false;
   /// <summary>
   /// True for 180 seconds after a rewarded show, during which ShowIt returns at once.
   /// </summary>
   bool noAdTemp = false;
   /// <summary>
   /// Holds whose interstitial turn is next: true tries uAd first, false tries Chartboost first.
   /// </summary>
   bool unityAd = true;
   /// <summary>
   /// Result of the last IsRewarded call that got past its random skip; ShowRewarded chooses only
   /// from this list.
   /// </summary>
   List<AdProviders> lastCheckedProvidersList = new List<AdProviders>();
   bool showRewardedVideo = true;
   private void Awake() {
       _AM = this;
       // Chartboost handlers are attached in Awake so that callbacks reach this instance from the
       // start.
       SetupCB();
   }
   void SetSettings(AdSettings setts) {
       currentSettings = setts;
       // MainAD is initialised only when MAIN survived the zero-weight filtering in
       // DecodeSettingsString.
       if (currentSettings.providers.Contains(AdProviders.MAIN)) {
           MainAD._MA.Init();
       }
   }
   void Start() {

   }
   public void ShowIt() {
       if (currentSettings.mode == AdMode.NO_ADS) {
           return;
       }
       if (noAdTemp == true) {
           return;
       }
       // On the first call Timer(interval) starts already at its limit, so it finishes
       // synchronously and sets show to true; this call still returns, and the ad appears on the
       // next ShowIt.
       if (show == false && timerProcess == false) {
           StartCoroutine(Timer(currentSettings.interval));
           return;
       }
       // In INTERSTITIAL_REWARDED mode a rewarded show counted as non-skippable is also started,
       // and the interstitial selection below still runs in the same call.
       if (currentSettings.mode == AdMode.INTERSTITIAL_REWARDED && show == true && showRewardedProcess == false) {
           StartCoroutine(ShowRewarded(true));
       }
       if (show == true) {
           bool showResult = false;
           if (unityAd == true) {
               if (!Chartboost.hasInterstitial(CBLocation.Default)) {
                   // On a uAd turn a Chartboost interstitial is requested if none is cached, so
                   // one can be ready for the following Chartboost turn.
                   Chartboost.cacheInterstitial(CBLocation.Default);
               }
               // When uAd.ShowAd reports success, the turn flips to Chartboost; on failure unityAd
               // stays true and uAd is tried again next time.
               unityAd = !(uAd.ShowAd());
               showResult = !unityAd;
               if (showResult) {
                   Debug.Log("Show uAD");
               }

           }
           else {
               // The next turn goes back to uAd, unless the uAd fallback below succeeds and flips
               // it again.
               unityAd = true;
               if (Chartboost.hasInterstitial(CBLocation.Default)) {
                   Chartboost.showInterstitial(CBLocation.Default);
                   StatsManager._ST.IncStat(StatsNames.TOTAL_INTERSTITIAL_CHARTBOOST);
                   showResult = true;
                   Debug.Log("Show Chartboost");
               }
               else {
                   showResult = false;
                   unityAd = !(uAd.ShowAd());
                   showResult = !(unityAd);
                   if (showResult) {
                       Debug.Log("No Chartboost Show uAD");
                   }
                   else {
                       Debug.Log("No ALL AD!");
                   }
               }
           }
           // A success waits a full interval and a failure waits only 10 seconds; for example,
           // with interval 30 a failure starts Timer at 20 and counts up to 30.
           if (showResult) {
               SetTimer(0);
           }
           else {
               SetTimer(currentSettings.interval - 10);
           }
       }
   }
   public void SetTimer(float timer) {
       if (timerProcess == false) {
           StartCoroutine(Timer(timer));
       }
   }
   /// <summary>
   /// Counts unscaled seconds upward from the given value to currentSettings.interval, so a paused
   /// time scale does not stall it; show is false meanwhile and becomes true at the end.
   /// </summary>
   IEnumerator Timer(float timer) {
       timerProcess = true;
       show = false;
       while (timer < currentSettings.interval) {
           timer += Time.unscaledDeltaTime;
           yield return null;
       }
       show = true;
       timerProcess = false;
   }

   /// <summary>
   /// Builds the list of providers that report a ready rewarded ad, in the order MAIN, CHARTBOOST,
   /// UAD, and checks only those kept in the settings.
   /// </summary>
   public List<AdProviders> IsRewarded() {
       List<AdProviders> res = new List<AdProviders>();
       // When myAd is 1, Random.Range(0, 100) yields 0 to 99, so values 0 to 24 give a 25% chance
       // of an empty result; this early return leaves lastCheckedProvidersList unchanged.
       if (GameMem._GM.myAd == 1) {
           if (Random.Range(0, 100) < 25) {
               Debug.Log("NO AD FROM ME!");
               return res;
           }
       }
       cb_rew = false;
       uad_rew = false;
       main_ad = false;
       if (currentSettings.providers.Contains(AdProviders.MAIN)) {
           // The assignment inside the condition records each provider's result in its flag as
           // well as in the list.
           if (main_ad = MainAD._MA.IsAd()) {
               res.Add(AdProviders.MAIN);
           }
           Debug.Log("THE MAIN AD IS " + main_ad);
       }
       if (currentSettings.providers.Contains(AdProviders.CHARTBOOST)) {
           if (cb_rew = IsChartboostRewarded()) {
               res.Add(AdProviders.CHARTBOOST);
           }
           Debug.Log("THE AD CHARTBOOST IS " + cb_rew);
       }
       if (currentSettings.providers.Contains(AdProviders.UAD)) {
           if (uad_rew = uAd.CheckRewarded()) {
               res.Add(AdProviders.UAD);
           }
           Debug.Log("THE AD uAD IS " + uad_rew);
       }
       lastCheckedProvidersList = res;
       return res;
   }
   /// <summary>
   /// Requests caching when no rewarded video is ready, so a later IsRewarded call can find one.
   /// </summary>
   bool IsChartboostRewarded() {
       if (Chartboost.hasRewardedVideo(CBLocation.Default)) {
           return true;
       }
       Chartboost.cacheRewardedVideo(CBLocation.Default);
       return false;
   }
   /// <summary>
   /// The forced flag only chooses which stat is counted: TOTAL_NONSKIP_VIDEO_SHOWS when true,
   /// TOTAL_REWARDED_VIDEO_SHOWS otherwise.
   /// </summary>
   public IEnumerator ShowRewarded(bool forced) {
       // If the last IsRewarded call found no providers, nothing is shown and showRewardedProcess
       // is left as it was.
       if (lastCheckedProvidersList.Count == 0) {
           yield break;
       }
       showRewardedProcess = true;
       // State and reward are reset so that callers who read GetAdState and GetReward afterwards
       // see only this show's outcome.
       currentState = AdState.NONE;
       reward = false;
       AdProviders prov = AdProviders.ANY;
       prov = GetRandomProviderByPart(lastCheckedProvidersList);
       Debug.Log("Chosen prov>" + prov);
       if (prov == AdProviders.CHARTBOOST) {
           cb_rew = true;
           uad_rew = false;
           main_ad = false;
       }
       if (prov == AdProviders.UAD) {
           uad_rew = true;
           cb_rew = false;
           main_ad = false;
       }
       if (prov == AdProviders.MAIN) {
           main_ad = true;
           cb_rew = false;
           uad_rew = false;
       }
       // At most one provider flag is true here, so at most one show call is made.
       if (cb_rew) {
           Debug.Log("CHARTBOOST SHOW....");
           Chartboost.showRewardedVideo(CBLocation.Default);
       } else {
           if (uad_rew) {
               Debug.Log("UADS SHOW....");
               uAd.ShowRewardedAd();
           } else {
               if (main_ad) {
                   Debug.Log("MAIN AD SHOW....");
                   MainAD._MA.Show();
               }
           }
       }

       // Waits frame by frame until showRewardedProcess is cleared; for Chartboost, the failure,
       // dismiss, close and complete handlers clear it.
       while (showRewardedProcess == true) {
           yield return null;
       }
       if (!forced) {
           StatsManager._ST.IncStat(StatsNames.TOTAL_REWARDED_VIDEO_SHOWS);
       } else {
           StatsManager._ST.IncStat(StatsNames.TOTAL_NONSKIP_VIDEO_SHOWS);
       }
       // Starts the 180-second window in which ShowIt shows no interstitials.
       StartCoroutine(SetNoAdTemp(180));
       showRewardedProcess = false;
   }

   IEnumerator SetNoAdTemp(float time) {
       noAdTemp = true;
       float t = 0;
       // Yields before adding the frame time, so the flag stays set for at least the given number
       // of unscaled seconds.
       while (t <= time) {
           yield return null;
           t += Time.unscaledDeltaTime;
       }
       noAdTemp = false;
   }
   public void SetReward(bool turn) {
       reward = turn;
   }
   public bool GetReward() {
       return reward;
   }
   public AdState GetAdState() {
       return currentState;
   }
   internal void SetAdState(AdState state) {
       currentState = state;
   }
   void SetupCB() {
       Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
       Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
       Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
       Chartboost.didClickRewardedVideo += didClickRewardedVideo;
       Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
       // Chartboost asks this handler before it displays a video, and the answer is
       // showRewardedVideo.
       Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
       Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
       Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
   }
   void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
       Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
       // The failure, dismiss and close handlers each record an outcome and end the wait in
       // ShowRewarded; whichever runs last sets the state that is read afterwards.
       currentState = AdState.FAILED;
       showRewardedProcess = false;
   }

   void didDismissRewardedVideo(CBLocation location) {
       Debug.Log("didDismissRewardedVideo: " + location);
       currentState = AdState.CANCEL;
       showRewardedProcess = false;
   }
   void didCloseRewardedVideo(CBLocation location) {
       Debug.Log("didCloseRewardedVideo: " + location);
       currentState = AdState.CLOSED;
       showRewardedProcess = false;
   }

   void didClickRewardedVideo(CBLocation location) {
       Debug.Log("didClickRewardedVideo: " + location);
       // A click records CLICKED but does not end the wait.
       currentState = AdState.CLICKED;
   }
   void didCacheRewardedVideo(CBLocation location) {
       Debug.Log("didCacheRewardedVideo: " + location);
   }
   bool shouldDisplayRewardedVideo(CBLocation location) {
       Debug.Log("shouldDisplayRewardedVideo @" + location + " : " + showRewardedVideo);
       return showRewardedVideo;
   }
   void didCompleteRewardedVideo(CBLocation location, int reward) {
       // The reward amount passed in by Chartboost is only logged; any completion sets the reward
       // flag.
       SetReward(true);
       showRewardedProcess = false;
       currentState = AdState.COMPLETE;
       Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
       StatsManager._ST.IncStat(StatsNames.TOTAL_CHARTBOOST_REWARDED_VIDEO);
   }
   void didDisplayRewardedVideo(CBLocation location) {

       Debug.Log("didDisplayRewardedVideo: " + location);
   }

   /// <summary>
   /// Expects parts to be at least as long as providers, matched index for index.
   /// </summary>
   public void DecodeSettingsString(string setts) {
       AdSettings data = JsonUtility.FromJson<AdSettings>(setts);
       List<AdProviders> newProviders = new List<AdProviders>();
       List<int> newParts = new List<int>();
       for (int i = 0; i < data.providers.Count; i++) {
           // Entries with a weight of 0 or less are dropped from both lists together to keep their
           // indices aligned; with the default weights 0, 50, 50, MAIN is removed and UAD and
           // CHARTBOOST are left at 50 each.
           if (data.parts[i] > 0) {
               newProviders.Add(data.providers[i]);
               newParts.Add(data.parts[i]);
           }
       }
       data.providers = newProviders;
       data.parts = newParts;
       Debug.Log("CHECK INTERVAL>" + data.interval);
       SetSettings(data);
   }
   /// <summary>
   /// Expands each available provider into as many entries as its weight and picks one uniformly;
   /// with UAD at 20 and CHARTBOOST at 80 both available, the 100-entry list gives 20% and 80%.
   /// </summary>
   AdProviders GetRandomProviderByPart(List<AdProviders> avaibleList) {
       AdProviders result = AdProviders.ANY;
       List<AdProviders> rndList = new List<AdProviders>();
       for (int i = 0; i < currentSettings.providers.Count; i++) {
           if (avaibleList.Contains(currentSettings.providers[i])) {
               for (int j = 0; j < currentSettings.parts[i]; j++) {
                   rndList.Add(currentSettings.providers[i]);
               }
           }
       }
       result = rndList[Random.Range(0, rndList.Count)];
       return result;
   }
}
