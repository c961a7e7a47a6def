/*
 * Serializable record of a placed map object, plus a holder that pairs it with its scene
 * transform.
 */
using UnityEngine;

[System.Serializable]
public class MapObject {

	public MapObjectType type;

	public int enumID;

	public bool visible = false;
	public bool collected = false;

	public CellCoords coords;
	public string mapName;

}

public class MapObjTranform {

	public Transform objTransform;
	public MapObject mapObj;

}
