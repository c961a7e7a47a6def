/*
 * Reads world settings from text assets under Resources/Worlds and caches them by name.
 * GetWorldSetts and GetLandType only find worlds already read by LoadWorldSetts. Each line holds a
 * keyword followed by values separated by spaces or tabs, and unknown keywords are skipped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorldParse : MonoBehaviour
{
	public static WorldParse _WP;

	private Dictionary<string, WorldSetts> settsList = new Dictionary<string, WorldSetts>();

	void Awake()
	{
		_WP = this;
	}

	public WorldSetts LoadWorldSetts(string name)
	{
		TextAsset ta = Resources.Load("Worlds/" + name) as TextAsset;
		WorldSetts setts = new WorldSetts();

		foreach (string line in ta.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] w = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;

			// The line "land 3 4 MOON" adds a cell at (3, 4) of type MOON; a missing value or a
			// bad number throws, and so does an unknown type name.
			switch (w[0])
			{
				case "size":
					// When a keyword repeats, the later line wins.
					setts.size = new CellCoords(int.Parse(w[1]), int.Parse(w[2]));
					break;
				case "startCell":
					setts.startCell = new CellCoords(int.Parse(w[1]), int.Parse(w[2]));
					break;
				case "landValue":
					setts.landValue = int.Parse(w[1]);
					break;
				case "avaibleTypes":
					// List lines append, so a repeated avaibleTypes or waterTypes line adds to the
					// earlier entries.
					for (int i = 1; i < w.Length; i++) setts.avaibleTypes.Add(ParseType(w[i]));
					break;
				case "waterTypes":
					for (int i = 1; i < w.Length; i++) setts.waterTypes.Add(ParseType(w[i]));
					break;
				case "land":
					HexCell cell = new HexCell();
					cell.coords = new CellCoords(int.Parse(w[1]), int.Parse(w[2]));
					cell.cellType = ParseType(w[3]);
					setts.lands.Add(cell);
					break;
				case "object":
					MapObject obj = new MapObject();
					obj.coords = new CellCoords(int.Parse(w[1]), int.Parse(w[2]));
					obj.type = (MapObjectType)Enum.Parse(typeof(MapObjectType), w[3]);
					obj.mapName = name;
					setts.mapObjects.Add(obj);
					break;
			}
		}

		// Reading a name again replaces its cached settings.
		settsList[name] = setts;
		return setts;
	}

	MapCellType ParseType(string s)
	{
		return (MapCellType)Enum.Parse(typeof(MapCellType), s);
	}

	public WorldSetts GetWorldSetts(string name)
	{
		// Throws KeyNotFoundException for a world that was never loaded.
		return settsList[name];
	}

	public MapCellType GetLandType(CellCoords coords, string worldName)
	{
		foreach (HexCell cell in settsList[worldName].lands)
		{
			if (cell.coords.Equals(coords)) return cell.cellType;
		}
		// The first matching land entry wins; coordinates without one give NONE.
		return MapCellType.NONE;
	}
}
