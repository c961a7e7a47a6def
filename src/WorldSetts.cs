/*
 * Settings WorldParse reads from a world file; the lists start empty and are only appended to.
 */
using System.Collections.Generic;

public class WorldSetts
{
	public CellCoords size;
	public CellCoords startCell;
	public int landValue;
	public List<MapCellType> avaibleTypes = new List<MapCellType>();
	public List<MapCellType> waterTypes = new List<MapCellType>();
	public List<HexCell> lands = new List<HexCell>();
	public List<MapObject> mapObjects = new List<MapObject>();
}
