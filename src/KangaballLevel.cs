/*
 * Runs the setup for a hoop round as a coroutine. It sets the game menu, lays road through
 * GenLevel, and places a plane 55 units past the given position with the basket beside it. It then
 * eases the camera there over about one second while the hoop animation plays. Next it spawns the
 * ball with a parented shadow, waits a second, links the ball's sphere collider to the net cloth
 * and passes the basket position to Kangaball. Every spawned object is recorded in objs so
 * ClearAll can destroy it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KangaballLevel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static KangaballLevel _KL;

    public GameObject basketPrefab;
    public GameObject ballPrefab = null;
    public GameObject emptyPlanePrefab = null;
    public GameObject ballShadowPrefab = null;

    public GameObject pointPrefab = null;
    public GameObject point2Prefab = null;
    public int pointCount = 10;
    public List<GameObject> objs = new List<GameObject>();

    void Awake()
    {
        _KL = this;
    }

    void Start()
    {

    }

    public Transform CreateBasket()
    {
        GameObject b = GameObject.Instantiate(basketPrefab);
        return b.transform;
    }

    public void Init(Vector3 pos)
    {
       StartCoroutine(MoveToBasket(pos));
    }

    IEnumerator MoveToBasket(Vector3 basketPos)
    {
        // A fresh list on each call, so ClearAll only destroys objects from the latest setup.
        objs = new List<GameObject>();

        if (GameManager._GM)
            GameManager._GM.gameMenu = GameManager.GameMenu.Kangoball;

        GenLevel._GL.SetSimpleRoad(5);

        GenLevel._GL.noGround = false;
        GenLevel._GL.SetNext(basketPos.x + 40);
        // Waits one frame after the road changes before placing anything.
        yield return null;

        basketPos += Vector3.right * 55;
        var plane = GameObject.Instantiate(emptyPlanePrefab);
        objs.Add(plane);
        plane.transform.position = basketPos;

        Transform cam = Camera.main.transform;
        Vector3 start = cam.position;
        // This is an offset, not a target: at s = 1 the camera reaches the plane's x at height
        // 2.75, keeping its own z.
        Vector3 end = new Vector3(basketPos.x, 2.75f, cam.position.z) - cam.position;

        Quaternion startR = cam.rotation;
        Quaternion endR = Quaternion.Euler(new Vector3(-10, 0, 0));

        var basket = CreateBasket();
        objs.Add(basket.gameObject);
        GenLevel._GL.target = cam;
        // The basket sits 5 units left of the plane, while the ball later spawns 5 right and 5 up
        // from it.
        basket.position = basketPos - Vector3.right * 5;

        float time = 1;
        bool inst = false;

        // With time = 1 the loop lasts about one second; t never reaches 1, so the camera can stop
        // slightly short of the full offset.
        for (float t = 0f; t < 1f; t += Time.deltaTime / time)
        {
            float s = EasingFunction.EaseInOutQuad(0, 1, t);
            cam.transform.position = start + end * s;
            // The hoop intro fires once, during the last 15 percent of the camera move.
            if (t > 0.85f && !inst)
            {
                var anim = basket.GetComponent<Animation>();
                basket.gameObject.SetActive(true);
                anim.Play();
                inst = true;
            }
            yield return null;
        }
        SoundList._SL.PlaySound(SoundList.Sounds.Whoosh);

        var ball = GameObject.Instantiate(ballPrefab);
        objs.Add(ball);
        ball.transform.position = new Vector3(basketPos.x + 5, basketPos.y + 5, -5);

        var shadow = GameObject.Instantiate(ballShadowPrefab);
        objs.Add(shadow);
        shadow.transform.position = ball.transform.position;
        // Parenting makes the shadow follow the ball and be destroyed along with it.
        shadow.transform.SetParent(ball.transform);
        shadow.AddComponent<ballShadow>();

        Kangaball._K.ball = ball.transform;

        yield return new WaitForSeconds(1);

        var net = basket.GetComponentInChildren<Cloth>(); 
        var colliders = new ClothSphereColliderPair[1];
        // Replaces any sphere colliders already on the net with only this ball's.
        colliders [0] = new ClothSphereColliderPair (ball.GetComponent<SphereCollider> () );
        net.sphereColliders = colliders;

        Kangaball._K.Init(basket.position);
    }

    public void ClearAll()
    {
        // The list itself is not emptied here.
        for (int i = objs.Count - 1; i >= 0; i--)
        {
            Destroy(objs[i]);
        }
    }
}
