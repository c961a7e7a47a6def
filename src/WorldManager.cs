/*
 * Holds every world's cell grid and player by world name, with the current ones in world and
 * worldPlayer. LoadWorld asks HexMapGen to build the named map and saves the world when that
 * returns true. CreatePlayer copies the generated grid, places a new player on the start cell and
 * stores both under the current name. The suit theme follows whether the player stands on a moon
 * cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldManager : MonoBehaviour
{
	public static WorldManager _WM;

	public string currentWorldName = "map_00";

	public Dictionary<string, HexCell[,]> worldsList = new Dictionary<string, HexCell[,]>();
	public Dictionary<string, WorldPlayer> worldsPlayersList = new Dictionary<string, WorldPlayer>();

	public HexCell[,] world;
	public WorldPlayer worldPlayer;

	void Awake()
	{
		_WM = this;
	}

	public void LoadWorld(string name)
	{
		currentWorldName = name;
		if (HexMapGen._HMG.LoadWorld(name))
			LoadSave._LS.SaveWorld(string.Empty);
		// worldPlayer must be set by this point, or this line throws.
		SuitsManager._SM.SetCurrentTheme(worldPlayer.currentCell.cellType == MapCellType.MOON ? SuitsManager.SuitTheme.SPACE : SuitsManager.SuitTheme.DEFAULT);
	}

	public void SetCurrentWorld(string name)
	{
		currentWorldName = name;
		// Throws KeyNotFoundException for a name that was never stored.
		world = worldsList[name];
		worldPlayer = worldsPlayersList[name];
	}

	public MapCell[,] HexCellToMapCell(HexCell[,] cells)
	{
		int w = cells.GetLength(0);
		int h = cells.GetLength(1);
		MapCell[,] mapCells = new MapCell[w, h];
		for (int y = 0; y < h; y++)
		{
			for (int x = 0; x < w; x++)
			{
				MapCell mc = new MapCell();
				mc.hexCell = cells[x, y];
				mapCells[x, y] = mc;
			}
		}
		return mapCells;
	}

	public void CreatePlayer(CellCoords startCell)
	{
		MapCell[,] cells = HexMapGen._HMG.worldCells;
		int w = cells.GetLength(0);
		int h = cells.GetLength(1);
		world = new HexCell[w, h];
		for (int y = 0; y < h; y++)
		{
			for (int x = 0; x < w; x++)
			{
				world[x, y] = cells[x, y].hexCell;
			}
		}

		worldPlayer = new WorldPlayer();
		worldPlayer.currentCell = world[startCell.x, startCell.y];
		worldPlayer.currentCell.hide = false;
		worldPlayer.currentCell.locked = false;

		// Overwrites any grid and player stored earlier under this world name.
		worldsList[currentWorldName] = world;
		worldsPlayersList[currentWorldName] = worldPlayer;
	}

	public static string GetMapTypeName(MapCellType type)
	{
		return type.ToString();
	}

	// The index among the player's neighbour cells of the first one still locked that can be opened; -1 when none is.
	public int IsAvaibleCells()
	{
		CellCoords c = worldPlayer.currentCell.coords;
		return HexMapGen._HMG.GetNearHexes(c.x, c.y, 1).FindIndex(m => m.hexCell.locked && m.hexCell.cellType != MapCellType.WATER);
	}

	public void SwitchWorld()
	{
		// Toggles between the two worlds; any other current name switches to map_00.
		LoadWorld(currentWorldName == "map_00" ? "map_01" : "map_00");
		// Saves the whole player under the empty prefix right after the switch, so the new world
		// name is the one loaded next time.
		LoadSave._LS.SavePlayer(string.Empty);
		Intro2._I2.Clear();
	}
}
