/*
 * Builds one pools.PoolManage per prefab across frames and tags each prefab's Element with its
 * index. A handler parents spawned objects under the pool object.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ElementsPool : BasePool 
{	
	public IEnumerator PrePopulatePrefabs()
	{				
		elementsCount = elements.Count;
		elementsPool = new List<pools.PoolManage>();
		for (int i = 0;i < elementsCount;i++)
		{			
			if (elements [i] == null) {
				elementsPool.Add (null);
				continue;
			}
			Element lb = elements [i].GetComponent<Element>();		
			lb.mainPoolID = i;					
			currentSetupID = i;			
			elementsPool.Add (new pools.PoolManage(elements [i], 1, emptyHandler, true));				
			elementsPool [i].prePopulate (0);
			// Yields once per prefab so setup is spread over frames, and init becomes true only
			// after every index is built.
			yield return null;						
		}		
		init = true;
	}
	void emptyHandler(GameObject target)
	{		
		Element lb = target.GetComponent<Element>();			
		lb.pool = this;
		target.transform.SetParent (poolObj);
	}
}
