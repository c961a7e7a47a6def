using UnityEngine;

[System.Serializable]
public class WorldCell
{
	public Transform cellTransform;
	public bool hide;
	public MapCellType cellType;
}
