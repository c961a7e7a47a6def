/*
 * Init moves the object to height y and keeps its x and z.
 */
using UnityEngine;

public class ZElectro : MonoBehaviour
{
	public void Init(float y)
	{
		transform.position = new Vector3(transform.position.x, y, transform.position.z);
	}
}
