using UnityEngine;
using System;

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

	public void OpenParachute()
	{
		throw new NotImplementedException();
	}
}
