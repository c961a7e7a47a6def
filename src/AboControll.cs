using UnityEngine;

public class AboControll : MonoBehaviour
{
	public static AboControll _AC;
	public float speed;

	void Awake()
	{
		_AC = this;
	}
}
