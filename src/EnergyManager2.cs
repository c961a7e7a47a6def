/*
 * Tracks a regenerating energy stock of at most five points, with one point returning for every
 * 600 seconds of real UTC time, and saves it through PlayerPrefsSerializer under one key.
 * GetEnergy spends a point and starts the TikTak coroutine. While energy is below max, TikTak
 * refreshes every registered Text label about once a second. Each refresh calls CalcCurrentEnergy,
 * the only place where elapsed time becomes restored points. FillEnergy restores the full stock,
 * either when called directly or after a rewarded ad. When a saved option equals a fixed value,
 * the component disables itself and GetEnergy grants every request.
 */
#pragma warning disable 4014
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class EnergyState2 {
    public int energy;
    public long startCalcTime;

    public EnergyState2(int currentEnergy, long startCalcSeconds) {
        energy = currentEnergy;
        startCalcTime = startCalcSeconds;
    }
}
public class EnergyManager2 : MonoBehaviour {
    public static EnergyManager2 _EM2;


    public List<Text> updateTextes = new List<Text>();

    int used = 0;
    int timer = 0;



    /// <summary>
    /// These are the cap on points and the seconds needed per restored point; both feed the restore
    /// arithmetic in CalcCurrentEnergy.
    /// </summary>
    private int max = 5;
    private int timeGen = 600; // 10 mins

    [SerializeField]
    private EnergyState2 mainState;

    private bool tickTok = false;

    // Use this for initialization
    void Awake() {
        // This is set before the early return, so _EM2 points at this instance even when it
        // disables itself.
        _EM2 = this;

        if (GameMem._GM.GetOptSaves(OptTypes.IE) == 2201) {
            enabled = false;
            return;
        }


        mainState = GetSavedState();
        // With no saved state, the stock starts full and its timer starts now.
        if (mainState == null) {
            mainState = new EnergyState2(max, GetTotalSeconds());
        }

        if (mainState.energy < max) {
            StartCoroutine(TikTak());
        }

    }

    public void FillEnergy() {
        mainState.energy = max;
        SetStartCalcTime();
        UpdateTextes();
    }

    public bool GetEnergy() {
        if (GameMem._GM.GetOptSaves(OptTypes.IE) == 2201) { return true; }


        if (mainState.energy > 0) {
            // Spending from a full stock restarts the timer. Otherwise the time spent at max would
            // count, and the next refresh would at once give back the point just spent.
            if (mainState.energy == max) {
                SetStartCalcTime();
            }
            mainState.energy--;
            SaveEnergyState(mainState);
            // tickTok stops a second TikTak coroutine from starting.
            if (!tickTok) {
                StartCoroutine(TikTak());
            }
            return true;
        }
        return false;
    }

    public int CalcCurrentEnergy() {
        if (mainState.energy == max) return mainState.energy;
        long delta = GetTotalSeconds() - mainState.startCalcTime;
        // This counts whole intervals. For example, start 1000 and now 2500 give delta 1500 and 2
        // points; the start then moves on by 1200 to 2200, keeping the 300-second remainder toward
        // the next point.
        int restorePointAmount = (int)(delta / timeGen);
        if (restorePointAmount == 0) {
            // When nothing is due, an unchanged copy of the state is saved whenever the elapsed
            // seconds are a multiple of 10.
            if (delta % 10 == 0) {
                EnergyState2 ss = new EnergyState2(mainState.energy, mainState.startCalcTime);
                SaveEnergyState(ss);
            }
            return mainState.energy;
        } else {
            mainState.startCalcTime += restorePointAmount * timeGen;
            // The clamp keeps the stock at max however long the app was closed.
            mainState.energy = Mathf.Clamp(mainState.energy + restorePointAmount, 0, max);
            SaveEnergyState(mainState);
            if (mainState.energy == max) return mainState.energy;
            return mainState.energy;
        }


    }

    private long GetTotalSeconds() {
        // Seconds since DateTime.MinValue in UTC, so a change of local time zone does not shift
        // the timer.
        return (long)new TimeSpan(DateTime.UtcNow.Ticks).TotalSeconds;
    }



    private void SetStartCalcTime() {
        mainState.startCalcTime = GetTotalSeconds();
        SaveEnergyState(mainState);
    }

    private void SaveEnergyState(EnergyState2 e) {
        PlayerPrefsSerializer.Save("savedEnergyState", e);

    }

    private EnergyState2 GetSavedState() {
        return PlayerPrefsSerializer.Load<EnergyState2>("savedEnergyState");
    }

    public void GetRewardedVideo() {
        Debug.Log("GetRewardedButton");
        StartCoroutine(ShowRewardedVideo());
    }

    IEnumerator ShowRewardedVideo() {
        yield return StartCoroutine( AdManager._AM.ShowRewarded(false));

        if (AdManager._AM.GetReward()) {
            yield return new WaitForSeconds(0.1f);
            FillEnergy();
        } else {
            Debug.Log("No REWARD");
        }
    }

    IEnumerator TikTak() {
        tickTok = true;
        float sec = 0;
        while (mainState.energy < max) {
            // Unscaled time keeps the refresh running while Time.timeScale is zero; the leftover
            // fraction is dropped at each reset.
            sec += Time.unscaledDeltaTime;
            if (sec >= 1) {
                sec = 0f;
                UpdateTextes();
            }
            yield return null;
        }

        // One last refresh after the loop, so the labels show the full stock.
        UpdateTextes();
        tickTok = false;

    }

    public void AddUpdateText(Text text) {
        // Duplicates are ignored, so a label is written only once per refresh.
        if (updateTextes.Contains(text)) return;
        updateTextes.Add(text);
    }
    void UpdateTextes() {
        if (updateTextes.Count == 0) return;

        // Countdown to the next point; for example, 125 seconds since the start gives 475, shown
        // as 07:55.
        string tt = GetTimeText(timeGen - (GetTotalSeconds() - mainState.startCalcTime));
        int e = CalcCurrentEnergy();


        // The loop runs backwards so that removing destroyed labels, which compare equal to null
        // in Unity, does not skip the next entry.
        for (int i = updateTextes.Count - 1; i >= 0; i--) {
            if (updateTextes[i] == null) {
                updateTextes.RemoveAt(i);
                continue;
            }

            // Labels show the point count while any points remain, and the countdown only at zero.
            if (e > 0) {
                updateTextes[i].text = e.ToString();
            } else {
                updateTextes[i].text = tt;
            }
        }


    }

    string GetTimeText(long t) {
        // Only minutes and seconds are formatted, which covers the 600-second interval.
        TimeSpan time = TimeSpan.FromSeconds(t);
        string timeText = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
        return timeText;

    }
}
