/*
 * Tracks which rocket parts the player holds, based only on how many rocket-part map objects
 * exist, and shows them on a rocket scene. SetupRocketPanel runs on every level load: it finds the
 * scene objects by name, builds one toggle button per part and hides the scene. A later reveal
 * coroutine rebuilds the list, pops each part in with sound, and unlocks launch only when the
 * rocket is complete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RocketManager : MonoBehaviour {

	public static RocketManager _RM;



	public Sprite[] sprites;


	public RectTransform rocketPanel;
	public Transform rootRocket;

	TouchCameraController tcc;

	[System.Serializable]
	public enum RocketParts {
		BODY,
		CAP,
		WINDOW,
		DOOR,
		HANDLER_1,
		HANDLER_2,
		HANDLER_3,
		ENGINE_1 = 14,
		ENGINE_2 = 15,
		ENGINE_3 = 16
	}



	public List<RocketParts> rocketParts = new List<RocketParts>();


	void Awake(){

		_RM = this;

	}

	void OnLevelWasLoaded(){

		SetupRocketPanel ();

	}



	public void AddRocketPart(RocketParts part){


		if (!rocketParts.Contains (part)) {

			rocketParts.Add (part);

		}


	}

	public void AddNextRocketPart(){




		// The list count picks the next part in a fixed order: holding BODY and HANDLER_1 gives
		// count 2, which yields HANDLER_2. From count 10 on, BODY comes back, is already held, and
		// the list stops growing at ten.
		RocketParts part = GetNextPart (rocketParts.Count);

		if (!rocketParts.Contains (part)) {
			rocketParts.Add (part);
		}

	}

	RocketParts GetNextPart(int currentNum){


		switch(currentNum){

		case 0:

			return RocketParts.BODY;
		

		case 1:

			return RocketParts.HANDLER_1;

		case 2:

			return RocketParts.HANDLER_2;

		case 3:

			return RocketParts.HANDLER_3;


		case 4:

			return RocketParts.ENGINE_1;

		case 5:

			return RocketParts.ENGINE_2;

		case 6:

			return RocketParts.ENGINE_3;


		case 7:

			return RocketParts.WINDOW;

		case 8:

			return RocketParts.DOOR;

		case 9:

			return RocketParts.CAP;


		default:

			return RocketParts.BODY;
			
		}




	}

	public void FillRocketParts(){



		// Only the number of rocket-part objects matters, since each one adds the next part in
		// order.
		rocketParts = new List<RocketParts>();


		foreach (MapObject item in WorldManager._WM.worldPlayer.mainMapObjects) {

			if (item.type == MapObjectType.ROCKET_PART) {

				AddNextRocketPart();

			}

		}


	}



	public bool IsPart(int i){


		// Engines must be queried as 14 to 16, not 7 to 9.
		return rocketParts.Contains ((RocketParts)i);


	}



	public Sprite GetPartSprite(RocketParts part){


		// When the inspector array is empty, sprites load on the first call, and the slot of each
		// part's value (engines at 14 to 16) keeps the last sprite whose name contains that part name.
		if (sprites.Length == 0) {
			


			Sprite[] tmp = Resources.LoadAll<Sprite> ("Rocket/rocket");

			string[] partNames = System.Enum.GetNames (typeof(RocketParts));

			sprites = new Sprite[(int)RocketParts.ENGINE_3 + 1];

			for (int i = 0; i < partNames.Length; i++) {

				foreach (Sprite itemSprite in tmp) {

					if (itemSprite.name.Contains (partNames [i])) {
					
						sprites [(int)System.Enum.Parse (typeof(RocketParts), partNames [i])] = itemSprite;

					}


				}

			}



			Resources.UnloadUnusedAssets ();

		}


		return sprites [(int)part];
	}

	string GetPartName(RocketParts part){


		string partName = "NONE";

		switch (part) {


		case RocketParts.BODY:

			partName = "body";
			break;


		case RocketParts.CAP:

			partName = "cap";
			break;


		case RocketParts.WINDOW:

			partName = "window";
			break;


		case RocketParts.DOOR:

			partName = "door";
			break;


		case RocketParts.HANDLER_1:

			partName = "handler_1";
			break;

		case RocketParts.HANDLER_2:

			partName = "handler_2";
			break;

		case RocketParts.HANDLER_3:

			partName = "handler_3";
			break;



		case RocketParts.ENGINE_1:

			partName = "engine_1";
			break;

		case RocketParts.ENGINE_2:

			partName = "engine_2";
			break;

		case RocketParts.ENGINE_3:

			partName = "engine_3";
			break;














		}

		// The result must match a child of rootRocket, and unlisted parts give r_NONE.
		partName = "r_" + partName;
		return partName;
	}




	public void SetupRocketPanel(){


		GameObject goScene = GameObject.Find ("RocketScene2");

		// Each lookup returns early when its object is missing, so earlier references stay in
		// place.
		if (!goScene)
			return;



		GameObject goRocketScene = GameObject.Find ("RocketScene");

		if (!goRocketScene)
			return;

		tcc = goRocketScene.GetComponent< TouchCameraController>();


		GameObject root = GameObject.Find ("rocket_root");

		if (root) {
			
			rootRocket = root.transform;

		}


		string[] enumNames = System.Enum.GetNames (typeof(RocketParts));

		GameObject goPanel = GameObject.Find ("RocketPanel");

		if (!goPanel)
			return;

		rocketPanel = goPanel.GetComponent<RectTransform> ();

		GameObject goButton = rocketPanel.FindChild ("Parts").FindChild ("Button").gameObject;

		goButton.GetComponent<RectTransform>().FindChild("Text").GetComponent<Text>().text = enumNames[0];


		AddButtonListener (goButton.GetComponent<Button> (), enumNames [0]);

		// The existing button labels index 0 and acts as the template for clones, which are
		// parented under Parts without keeping world position.
		for(int i = 1; i < enumNames.Length; i++){

			GameObject goNewButton = Instantiate (goButton);
			goNewButton.GetComponent<RectTransform>().FindChild("Text").GetComponent<Text>().text = enumNames[i];
			goNewButton.GetComponent<RectTransform>().SetParent(rocketPanel.FindChild("Parts"), false);

			AddButtonListener (goNewButton.GetComponent<Button> (), enumNames [i]);

		}




		TurnScene (false);
		rocketPanel.gameObject.SetActive (false);

	}

	public void PartButton(string partName, Button b){


		RocketParts part = (RocketParts)System.Enum.Parse (typeof(RocketParts), partName);

		string realPartName = GetPartName (part);
		Transform tPart = rootRocket.FindChild (realPartName);
		bool state = tPart.gameObject.activeSelf;

		tPart.gameObject.SetActive (!state);


		// Passes the state from before the toggle, so a part just hidden turns its button black
		// and one just shown turns it gray, both at half alpha.
		SetColor (b, state);


	}

	void AddButtonListener(Button b, string value){


		// The lambda captures this call's b and value, so each clone reports its own part.
		b.onClick.AddListener (() => {

			PartButton(value, b);

		});


	}

	void SetColor(Button b, bool state){

		Color c = state ? Color.black : Color.gray;

		c.a = 0.5f;
		b.GetComponent<Image> ().color = c;

	}




public void TurnTouchController(bool turn){

		if (!tcc)
			return;

		tcc.enabled = turn;

		if (turn)
			SetVisParts ();

	}


	public void SetVisParts(){

		// The flag stops a second reveal from starting while one is animating.
		if (!showRocket) {

			StartCoroutine (ShowRocket ());

		}

	}

	bool showRocket = false;
	IEnumerator ShowRocket(){


		showRocket = true;

		TurnScene (true);


		// Launch stays locked during the reveal and reopens at the end only when the rocket is
		// complete.
		rocketPanel.FindChild ("ButtonsPanel").FindChild ("RocketStart").GetComponent<Button> ().interactable = false;

		for(int i = 0; i < rootRocket.childCount; i++){

			rootRocket.GetChild (i).gameObject.SetActive (false);

		}


		Debug.Log ("SetVisParts");

		rocketParts = new List<RocketParts>();


		// Parts are counted from the map_00 world, not worldPlayer.
		foreach (MapObject item in WorldManager._WM.worldsPlayersList["map_00"].mainMapObjects) {

			if (item.type == MapObjectType.ROCKET_PART) {

				AddNextRocketPart();

			}

		}

		// Ten is the full set, and moonAvaible forces completion.
		bool complete = rocketParts.Count >= 10;

		if (GameMem._GM.moonAvaible)
			complete = true;

		yield return new WaitForSeconds (0.5f);

		float showPartTime = 0.5f;
		foreach (RocketParts part in rocketParts) {

			string pName = GetPartName (part);

			Debug.Log (pName);

			if (pName == "NONE")
				continue;

			Transform realPart = rootRocket.FindChild (pName);

			realPart.localScale = Vector3.zero;

			realPart.gameObject.SetActive (true);

			SoundList._SL.PlaySound (10);

			float t = 0f;
			// t grows by deltaTime/0.5, so each part takes about half a second, and the elastic
			// curve overshoots, which is why the scale is then pinned at one.
			while (t <= 1f) {

				float value = EasingFunction.EaseInOutElastic (0f, 1f, t);

				realPart.localScale = Vector3.one * value;

				yield return null;

				t += Time.deltaTime / showPartTime;

			}

			realPart.localScale = Vector3.one;

		}

		if (complete)
			SoundList._SL.PlaySound (4);

		rocketPanel.FindChild ("ButtonsPanel").FindChild ("RocketStart").GetComponent<Button> ().interactable = complete;

		yield return null;

		// Cleared only when the coroutine ends, so stopping it early would block later reveals.
		showRocket = false;

	}

	public void TurnScene(bool turn){

		// Toggles the object two levels above rootRocket, and every part with it.
		rootRocket.parent.parent.gameObject.SetActive (turn);

	}







}
