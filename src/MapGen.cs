/*
 * Builds a 20x20 square test map of water cells, grows forest over half of them by random walks,
 * and spaces the cells by cellSize. Hidden cells show the fog material. Holding Fire1 reveals the
 * 3x3 block around the cell nearest the cursor, and releasing Fire2 rebuilds everything by calling
 * Start again.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapGen : MonoBehaviour {

	Vector2 worldSize = new Vector2 (20, 20);
	Vector2 cellSize = new Vector2 (2,2);

	public GameObject cellPrefab;

	public Material[] landMats;
	public Material fogMat;

	public List<WorldCell> world = new List<WorldCell>();

	void Awake () {
		
	}

	void Start () {

		// Destroys the previous cells, iterating backward, before a rebuild.
		for (int i=world.Count-1;i >= 0;i--) {
			Destroy (world[i].cellTransform.gameObject);
		}

		CreateWorld ();

		CreateLand ();
		CreateMap ();

		UpdateMap ();

	}

	void Update () {

		if (Input.GetButtonUp ("Fire2")) {
			Start ();
		}

		if (Input.GetButton ("Fire1")) {

			// If no cell is closer than 1000, index 0 stays selected.
			float returnDist = 1000;
			int i = 0;
			int returnedInt = 0;

			foreach (WorldCell cell in world) {

				float dist = Vector3.Distance (cell.cellTransform.position, Camera.main.ScreenToWorldPoint (Input.mousePosition));

				if (dist < returnDist) {

					returnDist = dist;
					returnedInt = i;

				}

				i++;

			}

			// Offsets are in world units, matching the positions that CreateMap scaled. A lookup
			// of -1 means the spot is off the grid.
			for (int ix = -1; ix < 2; ix++) {
				for (int iy = -1; iy < 2; iy++) {

					int id = GetWorldCellIDByCoords (world [returnedInt].cellTransform.position.x + ix * cellSize.x, world [returnedInt].cellTransform.position.y + iy * cellSize.y);

					if (id == -1)
						continue;

					world [id].hide = false;

				}
			}

			UpdateMap ();
		}
	}

	void UpdateMap () {

		for (int i = 0; i < world.Count; i++) {

			if (world [i].hide) {
				world[i].cellTransform.GetComponent<MeshRenderer> ().sharedMaterial = fogMat;
			}
			else {
				// The land material is picked by the numeric value of the cell type.
				world[i].cellTransform.GetComponent<MeshRenderer> ().sharedMaterial = landMats[(int)world[i].cellType];
			}
		}

	}

	void CreateWorld () {
		world = new List<WorldCell> ();

		for (int x=0;x < worldSize.x;x++) {

			for (int y=0;y < worldSize.y;y++) {

				WorldCell cell = new WorldCell ();

				cell.cellType = MapCellType.WATER;
				cell.cellTransform = CreateCell (cell.cellType).transform;
				// Positions hold grid coordinates at this point. CreateLand looks cells up by
				// position before CreateMap scales them, so that order is required.
				cell.cellTransform.position = new Vector3 (x, y);

				world.Add (cell);

			}

		}


	}

	void CreateLand () {

		int landCount = 1;
		List<Vector2> selectedCoords = new List<Vector2> ();

		while (selectedCoords.Count < landCount) {

			Vector2 newCoords = new Vector2 ((int)Random.Range (1, worldSize.x - 1), (int)Random.Range (1, worldSize.y - 1));

			if (!selectedCoords.Contains (newCoords)) {
				selectedCoords.Add (newCoords);
			}

		}

		int landGenCount = 0;
		// Half of all cells, 200 for 20x20.
		int maxLand = (int)(worldSize.x * worldSize.y) /2;
		bool isFilled = false;

		while (!isFilled) {

			int loopCount = 50;
			
			// Each burst starts at a random interior cell and walks 50 steps.
			Vector2 currCell = new Vector2 ((int)Random.Range (1, worldSize.x - 1), (int)Random.Range (1, worldSize.y - 1));
			
			for (int i=0; i< loopCount; i++) {
				
				WorldCell cell = GetWorldCellByCoords (currCell.x, currCell.y);
				
				if (cell.cellType != MapCellType.FOREST) {
					cell.cellType = MapCellType.FOREST;

					landGenCount++;

					if (landGenCount >= maxLand) {
						isFilled = true;
						break;
					}

				}

				//random direction

				int dx = (int)Mathf.Sign (Random.Range (-1, 1));
				
				if (currCell.x + dx >= worldSize.x - 1 || currCell.x + dx < 1) {
					dx *= -1;
				}


				int dy = (int)Mathf.Sign (Random.Range (-1, 1));				

				if (currCell.y + dy >= worldSize.y - 1 || currCell.y + dy < 1) {
					dy *= -1;
				}

				
				// Zeroing one axis at random makes every step horizontal or vertical.
				if (Random.Range (0, 100) < 50) {
					dx = 0;
				}
				else {
					dy = 0;
				}
				
				currCell = new Vector2 (currCell.x + dx, currCell.y + dy);

			}

		}

		Debug.Log ("LandCells>" + landGenCount);

	}

	void CreateMap () {
		
		for (int i=0; i < world.Count; i++) {
			
			world[i].cellTransform.GetChild (0).GetComponent<TextMesh> ().text = world[i].cellType.ToString ();
			world[i].cellTransform.position = new Vector3(world[i].cellTransform.position.x * cellSize.x, world[i].cellTransform.position.y * cellSize.y);
		}
	}

	GameObject CreateCell (MapCellType type) {
		GameObject cell = Instantiate (cellPrefab);
		cell.transform.GetChild (0).GetComponent<TextMesh> ().text = type.ToString ();
		return cell;
	}

	WorldCell GetWorldCellByCoords (float x, float y) {

		foreach (WorldCell cell in world) {

			// Compares truncated positions, so fractional offsets still match a cell.
			if (new Vector3((int)cell.cellTransform.position.x, (int)cell.cellTransform.position.y) == new Vector3((int)x, (int)y)) {
				return cell;
			}

		}

		return null;
	}

	int GetWorldCellIDByCoords (float x, float y) {

		int id = 0;

		foreach (WorldCell cell in world) {
			
			if (new Vector3((int)cell.cellTransform.position.x, (int)cell.cellTransform.position.y) == new Vector3((int)x, (int)y)) {
				return id;
			}

			id++;

		}
		
		return -1;
	}

}
