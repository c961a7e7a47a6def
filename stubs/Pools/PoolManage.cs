// Stand-in for pools.PoolManage (an object-pool script): copies of one prefab made with Instantiate and kept
// inactive until spawned. Each new copy is passed to the created-handler. prePopulate makes the pool's start size
// (plus any extra); Spawn takes a free copy (making one more when none is free and the pool may grow), places it
// and activates it; Unspawn deactivates it and frees it; Clear destroys every copy.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace pools
{
	public class PoolManage
	{
		readonly GameObject prefab;
		readonly int size;
		readonly Action<GameObject> createdHandler;
		readonly bool canGrow;
		readonly Stack<GameObject> free = new Stack<GameObject>();
		readonly List<GameObject> all = new List<GameObject>();

		public PoolManage(GameObject prefab, int size, Action<GameObject> createdHandler, bool canGrow)
		{
			this.prefab = prefab;
			this.size = size;
			this.createdHandler = createdHandler;
			this.canGrow = canGrow;
		}

		public void prePopulate(int extra)
		{
			for (int i = all.Count; i < size + extra; i++) free.Push(Create());
		}

		GameObject Create()
		{
			var go = Object.Instantiate(prefab);
			go.SetActive(false);
			all.Add(go);
			createdHandler(go);
			return go;
		}

		public GameObject Spawn(Vector3 position, Quaternion rotation)
		{
			GameObject go = null;
			while (free.Count > 0 && go == null) go = free.Pop();
			if (go == null)
			{
				if (!canGrow) return null;
				go = Create();
			}
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.SetActive(true);
			return go;
		}

		public void Unspawn(GameObject go)
		{
			go.SetActive(false);
			if (!free.Contains(go)) free.Push(go);
		}

		public void Clear()
		{
			foreach (var go in all) Object.Destroy(go);
			all.Clear();
			free.Clear();
		}
	}
}
