/*
 * Saves and restores the player's progress in PlayerPrefs under keys made of a name prefix plus a
 * section suffix, then opens the intro scene. Start loads with an empty prefix and writes into the
 * stats, level, market, world and task singletons, so those must already be set. Only sections
 * that load as non-null replace the values already in place. Loading also rebuilds owned stuff
 * from bought shop items and ends by loading the current world.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadSave : MonoBehaviour
{
	public static LoadSave _LS;

	void Awake()
	{
		_LS = this;
	}

	void Start()
	{
		// An empty prefix reads the same keys that SavePlayer(string.Empty) and WorldManager's
		// SaveWorld(string.Empty) write.
		LoadPlayer(string.Empty);
		StartCoroutine(LoadIntro());
	}

	IEnumerator LoadIntro()
	{
		// Starts the progress counter for the intro scene; the loop waits frame by frame until it
		// reports READY before switching scenes.
		LoadingProgress._LG.Init(MySceneManager._SceneM.scenes[(int)MySceneManager.Scene.INTRO]);
		while (!LoadingProgress._LG.READY)
		{
			yield return null;
		}
		LoadingProgress._LG.LoadLevel();
	}

	public void SavePlayer(string name)
	{
		// An empty name gives the keys STATS, LEVEL, MARKET, EQUIPED, WORLD and TASKS.
		PlayerPrefsSerializer.Save(name + "STATS", StatsManager._ST.statsList);
		PlayerPrefsSerializer.Save(name + "LEVEL", LevelManager._LM.charLevel);
		PlayerPrefsSerializer.Save(name + "MARKET", GamesMarket._Market.marketList);
		PlayerPrefsSerializer.Save(name + "EQUIPED", GamesMarket._Market.equipedList);
		SaveWorld(name);
		PlayerPrefsSerializer.Save(name + "TASKS", TaskManager2._TM2.currentTaskList);
	}

	public void SaveWorld(string name)
	{
		// The world is stored as one array in the order name, cell grids, players; LoadPlayer
		// reads it back by these indices, so both must change together.
		PlayerPrefsSerializer.Save(name + "WORLD", new object[] { WorldManager._WM.currentWorldName, WorldManager._WM.worldsList, WorldManager._WM.worldsPlayersList });
	}

	public void LoadPlayer(string name)
	{
		Dictionary<StatsNames, int> stats = PlayerPrefsSerializer.Load<Dictionary<StatsNames, int>>(name + "STATS");
		// A null load leaves the current value in place.
		if (stats != null) StatsManager._ST.statsList = stats;

		CharLevel level = PlayerPrefsSerializer.Load<CharLevel>(name + "LEVEL");
		if (level != null) LevelManager._LM.charLevel = level;

		List<ShopItem> market = PlayerPrefsSerializer.Load<List<ShopItem>>(name + "MARKET");
		if (market != null) GamesMarket._Market.marketList = market;

		List<int> equiped = PlayerPrefsSerializer.Load<List<int>>(name + "EQUIPED");
		if (equiped != null) GamesMarket._Market.equipedList = equiped;

		// Runs after both the market and equipped lists are restored; for an ID it already holds,
		// StuffManager updates the entry instead of adding a second one.
		foreach (ShopItem item in GamesMarket._Market.marketList)
		{
			if (item.bought) StuffManager._SM.AddStuffFromShop(item);
		}

		object[] world = PlayerPrefsSerializer.Load<object[]>(name + "WORLD");
		if (world != null)
		{
			WorldManager._WM.currentWorldName = (string)world[0];
			WorldManager._WM.worldsList = (Dictionary<string, HexCell[,]>)world[1];
			WorldManager._WM.worldsPlayersList = (Dictionary<string, WorldPlayer>)world[2];
		}

		List<Task2> tasks = PlayerPrefsSerializer.Load<List<Task2>>(name + "TASKS");
		if (tasks != null)
		{
			TaskManager2._TM2.currentTaskList = tasks;
			// GameMem's oldSettings flag is set only when saved tasks were found.
			GameMem._GM.oldSettings = true;
		}

		// Runs even when no world was saved, using the default world name; LoadWorld may save the
		// world again.
		WorldManager._WM.LoadWorld(WorldManager._WM.currentWorldName);
	}

	public void ResetAll()
	{
		// Deletes every PlayerPrefs key, whatever its prefix, then quits; in the editor
		// Application.Quit does nothing.
		PlayerPrefs.DeleteAll();
		Application.Quit();
	}
}
