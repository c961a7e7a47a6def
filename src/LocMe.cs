/*
 * Sets this object's UI Text to the localized string for key and locType, wrapped in prefix and
 * suffix, at Awake; Delay repeats this after two frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class LocMe : MonoBehaviour
{
    public string key;
    public LocType locType;
    public string prefix;
    public string suffix;
    void Awake()
    {
        LocIt();
    }
    IEnumerator Delay()
    {
        for (int i = 0; i < 2; i++)
        {
            yield return null;
        }
        LocIt();
    }
    public void LocIt()
    {
        GetComponent<Text>().text = prefix + LocM2._LC2.GetLocText(key, locType) + suffix;
    }
}
