using UnityEngine;

/// <summary>
/// A serializable map cell record: its transform, a hide flag that starts true, and its type.
/// </summary>
[System.Serializable]
public class WorldCell
{
	public Transform cellTransform;
	public bool hide = true;
	public MapCellType cellType;
}
