using UnityEngine;

public class PrizeManager : MonoBehaviour
{
	public static PrizeManager _PM;

	void Awake()
	{
		_PM = this;
	}

	public void CreateFlyPrize(Vector3 pos, FlyPrizeType type, float playerSpeedX)
	{
		throw new System.NotImplementedException();
	}
}
