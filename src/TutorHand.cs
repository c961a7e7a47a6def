/*
 * Animates the tutorial hand pointer. The root transform mT sets position and rotation, while the
 * child hand transform handT takes scale and the poke motion. Awake caches the child's
 * SpriteRenderer or Image and hides the object, so _TH is available but not shown until
 * Turn(true). Tap and Release swap between sprites[1] and sprites[0], so at least two sprites are
 * needed. Turning on and off scales the hand over 0.3 seconds, and SetParent makes the root follow
 * another transform's x and y every frame until Unparent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorHand : MonoBehaviour
{
    public static TutorHand _TH;
    SpriteRenderer sr;
    Image img;
    public Sprite[] sprites;
    public bool ui;

    public Transform handT;
    public GameObject hand;
    public Transform mT;
    public Transform hdir;

    void Awake()
    {
        _TH = this;
        // Either component may be missing. SetSprite checks each before using it, so the hand
        // works on sprite or UI objects.
        sr = hand.GetComponent<SpriteRenderer>();
        img = hand.GetComponent<Image>();
        handT = hand.transform;
        mT = transform;
        // The object is deactivated only after _TH and the cached references are assigned, so
        // other scripts can still reach this instance.
        gameObject.SetActive(false);
    }

    void SetHandScale(Vector3 scale)
    {
        handT.localScale = scale;
    }

    public void SetRotate(float angle)
    {
        mT.rotation = Quaternion.Euler(0, 0, angle);
    }

    public void SetPosition(Vector3 pos)
    {
        mT.position = pos;
    }

    public void TapRelease(float time)
    {
        StartCoroutine(TapReleaseP(time));
    }

    IEnumerator TapReleaseP(float time)
    {
        Tap();
        yield return new WaitForSeconds(time);
        Release();
    }

    public void Tap()
    {
        SetSprite(sprites[1]);
    }

    public void Release()
    {
        SetSprite(sprites[0]);
    }

    public void SetSprite(Sprite s)
    {
        if (sr) { sr.sprite = s; }
        if (img) { img.sprite = s; }
    }

    public void Turn(bool turn)
    {
        if (turn)
        {
            // The object is activated before the coroutine starts because Unity cannot start
            // coroutines on an inactive GameObject.
            gameObject.SetActive(turn);
            StartCoroutine(Scale(turn));
        }
        else
        {
            StartCoroutine(Off());
        }
    }

    IEnumerator Off()
    {
        // The object is deactivated only after the scale-down finishes and one more frame passes.
        yield return StartCoroutine(Scale(false));
        yield return null;
        gameObject.SetActive(false);
    }



    IEnumerator Scale(bool turn)
    {
        Vector3 start = Vector3.zero, end = Vector3.one;
        if (!turn) { start = Vector3.one; end = Vector3.zero; }
        float time = .3f;
        float t = 0;
        while (t <= 1)
        {
            // Only the x values of start and end are used, and the eased scalar is applied
            // uniformly on all three axes. EaseInOutBack can overshoot, so the scale may pass 1 or
            // 0 briefly before the final set.
            float s = EasingFunction.EaseInOutBack(start.x, end.x, t);
            SetHandScale(Vector3.one * s);
            yield return null;
            t += Time.deltaTime / time;
        }
        SetHandScale(end);
    }

    public void Anim_PlayTo(bool show)
    {
        if (show) { StartCoroutine(PlayToAnimP()); }
        else
        {
            toAnim = false;
        }
    }
    bool toAnim = false;
    IEnumerator PlayToAnimP()
    {
        toAnim = true;
        Vector3 start = handT.transform.position;
        // The poke moves half a unit along the root's current up direction, so it follows the
        // rotation set by SetRotate.
        Vector3 dir = mT.transform.up; dir *= .5f;
        // toAnim is checked only after a full out-and-back cycle of 0.7 seconds, so stopping waits
        // for the cycle to finish.
        while (toAnim)
        {
            float time = .3f;
            float t = 0;
            while (t <= 1)
            {
                float s = EasingFunction.Linear(0, 1, t);
                handT.transform.position = start + dir * s;
                yield return null;
                t += Time.deltaTime / time;
            }

            time = .4f;
            t = 0;
            while (t <= 1)
            {
                float s = EasingFunction.Linear(1, 0, t);
                handT.transform.position = start + dir * s;
                yield return null;
                t += Time.deltaTime / time;
            }

        }
        // When the loop stops, the hand returns to the position it had when the animation started.
        handT.transform.position = start;
    }

    public bool parented;
    public Transform parent;
    public void SetParent(Transform parentT)
    {
        parent = parentT;
        parented = true;
        // Each call starts another follower coroutine. All of them read the shared parent field
        // and stop together when Unparent clears parented.
        StartCoroutine(CheckParent());
    }

    public void Unparent()
    {
        parented = false;
    }

    IEnumerator CheckParent()
    {
        while (parented)
        {
            // The hand keeps its own z and copies only the parent's x and y.
            mT.position = new Vector3(parent.position.x, parent.position.y, mT.position.z);
            yield return null;
        }
    }
}
