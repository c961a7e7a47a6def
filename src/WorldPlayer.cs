/*
 * A per-world player: current cell, pending move and collected map objects.
 */
using System.Collections.Generic;

[System.Serializable]
public class WorldPlayer
{
	public HexCell currentCell;
	public WorldTask currentTask;
	public List<MapObject> mainMapObjects = new List<MapObject>();
}
