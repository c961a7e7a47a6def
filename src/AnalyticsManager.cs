/*
 * Provides a scene-wide instance that forwards named custom events, with or without parameters, to
 * Unity Analytics.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour {

    public static AnalyticsManager _AM;

    void Awake()
    {
        _AM = this;
    }

    public void SendEvent(string e)
    {
        Analytics.CustomEvent(e);
    }

    public void SendEvent(string e, Dictionary<string,object> dict)
    {
        Analytics.CustomEvent(e, dict);
    }
}
