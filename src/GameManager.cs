/*
 * Runs one runner session. Start calls StartRunner2, whose StartRun coroutine resets counters,
 * reads upgrade levels, builds level pools and generators, then frees the runner. Pickups and
 * enemies report through AddCoins, AddBalls and AddGems, which keep per-session counts in
 * tempStats and push totals to RunnerMenu. At the end, TaskOver banks the session into
 * StatsManager. FinalCount either offers to sell banked balls or goes straight to SetSessionTotals
 * and StartResults.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; Coin, Enemy, FlyPrize and others reach this manager only through this field.
	/// </summary>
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

	public int aboBalls = 3;
	public int aboCoins = 40;
	public int ballPrice = 50;
	public float timeForTime = 10f;

	public Transform aboTransform;
	public Transform currentPlayer;
	public Transform doll;
	public ParticleSystem puf;

	/// <summary>
	/// Per-run counters; a missing key reads as 0 through GetTempStats. Cleared by
	/// ResetSessionCounters.
	/// </summary>
	private Dictionary<SessionStats, int> tempStats = new Dictionary<SessionStats, int>();
	/// <summary>
	/// Ball count for the HUD and banking, kept apart from whichever stat AddBalls also increments.
	/// </summary>
	private int sessionBalls;
	private int sessionBonus;
	private bool runStarted;

	void Awake()
	{
		_GM = this;
	}

	void Start()
	{
		StartRunner2();
	}

	public void IncTempStat(SessionStats stat)
	{
		AddTempStats(stat, 1);
	}

	/// <summary>
	/// On a missing key, AddTempStats(stat, 3) gives 0 + 3 = 3.
	/// </summary>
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

	/// <summary>
	/// Each session stat is mapped to its "MAX_" stat. Stats without one map to NONE and are
	/// skipped.
	/// </summary>
	public void SetAllSessionsBest()
	{
		foreach (KeyValuePair<SessionStats, int> kv in tempStats)
		{
			StatsNames name = StatsManager.TempToRealStatsNames(kv.Key, "MAX_");
			if (name != StatsNames.NONE) StatsManager._ST.SetBest(name, kv.Value);
		}
	}

	/// <summary>
	/// Each session stat is mapped to its "TOTAL_" stat and added there. Unmapped stats are
	/// skipped.
	/// </summary>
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

	/// <summary>
	/// Unlinks tasks from session stats. StartRun links them, and SetSessionTotals unlinks them
	/// before writing totals.
	/// </summary>
	public void ResetTempStatsInTasks()
	{
		foreach (Task2 t in TaskManager2._TM2.currentTaskList)
			t.tempStat = SessionStats.NONE;
	}

	public void ResetSessionCounters()
	{
		tempStats.Clear();
		sessionBalls = 0;
		sessionBonus = 0;
		RunnerMenu._RM.ResetCounters();
	}

	public void AddBalls(SessionStats stat, int v)
	{
		AddTempStats(stat, v);
		sessionBalls += v;
		UpdateSessionBalls(sessionBalls);
	}

	/// <summary>
	/// Always adds to SESSION_COINS, and also to stat when it differs. AddCoins(ABO_OFF_COINS, 5)
	/// raises both by 5, while AddCoins(SESSION_COINS, 5) counts only once.
	/// </summary>
	public void AddCoins(SessionStats stat, int v)
	{
		if (stat != SessionStats.SESSION_COINS) AddTempStats(stat, v);
		AddTempStats(SessionStats.SESSION_COINS, v);
		UpdateSessionCoins(GetTempStats(SessionStats.SESSION_COINS));
	}

	public void AddGems(SessionStats stat, int v)
	{
		if (stat != SessionStats.SESSION_GEMS) AddTempStats(stat, v);
		AddTempStats(SessionStats.SESSION_GEMS, v);
		UpdateSessionGems(GetTempStats(SessionStats.SESSION_GEMS));
	}

	public void UpdateSessionBalls(int v)
	{
		RunnerMenu._RM.UpdateBalls(v);
	}

	public void UpdateSessionCoins(int v)
	{
		RunnerMenu._RM.UpdateCoins(v);
	}

	public void UpdateSessionGems(int v)
	{
		RunnerMenu._RM.UpdateGems(v);
	}

	/// <summary>
	/// Range(0, 100) gives 0 to 99, so a lucky value of 3 wins 30% of the time, and 10 or more
	/// always wins.
	/// </summary>
	public bool GetLucky()
	{
		return Random.Range(0, 100) < StuffManager._SM.GetValue("lucky") * 10;
	}

	public void AddSessionBonus(int v)
	{
		sessionBonus += v;
		RunnerMenu._RM.UpdateBonus(sessionBonus);
	}

	public void SetSessionDistance(int meters)
	{
		RunnerMenu._RM.UpdateMeters(meters.ToString());
	}

	public void SetTimeFor(TimeForType type)
	{
		// Lasts timeForTime, which is 10 by default.
		TimeFor._TF.SetTimeFor(type, timeForTime);
	}

	public void SetupPlayerTimeFor(TimeForType type)
	{
		// SetRhinoRide is called only when the riding state must change, both here to start a ride
		// and in TimeForOver to end it.
		if (type == TimeForType.RHINO && !KangooControl._KC.rhinoRide) KangooControl._KC.SetRhinoRide();
	}

	public void TimeForOver(TimeForType type)
	{
		if (type == TimeForType.RHINO && KangooControl._KC.rhinoRide) KangooControl._KC.SetRhinoRide();
		if (type == TimeForType.BIRD && KangooControl._KC.bird) KangooControl._KC.SendMessage("BirdAway", false);
	}

	public void PufRhino(Transform t)
	{
		SetPuf(t);
	}

	public void SetPuf(Transform t)
	{
		puf.transform.position = t.position;
		puf.Play();
	}

	public void TaskOver()
	{
		// Session coins minus ABO_OFF_COINS are banked as PICKED_RUN, and ABO_OFF_COINS as NONE.
		// For example, 120 and 20 give 100 and 20.
		StatsManager._ST.AddCoins(GetTempStats(SessionStats.SESSION_COINS) - GetTempStats(SessionStats.ABO_OFF_COINS), StatsManager.TypeCollect.PICKED_RUN);
		StatsManager._ST.AddCoins(GetTempStats(SessionStats.ABO_OFF_COINS), StatsManager.TypeCollect.NONE);
		StatsManager._ST.AddCoins(sessionBonus, StatsManager.TypeCollect.BONUS_COINS);
		StatsManager._ST.AddGems(GetTempStats(SessionStats.SESSION_GEMS), StatsManager.TypeCollect.NONE);
		StatsManager._ST.AddBalls(sessionBalls, StatsManager.TypeCollect.NONE);

		foreach (Task2 t in TaskManager2._TM2.currentTaskList)
		{
			// Only tasks with nothing left are marked complete, and any one of them sets
			// TasksPanel's final flag.
			if (TaskManager2._TM2.GetLeft(t) > 0) continue;
			t.complete = true;
			TasksPanel._TP.final = true;
		}
	}

	public void FinalCount()
	{
		RunnerMenu._RM.ShowPauseButton(false);

		int balls = StatsManager._ST.GetStats(StatsNames.MAIN_BALLS);
		// With banked balls, the results wait: DealButton runs the totals and results, while
		// KangoButton starts kangoball instead.
		if (balls > 0)
		{
			RunnerMenu._RM.ShowAboProposition(LocM2._LC2.GetLocText("aboDeal", LocType.MESSAGES), balls, ballPrice);
			return;
		}
		SetSessionTotals();
		StartResults();
	}

	/// <summary>
	/// Tasks are unlinked first, then bests and totals are written from the same tempStats.
	/// </summary>
	void SetSessionTotals()
	{
		ResetTempStatsInTasks();
		SetAllSessionsBest();
		SetAllSessionsTotal();
	}

	public void StartResults()
	{
		gameMenu = GameMenu.Results;

		RunnerMenu._RM.ShowResultPanel();
		RunnerMenu._RM.AddResult(LocM2._LC2.GetLocText("resCoins", LocType.STATS), GetTempStats(SessionStats.SESSION_COINS), 0, 0);
		RunnerMenu._RM.AddResult(LocM2._LC2.GetLocText("resBonus", LocType.STATS), sessionBonus, 0, 0);
		RunnerMenu._RM.AddResult(LocM2._LC2.GetLocText("resBalls", LocType.STATS), sessionBalls, 1, 1);
		RunnerMenu._RM.AddResult(LocM2._LC2.GetLocText("resGems", LocType.STATS), GetTempStats(SessionStats.SESSION_GEMS), 2, 2);
		// Started on RunnerMenu, so the countdown belongs to that component.
		RunnerMenu._RM.StartCoroutine(RunnerMenu._RM.FinalCountdown());
	}

	public void ResultOK()
	{
		TasksPanel._TP.Toggle();
	}

	public void KangoButton()
	{
		StartKangooball(false);
	}

	public void DealButton()
	{
		int balls = StatsManager._ST.GetStats(StatsNames.MAIN_BALLS);
		// For example, 4 balls at a ballPrice of 50 sell for 200 coins.
		int coins = balls * ballPrice;

		StatsManager._ST.AddBalls(-balls, StatsManager.TypeCollect.SOLD_BALLS);
		StatsManager._ST.AddCoins(coins, StatsManager.TypeCollect.SOLD_BALLS);
		StatsManager._ST.AddStats(StatsNames.TOTAL_SOLD_BALLS, balls);
		StatsManager._ST.IncStat(StatsNames.TOTAL_SOLD_BALLS_TIMES);
		StatsManager._ST.AddStats(StatsNames.TOTAL_COINS_SOLD_BALLS, coins);
		// Also added to the session coins, so the results show the sale.
		AddTempStats(SessionStats.SESSION_COINS, coins);

		SetSessionTotals();
		StartResults();
	}

	public void StartRunner2()
	{
		// runStarted is set on the first call. Any later call reloads the GAME scene, which brings
		// a fresh GameManager whose Start begins a new run.
		if (runStarted)
		{
			Application.LoadLevel(MySceneManager._SceneM.scenes[(int)MySceneManager.Scene.GAME]);
			return;
		}
		runStarted = true;
		StartCoroutine(StartRun());
	}

	IEnumerator StartRun()
	{
		// The runner stays kinematic and AboControll disabled until pools and level exist. After a
		// 0.1 second wait both are released.
		gameMenu = GameMenu.Game;
		ResetSessionCounters();
		SetTempStats(SessionStats.ABO_BALLS, aboBalls);
		SetTempStats(SessionStats.ABO_COINS, aboCoins);

		eye = StuffManager._SM.GetValue("eye");
		ballsMagnet = StuffManager._SM.GetValue("ballsMagnet");
		rhinoValue = StuffManager._SM.GetValue("rhino");
		bird = StuffManager._SM.GetValue("bird");
		raptor = StuffManager._SM.GetValue("raptor");
		SetHearts(StuffManager._SM.GetValue("hearts"));

		currentPlayer = KangooControl._KC.transform;
		currentPlayer.GetComponent<Rigidbody>().isKinematic = true;
		aboTransform = AboControll._AC.transform;
		AboControll._AC.enabled = false;
		SetCamTarget(currentPlayer);
		RunnerMenu._RM.ShowCounters(true);
		RunnerMenu._RM.ShowPauseButton(true);
		StatsManager._ST.IncStat(StatsNames.TOTAL_RUN_START);
		GameTimer._GT.StartTimer();
		foreach (Task2 t in TaskManager2._TM2.currentTaskList)
			t.tempStat = StatsManager.StatsNamesToSessions(t.statName);

		WorldPlayer player = WorldManager._WM.worldPlayer;
		// The theme is the completed world task's target cell type, otherwise the current cell's
		// type.
		string theme = (player.currentTask != null && player.currentTask.complete ? player.currentTask.targetCell.cellType : player.currentCell.cellType).ToString();

		yield return null;
		TasksPanel._TP.Loading();

		GenLevel._GL.SetSkyTheme(theme);
		// yield return StartCoroutine waits for each pool, theme first and then SHARED, before
		// obstacles, prizes and the level are set up.
		yield return StartCoroutine(GenLevel._GL.CreateLevelPool(theme));
		yield return StartCoroutine(GenElements._GE.CreateLevelPool("SHARED"));

		ObstacleManager._OM.Init();
		FlyPrizeGenerator._FPG.Init(new FlyPrizeType[] { FlyPrizeType.BALL, FlyPrizeType.POTS, FlyPrizeType.RHINO, FlyPrizeType.RANDOM, FlyPrizeType.ENEMY, FlyPrizeType.BIRD, FlyPrizeType.GEM });

		GenLevel._GL.SetTarget(currentPlayer);
		GenLevel._GL.GenerateLevel(theme);
		// The world task is checked only while it exists and is incomplete.
		GenLevel._GL.SetCheckWorldTask(player.currentTask != null && !player.currentTask.complete);

		yield return new WaitForSeconds(0.1f);
		currentPlayer.GetComponent<Rigidbody>().isKinematic = false;
		AboControll._AC.enabled = true;
		TasksPanel._TP.Off();
	}

	public void StartKangooball(bool challenge)
	{
		gameMenu = GameMenu.Kangoball;

		// Moves every banked ball into the session. For 7 balls, MAIN_BALLS drops by 7,
		// KANGOBALL_BALLS becomes 7 and the HUD shows 7.
		int balls = StatsManager._ST.GetStats(StatsNames.MAIN_BALLS);
		StatsManager._ST.AddBalls(-balls, StatsManager.TypeCollect.KANGOBALL);
		SetTempStats(SessionStats.KANGOBALL_BALLS, balls);
		UpdateSessionBalls(balls);

		CameraFollow2._CF2.Run(false);
		Vector3 ground = currentPlayer.position;
		// The kangoball level starts under the player at ground height 0.
		ground.y = 0f;
		KangaballLevel._KL.Init(ground);
	}
}
