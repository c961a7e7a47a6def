/*
 * Streams an endless side-scrolling level. Themed block prefabs are loaded from Resources into a
 * single LevelPool, and the Generate coroutine keeps placing ground chunks of genCount blocks
 * ahead of the target, each followed by SetNearBackGround dressing chosen by the current theme.
 * Every placement goes through PlaceNewLevelBlock, which takes a pooled object by id or by random
 * type and registers it with Unspawner2, whose CheckUnspawn runs every five seconds. Update
 * watches run distance against the world task and, stage by stage, preloads the next theme's pool,
 * stops far scenery and sets nextTheme, which Generate turns into a masked ground transition.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenLevel : MonoBehaviour {

	/// <summary>
	/// Instance assigned in Awake; other components reach the generator through it.
	/// </summary>
	public static GenLevel _GL;

	/// <summary>
	/// Per-name pool entry: id is the prefab's index in the pool's element order, assigned as
	/// poolKeys.Count at load time, and blockType is copied from the prefab's LevelBlock.
	/// </summary>
	public struct LevelObj
	{
		public int id;
		public LevelBlockType blockType;
	}

	private LevelPool levelsPool;
	/// <summary>
	/// Keyed by bare prefab name without its theme folder, so a name loaded by one theme is reused
	/// by every later theme that lists it.
	/// </summary>
	private Dictionary<string,LevelObj> poolKeys = new Dictionary<string,LevelObj>();
	/// <summary>
	/// Theme name to block type to candidate prefab names; GetPoolRandomObjByType picks uniformly
	/// from a list, so a name listed twice for a theme is twice as likely.
	/// </summary>
	public Dictionary<string,Dictionary<LevelBlockType,List<string>>> levelBlocksTypes = new Dictionary<string,Dictionary<LevelBlockType, List<string>>>();

	public List<string> loadedThemes = new List<string>();

	/// <summary>
	/// World width of one ground block; chunk advance, SetNext snapping and all block-relative
	/// offsets are multiples of it.
	/// </summary>
	public float blockSize = 16.5f;
	
	public string currentTheme;
	public Transform target;
	public Material maskMaterial;
	public MeshRenderer skyRenderer;

	/// <summary>
	/// True while CreateLevelPool runs; LoadPool drops requests while it is set.
	/// </summary>
	public bool loadPoolProcess;

	private bool checkWorldTask;
	private bool newPoolLoaded;
	private bool setNewPool;
	/// <summary>
	/// Set near the task boundary to suppress far background objects; cleared by Generate once the
	/// masked theme transition is placed.
	/// </summary>
	private bool noFarObjects;
	/// <summary>
	/// Maps a far-object name to the blocksCounter value after which it may be placed again; the
	/// CAVE gap instead stores the block count where its groundless stretch ends.
	/// </summary>
	public Dictionary<string,int> noObjects = new Dictionary<string, int>();
	
	private HexCell currentTempCell;
	private string nextTempTheme;

	private bool simpleRoad;
	private bool changePool;
	/// <summary>
	/// When true, Generate places no ground and only advances by genCount blocks; set by the CAVE
	/// gap and cleared there or by SimpleRoad.
	/// </summary>
	public bool noGround;

	private string nextTheme;
	/// <summary>
	/// World x where the next ground chunk begins.
	/// </summary>
	private float next;
	private int nextThemeMeters = 1000;
	private bool changeBKG = true;
	/// <summary>
	/// Blocks per ground chunk; also sets how far ahead of the target generation runs, 3 × 16.5 =
	/// 49.5 units.
	/// </summary>
	private int genCount = 3;
	
	/// <summary>
	/// Total blocks placed since Generate started; drives hole spacing and the noObjects cooldowns.
	/// </summary>
	[SerializeField]
	private int blocksCounter;

	private bool generateProcess;

	private void Awake()
	{
		_GL = this;
	}
	
	
	public void SetTarget(Transform t)
	{
		target = t;
	}

	public void Spawn()
	{

	}
	
	/// <summary>
	/// SetStop runs first so Generate and any pool load are halted before Unspawner2 returns every
	/// spawned block.
	/// </summary>
	public void ClearAllPools()
	{
		SetStop();
		Unspawner2._U2.UnspawnAll();
	}

	/// <summary>
	/// Loads every prefab listed for a theme, yielding on each Resources.LoadAsync, records new
	/// names in poolKeys with ascending ids, builds the theme's type lists, then fills the pool.
	/// Ids stay aligned with pool elements because prefabs are appended in the order the ids were
	/// handed out, and AddNewElements returns the previous count so only new entries are
	/// prepopulated.
	/// </summary>
	public System.Collections.IEnumerator CreateLevelPool(string loadedName)
	{
		loadPoolProcess = true;
		// A theme is added to loadedThemes only after prepopulation finishes, so a theme stopped
		// midway can be requested again.
		if(loadedThemes.Contains(loadedName))
		{
			Debug.Log("THEME <"+loadedName+"> IS ALLREADY LOADED!");
			loadPoolProcess = false;
			yield break;
		}

		List<string> prefabNames = LevelBlocksManager._LBM.levelPrefabsNames[loadedName];

		if(!levelsPool)
		{
			levelsPool = new LevelPool();
			levelsPool = gameObject.AddComponent<LevelPool>();
		}

		List<GameObject> prefabs = new List<GameObject>();
		Dictionary<LevelBlockType,List<string>> typesList = new Dictionary<LevelBlockType, List<string>>();

		foreach(string name in prefabNames)
		{
			// Entries that are empty or consist only of spaces are skipped.
			string checkName = name.Replace(" ",string.Empty);
			if(string.IsNullOrEmpty(checkName))
				continue;

			string path = string.Empty;
			string realName = name;

			string otherLevelName = loadedName;
			// An entry written as folder/name loads from that folder under _Levels, for example
			// _Levels/JUNGLE/<name>, but is stored under the bare name.
			if(name.Contains("/"))
			{
				string[] other = name.Split(new string[]{"/"},System.StringSplitOptions.RemoveEmptyEntries);
				otherLevelName = other[0];
				realName = other[1];
			}

			path = "_Levels/"+otherLevelName+"/"+realName;

			// First sighting loads the asset and assigns id = current key count, e.g. the fourth
			// distinct name gets id 3.
			if(!poolKeys.ContainsKey(realName))
			{
				ResourceRequest request = Resources.LoadAsync(path);
			
				yield return request;
				GameObject tmp = (GameObject)request.asset;
				LevelBlock lb = tmp.GetComponent<LevelBlock>();
				
				LevelObj lo;
				lo.id = poolKeys.Count;
				lo.blockType = lb.levelBlockType;
				
				if(!typesList.ContainsKey(lb.levelBlockType))
				{
					typesList.Add(lb.levelBlockType, new List<string>());
				}
				typesList[lb.levelBlockType].Add(realName);

				poolKeys.Add(realName,lo);
				prefabs.Add(tmp);
			}else
			{
				if(!typesList.ContainsKey(poolKeys[realName].blockType))
				{
					typesList.Add(poolKeys[realName].blockType, new List<string>());
				}
				typesList[poolKeys[realName].blockType].Add(realName);
			}
		}
		levelBlocksTypes[loadedName] = typesList;
		
		// First load creates the pool from these prefabs; later loads append and prepopulate from
		// the old count onward.
		if(!levelsPool.inited)
		{
			levelsPool.SetupPool("LEVELPOOL",prefabs);
			yield return StartCoroutine(levelsPool.PrePopulatePrefabs(0));
			levelsPool.inited = true;
		}else
		{
			int oldCount = levelsPool.AddNewElements(prefabs);
			yield return StartCoroutine(levelsPool.PrePopulatePrefabs(oldCount));
		}
		loadedThemes.Add(loadedName);
		// Releases loaded assets that nothing references any more.
		Resources.UnloadUnusedAssets();
		loadPoolProcess = false;
	}

	public int GetObjByName(string name)
	{
		return poolKeys[name].id;
	}

	/// <summary>
	/// Resets the per-task flags so the 300, 250 and 50 meter stages in Update fire again for a new
	/// task; noFarObjects is cleared by Generate instead.
	/// </summary>
	public void SetCheckWorldTask(bool turn)
	{
		checkWorldTask = turn;
		newPoolLoaded = false;
		setNewPool = false;
	}

	/// <summary>
	/// Each stage returns early once its flag is set, so per frame only the farthest unfired stage
	/// is tested. With a task at 1000 m: the target pool loads at 701 m (gap 299), far objects stop
	/// at 751 m, nextTheme is set at 951 m, and the task completes at 1000 m.
	/// </summary>
	private void Update()
	{
		int meters = GameManager._GM.GetTempStats(SessionStats.RUN_METERS);
		if(checkWorldTask && !WorldManager._WM.worldPlayer.currentTask.complete)
		{
			if(meters >= WorldManager._WM.worldPlayer.currentTask.meters)
			{
				WorldManager._WM.worldPlayer.currentTask.complete = true;
				Debug.Log("WORLD TASK COMPLETE!");
				if(WorldManager._WM.worldPlayer.currentTask.targetCell.locked)
				{
					StatsManager._ST.IncStat(StatsNames.TOTAL_OPENED_MAP_CELLS);
				}
				FlareText._FT.ShowMessage("ENTERING "+WorldManager.GetMapTypeName(WorldManager._WM.worldPlayer.currentTask.targetCell.cellType),3,1,Color.magenta);
				// Sky switches to nextTheme, set at the 50 m stage; noObjects is cleared so
				// far-object cooldowns from the old theme do not hold back the new one.
				SetSkyTheme(nextTheme);
				Unspawner2._U2.UnspawnBackground(0,meters+1000);
				noObjects = new Dictionary<string, int>();
				SoundList._SL.PlaySound(2);
			}else
			{
				if(setNewPool)
					return;
				if(WorldManager._WM.worldPlayer.currentTask.meters - meters < 50)
				{
					setNewPool = true;
					nextTheme = WorldManager._WM.worldPlayer.currentTask.targetCell.cellType.ToString();
					Debug.Log("SET NEW POOL BY WORLD TASK> "+WorldManager._WM.worldPlayer.currentTask.targetCell.cellType.ToString());
				}

				if(noFarObjects)
					return;
				if(WorldManager._WM.worldPlayer.currentTask.meters - meters < 250)
					noFarObjects = true;

				if(newPoolLoaded)
					return;
				if(WorldManager._WM.worldPlayer.currentTask.meters - meters < 300)
				{
					newPoolLoaded = true;
					LoadPool(WorldManager._WM.worldPlayer.currentTask.targetCell.cellType.ToString());
					Debug.Log("START TO LOAD A NEW POOL BY WORLD TASK> "+WorldManager._WM.worldPlayer.currentTask.targetCell.cellType.ToString());
					// Mask block at the task distance less three blocks, e.g. 1000 − 49.5 = 950.5,
					// on the z = 42 layer used for background masks.
					LevelBlock lb = PlaceNewLevelBlock(LevelBlockType.MASK_MIDDLE,new Vector3(WorldManager._WM.worldPlayer.currentTask.meters-blockSize*3,0,42));
					lb.name = "MASK";
				}
			}
		}
	}

	/// <summary>
	/// Picks a random unlocked world cell other than currentTempCell, or returns currentTempCell
	/// itself when no other cell qualifies.
	/// </summary>
	private HexCell GetNextMapCell()
	{
		List<HexCell> list = new List<HexCell>();
		
		HexCell[,] world = WorldManager._WM.world;
		int length1 = world.GetLength(0);
		int length2 = world.GetLength(1);
		for(int i=0;i<length1;i++)
		{
			for(int e=0;e<length2;e++)
			{
				HexCell c = world[i,e];
				if(c.locked) continue;
				if(c.Equals(currentTempCell)) continue;
				list.Add(c);
			}
		}
		
		if(list.Count == 0) return currentTempCell;
		return list[Random.Range(0,list.Count)];
	}

	public void SetStop()
	{
		StopAllCoroutines();
		// A pool load stopped midway keeps only the blocks that reached the pool, so the next LoadPool loads the rest.
		loadPoolProcess = false;
		if(levelsPool)
		{
			levelsPool.inited = levelsPool.init;
			int pooled = levelsPool.inited ? levelsPool.elementsPool.Count : 0;
			foreach(string key in new List<string>(poolKeys.Keys))
				if(poolKeys[key].id >= pooled) poolKeys.Remove(key);
			levelsPool.elements.RemoveRange(pooled,levelsPool.elements.Count-pooled);
		}
	}
	
	/// <summary>
	/// A request made while another load runs is dropped, not queued.
	/// </summary>
	public void LoadPool(string name)
	{
		if(!loadPoolProcess)
			StartCoroutine(CreateLevelPool(name));
	}

	/// <summary>
	/// The first second uses only clear ground via SimpleRoad, then Generate runs until stopped.
	/// </summary>
	public void GenerateLevel(string levelName)
	{
		SetSimpleRoad(1f);
		StartCoroutine(Generate(levelName));
	}

	public void SetSimpleRoad(float time)
	{
		StartCoroutine(SimpleRoad(time));
	}

	/// <summary>
	/// Converts 0–255 channels to Unity's 0–1 range, e.g. 9 becomes about 0.035.
	/// </summary>
	Color GetHexColor(int r,int g,int b,int a)
	{
		return new Color(r/255f,g/255f,b/255f,a/255f);
	}

	/// <summary>
	/// Passing sky as false lets Generate switch ground themes mid-run while the sky follows later
	/// from Update.
	/// </summary>
	public void SetCurrentTheme(string name,bool sky)
	{
		currentTheme = name;
		if(sky)
		{
			SetSkyTheme(name);
		}
	}

	/// <summary>
	/// SAND, ICE, FIELD, FOREST, JUNGLE_MOUNT and JUNGLE_VOLCANO get a white sky with the sky plane
	/// on. CAVE, JUNGLE, MOON and any unknown name turn the plane off and set fog and camera
	/// background colors, and unknown names are handled like JUNGLE.
	/// </summary>
	public void SetSkyTheme(string name)
	{
		Color darkCyan = ColorsManager.GetColor(ColorType.DARK);
		switch(name)
		{
		case "SAND":
			StartCoroutine(SetSkyColor(Color.white,1,true));
			break;
		case "ICE":
			StartCoroutine(SetSkyColor(Color.white,1,true));
			break;
		case "FIELD":
			StartCoroutine(SetSkyColor(Color.white,1,true));
			break;
		case "FOREST":
			StartCoroutine(SetSkyColor(Color.white,1,true));
			break;
		case "CAVE":
			SetSkyFogColor(ColorsManager.GetColor(ColorType.CAVE_SKYFOG));
			StartCoroutine(SetSkyColor(darkCyan,1,false));
			CameraFollow2._CF2.LerpBackgroundColorTo(GetHexColor(9,5,2,255),1);
			break;
		case "JUNGLE":
			SetSkyFogColor(ColorsManager.GetColor(ColorType.JUNGLE_SKYFOG));
			StartCoroutine(SetSkyColor(darkCyan,1,false));
			CameraFollow2._CF2.LerpBackgroundColorTo(darkCyan,1);
			break;
		case "JUNGLE_MOUNT":
			StartCoroutine(SetSkyColor(Color.white,1,true));
			break;
		case "JUNGLE_VOLCANO":
			StartCoroutine(SetSkyColor(Color.white,1,true));
			break;
		case "MOON":
			SetSkyFogColor(ColorsManager.GetColor(ColorType.MOON_SKY));
			StartCoroutine(SetSkyColor(Color.black,1,false));
			CameraFollow2._CF2.LerpBackgroundColorTo(Color.black,1);
			break;
		default:
			SetSkyFogColor(ColorsManager.GetColor(ColorType.JUNGLE_SKYFOG));
			StartCoroutine(SetSkyColor(darkCyan,1,false));
			CameraFollow2._CF2.LerpBackgroundColorTo(darkCyan,1);
			break;
		}
	}

	/// <summary>
	/// While simpleRoad is set, Generate picks only GROUND_CLEAR; noGround is cleared so the road
	/// has ground from the start.
	/// </summary>
	private System.Collections.IEnumerator SimpleRoad(float time)
	{
		simpleRoad = true;
		noGround = false;
		yield return new WaitForSeconds(time);
		if(FlyPrizeGenerator._FPG)
		{
			FlyPrizeGenerator._FPG.StartGenerate();
		}
		simpleRoad = false;
	}

	/// <summary>
	/// Snaps x down to a block boundary by truncation, e.g. 40 / 16.5 = 2.42 → 2 → next = 33;
	/// negative x truncates toward zero, so −10 gives 0. Unspawner2.UnspawnForward then receives
	/// the snapped position.
	/// </summary>
	public void SetNext(float x)
	{
		float currentBlockPointer = x/blockSize;
		next = (int)(currentBlockPointer) * blockSize;
		Unspawner2._U2.UnspawnForward(next);
	}

	/// <summary>
	/// Endless loop. Each frame, once the target plus 49.5 reaches next, one chunk is built at
	/// next: an optional theme transition, genCount ground blocks, then background. next then
	/// advances by exactly blockSize × blocks placed, because blockSize*(blocks−genCount)+offset
	/// reduces to that; e.g. a chunk holding a two-block hole has 4 blocks and advances 66.
	/// </summary>
	private System.Collections.IEnumerator Generate(string levelName)
	{
		generateProcess = true;
		// Waits one frame before resetting counters and placing anything.
		yield return null;
		blocksCounter = 0;
		noObjects = new Dictionary<string, int>();
		GenElements._GE.GenerateLevel("SHARED");

		SetCurrentTheme(levelName,true);
		currentTempCell = WorldManager._WM.worldPlayer.currentCell;
		nextTheme = currentTheme;
		StartCoroutine(NoEnemy(0,0));

		float offset = blockSize * genCount;

		// −33 is two blocks behind the origin, so ground also exists behind the starting position.
		float startPos = -33f;
		next = startPos;
		int c = 0;
		float unspawnTime = 5;
		float unspawnTimer = 0;
		int nextBridge = 0;
		int bridge = -1;
		while(true)
		{
			float genPos = target.position.x + offset;
			float initPos = genPos;
		
			if(genPos >= next)
			{
				initPos = next;
				int blocks = 0;
				
				if(nextTheme != currentTheme)
				{
					changePool = true;
				}

				if(!noGround)
				{
					// Transition: a clear block of the old theme is placed, currentTheme switches,
					// then a clear block of the new theme follows. The order matters because
					// PlaceNewLevelBlock draws from currentTheme; SetMask then blends both
					// textures on the old block.
					if(changePool)
					{
						LevelBlockType lbt = LevelBlockType.GROUND_CLEAR;
						LevelBlock old_lb = PlaceNewLevelBlock(lbt,new Vector3(next+blockSize*blocks,0,0));
						blocks += old_lb.blocks;
						SetCurrentTheme(nextTheme,false);
						
						LevelBlock new_lb = PlaceNewLevelBlock(lbt,new Vector3(next+blockSize*blocks,0,0));
						blocks += new_lb.blocks;

						SetMask(old_lb,new_lb);
						changePool = false;
						noFarObjects = false;
					}

					bridge = -1;
					for(int i=0;i<genCount;i++)
					{
						LevelBlockType lbt;
						if(simpleRoad)
						{
							lbt = LevelBlockType.GROUND_CLEAR;
						}else
						{
							List<LevelBlockType> types = new List<LevelBlockType>();
							types.Add(LevelBlockType.GROUND_CLEAR);
							// Holes are allowed only after blocksCounter exceeds nextBridge, which
							// a multi-block hole sets 10 past its chunk's starting count;
							// blocksCounter here is still the count before this chunk.
							if(blocksCounter > nextBridge && ObstacleManager._OM.obstacles.Contains(ObstacleTypes.HOLES))
							{
								types.Add(LevelBlockType.GROUND_HOLE);
							}

							if(ObstacleManager._OM.obstacles.Contains(ObstacleTypes.STONES) || KangooControl._KC.rhinoRide)
							{
								types.Add(LevelBlockType.GROUND_OBSTACLE);
							}
							// Uniform choice among the allowed types: with holes and stones both
							// allowed, each type has a one-in-three chance.
							lbt = types[Random.Range(0,types.Count)];
						}
						LevelBlock lb = PlaceNewLevelBlock(lbt,new Vector3(next+blockSize*blocks,0,0));
						// bridge records the block offset in the chunk where a multi-block hole
						// starts, so the background dressing can avoid it.
						if(lb.blocks>1 && lb.levelBlockType == LevelBlockType.GROUND_HOLE)
						{
							bridge = blocks;
							nextBridge = blocksCounter+10;
						}
						blocks+=lb.blocks;
					}
				}else
				{
					// Without ground the chunk still counts as genCount blocks, so next and
					// blocksCounter keep advancing over the gap.
					blocks = genCount;
				}

				// Dressing failures are logged and swallowed, so the loop keeps running after the
				// ground is already placed.
				try{
					SetNearBackGround(initPos,currentTheme,blocks,string.Empty,bridge,changeBKG);
				}catch
				{
					Debug.Log("CHECK BACKGROUND OBJS!");
				}

				// The first chunk always gets a background mask; after that each chunk has a 30%
				// chance, since Random.Range(0,100) < 30.
				if(changeBKG)
				{
					changeBKG = false;
				}else
				{
					changeBKG = Random.Range(0,100)<30?true:false;
				}
				next += blockSize*(blocks-genCount)+offset;
				c++;
				blocksCounter+=blocks;
			}

			// Every five seconds Unspawner2 checks blocks against the target's x.
			unspawnTimer += Time.deltaTime;
			if(unspawnTimer > unspawnTime)
			{
				unspawnTimer = 0;
				Unspawner2._U2.CheckUnspawn(target.position.x);
			}
			yield return null;
		}
	}

	private int JungleTheme(int genCount)
	{
		return 0;
	}

	/// <summary>
	/// All three overloads register the placed block with Unspawner2; this one picks a random block
	/// of the type from currentTheme.
	/// </summary>
	private LevelBlock PlaceNewLevelBlock(LevelBlockType type, Vector3 pos)
	{
		LevelBlock lb = GetPoolRandomObjByType(currentTheme,type,pos,Quaternion.identity).GetComponent<LevelBlock>();
		Unspawner2._U2.AddSpawn(lb);
		return lb;
	}

	/// <summary>
	/// By-name overloads bypass themes and use poolKeys directly, so the name must have been loaded
	/// by some theme.
	/// </summary>
	private LevelBlock PlaceNewLevelBlock(string name, Vector3 pos)
	{
		LevelBlock lb = GetLevelPoolObjByName(name,pos,Quaternion.identity).GetComponent<LevelBlock>();
		Unspawner2._U2.AddSpawn(lb);
		return lb;
	}

	private LevelBlock PlaceNewLevelBlock(string name, Vector3 pos, Quaternion rot)
	{
		LevelBlock lb = GetLevelPoolObjByName(name,pos,rot).GetComponent<LevelBlock>();
		Unspawner2._U2.AddSpawn(lb);
		return lb;
	}

	/// <summary>
	/// Builds a fresh material for each transition, with the old block's texture as _MainTex and
	/// the new block's as _SecTex, and applies it to the old block.
	/// </summary>
	private void SetMask(LevelBlock old_lb, LevelBlock new_lb)
	{
		Material maskMat = Object.Instantiate(maskMaterial);
		maskMat.SetTexture("_MainTex", old_lb.GetMeshRenderer().sharedMaterial.GetTexture("_MainTex"));
		maskMat.SetTexture("_SecTex", new_lb.GetMeshRenderer().sharedMaterial.GetTexture("_MainTex"));
		old_lb.SetMask(maskMat);
	}

	/// <summary>
	/// Dresses the span from start to start + blocks × blockSize, e.g. 100 to 149.5 for three
	/// blocks. One rnd roll is shared by several CAVE gates, so they nest: stalactites (rnd &lt;
	/// 30) only appear together with lava (rnd &lt; 50). A far object stores blocksCounter plus a
	/// gap in noObjects, is removed on the first call past it, and is placed again on the call
	/// after that.
	/// </summary>
	public void SetNearBackGround(float start, string levelName,int blocks,string scenario,int bridgeStart,bool changeBack)
	{
		float end = start+blocks*blockSize;
		int rnd = Random.Range(0,100);
		if(changeBack)
		{
			// Mask block on the z = 42 layer whenever the background changes.
			PlaceNewLevelBlock(LevelBlockType.MASK_MIDDLE,new Vector3(start,0,42));
		}

		switch(levelName)
		{
		case "JUNGLE":
			int count = (int)((end-start)/30f);
			PlaceNewLevelBlock("fogSpot_01",new Vector3(start,19,6.9f));
			PlaceNewLevelBlock("fogSpot_02",new Vector3(start+30,20.5f,9));
			// With a hole at the chunk start, dressing starts two blocks later; with a hole
			// further in, dressing is limited to the first block.
			if(bridgeStart >-1)
			{
				if(bridgeStart == 0)
				{
					start+=blockSize*2;
				}else
				{
					end = start+blockSize;
				}
			}
			for(int i=0;i<1;i++)
			{
				float x = Random.Range(start,end);
				LevelBlock lb = PlaceNewLevelBlock(LevelBlockType.BACKGROUND_NEAR_1,new Vector3(x,1.48f,5.7f));
				lb._transform.Rotate(0,0,Random.Range(-15f,15f));
			}

			// Integer Random.Range excludes its maximum, so this yields 2 to 5 trees.
			count = Random.Range(2,6);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				Vector3 pos = GetLayerVector(x,new Vector3(0,2.1f,11),new Vector3(0,3f,16));
				
				// Values 2–9 out of 0–9 choose the simple tree, eight times in ten.
				string n = Random.Range(0,10)>1?"medium_tree_simple":"medium_tree_liana";
				LevelBlock lb = PlaceNewLevelBlock(n,pos);
				lb._transform.Rotate(0,0,Random.Range(-14f,7f));
			}

			count = Random.Range(3,6);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				Vector3 pos = GetLayerVector(x,new Vector3(0,-3f,23),new Vector3(0,-3f,33));
				
				LevelBlock lb = PlaceNewLevelBlock(LevelBlockType.BACKGROUND_MIDDLE_1,pos);
				lb._transform.Rotate(0,0,Random.Range(-25f,25f));
			}

			count = Random.Range(2,5);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				string n = Random.Range(0,2)>0?"bush_01":"bush_02";

				Vector3 pos = GetLayerVector(x,new Vector3(0,1.5f,0.5f),new Vector3(0,2.5f,16.6f));
				
				LevelBlock lb = PlaceNewLevelBlock(n,pos);
			}

			count = Random.Range(1,4);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				Vector3 pos = GetLayerVector(x,new Vector3(0,8,1.9f),new Vector3(0,12,6.4f));
				string[] names = new string[]{"godRayL","godRayM","godRayS"};
				LevelBlock lb = PlaceNewLevelBlock(names[Random.Range(0,3)],pos);
			}

			break;
		case "CAVE":
			if(rnd<50)
			{
				PlaceNewLevelBlock("lava_01",new Vector3(start,-1.3f,-1.8f));
			}

			if(rnd<30)
			{
				PlaceNewLevelBlock("stalac_00",new Vector3(start,30.6f,54.8f));
			}

			// Needs rnd < 20, which implies the lava and stalactite rolls also passed;
			// Random.Range(1,2) always yields one column, 60 to 100 units ahead.
			if(!noFarObjects && rnd<20)
			{
				count = Random.Range(1,2);
				for(int i=0;i<count;i++)
				{
					float x = Random.Range(start+60,start+100);
					Vector3 pos = GetLayerVector(x,new Vector3(0,-8.2f,102.6f),new Vector3(0,-8.2f,102.6f));
					PlaceNewLevelBlock("column_00",pos);
				}
			}

			// Groundless lava gap. Creating it sets noGround and stores blocksCounter + num ×
			// genCount. With num = 1 at count B and a three-block chunk, the next chunk at B+3 is
			// built without ground; its call sees diff = 0 > −2 and clears noGround, giving one
			// groundless chunk, while num = 2 gives two. Once ground returns, the key stays until
			// diff exceeds 12.
			if(blocksCounter>=6 && !simpleRoad)
			{
				if(noObjects.ContainsKey("cave_platformer"))
				{
					int diff = blocksCounter-noObjects["cave_platformer"];
					if(noGround)
					{
						if(diff >-2)
						{
							noGround = false;
						}
					}else
					{
						if(diff>12)
						{
							noObjects.Remove("cave_platformer");
						}
					}
				}else
				{
					if(!noGround && rnd<20 && !noFarObjects)
					{
						noGround = true;
						float block = blockSize*genCount;
						// Random.Range(0,100) > 20 holds for 79 of 100 values, so a one-chunk gap
						// is likelier than a two-chunk one.
						int num = Random.Range(0,100)>20?1:2;
						// Platforms span from this chunk's end to the far shore at end + num ×
						// 49.5 − 16.5.
						GenPlatform(end,end+num*block - blockSize,currentTheme);
						PlaceNewLevelBlock("cave_shore_L",new Vector3(end,0,0));
						PlaceNewLevelBlock("cave_shore_R",new Vector3(end+num*block - blockSize,0,0));

						PlaceNewLevelBlock("lava_fog",new Vector3(end+blockSize,-3.5f,-8));
						PlaceNewLevelBlock("lava_fog",new Vector3(end+num*block - blockSize,-3.5f,-8));
						noObjects.Add("cave_platformer",blocksCounter+num*genCount);
						// Enemies are suppressed for five seconds, starting five seconds from now.
						StartCoroutine(NoEnemy(5,5));
					}

				}
			}

			break;
		case "FOREST":
			if(changeBack)
			{
				count = (int)((end-start)/30f);
				PlaceNewLevelBlock("fogSpot_01",new Vector3(start+blockSize*3,19,6.9f));
				PlaceNewLevelBlock("fogSpot_02",new Vector3(start+blockSize*3+30,20.5f,9));
			}
			// Chunks containing a multi-block hole get no further dressing or far objects in this
			// theme.
			if(bridgeStart >-1)
			{
				return;
			}
			for(int i=0;i<1;i++)
			{
				float x = Random.Range(start,end);
				LevelBlock lb = PlaceNewLevelBlock(LevelBlockType.BACKGROUND_NEAR_1,new Vector3(x,1.48f,5.7f));
				lb._transform.Rotate(0,0,Random.Range(-15f,15f));
			}

			count = Random.Range(1,4);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				string n = Random.Range(0,2)>0?"bush_01":"bush_02";
				Vector3 pos = GetLayerVector(x,new Vector3(0,0.2f,0.5f),new Vector3(0,0.9f,7.6f));
				
				LevelBlock lb = PlaceNewLevelBlock(n,pos);
			}

			// Example: a mount placed at count 6 stores 18; the first call with a count above 18
			// removes the key, and the next call places a new mount.
			if(noObjects.ContainsKey("forest_mount_00"))
			{
				if(blocksCounter > noObjects["forest_mount_00"])
					noObjects.Remove("forest_mount_00");
			}else
			{
				if(!noFarObjects)
				{
					PlaceNewLevelBlock("forest_mount_00",new Vector3(start+200,Random.Range(9,30),279),Quaternion.identity);
					noObjects.Add("forest_mount_00",blocksCounter+12);
				}
			}

			break;
		case "FIELD":
			if(changeBack)
			{
				count = (int)((end-start)/30f);
				PlaceNewLevelBlock("fogSpot_01",new Vector3(start+blockSize*3,19,6.9f));
				PlaceNewLevelBlock("fogSpot_02",new Vector3(start+blockSize*3+30,20.5f,9));
			}
			if(bridgeStart >-1)
			{
				return;
			}
			count = Random.Range(1,4);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				string n = Random.Range(0,2)>0?"bush_01":"bush_02";
				Vector3 pos = GetLayerVector(x,new Vector3(0,0.2f,0.5f),new Vector3(0,0.9f,7.6f));
				
				LevelBlock lb = PlaceNewLevelBlock(n,pos);
			}

			// No far objects within the first six blocks.
			if(blocksCounter < 6)
				return;
			if(noObjects.ContainsKey("wheal_field"))
			{
				if(blocksCounter > noObjects["wheal_field"])
					noObjects.Remove("wheal_field");
			}else
			{
				if(!noFarObjects)
				{
					PlaceNewLevelBlock("wheal_field",new Vector3(start+blockSize*3,0,123),Quaternion.identity);
					// wheal_field blocks a repeat for 36 blocks; masks go one block and 31 blocks
					// (511.5 units) past start.
					noObjects.Add("wheal_field",blocksCounter+36);
					PlaceNewLevelBlock("jungle_mask",new Vector3(start+blockSize*1,0,42),Quaternion.identity);
					PlaceNewLevelBlock("jungle_mask",new Vector3(start+blockSize*31,0,42),Quaternion.identity);
				}
			}
			break;
		case "JUNGLE_MOUNT":
			if(changeBack)
			{
				count = (int)((end-start)/30f);
				PlaceNewLevelBlock("fogSpot_01",new Vector3(start+blockSize*3,19,6.9f));
				PlaceNewLevelBlock("fogSpot_02",new Vector3(start+blockSize*3+30,20.5f,9));
			}
			if(bridgeStart >-1)
			{
				return;
			}
			for(int i=0;i<1;i++)
			{
				float x = Random.Range(start,end);
				LevelBlock lb = PlaceNewLevelBlock(LevelBlockType.BACKGROUND_NEAR_1,new Vector3(x,1.48f,5.7f));
				lb._transform.Rotate(0,0,Random.Range(-15f,15f));
			}
			
			count = Random.Range(0,4);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				Vector3 pos = GetLayerVector(x,new Vector3(0,1.1f,11),new Vector3(0,1.1f,16));
				
				LevelBlock lb = PlaceNewLevelBlock(LevelBlockType.BACKGROUND_NEAR_2,pos);
				lb._transform.Rotate(0,0,Random.Range(-14f,7f));
			}
			count = Random.Range(1,5);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				Vector3 pos = GetLayerVector(x,new Vector3(0,-3f,23),new Vector3(0,-3f,33));
				
				LevelBlock lb = PlaceNewLevelBlock(LevelBlockType.BACKGROUND_MIDDLE_1,pos);
				lb._transform.Rotate(0,0,Random.Range(-25f,25f));
			}
			
			count = Random.Range(1,4);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				Vector3 pos = GetLayerVector(x,new Vector3(0,2.0f,0.5f),new Vector3(0,2.6f,7.6f));
				
				LevelBlock lb = PlaceNewLevelBlock("bush_01",pos);

			}
			
			if(blocksCounter < 6)
				return;
			if(noObjects.ContainsKey("mount_00"))
			{
				if(blocksCounter > noObjects["mount_00"])
					noObjects.Remove("mount_00");
			}else
			{
				if(!noFarObjects)
				{
					// Integer ranges give a height of −30 to −1 and a yaw of 11 to 49 degrees, 200
					// units ahead.
					PlaceNewLevelBlock("mount_00",new Vector3(start+200, Random.Range(-30,0),279), Quaternion.Euler(0, Random.Range(11,50),0));
					noObjects.Add("mount_00",blocksCounter+12);
				}
			}
			break;
		case "JUNGLE_VOLCANO":

			if(changeBack)
			{
				count = (int)((end-start)/30f);
				PlaceNewLevelBlock("fogSpot_01",new Vector3(start+blockSize*3,19,6.9f));
				PlaceNewLevelBlock("fogSpot_02",new Vector3(start+blockSize*3+30,20.5f,9));
			}
			if(bridgeStart >-1)
			{
				return;
			}
			for(int i=0;i<1;i++)
			{
				float x = Random.Range(start,end);
				LevelBlock lb = PlaceNewLevelBlock(LevelBlockType.BACKGROUND_NEAR_1,new Vector3(x,1.48f,5.7f));
				lb._transform.Rotate(0,0,Random.Range(-15f,15f));
			}
			
			count = Random.Range(0,4);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				Vector3 pos = GetLayerVector(x,new Vector3(0,1.1f,11),new Vector3(0,1.1f,16));
				
				LevelBlock lb = PlaceNewLevelBlock(LevelBlockType.BACKGROUND_NEAR_2,pos);
				lb._transform.Rotate(0,0,Random.Range(-14f,7f));
			}
			
			count = Random.Range(1,5);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				Vector3 pos = GetLayerVector(x,new Vector3(0,-3f,23),new Vector3(0,-3f,33));
				
				LevelBlock lb = PlaceNewLevelBlock(LevelBlockType.BACKGROUND_MIDDLE_1,pos);
				lb._transform.Rotate(0,0,Random.Range(-25f,25f));
			}
			
			count = Random.Range(1,4);
			for(int i=0;i<count;i++)
			{
				float x = Random.Range(start,end);
				Vector3 pos = GetLayerVector(x,new Vector3(0,2.0f,0.5f),new Vector3(0,2.6f,7.6f));
				
				LevelBlock lb = PlaceNewLevelBlock("bush_01",pos);
				
			}

			if(blocksCounter < 6)
				return;
			if(noObjects.ContainsKey("volcano_03"))
			{
				if(blocksCounter > noObjects["volcano_03"])
					noObjects.Remove("volcano_03");
			}else
			{
				if(!noFarObjects)
				{
					PlaceNewLevelBlock("volcano_03",new Vector3(start+200,9,330),Quaternion.identity);
					// The volcano has a 60-block cooldown.
					noObjects.Add("volcano_03",blocksCounter+60);
				}
			}

			break;
		case "MOON":
			if(noObjects.ContainsKey("EarthBkg"))
			{
				if(blocksCounter > noObjects["EarthBkg"])
					noObjects.Remove("EarthBkg");
			}else
			{
				if(!noFarObjects)
				{
					LevelBlock lb = PlaceNewLevelBlock("EarthBkg",new Vector3(start+blockSize*2.5f,68,330),Quaternion.identity);
					lb.GetComponent<FarTranslate>().SetCameraDepence();
					// A 60000-block threshold means the Earth backdrop is placed once, until
					// noObjects is reset by Generate or by a completed task.
					noObjects.Add("EarthBkg",blocksCounter+60000);
				}
			}

			if(noObjects.ContainsKey("moon_field"))
			{
				if(blocksCounter > noObjects["moon_field"])
					noObjects.Remove("moon_field");
			}else
			{
				if(!noFarObjects)
				{
					// 148.5 is nine blocks; the three fields sit six blocks (99 units) apart, and
					// the cooldown adds 3 + 9 = 12 blocks.
					float offset = 148.5f;
					PlaceNewLevelBlock("moon_mount_back_01",new Vector3(start+offset,0,0),Quaternion.identity);
					PlaceNewLevelBlock("moon_field",new Vector3(start+offset,0,0),Quaternion.Euler(-5,0,0));
					PlaceNewLevelBlock("moon_field",new Vector3(start+blockSize*6+offset,0,0),Quaternion.Euler(-5,0,0));
					PlaceNewLevelBlock("moon_field",new Vector3(start+blockSize*12+offset,0,0),Quaternion.Euler(-5,0,0));
					noObjects.Add("moon_field",blocksCounter+3+(int)(offset/blockSize));

					if(rnd<30)
					{
						PlaceNewLevelBlock("moon_mount_02",new Vector3(start+offset*2,28,308),Quaternion.identity);
					}
				}
			}
			// In the first chunk the same set is also placed 148.5 units behind start, covering
			// the view behind the starting point.
			if(blocksCounter < 3)
			{
				float offset = -148.5f;
				PlaceNewLevelBlock("moon_mount_back_01",new Vector3(start+offset,0,0),Quaternion.identity);
				PlaceNewLevelBlock("moon_field",new Vector3(start+offset,0,0),Quaternion.Euler(-5,0,0));
				PlaceNewLevelBlock("moon_field",new Vector3(start+blockSize*6+offset,0,0),Quaternion.Euler(-5,0,0));
				PlaceNewLevelBlock("moon_field",new Vector3(start+blockSize*12+offset,0,0),Quaternion.Euler(-5,0,0));
			}
			break;
		}
	}

	/// <summary>
	/// Keeps x and draws y and z independently within the bounds; the x of min and max is not read.
	/// </summary>
	private Vector3 GetLayerVector(float x,Vector3 min,Vector3 max)
	{
		return new Vector3(x,Random.Range(min.y,max.y),Random.Range(min.z,max.z));
	}

	/// <summary>
	/// Returns null when the theme has no blocks of that type; otherwise it picks uniformly from
	/// the theme's name list and maps the name to its pool id.
	/// </summary>
	public GameObject GetPoolRandomObjByType(string theme,LevelBlockType type, Vector3 pos, Quaternion rot)
	{
		if(!levelBlocksTypes[theme].ContainsKey(type))
		{
			return null;
		}
		List<string> shortList = levelBlocksTypes[theme][type];
		string name = shortList[Random.Range(0,shortList.Count)];

		int key = poolKeys[name].id;
		return levelsPool.GetPoolObj(key,pos,rot);
	}

	/// <summary>
	/// Logs the current theme and the name when the name is not pooled, before the lookup.
	/// </summary>
	public GameObject GetLevelPoolObjByName(string name, Vector3 pos, Quaternion rot)
	{
		if(!poolKeys.ContainsKey(name))
		{
			Debug.Log("CHECK IN THEME>"+currentTheme+" POOLKEY>"+name);
		}
		int key = poolKeys[name].id;
		return levelsPool.GetPoolObj(key,pos,rot);
	}

	/// <summary>
	/// Uses .material, so Unity gives this fog renderer its own material instance; the fog object
	/// is found under the sky renderer's parent.
	/// </summary>
	private void SetSkyFogColor(Color c )
	{
		skyRenderer.transform.parent.FindChild("fog").GetComponent<MeshRenderer>().material.SetColor("_Color",c);
	}
	
	/// <summary>
	/// Writes the sky's sharedMaterial, so every renderer sharing it changes. When the sky plane
	/// must be toggled, sky and camera background first fade to black over 0.5 s before the
	/// renderer switches. The camera's fog child is active whenever the plane is off, and the sky
	/// color then fades to c over time seconds.
	/// </summary>
	private System.Collections.IEnumerator SetSkyColor(Color c, float time, bool turnSkyPlane)
	{
		Material skyMat = skyRenderer.sharedMaterial;
		Transform fogT = Camera.main.transform.FindChild("fog");
		Color start = skyMat.color;
		float offTime = 0.5f;
		Color c1 = Color.black;

		if(skyRenderer.enabled != turnSkyPlane)
		{
			CameraFollow2._CF2.LerpBackgroundColorTo(c1,offTime);
			
			float t = 0;
			while(t<1)
			{
				skyMat.color = Color.Lerp(start,c1,t);
				yield return null;
				t+= Time.deltaTime/offTime;
			}
			

			start = c1;
			skyRenderer.enabled = turnSkyPlane;
			yield return null;
		}

		fogT.gameObject.SetActive(!turnSkyPlane);

		float t1 = 0;
		while(t1<1)
		{
			skyMat.color = Color.Lerp(start,c,t1);
			yield return null;
			t1+= Time.deltaTime/time;
		}
	}

	/// <summary>
	/// The step is the jump length plus one when its integer part is positive, otherwise 1.2 ×
	/// horizontal velocity truncated; e.g. jumpLength 7.4 gives 8. Height moves ±3 per step,
	/// clamped to −1..7; Random.Range(-1,1) returns −1 or 0 and Mathf.Sign(0) is 1, so both
	/// directions are equally likely.
	/// </summary>
	private void GenPlatform(float start, float end, string theme)
	{
		int offset = (int)KangooControl._KC.jumpLength>0?(int)KangooControl._KC.jumpLength+1:(int)(KangooControl._KC.rb.velocity.x*1.2);
		int yPos = 0;
		int yGain = 3;
		float width = 6;
		
		float x = start+width;

		while(x < end+blockSize - width)
		{
			int signMin = yGain;
			int sign = (int)Mathf.Sign(Random.Range(-1,1));
			yPos =Mathf.Clamp(yPos + signMin*sign,-1,7);

			int yMountPos = -10;

			// At height 5 or more an extra platform goes at 0 ± 1, at 3 or less at 6 ± 1, and at 4
			// none; each extra appears 69% of the time, two widths ahead.
			if(yPos >= 5)
			{
				yMountPos = 0;
			}if(yPos <= 3)
			{
				yMountPos = 6;
			}
			if(yMountPos != -10 && Random.Range(0,100)>30)
			{
				PlaceNewLevelBlock("cave_platform",new Vector3(x+width*2,yMountPos+1*Mathf.Sign(Random.Range(-1,1)),-5.1f));
			}

			PlaceNewLevelBlock("cave_platform",new Vector3(x+width,yPos,-5.1f));
			x+=offset;
		}
	}

	/// <summary>
	/// Waits delay seconds, then sets FlyPrizeGenerator's noEnemy for time seconds; does nothing
	/// when no FlyPrizeGenerator exists.
	/// </summary>
	private System.Collections.IEnumerator NoEnemy(float delay, float time)
	{
		if(FlyPrizeGenerator._FPG == null)
			yield break;
		yield return new WaitForSeconds(delay);
		FlyPrizeGenerator._FPG.noEnemy = true;
		yield return new WaitForSeconds(time);
		FlyPrizeGenerator._FPG.noEnemy = false;
	}
}
