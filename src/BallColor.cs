/*
 * Moves the material's _RimPower back and forth between 0 and initRimPower, about 1.43, at one
 * unit per second, so a full cycle takes about 2.86 seconds.
 */
using UnityEngine;

public class BallColor : MonoBehaviour {

	Transform myT;
	public Material mat;


	float rotSpeed;
	float initRimPower = 1.6f/1.12f;
	float rimPower = 1.0f;

	int s=-1;

	// Use this for initialization
	void Start ()
	{
		rimPower = initRimPower;
		myT= transform;
		rotSpeed = Time.deltaTime * -50.0f;
	}
	
	// Update is called once per frame
	void Update () {

		rimPower += Time.deltaTime * s;

		if( rimPower < 0.0f )
		{
			s= 1;
			rimPower = 0.0f;
		}
		if( rimPower >= initRimPower )
		{
			s= -1;
			rimPower = initRimPower;
		}

		mat.SetFloat("_RimPower", rimPower);


	}
}
