/*
 * Keeps a ragdoll's joints from drifting apart at speed: Awake records the local position of every
 * CharacterJoint under mT, and FixedUpdate restores those positions each physics step.
 */
using UnityEngine;
using System.Collections.Generic;

public class DollTest : MonoBehaviour {

	public Transform mT;

	public Rigidbody root_rb;

	List<DollsJoint> joints = new List<DollsJoint>();

	public float velocityX;

	public struct DollsJoint
	{
		public Transform t;
		public Vector3 localPos;

	}

	// Use this for initialization
	void Awake () {
		SetupJoints();
	}
	

	void FixedUpdate () {
		// Below 1 unit per second the joints move freely under physics; only faster motion pins
		// them back.
		if( root_rb.velocity.magnitude < 1.0f)
			return;
		for(int i = 0; i<joints.Count; i++)
		{
			joints[i].t.localPosition = joints[i].localPos;
		}
	}

	void SetupJoints()
	{
		CharacterJoint[] cjs = mT.GetComponentsInChildren<CharacterJoint>();

		joints = new List<DollsJoint>();

		foreach( CharacterJoint cj in cjs )
		{
			DollsJoint dollsJoint = new DollsJoint();
			dollsJoint.t = cj.GetComponent<Transform>();
			dollsJoint.localPos = dollsJoint.t.localPosition;

			joints.Add(dollsJoint);
		}
	}

}
