/*
 * Holds boss progress: the current boss ID, starting at 1, and one lost flag per boss, two by
 * default.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerProgress : MonoBehaviour
{
	public static PlayerProgress _PP;
	public int currentBossID = 1;
	public List<bool> bossesLostList = new List<bool>() { false, false };

	void Awake()
	{
		_PP = this;
	}
}
