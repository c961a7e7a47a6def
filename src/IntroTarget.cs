/*
 * Holds the last awakened IntroTarget in the static _IT, where other scripts reach it.
 */
using UnityEngine;

public class IntroTarget : MonoBehaviour
{
	public static IntroTarget _IT;

	void Awake()
	{
		_IT = this;
	}
}
