/*
 * Loads per-level element pools from Resources and spawns coin patterns at intervals near a target
 * position. CreateLevelPool loads each prefab asynchronously, builds an ElementsPool on this
 * object and caches it by level name. GenerateLevel restarts a loop that, every timeToCoins
 * seconds, may start one shape coroutine. Each shape places coins frame by frame from prefab index
 * 0 of the SHARED pool and registers them with Unspawner2, so that pool must exist before
 * generation starts.
 */
using System.Collections.Generic;
   	using UnityEngine;
   	using System.Collections;

   	public class GenElements : MonoBehaviour
   	{
   		public static GenElements _GE;

   		Dictionary<string, ElementsPool> pools = new Dictionary<string, ElementsPool>();
   		List<string> poolKeys = new List<string>();

   		ElementsPool currentPool;
   		public bool loadPoolProcess;

   		void Awake()
   		{
   			_GE = this;
   		}

   		void Start () 
   		{
   			
   		}

   		public IEnumerator CreateLevelPool(string levelName)
   		{
   			loadPoolProcess = true;
   			// A level already loaded is reused: it only becomes the current pool and nothing is
   			// loaded.
   			if (pools.ContainsKey(levelName))
   			{
   				Debug.Log ("The elements pool " + levelName + " exist!");
   				SetCurrentPool (levelName);
   				loadPoolProcess = false;
   				yield break;
   			}
   			Debug.Log ("Setup new elements pool " + levelName);
   			List<string> prefabNames = ElementsManager._EM.levelPrefabsNames [levelName];
   			ElementsPool pool = gameObject.AddComponent<ElementsPool> ();
   			List<GameObject> prefabs = new List<GameObject>();
   			foreach (string name in prefabNames) 
   			{
   				ResourceRequest request =  Resources.LoadAsync("_Levels/" + levelName 
   					+ "/Elements/" + name);   					
   				// Loads run one after another; a missing or non-GameObject asset is added as null,
   				// and ElementsPool leaves that index empty.
   				yield return request;
   				prefabs.Add (request.asset as GameObject);
   			}
   			pool.SetupPool (levelName, prefabs);
   			yield return StartCoroutine(pool.PrePopulatePrefabs ());
   			// The pool is registered only after pre-population has completed.
   			pools.Add (levelName, pool);
   			poolKeys.Add (levelName);
				
			Resources.UnloadUnusedAssets();
   			loadPoolProcess = false;
   		}

   		void SetCurrentPool(string name)
   		{
   			currentPool = pools [name];
   		}

   		public void GenerateLevel(string levelName)
   		{
   			// Stops every coroutine started on this component, including running shapes and the
   			// previous loop, before starting a fresh loop.
   			StopAllCoroutines ();
   			StartCoroutine (Generate(levelName));
   		}

   		Dictionary<string, List<Vector2>> coinTrips = new Dictionary<string, List<Vector2>>();
   		[SerializeField]
   		float timeToCoins = 4;
   		List<CoinStackType> coinStacksList = new List<CoinStackType>();

   		/// <summary>
   		/// Points per closed curve; GenWave scales it, and GenFish uses 30 instead.
   		/// </summary>
   		int coinCount = 40;
   		/// <summary>
   		/// Range for the vertical offset that each pattern picks once, between 3 and 6.
   		/// </summary>
   		Vector2 limitsY = new Vector2(3,6);

   		enum CoinStackType
   		{
   			FISH,
   			WAVE,
   			SPIRAL,
   			CLOVER,
   			ASTRO,
   			TRICLOVER,
   			DELTOIDA,
   			FIGURE
   		};

   		IEnumerator Generate(string levelName)
   		{
   			yield return null;
   			SetupCoinStacks ();

			// Debug info
   			Debug.Log ("GEN ELEMENTS CURRENT POOLS>>");
   			foreach (KeyValuePair<string, ElementsPool> v in pools)
			{
   				Debug.Log (v.Key);
   			}   			

			// Generate
   			currentPool = pools ["SHARED"];
   			float timer = 0;  

   			while(true)
   			{
				// While the game is over the timer is frozen rather than reset, so counting
				// resumes where it stopped.
				if (GameManager._GM != null && GameManager._GM.gameOver) 
	  			{
	  				yield return null;
	  				continue;
	  			}
   				timer += Time.deltaTime;      				   				
   				if (timer >= timeToCoins)
   				{  					

   					// Integer Range(0,100) returns 0 to 99, so the values 0 to 69 give a 70% spawn
   					// chance.
   					if (Random.Range (0,100) < 70) {
   						StartCoroutine (GenerateCoins (GenLevel._GL.target.position, GetRandomStack ()));   											
   					}
   					timer = 0;
   				}   				
   				
   				yield return null;
   			}
   		}

   		CoinStackType GetRandomStack()
   		{
   			// WAVE is returned outright 30% of the time; otherwise one of the seven listed types
   			// is picked evenly, so WAVE comes up 30% + 70%/7 = 40% of the time.
   			int random = Random.Range (0, 100);
   			if (random < 30) {
   				return CoinStackType.WAVE;
   			} else {
   				return coinStacksList [Random.Range (0, coinStacksList.Count)];
   			}
   		}

   		void SetupCoinStacks()
   		{
   			// FIGURE is not added, so GetRandomStack never returns it, though GenerateCoins still
   			// handles it.
   			coinStacksList = new List<CoinStackType> ();
   			coinStacksList.Add (CoinStackType.FISH);
   			coinStacksList.Add (CoinStackType.WAVE);
   			coinStacksList.Add (CoinStackType.SPIRAL);
   			coinStacksList.Add (CoinStackType.CLOVER);
   			coinStacksList.Add (CoinStackType.ASTRO);
   			coinStacksList.Add (CoinStackType.TRICLOVER);
   			coinStacksList.Add (CoinStackType.DELTOIDA);
   		}

   		IEnumerator GenerateCoins(Vector3 pos, CoinStackType type)
   		{   			
   			// Each case waits for its shape coroutine, so this coroutine ends once that shape has
   			// placed all its coins.
   			switch (type) {
   				case CoinStackType.FISH:
   					yield return StartCoroutine (GenFish (pos));
   					break;
   				case CoinStackType.WAVE:
   					yield return StartCoroutine (GenWave (pos));
   					break;
   				case CoinStackType.SPIRAL:
   					yield return StartCoroutine (GenSpiral (pos));
   					break;
   				case CoinStackType.FIGURE:
   					yield return StartCoroutine (GenFigure (pos));
   					break;
   				case CoinStackType.CLOVER:
   					yield return StartCoroutine (GenClover (pos));
   					break;
   				case CoinStackType.ASTRO:
   					yield return StartCoroutine (GenAstro (pos));
   					break;
   				case CoinStackType.TRICLOVER:
   					yield return StartCoroutine (GenTriclover (pos));
   					break;
   				case CoinStackType.DELTOIDA:
   					yield return StartCoroutine (GenDeltoida (pos));
   					break;
   				default:
   					yield return StartCoroutine (GenFish (pos));
   					break;
   			}
   		}   		

   		Vector2 GetFigurePos(int i, CoinStackType type)
   		{
   			Vector2 pos = Vector2.zero;
   			switch (type) {
   				case CoinStackType.FISH:
   					break;
   				case CoinStackType.WAVE:
   					break;
   				case CoinStackType.SPIRAL:
   					break;
   				case CoinStackType.CLOVER:
   					break;
   				case CoinStackType.ASTRO:
   					break;
   				case CoinStackType.TRICLOVER:
   					break;
   				case CoinStackType.DELTOIDA:
   					break;
   				default:
   					break;
   			}
   			return pos;
   		}

   		/// <summary>
   		/// Places coinCount coins evenly over one turn of x = 2cos φ + cos 2φ, y = 2sin φ − sin 2φ,
   		/// one per frame, shifted 20 units right and raised by a random offset.
   		/// </summary>
   		IEnumerator GenDeltoida(Vector3 pos)
		{
			float phi = 0;
   			float rho = 0;
			float step = 0.1f;
			float k = 1;
			int count = coinCount;
			float offset = Random.Range (limitsY.x, limitsY.y);
   			for (int i = 0; i < count; i++) 
   			{
   				// Index to angle: with 40 coins, i = 10 gives 90 degrees, which is then converted
   				// to radians for Mathf.
   				phi = i / (float)count * 360;
   				phi *= Mathf.PI / 180;
   				float x = 2 * Mathf.Cos (phi) + Mathf.Cos (2*phi);
   				float y = 2 * Mathf.Sin (phi) - Mathf.Sin(2*phi);
   				float figX = pos.x + x * k;
   				float figY = pos.y + y * k;               
   				// Every coin comes from prefab index 0 of the current pool and is registered with
   				// Unspawner2.
   				Element go = currentPool.GetPoolObj (0, new Vector3 (figX + 20, figY + offset, pos.z), Quaternion.identity).GetComponent<Element>();   				
				Unspawner2._U2.AddSpawn(go);
   				yield return null;
   			}
   		} 

   		IEnumerator GenTriclover(Vector3 pos)
		{
			float phi = 0;
   			float rho = 0;
			float step = 0.1f;
			float k = 1;
			int count = coinCount;
			float offset = Random.Range (limitsY.x, limitsY.y);
   			for (int i = 0; i < count; i++) 
   			{
   				phi = i / (float)count * 360;
   				phi *= Mathf.PI / 180;   				
   				// Uses the same angle steps as GenDeltoida but with unit weights on cos φ and cos
   				// 2φ, so at φ = 0 the curve reaches x = 2.
   				float x = pos.x + (Mathf.Cos (phi) + Mathf.Cos(2*phi)) * k;   				
   				float y = pos.y + offset + (Mathf.Sin (phi) - Mathf.Sin(2*phi)) * k;               
   				Element go = currentPool.GetPoolObj (0, new Vector3 (x + 20, y, pos.z), Quaternion.identity).GetComponent<Element>();   				
				Unspawner2._U2.AddSpawn(go);
   				yield return null;
   			}
   		} 

   		IEnumerator GenAstro(Vector3 pos)
		{
			float phi = 0;
   			float rho = 0;
			float step = 0.1f;
			float k = 2;
			int count = coinCount;
			float offset = Random.Range (limitsY.x, limitsY.y);
   			for (int i = 0; i < count; i++) 
   			{
   				phi = i / (float)count * 360;
   				phi *= Mathf.PI / 180;
   				
   				float cosI = Mathf.Cos (phi);
   				float sinI = Mathf.Sin (phi);
   				// Cubing cos and sin traces an astroid; with k = 2 the coins span from −2 to 2
   				// around the centre on each axis.
   				float x = pos.x + cosI * cosI * cosI * k;
   				float y = pos.y + offset + sinI * sinI * sinI * k;               
   				Element go = currentPool.GetPoolObj (0, new Vector3 (x + 20, y, pos.z), Quaternion.identity).GetComponent<Element>();   				
				Unspawner2._U2.AddSpawn(go);
   				yield return null;
   			}
   		}

   		IEnumerator GenFigure(Vector3 pos)
		{
			float phi = 0;
   			float rho = 0;
			float step = 0.1f;
			float k = 2;
			int count = coinCount;
			float offset = Random.Range (limitsY.x, limitsY.y);
   			for (int i = 0; i < count; i++) 
   			{
   				phi = i / (float)count * 360;
   				phi *= Mathf.PI / 180;
   				
   				float cosI = Mathf.Cos (phi);
   				float sinI = Mathf.Sin (phi);
   				float x = pos.x + cosI * cosI * cosI * k;
   				float y = pos.y + offset + sinI * sinI * sinI * k;               
   				Element go = currentPool.GetPoolObj (0, new Vector3 (x + 20, y, pos.z), Quaternion.identity).GetComponent<Element>();   				
				Unspawner2._U2.AddSpawn(go);
   				yield return null;
   			}
   		}

   		IEnumerator GenClover(Vector3 pos)
   		{
   			float phi = 0;
   			float rho = 0;
			float step = 0.1f;
			float k = 2;
			int count = coinCount;
			float offset = Random.Range (limitsY.x, limitsY.y);
   			for (int i = 0; i < count; i++) 
   			{
   				phi = i / (float)count * 360;
   				phi *= Mathf.PI / 180;
   				// Polar rose ρ = cos 2φ has four petals; where ρ is negative the point lands on
   				// the opposite side of the centre.
   				rho = Mathf.Cos (2 * phi);
   				float x = pos.x + rho * Mathf.Cos (phi) * k;
   				float y = pos.y + offset + rho * Mathf.Sin(phi) * k;               
   				Element go = currentPool.GetPoolObj (0, new Vector3 (x + 20, y, pos.z), Quaternion.identity).GetComponent<Element>();   				
				Unspawner2._U2.AddSpawn(go);
   				yield return null;
   			}   			        
   		}

   		IEnumerator GenSpiral(Vector3 pos)
   		{
   			float offset = Random.Range (limitsY.x, limitsY.y);
   			float step = 0.2f;
   			float k = 0.2f;
   			for (int i = 0; i < coinCount; i++) {
   				// Spiral radius grows with the angle fi = 0.2·i: the last of 40 coins has fi = 7.8
   				// rad, about 1.24 turns, at radius 7.8 × 0.2 = 1.56.
   				float fi = i * step;
   				float ro = fi * i;
   				float x = pos.x + fi * Mathf.Cos (fi) * k;
   				float y = pos.y + offset + fi * Mathf.Sin(fi) * k;               
   				Element go = currentPool.GetPoolObj (0, new Vector3 (x + 20, y, pos.z), Quaternion.identity).GetComponent<Element>();   				
				Unspawner2._U2.AddSpawn(go);
   				yield return null;
   			}
   		}

   		IEnumerator GenWave(Vector3 pos)
   		{
   			float offset = Random.Range (limitsY.x, limitsY.y);
   			// Integer Range excludes the maximum, so countX is 1 or 2, amp is 0 to 2 and rows is 2
   			// to 4.
   			int countX = Random.Range (1,3);
   			float freq = Random.Range (0.0f, 1.0f);
   			int amp = Random.Range (0, 3);

   			int rows = Random.Range(2,5);
   			// Number of columns, for example 40 × 2 / 4 = 20; integer division truncates.
   			int count = coinCount * countX / rows;
   			float timer = 0;
   			float offsetTime = Random.Range(0f, 1000f);
   			for (int i = 0; i < count; i++) {
   				// The phase advances by the frame's deltaTime for each column, and offsetTime
   				// randomises where the wave starts.
   				timer += Time.deltaTime;
   				float x = pos.x + 0.5f * i;
   				// With amp 0 every column sits flat at height offset.
   				float y = Mathf.Sin (((timer+offsetTime) * (freq+offset))) * amp + offset;
   				for (int r = 0; r < rows; r++) 
   				{
   					// Each row is shifted 0.2 right and 0.5 up from the one before, stacking
   					// parallel copies of the wave.
   					Vector3 offV = new Vector3(r * 0.2f, r * 0.5f);
   					// Waves start 30 units ahead rather than the 20 used by the other shapes.
   					Element go = currentPool.GetPoolObj (0, 
   						new Vector3 (x + 30, y, pos.z) + offV, Quaternion.identity).GetComponent<Element>();
					Unspawner2._U2.AddSpawn(go);
   				}
   				yield return null;
   			}
   		}

   		IEnumerator GenFish(Vector3 pos)
   		{
   			float offset = Random.Range (limitsY.x, limitsY.y);
   			// Uses a fixed 30 coins, 0.3 apart, with height sin(3i) giving a jagged wobble of ±1
   			// around the offset.
   			for (int i = 0; i < 30; i++) {
   				float x = pos.x + 0.3f * i;
   				float y = Mathf.Sin ((i * 3)) * 1 + offset;
   				Element go = currentPool.GetPoolObj (0, new Vector3 (x + 20, y, pos.z), Quaternion.identity).GetComponent<Element>();   				
				Unspawner2._U2.AddSpawn(go);
   				yield return null;
   			}
   		}

   		public Transform GetElement(string poolName, int id, Vector3 pos, Quaternion rot)
		{
			// Spawns a single element by pool name and index outside the timed patterns, and
			// throws if that pool name is not cached.
			Element element = pools [poolName].GetPoolObj(id, pos, rot).GetComponent<Element>();
			Unspawner2._U2.AddSpawn(element);
			return element.GetComponent <Transform>();
		}

   	}
