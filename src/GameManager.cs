using UnityEngine;
using System;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	public static GameManager _GM;

	public enum GameMenu
	{
		Game,
		Kangoball,
		MainMenu,
		Results
	}

	public enum RunType
	{
		Simple,
		Bird
	}

	public GameMenu gameMenu;
	public RunType runType;

	public bool gameOver;
	public bool endRun;
	public bool aboLose;
	public bool changeRoomTypeProcess;
	public bool ragdollTime;
	public bool noBird;

	public float gameOverPit;
	public float speedInc;
	public float camVelX;

	public int hearts;
	public int kilometers = 1;
	public int nextKilometer = 1000;
	public int newRecord;
	public int resurrectCount;
	public int rhinoBreakCount;

	public int eye;
	public int ballsMagnet;
	public int rhinoValue;
	public int bird;
	public int raptor;

	public Transform aboTransform;
	public Transform currentPlayer;
	public Transform doll;

	private Dictionary<SessionStats, int> tempStats = new Dictionary<SessionStats, int>();

	void Awake()
	{
		_GM = this;
	}

	public void IncTempStat(SessionStats stat)
	{
		AddTempStats(stat, 1);
	}

	public void AddTempStats(SessionStats stat, int v)
	{
		SetTempStats(stat, GetTempStats(stat) + v);
	}

	public void SetTempStats(SessionStats stat, int v)
	{
		tempStats[stat] = v;
	}

	public int GetTempStats(SessionStats stat)
	{
		if (!tempStats.ContainsKey(stat)) return 0;
		return tempStats[stat];
	}

	public void SetAllSessionsBest()
	{
		foreach (KeyValuePair<SessionStats, int> kv in tempStats)
		{
			StatsNames name = StatsManager.TempToRealStatsNames(kv.Key, "MAX_");
			if (name != StatsNames.NONE) StatsManager._ST.SetBest(name, kv.Value);
		}
	}

	public void SetAllSessionsTotal()
	{
		foreach (KeyValuePair<SessionStats, int> kv in tempStats)
		{
			StatsNames name = StatsManager.TempToRealStatsNames(kv.Key, "TOTAL_");
			if (name != StatsNames.NONE) StatsManager._ST.AddStats(name, kv.Value);
		}
	}

	public void SetHearts(int v)
	{
		hearts = v;
		RunnerMenu._RM.UpdateHearts(v);
	}

	public void SetRunType(RunType type)
	{
		runType = type;
	}

	public void SetCamTarget(Transform t)
	{
		CameraFollow2._CF2.target = t;
	}

	public void ResetTempStatsInTasks()
	{
		throw new NotImplementedException();
	}

	public void ResetSessionCounters()
	{
		throw new NotImplementedException();
	}

	public void AddBalls(SessionStats stat, int v)
	{
		throw new NotImplementedException();
	}

	public void AddCoins(SessionStats stat, int v)
	{
		throw new NotImplementedException();
	}

	public void AddGems(SessionStats stat, int v)
	{
		throw new NotImplementedException();
	}

	public void UpdateSessionBalls(int v)
	{
		throw new NotImplementedException();
	}

	public void UpdateSessionCoins(int v)
	{
		throw new NotImplementedException();
	}

	public void UpdateSessionGems(int v)
	{
		throw new NotImplementedException();
	}

	public bool GetLucky()
	{
		throw new NotImplementedException();
	}

	public void AddSessionBonus(int v)
	{
		throw new NotImplementedException();
	}

	public void SetSessionDistance(int meters)
	{
		throw new NotImplementedException();
	}

	public void SetTimeFor(TimeForType type)
	{
		throw new NotImplementedException();
	}

	public void SetupPlayerTimeFor(TimeForType type)
	{
		throw new NotImplementedException();
	}

	public void TimeForOver(TimeForType type)
	{
		throw new NotImplementedException();
	}

	public void PufRhino(Transform t)
	{
		throw new NotImplementedException();
	}

	public void SetPuf(Transform t)
	{
		throw new NotImplementedException();
	}

	public void FinalCount()
	{
		throw new NotImplementedException();
	}

	public void StartResults()
	{
		throw new NotImplementedException();
	}

	public void TaskOver()
	{
		throw new NotImplementedException();
	}

	public void ResultOK()
	{
		throw new NotImplementedException();
	}

	public void KangoButton()
	{
		throw new NotImplementedException();
	}

	public void DealButton()
	{
		throw new NotImplementedException();
	}

	public void StartRunner2()
	{
		throw new NotImplementedException();
	}

	public void StartKangooball(bool challenge)
	{
		throw new NotImplementedException();
	}
}
