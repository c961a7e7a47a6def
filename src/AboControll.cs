/*
 * Moves its object to the right at a constant speed per second and registers the instance as _AC
 * on Awake.
 */
using UnityEngine;

public class AboControll : MonoBehaviour
{
	public static AboControll _AC;
	public float speed = 6.5f;

	void Awake()
	{
		_AC = this;
	}

	void Start()
	{
		SuitsManager._SM.SetAboByType(transform, SuitsManager.BodyType.GAME);
	}

	void Update()
	{
		transform.position += Vector3.right * speed * Time.deltaTime;
	}
}
