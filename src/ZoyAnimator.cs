using UnityEngine;

public class ZoyAnimator : MonoBehaviour
{
	public Vector3 groundPoint;

	public void Init(Vector3 point)
	{
		groundPoint = point;
	}
}
