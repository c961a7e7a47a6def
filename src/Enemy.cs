/*
 * Reacts only to KangooControl's object while the game is running.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	public int coins;

	void OnTriggerEnter(Collider col)
	{
		if (GameManager._GM.gameOver || col.gameObject != KangooControl._KC.gameObject)
			return;
		// A runner falling onto a coin-bearing enemy collects its coins. A rhino rider breaks it
		// instead. Any other touch ends the game.
		if (coins > 0 && KangooControl._KC.rb.velocity.y < 0)
		{
			GameManager._GM.AddCoins(SessionStats.SESSION_COINS, coins);
			GetComponent<Element>().Unspawn();
			return;
		}
		if (KangooControl._KC.rhinoRide)
		{
			KangooControl._KC.SendMessage("Breakable");
			GameManager._GM.rhinoBreakCount++;
			return;
		}
		KangooControl._KC.SetGameOver(true);
	}
}
