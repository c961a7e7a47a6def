/*
 * Holds a scene-wide instance and a panel reference set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;

public class MainAdScene : MonoBehaviour
{
    public static MainAdScene _MAS;
    public RectTransform currentPanel;

    void Awake()
    {
        _MAS = this;
    }
	void Start () {
	
	}
}
