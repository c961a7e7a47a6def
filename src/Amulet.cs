/*
 * Runs the amulet's equipment slots. After the first frame it pads the equipped list to the
 * market's slot count, loads a layout prefab named for that count, puts a slot on each of its
 * points and shows each equipped item's icon. Each frame, a press over a slot makes it the active
 * slot and shows its item, and keeping the button held moves that item back to the bag. The slot
 * under the pointer is found by mapping the pointer onto amuletScreen and sphere-casting from
 * amuletCam. PlaceSpriteToSlot handles drops onto that slot. The slots list and GamesMarket's
 * equipedList share indices, and activeSlot carries the chosen slot between the press, drop and
 * particle code.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Amulet : MonoBehaviour
{
    /// <summary>
    /// Scene-wide instance assigned in Awake.
    /// </summary>
    public static Amulet _A;
    public Transform amuletCam;
    public GameObject slotPrefab;
    public GameObject starPrefab;
    public Transform starContainer;
    public Transform mT;
    public RectTransform amuletScreen;
    /// <summary>
    /// Instantiated layout whose child points each hold one slot.
    /// </summary>
    private Transform slotsPoints;

    //slotsLogic
    private Transform activeSlot;
    /// <summary>
    /// Set on the frame a slot is pressed, and cleared on release or after one removal, so a held
    /// press takes the item out at most once.
    /// </summary>
    private bool drag = false;

    //amuletGFX
    public Transform amuletStarsParticles;

    /// <summary>
    /// slots[i] shows equipedList[i]; both are built in the same order.
    /// </summary>
    public List<Transform> slots = new List<Transform>();
    public List<Transform> stars = new List<Transform>();


    void Awake()
    {
        _A = this;
        // SetupAmulet runs at the end of the first frame, after every Awake and Start has run.
        StartCoroutine(StartDelay());
    }

    void Start()
    {
    }

    IEnumerator StartDelay()
    {
        yield return new WaitForEndOfFrame();
        SetupAmulet();
    }

    void Update()
    {
        // Slot input is ignored while a Store dialog is open.
        if (Store._S.dialogProcess)
        {
            return;
        }

        //Remove to bag
        if (Input.GetButton("Fire1") && drag)
        {
            int id = GetActiveSlotID();
            if (GamesMarket._Market.equipedList[id] != -1)
            {
                Store._S.DragIcon();
                UnsetSprite(id);
                GamesMarket._Market.equipedList[id] = -1;
                Debug.Log("Drag!");
            }
            drag = false;
        }

        //Put from equip
        if (Input.GetButtonDown("Fire1") && SetActiveSlot(GetSlot()))
        {
            Store._S.ShowActiveSlotItem(GamesMarket._Market.equipedList[GetActiveSlotID()]);
            drag = true;
        }

        if (Input.GetButtonUp("Fire1"))
        {
            drag = false;
        }
    }

    /// <summary>
    /// Used when an item is dropped. If the pointer is over a slot, it shows the sprite there with
    /// particles and a sound and returns that slot's index for the caller to record; otherwise it
    /// returns -1 and changes nothing.
    /// </summary>
    public int PlaceSpriteToSlot(Sprite s)
    {
        if (SetActiveSlot(GetSlot()))
        {
            SetSprite(s);
            SetParticles();
            SoundList._SL.PlaySound(SoundList.Sounds.btnShine);
            return GetActiveSlotID();
        }
        return -1;
    }

    /// <summary>
    /// Finds the active slot's position in slots by comparing transforms, which is also its index
    /// in equipedList; returns -1 when the active slot is not in the list.
    /// </summary>
    private int GetActiveSlotID()
    {
        int result = 0;
        foreach (Transform sl in slots)
        {
            if (activeSlot.Equals(sl))
            {
                return result;
            }
            result++;
        }
        return -1;
    }

    private Transform GetSlot()
    {
        // Hit test: the pointer position from AmuletDragIcon is mapped to amulet camera pixels and
        // turned into a camera ray. A sphere of radius 0.25 is cast up to 100 units against layer
        // 27 only, returning the transform hit or null.
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = AmuletDragIcon._AD.GetMousePos();
        Vector2 ppos = GetClickCoords(ped);
        Ray r;
        r = new Ray();
        r.origin = amuletCam.position;
        r = amuletCam.GetComponent<Camera>().ScreenPointToRay(ppos);
        RaycastHit hit;
        if (Physics.SphereCast(r.origin, 0.25f,r.direction, out hit, 100f, 1 << 27))
        {
            return hit.transform;
        }
        return null;
    }

    //Sprite
    private void SetSprite(int slotID, Sprite s)
    {
        // slotID must be a valid index into slots; the sprite goes on the slot's child named item
        // and is made visible.
        SpriteRenderer sr = slots[slotID].FindChild("item").GetComponent<SpriteRenderer>();
        sr.sprite = s;
        sr.enabled = true;
    }

    private void SetSprite(Sprite s)
    {
        // activeSlot must already be set.
        SpriteRenderer sr = activeSlot.FindChild("item").GetComponent<SpriteRenderer>();
        sr.sprite = s;
        sr.enabled = true;
    }

    public void UnsetSprite(int slotID)
    {
        // Only the visual is cleared; updating equipedList is left to the caller.
        SpriteRenderer sr = slots[slotID].FindChild("item").GetComponent<SpriteRenderer>();
        sr.sprite = null;
        sr.enabled = false;
    }

    private bool SetActiveSlot(Transform result)
    {
        // A miss keeps the previous active slot and reports false.
        if (result == null)
        {
            return false;
        }
        activeSlot = result;
        return true;
    }

    /// <summary>
    /// Respect Image Mode, Scale mode, resolution
    /// </summary>
    private Vector2 GetClickCoords(PointerEventData dat)
    {
        // Maps a point on amuletScreen to the amulet camera's pixel coordinates so GetSlot can
        // build a ray; returns zero when the point cannot be mapped onto the rect.
        Vector2 localCursor;
        Camera ecm = amuletCam.GetComponent<Camera>();
        Vector2 mPos = dat.position;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(amuletScreen, mPos, null, out localCursor))
        {
            return Vector2.zero;
        }
        // Coordinates are truncated to whole units; (int)width is taken before halving, so a
        // 401-wide rect shifts by 200.
        int posX = (int)localCursor.x;
        int posY = (int)localCursor.y;

        //Respect image mode
        if (posX < 0)
        {
            // Adding half the size moves the origin from a centred pivot to the lower-left corner,
            // so x runs 0..width and y 0..height.
            posX += (int)amuletScreen.rect.width / 2;
        }
        else
        {
            posX += (int)amuletScreen.rect.width / 2;
        }
        if (posY > 0)
        {
            posY += (int)amuletScreen.rect.height / 2;
        }
        else
        {
            posY += (int)amuletScreen.rect.height / 2;
        }
        //---------------
        Vector2 pos = new Vector2(posX, posY);
        Vector2 result = new Vector2();

        //Screen rect respect
        result.x = ecm.pixelRect.xMax * (pos.x / amuletScreen.sizeDelta.x);
        result.y = ecm.pixelRect.yMax * (pos.y / amuletScreen.sizeDelta.y);
        return result;
    }

    private void DebugPoint(PointerEventData ped)
    {
        Vector2 localCursor;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(amuletScreen, ped.position, ped.pressEventCamera, out localCursor))
        {
            return;
        }
        Debug.Log("LocalCursor:" + localCursor);
    }
    //--------
    //Setup Amulet on live
    public void SetupAmulet()
    {
        // Pads equipedList with -1 (empty) up to the market's slot count; a longer list is kept as
        // is, and its count picks the layout. Example: 6 slots and 4 entries adds two -1 entries
        // and loads amulet_6_slots. More than 8 entries hides the sings object.
        int slots = GamesMarket._Market.GetSlotsSize();
        if (GamesMarket._Market.equipedList.Count < slots)
        {
            for (int i = GamesMarket._Market.equipedList.Count; i < slots; i++)
            {
                GamesMarket._Market.equipedList.Add(-1);
            }
        }
        int slotsNumber = GamesMarket._Market.equipedList.Count;
        if (slotsNumber > 8)
        {
            mT.FindChild("amules_03").FindChild("sings").gameObject.SetActive(false);
        }
        slotsPoints = CreateSlotsPoints(slotsNumber);
        CreateAllSlots(slotsPoints);
        FillAllSlots();
    }

    //Fill
    public void FillAllSlots()
    {
        // i follows slots; entries of -1 stay empty, and the others show the icon at their market
        // item's iconID.
        int i = 0;
        foreach (int p in GamesMarket._Market.equipedList)
        {
            ShopItem si = GamesMarket._Market.GetMarketItem(p);
            if (p > -1)
            {
                SetSprite(i, GamesMarket._Market.iconsList[si.iconID]);
            }
            i++;
        }
    }
    //Slots
    private void CreateAllSlots(Transform sp)
    {
        slots = new List<Transform>();
        Transform[] tr = sp.GetComponentsInChildren<Transform>();
        // Index 0 is sp itself, so slots start at 1; every deeper descendant of the layout also
        // gets a slot, in hierarchy order.
        for (int i = 1; i < tr.Length; i++)
        {
            slots.Add(CreateSlot(tr[i]));
        }
    }

    /// <summary>
    /// Loads the layout for the given slot count and attaches it to mT with zero local position and
    /// rotation.
    /// </summary>
    private Transform CreateSlotsPoints(int id)
    {
        //Get slot container by ID
        GameObject obj = GetSlotsPrefab(id);
        obj.transform.SetParent(mT, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;        
        return obj.transform;
    }

    private Transform CreateSlot(Transform p)
    {
        GameObject obj = Instantiate(slotPrefab);
        obj.transform.SetParent(p, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        return obj.transform;
    }

    //Stars
    private void CreateAllStars()
    {
        // Rebuilds the star ring from scratch: one star per starsToNext, fanned out, with the
        // first currentStars lit.
        DestroyStars();
        for (int i = 0; i < LevelManager._LM.charLevel.starsToNext; i++)
        {
            stars.Add(CreateStar(starContainer));
        }
        PositionStars();
        SetLevelStars();
    }

    private Transform CreateStar(Transform p)
    {
        GameObject obj = Instantiate(starPrefab);
        obj.transform.SetParent(p, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        return obj.transform;
    }

    //GFX
    public void SetParticles()
    {
        // Puts the particles 0.3 units behind the active slot, on the side away from amuletCam,
        // then plays them; activeSlot must be set.
        amuletStarsParticles.position = activeSlot.position - (amuletCam.position - activeSlot.position).normalized * 0.3f;
        amuletStarsParticles.GetComponent<ParticleSystem>().Play();
    }
    //Rebuild slots (backpack)
    public void RebuildSlots()
    {
        // For slots on direct children of the layout, slots[0].parent.parent is the layout
        // instance. It is destroyed at once so the new layout never sits beside it. Needs at least
        // one slot.
        DestroyImmediate(slots[0].parent.parent.gameObject);
        slots = new List<Transform>();
        SetupAmulet();
    }
    //delete
    public void DestroyStars()
    {
        // Destroys from the end, then starts a new empty list.
        for (int i = stars.Count - 1; i >= 0; i--)
        {
            DestroyImmediate(stars[i].gameObject);
        }
        stars = new List<Transform>();
    }

    private void PositionStars()
    {
        int total = LevelManager._LM.charLevel.starsToNext;
        float startAngle = 0f;
        float angleStep = 15f;
        angleStep = 30f;
        // Centres the fan on 0 degrees with 30-degree steps: 5 stars give 300, 330, 360, 390 and
        // 420; 4 give 315, 345, 375 and 405.
        startAngle = 360f - angleStep * (total - 1) / 2;
        for (int i = 0; i < total; i++)
        {
            stars[i].localRotation = Quaternion.Euler(0f, 0f, startAngle + angleStep * i);
        }
    }

    //paint Stars
    public void SetLevelStars()
    {
        // The first currentStars stars show their sprite and mesh children, and the rest hide
        // them; stars must hold at least starsToNext entries.
        for (int i = 0; i < LevelManager._LM.charLevel.starsToNext; i++)
        {
            if (i < LevelManager._LM.charLevel.currentStars)
            {
                stars[i].GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                stars[i].GetChild(0).GetChild(1).GetComponent<MeshRenderer>().enabled = true;
            }
            else
            {
                stars[i].GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
                stars[i].GetChild(0).GetChild(1).GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }

    private GameObject GetSlotsPrefab(int slots)
    {
        // The path carries the slot count, as in AmuletSlots/amulet_6_slots; unused assets are
        // unloaded after instantiating.
        GameObject go = (GameObject)Resources.Load("AmuletSlots/amulet_" + slots + "_slots");
        GameObject result = Instantiate(go);
        Resources.UnloadUnusedAssets();
        return result;
    }
}
