/*
 * When a layer-12 collider enters, grants a prize by type. It then plays soundID, stops the flight
 * and unspawns its Element.
 */
using UnityEngine;

public class FlyPrize : MonoBehaviour
{
	public FlyPrizeType prizeType;
	public int value = 1;
	public int soundID;

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer != 12)
			return;
		// Integer Random.Range excludes its maximum, so RANDOM yields 0, 1 or 2: BALL, POTS or
		// RHINO, never GEM. Other types such as ENEMY and BIRD fall through the switch and grant
		// nothing, but still play the sound and unspawn.
		FlyPrizeType t = prizeType == FlyPrizeType.RANDOM ? (FlyPrizeType)Random.Range(0, 3) : prizeType;
		switch (t)
		{
		case FlyPrizeType.BALL:
			GameManager._GM.AddBalls(SessionStats.PICKED_BALLS, value);
			break;
		case FlyPrizeType.POTS:
			GameManager._GM.AddCoins(SessionStats.SESSION_COINS, value);
			StatsManager._ST.IncStat(StatsNames.TOTAL_PICKED_CLOVER_POTS);
			StatsManager._ST.AddStats(StatsNames.TOTAL_COINS_IN_POTS, value);
			break;
		case FlyPrizeType.RHINO:
			GameManager._GM.SetTimeFor(TimeForType.RHINO);
			break;
		case FlyPrizeType.GEM:
			PrizeManager._PM.DropGems(transform.position, value, soundID);
			break;
		}
		SoundList._SL.PlaySound(soundID);
		GetComponent<PrizeFlyControl>().StopFly();
		GetComponent<Element>().Unspawn();
	}
}
