/// <summary>
/// A move to targetCell; MapManager applies it once complete is true.
/// </summary>
[System.Serializable]
public class WorldTask
{
	public HexCell targetCell;
	public int meters;
	public bool complete;
}
