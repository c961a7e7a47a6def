/*
 * When a layer-12 collider enters, adds one session coin, plays soundID and unspawns its Element.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
	public int soundID;

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer != 12)
			return;
		GameManager._GM.AddCoins(SessionStats.SESSION_COINS, 1);
		SoundList._SL.PlaySound(soundID);
		GetComponent<Element>().Unspawn();
	}
}
