/*
 * Orbits the camera around target at a scroll-wheel distance, turning with mouse motion while
 * Fire1 is held.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour
{
	public Transform target;
	float x = 0.0f;
	float y = 0.0f;
	public float distance = 10.0f;
	float xSpeed = 250.0f;
	float ySpeed = 120.0f;
	float sSpeed = 1.0f;
	float sMinDistance = 2.0f;
	float sMaxDistance = 20.0f;

	float yMinLimit = -360f;
	float yMaxLimit = 360f;


	void Start ()
	{
		// Starts from the current facing: yaw from euler y, pitch from euler x.
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
	}

	void LateUpdate ()
	{
		{
			distance -= Input.GetAxis ("Mouse ScrollWheel") * sSpeed * 2;
			// Keeps zoom within 2 to 20; e.g. 1.5 becomes 2.
			distance = distance < sMinDistance ? sMinDistance : distance;
			distance = distance > sMaxDistance ? sMaxDistance : distance;

			Quaternion rotation = Quaternion.Euler (y, x, 0);
			Vector3 position = rotation * new Vector3 (0.0f, 0.0f, -distance) + target.position;
			
			transform.rotation = rotation;
			transform.position = position;
			
			// Angles changed here only show on the next frame, because rotation and position were
			// already built from the old values.
			if (Input.GetButton ("Fire1")) {
				x += Input.GetAxis ("Mouse X") * xSpeed * 0.02f;
				y -= Input.GetAxis ("Mouse Y") * ySpeed * 0.02f;
				
		    	y = ClampAngle(y, yMinLimit, yMaxLimit);
				
		    	transform.rotation = rotation;
		    	transform.position = position;
			}
		}
	}
	static float ClampAngle (float angle, float min, float max)
	{
		// Adds or removes one full turn only; e.g. 370 becomes 10, then Clamp applies min and max.
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
}
