/*
 * Exposes the most recently awakened RoomManager through the static _RM.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RoomManager : MonoBehaviour {

	public static RoomManager _RM;

	void Awake(){

		_RM = this;

	}

}
