/*
 * Publishes the last awakened Intro_Key as the static _IK, where other scripts find it.
 */
using UnityEngine;

public class Intro_Key : MonoBehaviour
{
	public static Intro_Key _IK;

	void Awake()
	{
		_IK = this;
	}

	public void SetPreRun()
	{
	}
}
