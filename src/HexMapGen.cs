/*
 * Builds a hex map from world settings and keeps its display in sync. CreateWorld first allocates
 * the MapCell grid with types from WorldParse. LoadWorld then either swaps in saved cells or fills
 * land with a random walk and water, lays prefabs out in offset rows, and sets sprites. UpdateMap2
 * repaints fog tint and lock overlays, then brightens the player's neighbourhood. OpenCell and
 * UnlockCell change cell flags and repaint. Each hex prefab child 2 is the land sprite and child 3
 * the lock overlay.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Value equality from the default struct Equals compares x and y, which IsCellsNear relies on.
/// </summary>
[System.Serializable]
public struct CellCoords {

	public int x;
	public int y;

	public CellCoords (int a,int b) {
		x = a;
		y = b;
	}

}

[System.Serializable]
public class HexCell {

	public MapCellType cellType;
	public CellCoords coords;

	/// <summary>
	/// New cells start hidden and locked.
	/// </summary>
	public bool hide = true;
	public bool locked = true;

}

public class HexMapGen : MonoBehaviour {

	public static HexMapGen _HMG;

	public GameObject hexPrefab; 

	public int gridWidth = 11;
	public int gridHeight = 11;

	/// <summary>
	/// AddGap scales both sizes by (1+gap) once in Start.
	/// </summary>
	public float hexWidth = 1.732f;
	public float hexHeight = 1.732f;

	public float gap = 0;

	Vector3 startPos;

	/// <summary>
	/// World Y used for every hex position.
	/// </summary>
	public int yLayer = 50;

	/// <summary>
	/// Unity layer indices: openedLayer for the player's neighbourhood, defaultLayer for all other
	/// cells.
	/// </summary>
	int openedLayer = 30;
	int defaultLayer = 29;

	WorldSetts currentSetts;

	public MapCell[,] worldCells;

	public Sprite[] landsSprites;

	void Awake () {
		_HMG = this;
	}

	void Start () {
		AddGap ();
	}

	/// <summary>
	/// Returns true when the world had no saved entry and was generated. The grid must exist before
	/// CreatePlayer and InitMap, because InitMap ends in SetVisibleCells, which reads the player's
	/// current cell.
	/// </summary>
	public bool LoadWorld (string name) {

		bool creating = false;

		CreateWorld (name);

		if (WorldManager._WM.worldsList.ContainsKey (name)) {
			
			WorldManager._WM.SetCurrentWorld (name);
			
			HexCell[,] convertCells = WorldManager._WM.world;

			// Replaces the array CreateWorld just built with cells converted from the saved world.
			worldCells = WorldManager._WM.HexCellToMapCell (convertCells);

		}
		else {

			creating = true;

			CreateLand ();

		}

		CalcStartPos();

		CreateGrid ();

		if (creating) {

			WorldSetts sets = WorldParse._WP.GetWorldSetts (name);

			WorldManager._WM.CreatePlayer (sets.startCell);

		}

		InitMap ();

		return creating;
	}

	/// <summary>
	/// Returns an index into landsSprites. Where a type lists two sprites, either is picked with
	/// equal chance. Types not listed return -1.
	/// </summary>
	int GetRandomSpriteByType (MapCellType type) {

		int[] sprites = new int[0];

		switch (type) {
			
		case MapCellType.WATER:
			return 0;
			
		case MapCellType.FOREST:
			sprites = new int[] {1,2};
			return sprites [Random.Range (0, sprites.Length)];

		case MapCellType.JUNGLE:
			sprites = new int[] {3,4};
			return sprites [Random.Range (0, sprites.Length)];
			
		case MapCellType.CAVE:
			sprites = new int[] {5};
			return sprites [Random.Range (0, sprites.Length)];
			
		case MapCellType.FIELD:
			sprites = new int[] {6,7};
			return sprites [Random.Range (0, sprites.Length)];

		case MapCellType.ICE:
			sprites = new int[] {8};
			return sprites [Random.Range (0, sprites.Length)];
			
		case MapCellType.SAND:
			sprites = new int[] {9};
			return sprites [Random.Range (0, sprites.Length)];

		case MapCellType.JUNGLE_MOUNT:
			sprites = new int[] {10};
			return sprites [Random.Range (0, sprites.Length)];

		case MapCellType.JUNGLE_VOLCANO:
			sprites = new int[] {11};
			return sprites [Random.Range (0, sprites.Length)];

		case MapCellType.MOON:
			sprites = new int[] {12};
			return sprites [Random.Range (0, sprites.Length)];

		}

		return -1;

	}

	void InitMap () {

		for (int y=0; y < gridHeight; y++) {

			for (int x=0; x < gridWidth; x++) {

				// Names the object like "3-5_FOREST" after grid position and type.
				worldCells[x,y].cellTransform.gameObject.name = x + "-" + y + "_" + worldCells[x,y].hexCell.cellType;

				Transform landTr = worldCells [x, y].cellTransform.GetChild (2);
				SpriteRenderer landSprR = landTr.GetComponent<SpriteRenderer>();
				landSprR.sprite = landsSprites [GetRandomSpriteByType (worldCells [x, y].hexCell.cellType)];
				// Rows further down the grid draw over the rows above them.
				landSprR.sortingOrder = y;

			}

		}

		UpdateMap2 ();

	}

	public void UpdateMap2 () {

		for (int y=0; y < gridHeight; y++) {
			for (int x=0; x < gridWidth; x++) {

				Transform landTr = worldCells [x, y].cellTransform.GetChild (2);
				SpriteRenderer landSprR = landTr.GetComponent<SpriteRenderer>();

				//cell doesn't opened
				if (!GameMem._GM.mapNoFogOfWar && worldCells [x, y].hexCell.hide) {
					landSprR.GetComponent <SpriteRenderer>().color = HexColor(0,15,15,255);
				}
				else {
					landSprR.color = Color.white;
				}

				//Lock/unlock
				bool isLocked = worldCells[x, y].hexCell.locked;

				//Water doesn't locked	
				if (currentSetts.waterTypes.Contains (worldCells [x, y].hexCell.cellType)) {
					isLocked = false;
				}

				worldCells[x, y].cellTransform.GetChild(3).gameObject.SetActive(isLocked);
			}
		}

		// Runs last so the neighbourhood highlight overrides the colours set above.
		SetVisibleCells ();
	}
	
	Color HexColor (int r,int g,int b, int a) {
		return new Color((float)r/255,(float)g/255,(float)b/255,(float)a/255);
	}

	void CreateWorld (string name) {

		// Old objects are destroyed using the previous grid size, before gridWidth and gridHeight
		// are overwritten.
		if (worldCells != null) {
			
			for (int y=0; y < gridHeight; y++) {
				
				for (int x=0; x < gridWidth; x++) {
					
					Destroy (worldCells[x,y].cellTransform.gameObject);
					
				}
				
			}
			
		}

		WorldSetts sets = WorldParse._WP.LoadWorldSetts (name);

		gridWidth = sets.size.x;
		gridHeight = sets.size.y;

		currentSetts = sets;

		worldCells = new MapCell[gridWidth, gridHeight];

		for (int y=0; y < gridHeight; y++) {
			
			for (int x=0; x < gridWidth; x++) {

				MapCell mc = new MapCell ();

				mc.hexCell.coords = new CellCoords (x,y);
				mc.hexCell.cellType = WorldParse._WP.GetLandType (mc.hexCell.coords,name);
				mc.hexCell.hide = true;

				worldCells [x, y] = mc;
				
			}
			
		}

	}

	void AddGap () {
		hexWidth += hexWidth * gap;
		hexHeight += hexHeight * gap;
	}

	/// <summary>
	/// Centres the grid on the origin, using integer halves. Example: 11x11 with width 1.732 gives
	/// 11/2=5, which is odd, so offset=0.866, x=-9.526 and z=1.732*0.75*5=6.495.
	/// </summary>
	void CalcStartPos () {

		float offset = 0;
		
		if (gridHeight / 2 % 2 != 0) {
			offset = hexWidth / 2;
		}

		float x = -hexWidth * (gridWidth / 2) - offset;
		float z = hexHeight * 0.75f * (gridHeight / 2);

		startPos = new Vector3 (x,yLayer,z);

	}

	/// <summary>
	/// Odd rows shift right by half a hex. Rows are 0.75 of a hex height apart, and a larger y
	/// moves toward -Z.
	/// </summary>
	Vector3 CalcWorldPos (Vector2 gridPos) {

		float offset = 0;

		if (gridPos.y % 2 != 0) {
			offset = hexWidth / 2;
		}

		float x = startPos.x + gridPos.x * hexWidth + offset;
		float z = startPos.z - gridPos.y * hexHeight * 0.75f;
		
		return new Vector3 (x,yLayer,z);
		
	}

	void CreateGrid() {
		
		for (int y=0; y<gridHeight; y++) {
			
			for (int x=0; x<gridWidth; x++) {
				
				GameObject hex = Instantiate (hexPrefab);
				Transform hexTransform = hex.transform;

				Vector2 gridPos = new Vector2(x,y);

				hexTransform.position = CalcWorldPos(gridPos);
				hexTransform.parent = transform;
				
				worldCells[x, y].cellTransform = hexTransform;
				
			}

		}

	}
	
	/// <summary>
	/// True when the position lies outside the grid shrunk by border on every side. For a width of
	/// 11 with border 1, valid x is 1..9.
	/// </summary>
	bool CheckOutBounds (int x,int y,int border) {
		
		int xMin = border;
		int yMin = border;
		
		int xMax = gridWidth - border - 1;
		int yMax = gridHeight - border - 1;
		
		if (x < xMin || x > xMax) {
			return true;
		}
		
		if (y < yMin || y > yMax) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The centre cell comes first and is not bounds-checked, followed by up to six neighbours.
	/// Even rows take diagonals at x-1 and odd rows at x+1, matching the right shift of odd rows.
	/// </summary>
	public List<MapCell> GetNearHexes (int x,int y, int border) {

		List<MapCell> resultCells = new List<MapCell> ();

		resultCells.Add (worldCells [x, y]);

		//чет (четный)
		if (y % 2 == 0) {

			if (!CheckOutBounds (x - 1, y, border)) {
				resultCells.Add (worldCells [x - 1, y]);
			}

			if (!CheckOutBounds (x - 1, y - 1, border)) {
				resultCells.Add (worldCells [x - 1, y - 1]);
			}

			if (!CheckOutBounds (x, y - 1, border)) {
				resultCells.Add (worldCells [x, y - 1]);
			}

			if (!CheckOutBounds (x + 1, y, border)) {
				resultCells.Add (worldCells [x + 1, y]);
			}

			if (!CheckOutBounds (x, y + 1, border)) {
				resultCells.Add (worldCells [x, y + 1]);
			}

			if (!CheckOutBounds (x - 1, y + 1, border)) {
				resultCells.Add (worldCells [x - 1, y + 1]);
			}

		}
		else {//НЕчет (нечетный)

			if (!CheckOutBounds (x - 1, y, border)) {
				resultCells.Add (worldCells [x - 1, y]);
			}

			if (!CheckOutBounds (x, y - 1, border)) {
				resultCells.Add (worldCells [x, y - 1]);
			}

			if (!CheckOutBounds (x + 1, y - 1, border)) {
				resultCells.Add (worldCells [x + 1, y - 1]);
			}

			if (!CheckOutBounds (x + 1, y, border)) {
				resultCells.Add (worldCells [x + 1, y]);
			}

			if (!CheckOutBounds (x + 1, y + 1, border)) {
				resultCells.Add (worldCells [x + 1, y + 1]);
			}

			if (!CheckOutBounds (x, y + 1, border)) {
				resultCells.Add (worldCells [x, y + 1]);
			}

		}

		return resultCells;

	}

	/// <summary>
	/// Also true when a equals b, because GetNearHexes includes the centre.
	/// </summary>
	public bool IsCellsNear (CellCoords a, CellCoords b) {

		List<MapCell> near = GetNearHexes (a.x, a.y, 0);
		
		foreach (MapCell nearCell in near) {
			if (b.Equals (nearCell.hexCell.coords)) {
				return true;
			}
		}
		
		return false;

	}

	/// <summary>
	/// Each of at most 300 passes walks up to 3000 steps from (1,1). Every NONE cell the walk
	/// reaches gets a random allowed type until landValue cells are typed. Cells still NONE then
	/// become water.
	/// </summary>
	void CreateLand () {
		
		int landCount = 0;
		bool isFilled = false;
		int progressCount = 0;

		landCount = GetPreCreatedLands ();

		Debug.Log ("Precreated lands = " + landCount);

		if (landCount >= currentSetts.landValue) {
			isFilled = true;
		}

		while (!isFilled) {

			progressCount++;
			if (progressCount > 300) {
				Debug.Log ("BREAK 300!");
				break;
			}

			int loopCount = 3000;

			CellCoords coords = new CellCoords (1,1);

			for (int i=0; i< loopCount; i++) {

				MapCell cell = worldCells[coords.x,coords.y];

				if (cell.hexCell.cellType == MapCellType.NONE) {

					cell.hexCell.cellType = currentSetts.avaibleTypes[Random.Range(0,currentSetts.avaibleTypes.Count)];

					landCount++;

					if (landCount >= currentSetts.landValue) {
						isFilled = true;
						break;
					}

				}

				//direction
				bool hor = false;

				if (Random.Range (0, 100) < 50) {
					hor = true;
				}

				int xD = 0;
				int yD = 0;

				if (hor) {

					// Random.Range(-1,1) gives -1 or 0, and Mathf.Sign maps 0 to 1, so each
					// direction has an even chance.
					xD = (int)Mathf.Sign (Random.Range (-1, 1));

					yD = 0;
				}
				else {

					yD = (int)Mathf.Sign (Random.Range (-1, 1));

					xD = 0;

				}

				int outBorders = 1;

				// A blocked step leaves the walker in place. Border 1 keeps the walk off the
				// outermost ring.
				if (CheckOutBounds (coords.x + xD, coords.y + yD, outBorders)) {
					continue;
				}

				coords = new CellCoords (coords.x + xD, coords.y + yD);



			}
		}
		
		CreateWater ();
		
		Debug.Log ("LandValue>" + currentSetts.landValue + " LandCells>" + landCount);

	}

	void CreateWater () {

		for (int y=0; y < gridHeight; y++) {
			
			for (int x=0; x < gridWidth; x++) {
				
				if (worldCells[x,y].hexCell.cellType == MapCellType.NONE) {
					
					worldCells[x,y].hexCell.cellType = currentSetts.waterTypes[Random.Range(0,currentSetts.waterTypes.Count)];
					
				}
				
			}
			
		}
		
	}

	/// <summary>
	/// Counts cells WorldParse already typed, so generation only adds the shortfall.
	/// </summary>
	int GetPreCreatedLands () {

		int count = 0;

		for (int y=0; y < gridHeight; y++) {
			
			for (int i=0; i < gridWidth; i++) {
				
				if (worldCells[i,y].hexCell.cellType != MapCellType.NONE) {
					count++;
				}
				
			}
			
		}

		return count;

	}

	/// <summary>
	/// Reveals the cell and its neighbours, then repaints.
	/// </summary>
	public void OpenCell (CellCoords coords) {

		List<MapCell> allHexCells = GetNearHexes (coords.x, coords.y, 0);

		for (int i=0; i < allHexCells.Count; i++) {
			
			if (allHexCells[i].hexCell.hide) {
				allHexCells[i].hexCell.hide = false;
			}
			
		}

		UpdateMap2 ();

	} 

	public void UnlockCell (CellCoords coords) {
		worldCells[coords.x,coords.y].hexCell.locked = false;
		UpdateMap2 ();
	}

	/// <summary>
	/// First every cell goes on the default layer and each revealed cell is dimmed to 0.8 grey.
	/// Then the player's cell and neighbours, hidden ones included, move to openedLayer at full
	/// white.
	/// </summary>
	void SetVisibleCells () {

		CellCoords worldPlayerCoords = WorldManager._WM.worldPlayer.currentCell.coords;

		List<MapCell> nearHexes = GetNearHexes (worldPlayerCoords.x, worldPlayerCoords.y, 0);

		//remove filter
		for (int y=0; y < gridHeight; y++) {
			
			for (int x=0; x < gridWidth; x++) {

				SetLayer (worldCells[x,y].cellTransform, defaultLayer);

				if (worldCells[x, y].hexCell.hide)
					continue;

				SpriteRenderer sr = worldCells[x, y].cellTransform.GetChild(2).GetComponent<SpriteRenderer>(); 
				sr.color = new Color(0.8f,0.8f,0.8f);
			}
			
		}

		//set no fog to near
		foreach (MapCell cell in nearHexes) {
			
			SetLayer (cell.cellTransform, openedLayer);

			SpriteRenderer sr = cell.cellTransform.GetChild(2).GetComponent<SpriteRenderer>(); 
			sr.color = Color.white;

		}

	}

	void SetLayer (Transform t,int layerID) {

		// GetComponentsInChildren includes the root itself and skips inactive children.
		Transform[] ts = t.GetComponentsInChildren<Transform>();

		foreach (Transform v in ts) {
			v.gameObject.layer = layerID;
		}

	}

	/// <summary>
	/// Straight-line index distance, truncated; (0,0) to (1,1) gives 1.414, so 1.
	/// </summary>
	int CoordsDistance (CellCoords a, CellCoords b) {
		Vector2 aV = new Vector2 (a.x,a.y);
		Vector2 bV = new Vector2 (b.x,b.y);
		return (int)Vector2.Distance (aV, bV);
	}

	public MapCell GetCell (CellCoords coords) {
		return worldCells [coords.x, coords.y];
	}

	public int UnlockedCellsCount () {

		int res = 0;

		for (int y=0; y < gridHeight; y++) {
			for (int x=0; x < gridWidth; x++) {
				
				if (!worldCells[x, y].hexCell.locked) {
					res++;
				}

			}
		}

		return res;
	}

}
