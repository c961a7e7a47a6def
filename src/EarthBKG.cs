/*
 * Spins a planet and its cloud layer about their local up axes at separate speeds, and turns a
 * flare each frame so that it faces away from the main camera.
 */
using System;
using UnityEngine;


public class EarthBKG : MonoBehaviour {

	public Transform myT;
	public Transform clouds;
	public Transform flare;
	
	private Transform camera;

	public float speedRot;
	public float cloudsSpeedRot;

	public bool randomRotate;
	public Vector3 from;
	public Vector3 to;
	

	void OnEnable(){
		if (randomRotate) {
			// Each axis is drawn independently within from..to, and the clouds get their own draw.
			myT.rotation = Quaternion.Euler(new Vector3(UnityEngine.Random.Range(from.x, to.x),UnityEngine.Random.Range(from.y, to.y),UnityEngine.Random.Range(from.z, to.z)));
			clouds.rotation = Quaternion.Euler(new Vector3(UnityEngine.Random.Range(from.x, to.x),UnityEngine.Random.Range(from.y, to.y),UnityEngine.Random.Range(from.z, to.z)));
		}
		// This is cached on every enable, and it throws if no camera is tagged MainCamera at that
		// moment.
		camera = (Camera.main).GetComponent<Transform>();
	}
	// Update is called once per frame
	void Update () { 

		// Speeds are in degrees per second, and scaling by deltaTime keeps them independent of
		// frame rate.
		myT.Rotate(Vector3.up, speedRot * Time.deltaTime);
		clouds.Rotate(Vector3.up, cloudsSpeedRot * Time.deltaTime);
		flare.rotation = Quaternion.LookRotation(flare.position - camera.position);
	}

}
