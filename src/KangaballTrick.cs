/*
 * Caches its transform and rigidbody on wake, then writes the transform's position back to itself
 * every frame.
 */
using UnityEngine;

public class KangaballTrick : MonoBehaviour {

    Transform mT;
    Rigidbody rb;

	// Use this for initialization
	void Awake () {
        mT = transform;
        rb = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {

        mT.position = mT.position;
	}
}
