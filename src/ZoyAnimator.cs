/*
 * Bounces the object above groundPoint's height by |sin(timer × jumpSpeed)| × jumpHeight; the
 * defaults give hops up to 2 units high, one every π/3 ≈ 1.05 s.
 */
using UnityEngine;

public class ZoyAnimator : MonoBehaviour
{
	public float jumpHeight = 2;
	public float jumpSpeed = 3;
	Vector3 groundPoint;
	float timer;

	public void Init(Vector3 point)
	{
		groundPoint = point;
		timer = 0;
	}

	void Update()
	{
		timer += Time.deltaTime;
		transform.position = new Vector3(transform.position.x, groundPoint.y + Mathf.Abs(Mathf.Sin(timer * jumpSpeed)) * jumpHeight, transform.position.z);
	}
}
