/*
 * Moves the rigidbody along x at a constant speed. Gravity is on only while airborne, and vertical
 * speed is zeroed while grounded.
 */
using UnityEngine;

public class RhinoControl : MonoBehaviour
{
	public float speed = 7f;
	private Rigidbody rb;
	private GroundControl groundControl;

	void Start()
	{
		rb = GetComponent<Rigidbody>();
		groundControl = GetComponent<GroundControl>();
	}

	void FixedUpdate()
	{
		rb.velocity = new Vector3(speed, rb.velocity.y, rb.velocity.z);
		rb.useGravity = !groundControl.Grounded();
		if (!rb.useGravity)
		{
			rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
		}
	}
}
