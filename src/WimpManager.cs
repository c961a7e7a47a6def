/*
 * After every scene load, places a decorative prefab for the player's current cell type. The
 * coroutine chooses a resource folder and tint from that type, then tints a shared material. It
 * loads and instantiates the prefab, positions it for the intro or game scene, and unloads unused
 * assets one frame later.
 */
using UnityEngine;
using System.Collections;

public class WimpManager : MonoBehaviour {

	public static WimpManager _WM;
	
	public Material wimpMat;

	public Transform currentWimp;

	public enum SceneWimpType {
		INTRO,
		GAME
	}

	void Awake () {
		_WM = this;
	}

	void Start () {
		
	}

	public void ReSetupWimps () {
		StartCoroutine (SetupWimps ());
	}

	void OnLevelWasLoaded () {
		ReSetupWimps ();
	}

	IEnumerator SetupWimps () {

		// With neither manager present there is nothing to set up.
		if (GameManager._GM == null && IntroMenu._IM == null) {
			yield break;
		}

		string placePath = string.Empty;

		// A GameManager instance selects GAME even when IntroMenu is also present.
		SceneWimpType wimpType = (GameManager._GM != null ? SceneWimpType.GAME : SceneWimpType.INTRO);
		
		// Not reassigned below, so placement always uses the JUNGLE layout.
		MapCellType scenePlaceScheme = MapCellType.JUNGLE;

		MapCellType sceneTypeColor = MapCellType.JUNGLE;

		// Each listed type uses the "Jungle" folder, and only CAVE changes the tint. Any other
		// type leaves the path empty and ends setup.
		switch (WorldManager._WM.worldPlayer.currentCell.cellType) {

		case MapCellType.JUNGLE:
			placePath = "Jungle";
			break;

		case MapCellType.CAVE:
			placePath = "Jungle";
			sceneTypeColor = MapCellType.CAVE;
			break;

		case MapCellType.FOREST:
			placePath = "Jungle";
			break;

		case MapCellType.FIELD:
			placePath = "Jungle";
			break;

		case MapCellType.JUNGLE_MOUNT:
			placePath = "Jungle";
			break;

		case MapCellType.JUNGLE_VOLCANO:
			placePath = "Jungle";
			break;

		}

		if (string.IsNullOrEmpty (placePath)) {
			yield break;
		}

		//Set wimp color
		SetupColor (sceneTypeColor);

		//Get wimp path
		GameObject wimp = GetWimp ("_Levels/" + placePath + "/wimp" + wimpType.ToString (),scenePlaceScheme);

		//Place wimp
		PlaceWimp (wimp, wimpType,scenePlaceScheme);

		// Unloading waits one frame after the new objects are placed.
		yield return null;

		Resources.UnloadUnusedAssets ();

	}

	GameObject GetWimp (string path,MapCellType sceneType) {
		GameObject prefab = (GameObject)Resources.Load (path);
		return Instantiate (prefab);
	}

	void PlaceWimp (GameObject wimp,SceneWimpType type,MapCellType sceneScheme) {
		
		switch (sceneScheme) {

		case MapCellType.JUNGLE:
			
			if (type == SceneWimpType.INTRO) {
				wimp.transform.position = new Vector3 (2.32f, 2.42f, -1.14f);
				wimp.transform.rotation = Quaternion.Euler (0f, -37.45f, 0f);
			}

			// Parented to the main camera, so it moves with the view.
			if (type == SceneWimpType.GAME) {
				wimp.transform.SetParent (Camera.main.transform);
				wimp.transform.localPosition = new Vector3 (8f, -0.3f, 34.7f);
				wimp.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
			}

			break;
			
		}
		
		currentWimp = wimp.transform;
		
	}

	void SetupColor (MapCellType sceneScheme) {
		// Changing a material asset's colour affects every renderer that uses it.
		wimpMat.color = ColorsManager.GetWimpColor (sceneScheme);
	}

}
