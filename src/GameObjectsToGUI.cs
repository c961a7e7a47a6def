/*
 * Copies a world sprite into a UI Image on the canvas. The image is placed at the sprite's
 * main-camera screen position and sized 100x100.
 */
using UnityEngine;

public class GameObjectsToGUI : MonoBehaviour
{
    public static GameObjectsToGUI _GG;
    public GameObject imagePrefab;
    public RectTransform canvas;
    void Awake()
    {
        _GG = this;
    }
    public static Vector2 GetGameObjectPosInScreen(Vector3 pos)
    {
        // WorldToScreenPoint returns pixel coordinates, and the cast to Vector2 drops the depth.
        return((Vector2)Camera.main.WorldToScreenPoint(pos));
    }
    public RectTransform CreateSpriteFromObject(SpriteRenderer sr)
    {
        GameObject go = Instantiate(imagePrefab);
        RectTransform rt = go.GetComponent<RectTransform>();
    	rt.SetParent(canvas,false);
    	
    	rt.GetComponent<UnityEngine.UI.Image>().sprite = sr.sprite;

    	rt.position = GetGameObjectPosInScreen(sr.transform.position);

        rt.sizeDelta = new Vector2(100,100);
    	return(rt);
    }

}
