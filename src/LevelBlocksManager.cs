/*
 * Pools level block prefabs, indexing each prefab's element position by its LevelBlockType, and
 * fills the pool over several frames. A singleton manager loads prefab name lists from a resource
 * file at Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pools;
public class PoolLevelBlockTypes
{
	public LevelBlockType TYPE;
	public List<int> IDS;
}
public class LevelPool: BasePool
{
	public List<PoolLevelBlockTypes> levelBlocksTypes= new List<PoolLevelBlockTypes>();
	/// <summary>
	/// Appends v to the list for type, creating the entry on first use; the same id can be added
	/// twice.
	/// </summary>
	public void AddType(LevelBlockType type, int v)
	{
		for (int i = 0; i < levelBlocksTypes.Count; i++) 
		{
			if (levelBlocksTypes[i].TYPE == type)
			{
				levelBlocksTypes[i].IDS.Add(v);
				return;
			}
		}
		PoolLevelBlockTypes newBlock = new PoolLevelBlockTypes();
		newBlock.TYPE = type;
		newBlock.IDS = new List<int>();
		newBlock.IDS.Add(v);
		levelBlocksTypes.Add(newBlock);
	}
	public List<int> GetTypesIDS(LevelBlockType type)
	{
		for (int i = 0; i < levelBlocksTypes.Count; i++) 
		{
			if (levelBlocksTypes[i].TYPE == type)
			{
				return levelBlocksTypes[i].IDS;
			}
		}
		// Unknown types get a fresh empty list, so callers can loop without a null check, but
		// adding to it changes nothing stored.
		return new List<int>();
	}
	/// <summary>
	/// Returns the old count, which is the index of the first new element and so the startID for
	/// PrePopulatePrefabs; e.g. 10 elements plus 3 new returns 10.
	/// </summary>
	public int AddNewElements(List<GameObject> newElements)
	{
		int lastcount = elements.Count;
		elements.AddRange (newElements);
		return lastcount;
	}
	public IEnumerator PrePopulatePrefabs(int startID)
	{
		// Only the first run creates elementsPool; later runs append to it.
		if (!init)
		{
			elementsCount = elements.Count;
			elementsPool = new List<PoolManage>();
		}
		for (int i = startID; i < elements.Count; i++) 
		{
			LevelBlock lb = elements[i].GetComponent<LevelBlock>();
			lb.mainPoolID = i;
			AddType(lb.levelBlockType, i);
			currentSetupID = i;
			elementsPool.Add (new PoolManage(elements[i],1,emptyHandler, true));
			yield return null;
			// elementsPool[i] expects the list to hold exactly i entries before this pass, so
			// startID must equal the count already pooled.
			elementsPool[i].prePopulate(0);
			yield return null;
		}
		init = true;
	}
	/// <summary>
	/// Handler given to each PoolManage: it points the target's LevelBlock back at this pool, which
	/// PoolInfo.Unspawn uses, and parents it under poolObj.
	/// </summary>
	void emptyHandler(GameObject target)
	{
		LevelBlock lb = target.GetComponent<LevelBlock>();
		lb.pool = this;
		target.transform.SetParent(poolObj);
	}
}
public class LevelBlocksManager : PrefabsPoolManager
{
	public static LevelBlocksManager _LBM;
	void Awake()
	{
		_LBM = this;
		path = "_Levels/levelPrefabsNames";
	}
	void Start()
	{
		SetupAllPrefabsNames(path);
	}
}
