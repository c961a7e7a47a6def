/*
 * Exposes a sprite array through a static instance set in Start.
 */
using UnityEngine;

public class IconsManager : MonoBehaviour
{
    public static IconsManager _IM;
    public Sprite[] icons;
    void Start()
    {
        _IM = this;
    }
}
