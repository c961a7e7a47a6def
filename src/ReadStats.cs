/*
 * On start, decodes serializedStats through StatsManager and writes a report into text. The report
 * gives total play time, then every stat whose name contains TOTAL_, then those containing MAX_,
 * then all stats. Each section scans the whole dictionary, so a stat can appear in more than one
 * section.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ReadStats : MonoBehaviour {

    public string serializedStats; //Переспись данных PlayFab спец. строкой
    public Dictionary<StatsNames, int> statsList = new Dictionary<StatsNames, int>();//Список статистически важной информации
    public Text text;   //Выводит данную статистики

	void Start () {
        //serialized data
        statsList = StatsManager.DecodeStatsString(serializedStats);
        Debug.Log(statsList.Count);

        //Show data
        Text t = text;
        // Play time is stored in seconds and shown as days:hours:minutes; 90061 seconds gives
        // 01:01:01.
        TimeSpan tS =  TimeSpan.FromSeconds(GetStat(StatsNames.TOTAL_INGAME_TIME));
        string gameTime = string.Format("{0:00}:{1:00}:{2:00}", tS.Days, tS.Hours, tS.Minutes);
        t.text = "All Game Time: " + gameTime + "\n";

        float videoPerM = (int)tS.TotalMinutes / (float)GetStat(StatsNames.TOTAL_REWARDED_VIDEO_SHOWS);
        
        t.text += ">>>>>>> STATS <<<<<<\n";
        t.text += ">>>>>>> TOTAL <<<<<<\n";
        foreach(KeyValuePair<StatsNames,int> param in statsList)
        {
            if(param.Key.ToString().Contains("TOTAL_"))
            { 
                t.text += param.Key.ToString() + ": " + param.Value + "\n";
            }
        }
        t.text += ">>>>>>> MAX <<<<<<\n";
        foreach (KeyValuePair<StatsNames, int> param in statsList)
        {
            if (param.Key.ToString().Contains("MAX_"))
            {
                t.text += param.Key.ToString() + ": " + param.Value + "\n";
            }
        }
        t.text += ">>>>>>> ALL <<<<<<\n";
        foreach (KeyValuePair<StatsNames, int> param in statsList)
        {
            t.text += param.Key.ToString() + ": " + param.Value + "\n";
        }
    }

    /// <summary>
    /// A stat absent from the decoded data reads as 0.
    /// </summary>
    int GetStat(StatsNames stat)
    {
        if (statsList.ContainsKey(stat))
        {
            return statsList[stat];
        }
        return 0; 
    }
}
