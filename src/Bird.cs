/*
 * Flies right at speed until KangooControl's object enters its trigger, then hands itself to
 * CatchBird. While caught, it only passes up and velY to its animator. FlyAway reparents it under
 * its Element's pool object and moves it at half speed with 4 units per second upward. OnEnable
 * clears both flags, so a reused bird starts flying again.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
	public bool up;
	public float velY;
	public float speed;

	private bool catched;
	private bool away;
	private Animator _animator;

	void Awake()
	{
		_animator = GetComponent<Animator>();
	}

	void OnEnable()
	{
		catched = false;
		away = false;
	}

	public void SetSpeed(float s)
	{
		speed = s;
	}

	void Update()
	{
		if (catched)
		{
			_animator.SetBool("up", up);
			_animator.SetFloat("velY", velY);
			return;
		}
		Vector3 move = Vector3.right * speed;
		if (away)
		{
			move = new Vector3(speed * 0.5f, 4f, 0);
		}
		transform.position += move * Time.deltaTime;
	}

	void OnTriggerEnter(Collider col)
	{
		if (catched || away || KangooControl._KC.bird || col.gameObject != KangooControl._KC.gameObject)
		{
			return;
		}
		KangooControl._KC.CatchBird(transform);
		// Follows KangooControl's bird flag, so a catch that was not taken leaves this bird
		// flying.
		catched = KangooControl._KC.bird;
	}

	public void FlyAway()
	{
		catched = false;
		away = true;
		transform.parent = GetComponent<Element>().pool.poolObj;
		_animator.SetBool("up", true);
	}
}
