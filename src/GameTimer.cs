/*
 * Tracks total play time across sessions in PlayerPrefs and times individual rounds. StartTimer
 * saves the total, and NewCalc stops any running CalcTime and waits for it to finish before
 * starting a fresh one. Each finished round's time is appended to timeList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameTimer : MonoBehaviour 
{
	public static GameTimer _GT;
    public float currentTime;
    bool stop;
    bool pause;
    public List<float> timeList = new List<float>();
    int allGameTimer;

    void Awake()
    {
        _GT = this;
        allGameTimer = PlayerPrefs.GetInt("AllGameTime");
    }
    
    public void SaveTime()
    {
        // For example, 3600 stored seconds plus 125.7 since startup saves 3725. allGameTimer never
        // changes, so repeated saves do not double-count.
        int total = allGameTimer + (int)Time.realtimeSinceStartup;
        StatsManager._ST.SetStats(StatsNames.TOTAL_INGAME_TIME, total);
        PlayerPrefs.SetInt("AllGameTime",total);
    }

    public int GetAllGameTimer()
    {
        return(allGameTimer + (int)Time.realtimeSinceStartup);
    }
    public void StartTimer()
    {
        SaveTime();
        StartCoroutine(NewCalc());
    }


    IEnumerator NewCalc()
    {
        stop = true;
        // Waits for the previous CalcTime to record its time and clear calcProcess. On the first
        // call this passes immediately.
        while(calcProcess)
        {
            yield return null;
        }
        StartCoroutine(CalcTime());
    }
    public void Pause(bool p)
    {
        pause = p;
    }
    public void StopTimer()
    {
        stop = true;
    }
    bool calcProcess;
    IEnumerator CalcTime()
    {
        calcProcess = true;
        currentTime = 0;
        stop = false;
        pause = false;
        while(!stop)
        {
            if(!pause)
                currentTime += Time.deltaTime;
            yield return null;
        }
        timeList.Add(currentTime);
        calcProcess = false;
    }
    
}
