/*
 * Draws a software cursor in OnGUI, sized to a fifth of the screen width and toggled by Fire2. It
 * shows the second texture while Fire1 is held, so cursorTex needs at least two entries. Awake
 * disables the component, so it stays idle until it is enabled again.
 */
using UnityEngine;

public class DebugCursor : MonoBehaviour
{
    public Texture2D[] cursorTex;

    int sizeX, sizeY;
    int cursorSize = 180;

    float offsetY;
    float offsetX;

    public bool show = false;

    private void Awake()
    {
        cursorSize = Screen.width / 5;
        sizeX = cursorSize;
        sizeY = cursorSize;

        enabled = false;
    }

    // Use this for initialization
    void Start()
    {
        Cursor.visible = false;

        offsetY = cursorSize / 3f;
        offsetX = cursorSize / 100f;
    }

    void Update()
    {
        if (Input.GetButtonDown("Fire2"))
        {
            show = !show;
        }
    }

    void OnGUI()
    {
        if (!show)
            return;

        int number = Input.GetButton("Fire1") ? 1 : 0;
        
        GUI.DrawTexture(new Rect(Event.current.mousePosition.x - cursorSize / 2 + offsetX, Event.current.mousePosition.y - cursorSize / 2 + offsetY, sizeX, sizeY), cursorTex[number]);
    }
}
