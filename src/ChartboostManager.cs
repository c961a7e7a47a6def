/*
 * A Unity component that only registers itself as the static _CM instance in Awake.
 */
using UnityEngine;

public class ChartboostManager : MonoBehaviour {
	public static ChartboostManager _CM;
	void Awake () {
		_CM=this;
	}

	void Start () {
	}

}
