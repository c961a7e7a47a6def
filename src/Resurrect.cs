/*
 * Runs the resurrect offer. A panel tweens in showing the gem cost, plus a video button when the
 * cost is 2 and a rewarded ad is available. ResurectProcess waits until gem becomes true or its
 * timer expires, then tweens the panel out and hides it. The buttons set gemButton to block repeat
 * presses. Gem payment runs through CheckGemsP and Buy, and video through ShowRewardedVideo; both
 * set KangooControl._KC.resurrect on success and set gem to end the wait.
 */
using UnityEngine;
using System.Collections;
using uTools;
using UnityEngine.UI;


public class Resurrect : MonoBehaviour {
		public static Resurrect _RM;
		public RectTransform resurrectPanel;

		public RectTransform innapPanel;

		public bool resurrectProcess;
		public bool gem;
		public bool gemButton;
		float resurrectTimer;
		public bool videoButton = true;
		int cost = 1;
		bool checkGemsProcess;
		public bool innap;


		// Use this for initialization
		void Awake () {
				_RM = this;
		}

		void Start () {
	
		}

		public void StartResurrectProcces(int costGems) {
				cost = costGems;
				// A cost of 1 is raised to 2, which is also the only cost at which the video
				// button appears.
				if(cost == 1) cost = 2;
				StartCoroutine(ResurectProcess(4.0f));
		}
	
		IEnumerator ResurectProcess(float time) {
				resurrectProcess = true;

				resurrectPanel.gameObject.SetActive(true);
				resurrectPanel.FindChild("Panel").GetComponent<uTweenPosition>().Play(PlayDirection.Forward);
				//ResurrectButtonGem
				resurrectPanel.FindChild("Panel").FindChild("ResurrectButtonGem").FindChild("CostText").GetComponent<Text>().text = cost.ToString();
				bool isAd = (cost == 2) && (AdManager._AM.IsRewarded().Count>0);
				resurrectPanel.FindChild("Panel").FindChild("ResurrectButtonVideo").gameObject.SetActive(isAd);

                resurrectTimer = 0.0f;
				gem = false; // watch Ad or get gems
				gemButton = false;

				float heartTimer = 0.0f;

				// On the first run the wait loop is skipped and the panel closes straight away.
				if(!GameMem._GM.IsFirstRun()) {
						while(!gem){
								resurrectTimer += Time.deltaTime;
								heartTimer += Time.deltaTime;
								// A heartbeat sound plays about once a second while the offer is
								// open.
								if(heartTimer > 1.0f) {
										heartTimer = 0.0f;
										SoundList._SL.PlaySound(6);
								}

								if(resurrectTimer >= time)
								{
										// On timeout with no button pressed, the buttons are
										// locked and the offer closes. If a button was pressed,
										// the loop keeps waiting for gem.
										if(!gem && !gemButton) {
												gemButton = true;
												break;
										}
								}

								yield return null;
						}

				} 
				resurrectPanel.FindChild("Panel").GetComponent<uTweenPosition>().Play(PlayDirection.Reverse);
				// The wait lets the reverse tween play before the panel is deactivated.
				yield return  new WaitForSeconds(0.5f);
				resurrectPanel.gameObject.SetActive(false);	
				resurrectProcess = false;
		}

		public void RunOver() {
				Debug.Log("RunOverButton!");
				// Ending the wait this way closes the offer without a resurrection.
				gem = true;
		}

		public void ResurectButtonGem() {
				// Presses are ignored once any button was used or the timer expired.
				if(gemButton) return;
				gemButton = true;
				Debug.Log("ResurrectButtonGem!");
				if(!checkGemsProcess) StartCoroutine(CheckGemsP());
		}


		public void ResurectButtonVideo () {
				if(gemButton) return;
				gemButton = true;
				Debug.Log("ResurrectButtonVideo!");
				StartCoroutine(ShowRewardedVideo());
		}

		IEnumerator ShowRewardedVideo ()
		{
                yield return StartCoroutine(AdManager._AM.ShowRewarded(false));

                StatsManager._ST.IncStat(StatsNames.TOTAL_RESSURECT_REWARDED_VIDEO);

                AdState adState = AdManager._AM.GetAdState();
				if(adState == AdState.COMPLETE) {
					yield return new WaitForSeconds(0.1f);
						SoundList._SL.PlaySound(1);
						Debug.Log ("REWARD PLAYER!> ");
						SoundList._SL.PlaySound(4);
						KangooControl._KC.resurrect = true;
						gem = true;
						StatsManager._ST.IncStat(StatsNames.TOTAL_RESSURECTIONS);
				}else {
						// An unfinished or failed ad still ends the wait, but grants no
						// resurrection.
						gem = true;
			      	Debug.Log("No REWARD");
				}
        Debug.Log("AdState>"+adState);
		}

		IEnumerator CheckGemsP() {
				checkGemsProcess = true;
				// Saved gems and the gems earned this session count together toward the cost.
				if(StatsManager._ST.GetStats(StatsNames.MAIN_GEMS) + GameManager._GM.GetTempStats(SessionStats.SESSION_GEMS) >= cost) {
						// BUY:
						StartCoroutine(Buy());
						checkGemsProcess = false;
						yield break;
				}
				// OPEN INNAP:
				innapPanel.gameObject.SetActive(true);
				innap = true;
				// input panel
				while(InnapMenu._IM.open) yield return null;

                resurrectTimer = 0.0f;
				gemButton = false;

				yield return null;
		
				checkGemsProcess = false;
		}

		IEnumerator Buy() {
				int sessionGems = GameManager._GM.GetTempStats(SessionStats.SESSION_GEMS);
				// Session gems are spent first, and saved gems cover only the shortfall.
				if(cost <= sessionGems){
						sessionGems -=cost;
						StatsManager._ST.AddStats(StatsNames.TOTAL_GEMS_SPENT, cost);
						GameManager._GM.SetTempStats(SessionStats.SESSION_GEMS, sessionGems);
						GameManager._GM.AddTempStats(SessionStats.RESSURECT_GEMS, cost);
				}else {
						//Substract gems from stats and temp:
						sessionGems -=cost;
						GameManager._GM.AddTempStats(SessionStats.RESSURECT_GEMS, cost);
						GameManager._GM.SetTempStats(SessionStats.SESSION_GEMS, 0);
						StatsManager._ST.AddStats(StatsNames.MAIN_GEMS, sessionGems);
						StatsManager._ST.AddStats(StatsNames.TOTAL_GEMS_SPENT, cost);
						sessionGems = 0;

				}
				SoundList._SL.PlaySound(4);
				KangooControl._KC.resurrect = true;
				StatsManager._ST.IncStat(StatsNames.TOTAL_RESSURECTIONS);

				gem = true;
				yield return null;
		}
}
