/*
 * Passes this object's transform to GameMem._GM's object as the notice transform, on start.
 */
using UnityEngine;

public class TaskCompletePlane : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// DontRequireReceiver avoids an error if nothing there handles SetNoticeTransform.
		GameMem._GM.transform.SendMessage ("SetNoticeTransform",transform,SendMessageOptions.DontRequireReceiver);
	}
}
