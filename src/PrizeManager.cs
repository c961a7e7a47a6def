/*
 * Spawns prizes from the shared element pool. Flying prizes copy the inspector template but scale
 * its speed by the player's horizontal speed. Gems drop in bursts, each thrown with a random
 * velocity.
 */
using UnityEngine;

public class PrizeManager : MonoBehaviour
{
	public static PrizeManager _PM;

	public int[] prizesIDs;
	public FlyPrizeParams flyParams;
	public int gemID;

	void Awake()
	{
		_PM = this;
	}

	public void CreateFlyPrize(Vector3 pos, FlyPrizeType type, float playerSpeedX)
	{
		// The prize type indexes prizesIDs, so the array needs an entry for every FlyPrizeType
		// value used.
		Transform prize = GenElements._GE.GetElement("SHARED", prizesIDs[(int)type], pos, Quaternion.identity);
		FlyPrizeParams p = new FlyPrizeParams();
		p._speed = playerSpeedX * flyParams._speed;
		p._amplitude = flyParams._amplitude;
		p._freq = flyParams._freq;
		p._offset = pos.y;
		p._timeOffset = Random.Range(0f, 10f);
		p._rotation = flyParams._rotation;
		p._rotSpeed = flyParams._rotSpeed;
		PrizeFlyControl pfc = prize.GetComponent<PrizeFlyControl>();
		pfc.SetParams(prize, p);
		pfc.StartFly();
	}

	public void DropGems(Vector3 pos, int count, int soundID)
	{
		for (int i = 0; i < count; i++)
		{
			Transform gem = GenElements._GE.GetElement("SHARED", gemID, pos, Quaternion.identity);
			gem.GetComponent<RealParticles>().DropIt(new Vector3(Random.Range(-2f, 2f), Random.Range(4f, 7f), 0), Random.insideUnitSphere, 3, soundID);
		}
	}
}
