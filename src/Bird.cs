using UnityEngine;

public class Bird : MonoBehaviour
{
	public bool up;
	public float velY;
	public float speed;

	public void SetSpeed(float s)
	{
		speed = s;
	}

	public void FlyAway()
	{
		throw new System.NotImplementedException();
	}
}
