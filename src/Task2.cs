/*
 * Serializable plain data for one task: name, type, stat links, two integer values, two flags and
 * stars.
 */
using UnityEngine;

[System.Serializable]
public class Task2
{
    public TaskNames taskName;
    public TaskTypes taskType;

    public StatsNames statName;
    public SessionStats tempStat;

    public int countValue;
    public int completeValue;

    public bool oneSession;
    public bool complete;

    public int stars;
}
