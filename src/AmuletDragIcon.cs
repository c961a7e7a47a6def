/*
 * Moves a dragged UI icon with the pointer while Fire1 is held, and on release asks Store to place
 * the item and destroys the icon. In forced mode the icon is pinned to forcedPos every frame until
 * ForcedRelease. GetMousePos is also what Amulet uses to find the slot under the pointer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AmuletDragIcon : MonoBehaviour
{
    public static AmuletDragIcon _AD;
    public RectTransform currentDraggIcon;
    public Camera uiCam;
    public bool forced;
    public Vector3 forcedPos;

    void Awake()
    {
        _AD = this;
    }

	void Start () {
	
	}

    void Update()
    {
        if (Store._S.dialogProcess)
        {
            return;
        }

        if (forced)
        {
            currentDraggIcon.transform.position = GetMousePos();
            return;
        }
        if (currentDraggIcon != null)
        {
            if (Input.GetButtonUp("Fire1"))
            {
                OnReleaseIcon();
            }
            else
            {
                if (Input.GetButton("Fire1"))
                {
                    currentDraggIcon.transform.position = GetMousePos();
                }
            }
        }
    }

    public void ForcedRelease()
    {
        OnReleaseIcon();
        forced = false;
    }

    public void SetDragIcon(RectTransform t)
    {
        currentDraggIcon = t;
    }

    public void OnReleaseIcon()
    {
        Store._S.SetItemToSlot();
        DestroyImmediate(currentDraggIcon.gameObject);
    }

    public Vector3 GetMousePos()
    {
        if (forced)
        {
            // Forced positions are used as given, with only the depth set; they are not converted
            // through uiCam.
            return new Vector3(forcedPos.x, forcedPos.y, 100f);
        }
        Vector3 mPos = Input.mousePosition;
        mPos.z = 100f;
        return uiCam.ScreenToWorldPoint(mPos);
    }
}
