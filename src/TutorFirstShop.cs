/*
 * Plays a scripted shop tutorial as one coroutine started by Play. It sets up the cursor overlay
 * and a blocking panel, waits until OkButton clears the okButton flag, and then moves the
 * TutorHand over each shop control. At each control it swaps the hand sprite and invokes that
 * Button's onClick as if it had been tapped. Steps run strictly in sequence through yielded waits
 * and MoveTo calls, except the drag step, where movement and icon tracking run side by side.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorFirstShop : MonoBehaviour
{
    public static TutorFirstShop _TFS;
    public RectTransform canvas;

    public RectTransform buyButton;
    public RectTransform itemContents;
    public ScrollRect scrollItem;
    public RectTransform coinButton;
    public RectTransform itemImage;
    public RectTransform amuletRaw;
    public RectTransform backButton;
    public RectTransform shopButton;

    public RectTransform blockPanel;

    void Awake()
    {
        _TFS = this;
    }

    void Start()
    {

    }

    public void Play()
    {
        StartCoroutine(PlayTutor());
    }

    IEnumerator PlayTutor()
    {
        // Init has to come first, because it caches the cursor corners that every later cursor
        // call indexes.
        TutorCursor._TC.Init();
        TutorCursor._TC.SetAplhaValue(.8f, 0);

        Transform handT = TutorHand._TH.mT;
        Debug.Log("START TUTOR FIRST SHOP");
        yield return new WaitForSeconds(1);

        blockPanel.gameObject.SetActive(true);

        yield return null;

        // The flag is cleared one frame after the block panel appears, before the player confirms
        // anything.
        GameMem._GM.tutorFirstShop = false;

        // A zero time collapses the cursor to zero size at its current position within one frame.
        TutorCursor._TC.SetCursorTime(TutorCursor._TC.cursor.position, Vector2.zero, 0);
        yield return new WaitForSeconds(1);
        SoundList._SL.PlaySound(SoundList.Sounds.Say);
        blockPanel.FindChild("BorderText").gameObject.SetActive(true);
        blockPanel.FindChild("Button").gameObject.SetActive(true);
        // The flag is set again here so the loop below holds until OkButton clears it.
        okButton = true;
        while (okButton)
        {
            yield return null;
        }
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);
        blockPanel.FindChild("BorderText").gameObject.SetActive(false);
        blockPanel.FindChild("Button").gameObject.SetActive(false);

        yield return new WaitForSeconds(1);
        TutorCursor._TC.SetAplhaValue(.4f, 1);
        TutorHand._TH.SetRotate(0);
        TutorHand._TH.Turn(true);
        yield return new WaitForSeconds(1);

        float cursorSize = 8;
        // The cursor grows to an 8 by 8 square over one second.
        TutorCursor._TC.SetCursorTime(TutorCursor._TC.cursor.position, Vector2.one * cursorSize, 1);
        yield return new WaitForSeconds(1);

        // This puts the cursor's top-left corner half a size left of and above the hand. With the
        // hand at (10,5), the cursor goes to (6,9) and spans x 6 to 14, y 9 to 1, centred on the
        // hand.
        TutorCursor._TC.cursor.position = handT.position + (-Vector3.right * (cursorSize * .5f) + Vector3.up * (cursorSize * .5f));

        // Keeping the world position lets the square follow the hand from here on without jumping.
        TutorCursor._TC.cursor.SetParent(handT,true);
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);


        yield return StartCoroutine(MoveTo(handT, shopButton.transform.position + Vector3.up, 1));
        yield return new WaitForSeconds(1);
        TutorHand._TH.Tap();
        yield return new WaitForSeconds(.2f);
        shopButton.GetComponent<Button>().onClick.Invoke();
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Release();

        yield return new WaitForSeconds(1);

        // GetChild(5) is the sixth item, so itemContents needs at least six children.
        yield return StartCoroutine(MoveTo(handT, itemContents.GetChild(5).transform.position, 1));
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Tap();
        itemContents.GetChild(5).GetComponent<Button>().onClick.Invoke();
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);

        yield return new WaitForSeconds(1);
        // The hand is parented to the item so the scroll below carries it along.
        handT.SetParent(itemContents.GetChild(5), true);
        float s = scrollItem.horizontalNormalizedPosition;
        float e = .5f;
        float t = 0;
        while (t <= 1)
        {

            scrollItem.horizontalNormalizedPosition = EasingFunction.EaseInOutQuint(s, e, t);
            yield return null;
            // Dividing by 2 makes each pass take two seconds, first eased toward 0.5 and then back
            // to where it started.
            t += Time.deltaTime / 2;
        }
        yield return new WaitForSeconds(.2f);
        t = 0;
        while (t <= 1)
        {

            scrollItem.horizontalNormalizedPosition = EasingFunction.EaseInOutQuint(e, s, t);
            yield return null;
            t += Time.deltaTime / 2;
        }
        TutorHand._TH.Release();

        SoundList._SL.PlaySound(SoundList.Sounds.Say2);
        handT.SetParent(canvas, true);
        // Local scale is reset because reparenting with the world position kept can change it to
        // keep the world scale.
        handT.localScale = Vector3.one;
        yield return new WaitForSeconds(.2f);
        yield return StartCoroutine(MoveTo(handT, itemContents.GetChild(0).transform.position, 1));
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Tap();
        itemContents.GetChild(0).GetComponent<Button>().onClick.Invoke();
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Release();

        yield return new WaitForSeconds(1);
        yield return StartCoroutine(MoveTo(handT, buyButton.transform.position, 1));
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Tap();
        buyButton.GetComponent<Button>().onClick.Invoke();
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Release();

        yield return new WaitForSeconds(1);
        yield return StartCoroutine(MoveTo(handT, coinButton.transform.position, 1));
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Tap();
        coinButton.GetComponent<Button>().onClick.Invoke();
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Release();

        yield return new WaitForSeconds(1);
        yield return StartCoroutine(MoveTo(handT, itemImage.transform.position, 1));
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Tap();
        AmuletDragIcon._AD.forced = true;
        // While forced is set, the drag icon is placed at forcedPos, which the loop below updates
        // every frame.
        AmuletDragIcon._AD.forcedPos = handT.position;
        Store._S.forceDrag = true;
        Store._S.DragIcon();
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);
        // Moving the panel to the last sibling draws it above the shop elements during the drag.
        blockPanel.SetAsLastSibling();
        // This MoveTo is not awaited, so it runs alongside the tracking loop. Both take two
        // seconds, so the icon follows the hand for the whole move.
        StartCoroutine( MoveTo(handT, amuletRaw.transform.position, 2));
        t = 0;
        while(t<=1)
        {
            AmuletDragIcon._AD.forcedPos = handT.position;
            yield return null;
            t += Time.deltaTime / 2;
        }
        TutorHand._TH.Release();
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);
        // The forced drag is released and the store's flag is cleared, in that order, after the
        // hand reaches the amulet target.
        AmuletDragIcon._AD.ForcedRelease();
        Store._S.forceDrag = false;


        yield return new WaitForSeconds(1);
        yield return StartCoroutine(MoveTo(handT, backButton.transform.position, 1));
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Tap();
        backButton.GetComponent<Button>().onClick.Invoke();
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);
        yield return new WaitForSeconds(.2f);
        TutorHand._TH.Release();
        SoundList._SL.PlaySound(SoundList.Sounds.Say2);

        yield return new WaitForSeconds(1);
        TutorHand._TH.Turn(false);
        // The block panel is hidden last, after the hand has started scaling away.
        blockPanel.gameObject.SetActive(false);

    }

    IEnumerator MoveTo(Transform obj, Vector3 end, float time)
    {
        Vector3 start = obj.position;
        Vector3 dir = end - start;
        float t = 0;
        while (t <= 1)
        {
            // EaseInOutQuint maps the raw progress t to an eased fraction of the straight path
            // from start to end.
            float s = EasingFunction.EaseInOutQuint(0, 1, t);
            obj.position = start + dir * s;
            yield return null;
            t += Time.deltaTime / time;
        }
        // The loop can stop short of t equal to 1, so the object is snapped onto the target.
        obj.position = end;
    }

    /// <summary>
    /// The field starts as true, and OkButton is the only code that sets it to false.
    /// </summary>
    bool okButton = true;
    public void OkButton()
    {
        okButton = false;
    }
}
