using UnityEngine;

public class ZElectro : MonoBehaviour
{
	public float groundY;

	public void Init(float y)
	{
		groundY = y;
	}
}
