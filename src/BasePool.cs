/*
 * Keeps a named list of prefabs and one pools.PoolManage per prefab index, so callers spawn or
 * return objects by that index. SetupPool creates the parent object and stores the prefab list,
 * and a subclass must fill elementsPool before GetPoolObj, GoToPool or ClearPool are called.
 */
using UnityEngine;
using System.Collections.Generic;

public class BasePool : MonoBehaviour 
{
	public string name;
	public List<GameObject> elements = new List<GameObject> ();
	public List<int> countsPrefabs = new List<int> ();
	public int elementsCount;
	public bool init = false;
	public Transform poolObj;
	public List<pools.PoolManage> elementsPool;
	public int currentSetupID = 0;
	public bool inited = false;

	public void SetupPool(string poolName, List<GameObject> prefabs)
	{
		GameObject o = new GameObject ();
		poolObj = o.transform;
		o.name = poolName;
		name = poolName;
		elements = prefabs;
	}

	public virtual GameObject GetPoolObj(int ID, Vector3 pos, Quaternion rot)
	{		
		return elementsPool [ID].Spawn(pos, rot);			
	}

	public virtual void GoToPool(int ID,GameObject obj)
	{		
		elementsPool [ID].Unspawn (obj);
	}

	public void ClearPool()
	{		
		for (int i = 0; i < elementsPool.Count; i++) {
			// Indices whose prefab is null hold no pool, so they are skipped.
			if (elements [i] != null) {
				elementsPool [i].Clear ();
			}
		}
	}

	public int GetElementsCount()
	{
		return elements.Count;
	}

	public int AddElement(GameObject go, int count)
	{
		elements.Add (go);
		countsPrefabs.Add (count);
		return elements.Count - 1;
	}
}
