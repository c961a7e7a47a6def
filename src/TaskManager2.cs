/*
 * Keeps the player's current task list, builds new tasks from stored statistics, and formats task
 * text. One second after Start it seeds three fixed tasks, unless GameMem reports old settings, in
 * which case the list is left as it is. When tasks are flagged complete, SetNewTask replaces each
 * one with a random task name. The name must not be active or recent, and its linked stat must
 * exist. CreateByName picks a difficulty from the character level and sets a target from the
 * stat's per-play average or its record. lastTasksList is a newest-first queue whose length limit,
 * maxLast, SetNewTask recomputes on every call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaskManager2 : MonoBehaviour {
    /// <summary>
    /// Static access point, set in Awake to the most recently awakened instance.
    /// </summary>
    public static TaskManager2 _TM2;

    /// <summary>
    /// SetNewTask replaces complete entries in place, so the number of slots stays the same after
    /// setup.
    /// </summary>
    public List<Task2> currentTaskList = new List<Task2>();
    /// <summary>
    /// Names listed here skip the linked-stat check in GetAvaibleList but are still excluded while
    /// active or recent.
    /// </summary>
    private List<TaskNames> alwaysAvaibleList = new List<TaskNames>();

    /// <summary>
    /// Newest first, trimmed from the end by SetTaskToLastList; GetAvaibleList never offers a name
    /// that is in this list.
    /// </summary>
    public List<TaskNames> lastTasksList = new List<TaskNames>();
    /// <summary>
    /// Overwritten on every SetNewTask call as the available count minus 3, with a floor of 3. For
    /// example, 10 available names gives 7, and 4 available names gives 1, which is raised to 3.
    /// </summary>
    public int maxLast = 6;
    private void Awake() {
        _TM2 = this;
    }
    // Use this for initialization
    void Start() {
        StartCoroutine(DelayStart());
    }

    IEnumerator DelayStart() {
        yield return new WaitForSeconds(1.0f);
        if (!GameMem._GM.oldSettings) {
            SetupNewTaskList();
        }
    }
    /// <summary>
    /// Resets the always-available list to empty.
    /// </summary>
    private void SetupAlwaysList() {
        alwaysAvaibleList = new List<TaskNames>();
    }

    /// <summary>
    /// Because CreateTaskDoX adds the count to the current stored total, progress on these seed
    /// tasks counts only from this moment.
    /// </summary>
    private void SetupNewTaskList() {
        currentTaskList = new List<Task2>();
        currentTaskList.Add(CreateTaskDoX(TaskNames.PICK_X_COINS,
                                            StatsNames.TOTAL_PICKED_COINS, 100, false, 1));
        currentTaskList.Add(CreateTaskDoX(TaskNames.RUN_X_METERS, StatsNames.TOTAL_RUN_METERS, 1000, false, 1));
        currentTaskList.Add(CreateTaskDoX(TaskNames.SINGLE_JUMP_X_TIMES, StatsNames.TOTAL_SINGLE_JUMPS, 20, false, 1));
    }

    /// <summary>
    /// Returns how much is still needed, clamped at 0 so overshoot reads as 0. The session value
    /// from GameManager is added only when a GameManager exists and the task has a temp stat.
    /// Multi-session tasks compare completeValue with the stored total plus the session value. For
    /// example, completeValue 1100, stored 1050 and session 30 leaves 20. One-session tasks compare
    /// countValue with the session value alone.
    /// </summary>
    public int GetLeft(Task2 task) {
        int currentStat = 0;
        if (GameManager._GM != null && task.tempStat != SessionStats.NONE) {
            currentStat += GameManager._GM.GetTempStats(task.tempStat);
        }
        if (!task.oneSession) {
            currentStat += StatsManager._ST.GetStats(task.statName);
            return Mathf.Clamp(task.completeValue - currentStat, 0, int.MaxValue);
        } else
            return Mathf.Clamp(task.countValue - currentStat, 0, int.MaxValue);
    }

    public string GetFullDescription(Task2 task, bool showLeft) {
        string fullTaskText = string.Empty;
        // Increment tasks never show a remaining amount.
        if (task.taskType == TaskTypes.INC_X) {
            showLeft = false;
        }
        // Tasks tied to a record ("MAX_") stat never show a remaining amount either.
        if (task.statName.ToString().Contains("MAX_") && showLeft) {
            showLeft = false;
        }
        fullTaskText = LocM2._LC2.GetLocText(task.taskName.ToString(), LocType.TASKS);
        // The localized template carries "&X&" as the placeholder for the task's count.
        fullTaskText = fullTaskText.Replace("&X&", task.countValue.ToString());
        // Templates containing "varcount" need a count-dependent word form, chosen by
        // GetDescriptCountVar.
        if (fullTaskText.Contains("varcount")) {            
            fullTaskText = GetDescriptCountVar(task.countValue,fullTaskText).Trim();
        }
        if (task.oneSession) {
            fullTaskText = fullTaskText + " " + LocM2._LC2.GetLocText("inOneGame", LocType.STATS);
        }
        if (task.complete) {
            fullTaskText = fullTaskText + " (" + LocM2._LC2.GetLocText("done", LocType.STATS) + ")";
        }
        if (showLeft) {
            if (!task.complete) {
                int left = GetLeft(task);
                // The remaining amount is appended only while it is positive.
                if (left > 0)
                    fullTaskText = fullTaskText + ". " + LocM2._LC2.GetLocText("left", LocType.STATS) + " " + left;
            }
        }

        return fullTaskText;
    }
            
    /// <summary>
    /// Expects text shaped as "sentence with varcount/formA+formB+formC" and replaces varcount with
    /// one form. It throws if there is no part after "/" or fewer than three "+" parts. Counts
    /// whose last two digits are 10–19, or whose last digit is 0 or 5–9, take formC. A last digit
    /// of 1 takes formA, and 2–4 takes formB. For example, 21 gives formA, 23 gives formB, and 12
    /// or 25 give formC.
    /// </summary>
    private string GetDescriptCountVar(int count, string taskText) {        
        string[] taskTextA = taskText.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] taskTextB = taskTextA[1].Split(new string[] { "+" }, System.StringSplitOptions.RemoveEmptyEntries);
        string countStr = count.ToString();
        if (count % 100 > 9 && count % 100 < 20) {
            return taskTextA[0].Replace("varcount", taskTextB[2]); // выходим если две последние цифры от 10 до 19
        } else {                          
            // Reads the last decimal character of the count as a digit.
            int lastDigit = int.Parse(countStr[countStr.Length - 1].ToString());
            if (lastDigit == 0) {
                return taskTextA[0].Replace("varcount", taskTextB[2]); // как от 10 до 20, например 50 или 100
            } else if (lastDigit < 2) {
                return taskTextA[0].Replace("varcount", taskTextB[0]);//от 1 до 2
            } else if (lastDigit < 5) {
                return taskTextA[0].Replace("varcount", taskTextB[1]);//от 3 до 5
            } else return taskTextA[0].Replace("varcount", taskTextB[2]);//от 5 до 10, например 25 или 17
        }        
    }

    /// <summary>
    /// The goal is relative: completeValue is the stat's current total plus countX, so only
    /// progress made after creation counts.
    /// </summary>
    private Task2 CreateTaskDoX(TaskNames taskName,
                                StatsNames statName,
                                int countX, bool oneSession, int stars) {
        Task2 task = new Task2();
        task.taskName = taskName;
        task.statName = statName;
        task.taskType = TaskTypes.DO_X;
        task.completeValue = StatsManager._ST.GetStats(statName) + countX;
        task.countValue = countX;
        task.oneSession = oneSession;
        task.stars = stars;
        return task;
    }

    /// <summary>
    /// Completes once the linked stat rises by one from its value at creation, for example one more
    /// opened map cell.
    /// </summary>
    private Task2 CreateTaskIncX(TaskNames taskName, StatsNames statName, int stars) {
        Task2 task = new Task2();
        task.taskName = taskName;
        task.statName = statName;
        task.taskType = TaskTypes.INC_X;
        task.completeValue = StatsManager._ST.GetStats(statName) + 1;
        task.countValue = 1;
        task.oneSession = false;
        task.stars = stars;
        return task;
    }

    
    /// <summary>
    /// Rebuilds the candidate pool once per call. Each picked name is removed from the pool, so two
    /// slots replaced in one call get different names. If the pool runs dry, the recent list is
    /// cleared and the pool rebuilt. If it is still empty, the completed task's own name is reused.
    /// Every new name is pushed onto lastTasksList.
    /// </summary>
    internal void SetNewTask() {
        List<TaskNames> avaibleTasks = GetAvaibleList();
        maxLast = avaibleTasks.Count - 3;
        if (maxLast < 3) maxLast = 3;
        for (int i = 0; i < currentTaskList.Count; i++) {
            if (currentTaskList[i].complete) {
                if (avaibleTasks.Count == 0) {
                    lastTasksList.Clear();
                    avaibleTasks = GetAvaibleList();
                }
                if (avaibleTasks.Count == 0) avaibleTasks.Add(currentTaskList[i].taskName);
                int indexH = Random.Range(0, avaibleTasks.Count);
                currentTaskList[i] = CreateByName(avaibleTasks[indexH]);
                avaibleTasks.RemoveAt(indexH);
                SetTaskToLastList(currentTaskList[i].taskName);
            }
        }
    }

    private Task2 CreateByName(TaskNames taskName) {
        // Unity's integer Random.Range excludes its upper bound, so this gives level 1–3, used as
        // is when the character level is above 5.
        int level = Random.Range(1, 4);
        int charLevel = LevelManager._LM.charLevel.levelCount;
        if (charLevel < 3) {
            // rand is 0–99. Values 0–30 give level 2 (31%) and the rest give level 1, so no level
            // 3 comes out for character levels below 3.
            int rand = Random.Range(0, 100);
            if (rand == -1) level = 3;//0
            if (rand <= 30) level = 2;//30, дальше 70
            if (rand > 30) level = 1;//70
        }
        if (charLevel >= 3 && charLevel <= 5) {
            // For character levels 3–5: 0–20 gives level 3 (21%), 21–50 gives level 2 (30%), and
            // 51–99 gives level 1 (49%).
            int rand = Random.Range(0, 100);
            if (rand <= 20) level = 3;
            if (rand > 20 && rand <= 50) level = 2;
            if (rand > 50) level = 1;
        }

        // 20% chance of a single-game task. It is forced off below character level 2 and for the
        // names that CorrectOneGameByTaskName excludes.
        bool oneGame = Random.Range(0, 100) < 20 ? true : false;
        if (charLevel < 2) oneGame = false;
        
        oneGame = CorrectOneGameByTaskName(taskName, oneGame);
        int count = 0;
        StatsNames countTimesStat = GetCountTimesType(taskName);//кол-во игр для расчета среднего
        TaskTypes taskType = GetTaskType(taskName);
        StatsNames linkedStat = GetLinkedStat(taskName);

        // Record-based stats make the task single-game unless the name is one of the excluded
        // ones.
        if (linkedStat.ToString().Contains("MAX_")) {
            oneGame = CorrectOneGameByTaskName(taskName, true);
        }
        // Increment tasks return early and use the level only as the star count; no target count
        // is computed for them.
        switch (taskType) {
            case TaskTypes.INC_X:
                return CreateTaskIncX(taskName, linkedStat, level);
            case TaskTypes.DO_X://дальше
                break;
        }
        // The 100 and 300 bounds matter only when the stat total is zero. GetValueByStars then
        // gets mid 200 and max 300. That gives 200, 400 or 800 for a multi-game task, and 200, 250
        // or 300 for a single-game task.
        count = GetCountXByStars(100, 300, level, linkedStat, countTimesStat, oneGame);
        count = CorrectXCount(taskName, count, level, oneGame);
        return CreateTaskDoX(taskName, linkedStat, count, oneGame, level);
    }

    /// <summary>
    /// Overtake and combo tasks are never single-game, whatever was rolled.
    /// </summary>
    private bool CorrectOneGameByTaskName(TaskNames taskName, bool oneGame) {
        switch (taskName) {
            case TaskNames.OVERTAKE_ABO_X_TIMES:
                return false;
            case TaskNames.DO_X_COMBO:
                return false;
            default: return oneGame;
        }
    }


    /// <summary>
    /// mid is the stat total divided by the number of plays recorded in countTimesStat, and the
    /// upper bound is the matching MAX_ record. For example, 5000 meters over 10 runs gives mid
    /// 500. With a record of 900, a single-game level 2 task needs 700 and a multi-game level 3
    /// task needs 2000.
    /// </summary>
    private int GetCountXByStars(int min, int max, int stars, StatsNames statName, 
                                 StatsNames countTimesStat, bool oneGame) {

        Debug.Log("GetCountXByStars for " + statName + " countStat>" + countTimesStat);
        int count = 0;
        int totalStat = StatsManager._ST.GetStats(statName);
        if (totalStat == 0) {//если показатель равен нулю
            return GetValueByStars(max - min, max, stars, oneGame);
        }
        SessionStats ses = StatsManager.StatsNamesToSessions(statName);
        StatsNames recordStatName = StatsManager.TempToRealStatsNames(ses, "MAX_");
        int recordValue = StatsManager._ST.GetStats(recordStatName);

        int totalCountTimes = StatsManager._ST.GetStats(countTimesStat);
        if (totalCountTimes < 1) {
            Debug.Log("ALERT!!! COUNT == 0");
            // With no recorded plays the divisor becomes the total itself, so mid is 1, which
            // GetValueByStars then replaces by half the record plus one.
            totalCountTimes = totalStat;
        }
        int midValue = totalStat / totalCountTimes;
        Debug.Log("MID_VAL>" + midValue);
        Debug.Log("MAX_VAL>" + recordValue);
        count = GetValueByStars(midValue, recordValue, stars, oneGame); 
        return count;
    }

    /// <summary>
    /// Combo targets are at least 2, and any zero target becomes 1. A zero can arise when mid and
    /// record are both 0.
    /// </summary>
    private int CorrectXCount(TaskNames taskName, int countX, int stars, bool oneGame) {
        switch (taskName) {
            case TaskNames.DO_X_COMBO:
                countX = Mathf.Clamp(countX, 2, int.MaxValue);
                break;

        }
        if (countX == 0) countX = 1;
        return countX;
    }

    /// <summary>
    /// Chooses the stat that counts plays, which serves as the divisor for the per-play average.
    /// Unlisted names divide by the number of runs started.
    /// </summary>
    private StatsNames GetCountTimesType(TaskNames name) {
        if (name == TaskNames.SOLD_BALLS_X_COINS) {
            return StatsNames.TOTAL_SOLD_BALLS_TIMES;
        }
        if (name == TaskNames.SOLD_X_BALLS) {
            return StatsNames.TOTAL_SOLD_BALLS_TIMES;
        }
        if (name == TaskNames.EARN_X_KANGOBALL_COINS) {
            return StatsNames.TOTAL_KANGOBALL_START;
        }
        if (name == TaskNames.THROW_X_BALLS) {
            return StatsNames.TOTAL_KANGOBALL_START;
        }
        if (name == TaskNames.DO_X_CLEAR_GOALS) {
            return StatsNames.TOTAL_KANGOBALL_START;
        }
        if (name == TaskNames.DO_X_SIMPLE_GOALS) {
            return StatsNames.TOTAL_KANGOBALL_START;
        }
        if (name == TaskNames.DO_X_COMBO) {
            return StatsNames.MAX_STARTED_COMBO;
        }
        if (name == TaskNames.COLLECT_X_BONUS_COINS) {
            return StatsNames.TOTAL_STARTED_BONUS_COINS;
        }
        if (name == TaskNames.RUN_X_BONUS_METERS) {
            return StatsNames.TOTAL_STARTED_BONUS_COINS;
        }
        return StatsNames.TOTAL_RUN_START;
    }

    /// <summary>
    /// A mid of 0 or 1 is replaced by max/2+1, capped at max; for example, mid 1 with max 9 becomes
    /// 5. Multi-game targets are 1×, 2× or 4× mid. Single-game targets are mid, halfway to max, or
    /// max, so with mid 5 and max 9 level 2 gives 7. Star values outside 1–3 give 0.
    /// </summary>
    private int GetValueByStars(int mid, int max, int stars, bool oneGame) {
        int result = 0;
        if (mid == 0 || mid == 1) {
            mid = max / 2 + 1;
            if (mid > max) mid = max;
        }
        if (!oneGame) {
            switch (stars) {
                case 1:
                    result = mid;
                    break;
                case 2:
                    result = mid * 2;
                    break;
                case 3:
                    result = mid * 4;
                    break;
                default:
                    break;
            }
        } else {
            switch (stars) {
                case 1:
                    result = mid;
                    break;
                case 2:
                    result = mid + ((max - mid) / 2);
                    break;
                case 3:
                    result = mid + (max - mid);
                    break;
                default:
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Names that are active or recent are excluded. Listed always-available names come first. Then
    /// comes every enum value, in declaration order, whose linked stat is not NONE and already has
    /// an entry in StatsManager's statsList.
    /// </summary>
    private List<TaskNames> GetAvaibleList() {        
        List<TaskNames> new_list = new List<TaskNames>();
        List<TaskNames> fullAllList = new List<TaskNames>();
        foreach (var item in currentTaskList) {
            fullAllList.Add(item.taskName);
        }
        foreach (var item in lastTasksList) {
            fullAllList.Add(item);
        }
        foreach (var item in alwaysAvaibleList) {
            if (!fullAllList.Contains(item)) {
                new_list.Add(item);
            }
        }
        foreach (TaskNames taskName in System.Enum.GetValues(typeof(TaskNames))) {                        
            if (new_list.Contains(taskName)) continue;
            if (fullAllList.Contains(taskName)) continue;//в последних или активных
            StatsNames linked = GetLinkedStat(taskName);
            if (linked == StatsNames.NONE) continue;
            if (StatsManager._ST.statsList.ContainsKey(linked)) {
                new_list.Add(taskName);
            }
        }

        return new_list;
    }

    /// <summary>
    /// Returning NONE keeps a name out of the pool. Gems need character level above 3, combo needs
    /// level above 5, and new-map tasks need IsAvaibleCells() to be non-negative.
    /// </summary>
    private StatsNames GetLinkedStat(TaskNames taskName) {
        switch (taskName) {
            case TaskNames.COLLECT_X_BALLS:
                return StatsNames.TOTAL_COLLECTED_BALLS;
            case TaskNames.COLLECT_X_CLOVER_COINS:
                return StatsNames.TOTAL_COINS_IN_POTS;
            case TaskNames.COLLECT_X_COINS:
                return StatsNames.TOTAL_COLLECTED_COINS;
            case TaskNames.COLLECT_X_GEMS:
                if (LevelManager._LM.charLevel.levelCount > 3) {
                return StatsNames.TOTAL_COLLECTED_GEMS; }
                break;
            case TaskNames.DOUBLE_JUMP_X_TIMES:
                return StatsNames.TOTAL_DOUBLE_JUMPS;
            case TaskNames.DO_X_CLEAR_GOALS:
                return StatsNames.NONE;
            case TaskNames.DO_X_COMBO:
                if (LevelManager._LM.charLevel.levelCount > 5) {
                return StatsNames.MAX_KANGOBALL_COMBO; }
                break;
            case TaskNames.DO_X_SIMPLE_GOALS:
                return StatsNames.TOTAL_SIMPLE_GOALS;
            case TaskNames.EARN_X_KANGOBALL_COINS:
                return StatsNames.TOTAL_KANGOBALL_COINS;
            case TaskNames.FLY_BIRD_X_METERS:
                return StatsNames.TOTAL_FLY_BIRD_METERS;
            case TaskNames.FLY_PARACHUTE_X_METERS:
                return StatsNames.TOTAL_PARACHUTE_METERS;
            case TaskNames.PICK_X_BALLS:
                return StatsNames.TOTAL_PICKED_BALLS;
            case TaskNames.PICK_X_CLOVER_POTS:
                return StatsNames.TOTAL_PICKED_CLOVER_POTS;
            case TaskNames.PICK_X_COINS:
                return StatsNames.TOTAL_PICKED_COINS;
            case TaskNames.PICK_X_GEMS:
                return StatsNames.TOTAL_PICKED_GEMS;
            case TaskNames.RIDE_RHINO_X_METERS:
                return StatsNames.TOTAL_RHINO_METERS;
            case TaskNames.RUN_GROUND_X_METERS:
                return StatsNames.TOTAL_RUN_GROUND;
            case TaskNames.RUN_NO_COINS_X_METERS:
                return StatsNames.TOTAL_RUN_NO_COINS;
            case TaskNames.RUN_X_METERS:
                return StatsNames.TOTAL_RUN_METERS;
            case TaskNames.SINGLE_JUMP_X_TIMES:
                return StatsNames.TOTAL_SINGLE_JUMPS;
            case TaskNames.TRIPLE_JUMP_X_TIMES:
                return StatsNames.TOTAL_TRIPLE_JUMPS;
            case TaskNames.THROW_X_BALLS:
                return StatsNames.TOTAL_THROW_BALLS;
            case TaskNames.OVERTAKE_ABO_X_TIMES:
                return StatsNames.TOTAL_OVERTAKE_ABO;
            case TaskNames.TAKE_OFF_X_ABO_BALLS:
                return StatsNames.TOTAL_ABO_OFF_BALLS;
            case TaskNames.TAKE_OFF_X_ABO_COINS:
                return StatsNames.TOTAL_ABO_OFF_COINS;
            case TaskNames.CATCH_BIRD_X_TIMES:
                return StatsNames.TOTAL_CATCH_BIRD_TIMES;
            case TaskNames.CATCH_RHINO_X_TIMES:
                return StatsNames.TOTAL_CATCH_RHINO_TIMES;
            case TaskNames.PICK_PARACHUTE_X_TIMES:
                return StatsNames.NONE;
            case TaskNames.RUN_X_BONUS_METERS:
                return StatsNames.TOTAL_BONUS_METERS;
            case TaskNames.COLLECT_X_BONUS_COINS:
                return StatsNames.TOTAL_BONUS_COINS;
            case TaskNames.START_BONUS_COINS:
                return StatsNames.TOTAL_STARTED_BONUS_COINS;
            case TaskNames.OPEN_NEW_MAP:
                if (WorldManager._WM.IsAvaibleCells() >= 0) {
                    return StatsNames.TOTAL_OPENED_MAP_CELLS;
                }
                break;
            case TaskNames.SOLD_X_BALLS:
                return StatsNames.TOTAL_SOLD_BALLS;
            case TaskNames.SOLD_BALLS_X_COINS:
                return StatsNames.TOTAL_COINS_SOLD_BALLS;
            case TaskNames.BREAK_X_STONES:
                return StatsNames.TOTAL_BROKE_STONES;
        }
        return StatsNames.NONE;
    }
    /// <summary>
    /// Only OPEN_NEW_MAP is an increment task; every other name counts toward a target.
    /// </summary>
    private TaskTypes GetTaskType(TaskNames taskName) {
        switch (taskName) {
            case TaskNames.OPEN_NEW_MAP:
                return TaskTypes.INC_X;
        }
        return TaskTypes.DO_X;
    }
    /// <summary>
    /// Marks every task complete so SetNewTask replaces all slots. TaskControl is disabled for the
    /// duration and re-enabled afterwards.
    /// </summary>
    public void ChangeAllTasks() {
        TaskControl._TC.enabled = false;
        foreach (var item in currentTaskList) {
            item.complete = true;
        }
        SetNewTask();
        TaskControl._TC.enabled = true;
    
    }

    /// <summary>
    /// Inserts at the front and drops the oldest entries from the end until at most maxLast remain.
    /// </summary>
    void SetTaskToLastList(TaskNames taskName) {
        lastTasksList.Insert(0, taskName);
        while (lastTasksList.Count > maxLast) {
            lastTasksList.RemoveAt(lastTasksList.Count - 1);
        }
    }
    /// <summary>
    /// Clears the single-game flag on existing combo tasks, matching the rule
    /// CorrectOneGameByTaskName applies to new ones.
    /// </summary>
    public void FixTasks() {
        foreach (var item in currentTaskList) {
            switch (item.taskName) {
                case TaskNames.DO_X_COMBO:
                    if (item.oneSession) {
                        item.oneSession = false;
                    }
                    break; 
            }
        }
    }
}
