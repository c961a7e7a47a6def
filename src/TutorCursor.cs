/*
 * Builds a tutorial highlight: a mask camera renders into a RenderTexture shown by a RawImage,
 * while a cursor with four corner sprites and a quad mesh marks a rectangle. Init must run before
 * any sizing call, because it creates the texture, finds the quad and caches the corners.
 * SetCursorPos and SetCursorSize are the base steps; SetCursorSize rebuilds the quad from the
 * corners. The timed variants repeat those steps every frame in coroutines, and the material's
 * _Transparency value fades in a separate coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorCursor : MonoBehaviour
{
    public static TutorCursor _TC;

    public Canvas canvas;
    RenderTexture rt;
    public RectTransform rt_rect;
    public Transform cursor;
    public Camera camMask;
    MeshFilter quad;

    /// <summary>
    /// Corner sprites, which SetCursorSize places in this order: 0 top-left, 1 top-right, 2
    /// bottom-right, 3 bottom-left.
    /// </summary>
    Transform[] cursorCorners;
    void Awake()
    {
        _TC = this;
    }

    void Start()
    {
        // A zero time ends the fade after one frame, so the overlay starts at 1.
        SetAplhaValue(1, 0);
    }
    public void Init()
    {
        Turn(true);
        camMask.gameObject.SetActive(true);
        // The texture is half the rect's size and has an 8-bit depth buffer, so an 800x600 rect
        // gives 400x300.
        rt = new RenderTexture((int)(rt_rect.rect.size.x * .5f), (int)(rt_rect.rect.size.y * .5f), 8);
        rt_rect.GetComponent<RawImage>().texture = rt;
        rt_rect.GetComponent<RawImage>().material.mainTexture = rt;
        camMask.targetTexture = rt;

        quad = cursor.FindChild("Quad").GetComponent<MeshFilter>();
       
        // Two triangles, 0-1-2 and 2-3-0, cover the four vertices that SetQuadToCursorBorder later
        // takes from the corners. The UVs pair with those vertices in the same order.
        quad.mesh.SetTriangles(new int[] { 0, 1, 2, 2, 3, 0},0);
        quad.mesh.SetUVs(0,new List<Vector2>() { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) });
        cursorCorners = GetCursorCorners();
    }

    public void TurnRaycastCatch(bool turn)
    {
        rt_rect.GetComponent<Graphic>().raycastTarget = turn;
    }

    public void SetAplhaValue(float newVal, float time)
    {
        StartCoroutine(SetAlphaValueP(newVal, time));
    }

    IEnumerator SetAlphaValueP(float newVal, float time)
    {
        RawImage ri = rt_rect.GetComponent<RawImage>();
        Material mat = ri.material;
        // Each fade starts from the material's current value, not from a fixed one.
        float start = mat.GetFloat("_Transparency");
        float t = 0;
        while (t <= 1)
        {
            float v = Mathf.Lerp(start, newVal, t);
            mat.SetFloat("_Transparency", v);
            yield return null;
            // With a time of zero this step is infinite and the loop stops after one frame. The
            // assignment after the loop always sets the exact target.
            t += Time.deltaTime / time;
        }
        mat.SetFloat("_Transparency", newVal);
    }

    public void Turn(bool turn)
    {
        cursor.gameObject.SetActive(turn);
    }

    public void TurnAll(bool turn)
    {
        cursor.gameObject.SetActive(turn);
        rt_rect.gameObject.SetActive(turn);
    }

    public void SetFullScreenCursor()
    {
        RectTransform cv = canvas.GetComponent<RectTransform>();
        SetCursorSizeObj(cv);
    }
    public void SetCursorSizeObj(RectTransform obj)
    {
       
        // This is the rect's top-left corner in world space, and the next line gives the
        // bottom-right. With an identity transform, a rect at x -50, y -20 that is 100 by 40 gives
        // (-50,20) and (50,-20), which makes a size of (100,40).
        Vector3 objPos1 = obj.transform.TransformPoint(new Vector3(obj.rect.x, obj.rect.max.y));
        Vector3 objPos2 = obj.transform.TransformPoint(new Vector3(obj.rect.max.x,obj.rect.y));

        
        SetCursorPos(objPos1);
        SetCursorSize(new Vector3(objPos2.x - objPos1.x, objPos1.y - objPos2.y));
       
    }


    public Rect GetObjRect(RectTransform obj)
    {
        Rect r = new Rect();
        Vector3 objPos1 = obj.transform.TransformPoint(new Vector3(obj.rect.x, obj.rect.max.y));
        Vector3 objPos2 = obj.transform.TransformPoint(new Vector3(obj.rect.max.x, obj.rect.y));
        r.position = objPos1;
        r.size = new Vector3(objPos2.x - objPos1.x, objPos1.y - objPos2.y);
        return r;
    }

    void Update()
    {
        // quad stays null until Init runs, so pressing the right button does nothing before then.
        if(Input.GetButtonDown("Fire2") && quad != null)
        {
            SetQuadToCursorBorder();
        }
    }

    void SetQuadToCursorBorder()
    {
        quad.mesh.SetVertices(GetCursorBorders());
        quad.mesh.RecalculateBounds();
    }

    Transform[] GetCursorCorners()
    {
        Transform[] t = new Transform[4];
        SpriteRenderer[] sps = cursor.GetComponentsInChildren<SpriteRenderer>();
        // This takes the first four SpriteRenderers under the cursor, so the cursor needs at least
        // four or the indexing fails.
        for (int i = 0; i < 4; i++)
        { t[i] = sps[i].transform; }
        return t;
    }

    List<Vector3> GetCursorBorders()
    {
        // The corners are read again, then their world positions are mapped into the quad's local
        // space, where the mesh vertices live.
        cursorCorners = GetCursorCorners();
        List<Vector3> t = new List<Vector3>();
        for (int i = 0;i<4;i++)
        {
            t.Add(quad.transform.InverseTransformPoint(cursorCorners[i].position));
        }
        return t;
    }

    public void SetCursorPosSize(Vector3 pos, Vector2 size)
    {
        SetCursorPos(pos);
        SetCursorSize(size);
    }

    public void SetCursorPos(Vector3 pos)
    {
        // The cursor keeps its own depth and takes only x and y from pos.
        pos.z = cursor.position.z;
        cursor.position = pos;
    }

    public void SetCursorSize(Vector2 size)
    {
        // Corner 0 is not moved. The other three are placed from it, width along +x and height
        // along -y, so the rectangle grows right and down.
        cursorCorners[1].position = cursorCorners[0].position + Vector3.right * size.x;
        cursorCorners[2].position = cursorCorners[1].position - Vector3.up * size.y;
        cursorCorners[3].position = cursorCorners[0].position - Vector3.up * size.y;
        
        SetQuadToCursorBorder();
    }

    public Vector2 GetCursorSize()
    {
        Vector2 val = Vector2.zero;
        // Height is measured between corner 1 and corner 2, the right edge.
        val.x = cursorCorners[1].position.x - cursorCorners[0].position.x;
        val.y = cursorCorners[1].position.y - cursorCorners[2].position.y;
        return val;
    }

    public void SetCursorTime(Vector3 pos, Vector2 size, float time)
    {
        StartCoroutine(SetCursorTimeP(pos, size, time));
    }

    IEnumerator SetCursorTimeP(Vector3 pos, Vector2 size, float time)
    {
        Vector3 cPosStart = cursor.position;
        // The start size comes from the corners, so Init must have cached them.
        Vector3 sizeStart = GetCursorSize();
        float t = 0;
        while (t <= 1)
        {
            Vector3 currentPos = Vector3.Lerp(cPosStart, pos, t);
            Vector2 currentSize = Vector2.Lerp(sizeStart, size, t);
          
            SetCursorPosSize(currentPos, currentSize);
            yield return null;
            // A zero time finishes on the first frame. The call that collapses the cursor to zero
            // size relies on this.
            t += Time.deltaTime / time;
        }

        SetCursorPosSize(pos, size);
    }
}
