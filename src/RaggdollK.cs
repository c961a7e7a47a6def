/*
 * Once the ragdoll has collided and almost stopped, clears GameManager's ragdollTime flag every
 * frame.
 */
using UnityEngine;

public class RaggdollK : MonoBehaviour {
	Rigidbody myRb;


	int cols;

	// Use this for initialization
	void Start () {
		myRb = GetComponent<Rigidbody> ();
	}

	void OnCollisionEnter(Collision col){
		cols++;
	}

	void Update(){
		if (cols > 0) {
			if (myRb.velocity.magnitude < 0.01f) {
				GameManager._GM.ragdollTime = false;
			}
		}
	}
}
