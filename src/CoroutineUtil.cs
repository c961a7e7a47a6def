using UnityEngine;
using System.Collections;

public static class CoroutineUtil
{
    // Coroutine with Delay using realtime instead of scaled time.
    //Время без учета Time.timeScale
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

}
