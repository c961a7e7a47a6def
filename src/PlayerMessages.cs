/*
 * PlayerMessages registers itself as the static PlayerMessages._PM on Awake and holds a message
 * panel, a current friend index and a message dictionary.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerMessages : MonoBehaviour {
		public static PlayerMessages _PM;
		public RectTransform messagePanel;
		private int currentFriend;
		private Dictionary<string, string> messages = new Dictionary<string, string>();
    void Awake() {
				_PM = this;
		}

		// Use this for initialization
		void Start () {
		}
}
