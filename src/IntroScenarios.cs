/*
 * Runs intro-scene animations as coroutines on this singleton: it toggles the Facebook panel,
 * requesting the leaderboard when the panel opens, and moves the main camera into place.
 */
using UnityEngine;
using System.Collections;

public class IntroScenarios : MonoBehaviour
{
    public static IntroScenarios _IS;
    bool showFBpanel = false;

    void Awake()
    {
        _IS = this;
    }

    public void FB_00()
    {
        StartCoroutine(FaceBook_00());
    }
    public void IntroCamForward()
    {
        StartCoroutine(IntroCameraForward());
    }

    IEnumerator FaceBook_00()
    {
        showFBpanel = !IntroMenu._IM.fbPanel.gameObject.activeSelf;
        if (showFBpanel)
        {
            IntroMenu._IM.fbPanel.gameObject.SetActive(true);

            Leaderboards._LD.GetLeaderBoard(string.Empty);
        }
        else
        {
            IntroMenu._IM.fbPanel.gameObject.SetActive(false);

        }
        yield return null;
    }

    /// <summary>
    /// Eases the main camera along a straight line from start to end with SmoothDamp, smooth time 2
    /// seconds, and stops once within 0.01 units of end. d starts at 100 so the loop runs at least
    /// once.
    /// </summary>
    IEnumerator IntroCameraForward()
    {
        Transform cam = Camera.main.GetComponent<Transform>();
        Vector3 start = new Vector3(-11, 1, -11);
        Vector3 end = new Vector3(-4.2f, 1, -6.85f);
        Vector3 dir = end - start;
        float d = 100;
        float vel = 0;
        float s = 0;
        float time = 2;
        while (d > 0.01f)
        {
            s = Mathf.SmoothDamp(s, 1, ref vel, time);
            cam.position = start + dir * s;
            d = Vector3.Distance(cam.position, end);
            yield return null;
        }

    }
}
