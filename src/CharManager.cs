/*
 * Copies the runner's upgrade values from StuffManager on Awake, so StuffManager._SM must be set
 * first. Booleans are true when their value is above zero. The parachute mesh starts hidden, and
 * the magnet field is shown only when magnet is owned.
 */
using UnityEngine;
using System.Collections;

public class CharManager : MonoBehaviour
{
	public int doubleJump;

	public bool parachute;
	public bool parachuteProcess;
	public Transform parachuteT;

	public bool magnet;
	public Transform magnetField;

	public bool abosBalls;
	public int abosBallsValue;
	public bool abosMoney;
	public int abosMoneyValue;
	public bool bonusCoins;
	public int bonusCoinsValue;

	void Awake()
	{
		// Kept as the raw count, unlike the yes/no flags below.
		doubleJump = StuffManager._SM.GetValue("doubleJump");
		parachute = StuffManager._SM.GetValue("parachute") > 0;
		magnet = StuffManager._SM.GetValue("magnet") > 0;
		abosBallsValue = StuffManager._SM.GetValue("aboBalls");
		abosBalls = abosBallsValue > 0;
		abosMoneyValue = StuffManager._SM.GetValue("aboMoney");
		abosMoney = abosMoneyValue > 0;
		bonusCoinsValue = StuffManager._SM.GetValue("bonusCoins");
		bonusCoins = bonusCoinsValue > 0;

		// Nothing in this class hides the mesh again after OpenParachute shows it.
		parachuteT.GetComponent<MeshRenderer>().enabled = false;
		magnetField.gameObject.SetActive(magnet);
	}

	public void OpenParachute()
	{
		StartCoroutine(Opening());
	}

	IEnumerator Opening()
	{
		// parachuteProcess is true only for the 0.3 seconds after opening starts.
		parachuteProcess = true;
		parachuteT.GetComponent<MeshRenderer>().enabled = true;
		yield return new WaitForSeconds(0.3f);
		parachuteProcess = false;
	}
}
