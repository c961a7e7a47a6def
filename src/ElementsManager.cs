/*
 * Sets the shared instance and resource path in Awake, then loads prefab-name lists in Start.
 */
using UnityEngine;

public class ElementsManager : PrefabsPoolManager 
{
	public static ElementsManager _EM;

	void Awake()
	{		
		_EM = this;
		path = "_Levels/elementsPrefabsNames";
	}
	// Use this for initialization
	void Start () 
	{		
		SetupAllPrefabsNames (path);
	}		
}
