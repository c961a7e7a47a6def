using UnityEngine;

public class TaskControl : MonoBehaviour
{
	public static TaskControl _TC;

	void Awake()
	{
		_TC = this;
	}
}
