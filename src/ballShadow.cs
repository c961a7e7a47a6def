/*
 * Places the shadow where a ray cast down from the parent hits layer 9.
 */
using UnityEngine;

public class ballShadow : MonoBehaviour
{
	RaycastHit hit;

	void LateUpdate()
	{
		if (Physics.Raycast(transform.parent.position, Vector3.down, out hit, 50f, 1 << 9))
		{
			transform.position = hit.point;
		}
	}
}
