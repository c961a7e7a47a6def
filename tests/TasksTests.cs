/*
 * Runs the game's task, star and stats systems through HostRun scripts and checks the printed
 * output. The tests cover task text and completion during a run, the level-up wheel, stats upload
 * on login and ReadStats, pause and home buttons with the run timer, task replacement, and Russian
 * plural forms. Value and Text pull single results out of the output. Run wraps a scripted run
 * between a fixed start and a fixed ending. xUnit builds a new class instance for each test, so
 * each test gets its own save folder through the save field. Runs inside one test share that
 * folder.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class TasksTests
{
    /// <summary>
    /// Path pieces for task sign labels. Intro is the intro-screen panel and Game the in-run panel;
    /// an index 0 to 2 goes between the piece and Sign.
    /// </summary>
    const string Intro = "Canvas/TasksPanel/Tasks/Panel/Task", Game = "Canvas/TasksPanel/Panel/Task", Sign = "/Panel/TaskSign/Text";
    readonly string save = HostRun.NewSaveFolder();

    /// <summary>
    /// Matches both "name = n" from print and "name -&gt; n" from call, allowing a minus sign. If
    /// nothing matches, the empty group makes int.Parse throw, which fails the test.
    /// </summary>
    static int Value(string output, string name)
    {
        return int.Parse(Regex.Match(output, Regex.Escape(name) + " (?:=|->) (-?\\d+)").Groups[1].Value);
    }

    /// <summary>
    /// Takes the first match only, up to the end of that line.
    /// </summary>
    static string Text(string output, string path)
    {
        return Regex.Match(output, Regex.Escape(path) + " = (.*)").Groups[1].Value;
    }

    // GO from the intro, `during` in the run, then a fall ends it and the results close: the tasks panel awards.
    string Run(string[] during, params string[] after)
    {
        // FIRSTRUN 2 skips the first-run flow. God mode keeps the runner alive while the `during`
        // commands run.
        var start = new[] { "call GameMem.SetOptSaves FIRSTRUN 2", "call IntroMenu.GOButton", "seconds 4", "set KangooControl.godMode true" };
        // Turning god mode off, clearing session balls and raising gameOverPit forces the fall.
        // Closing the result panel twice gets past both result screens before `after` runs.
        var end = new[] { "seconds 5", "set KangooControl.godMode false", "set GameManager.sessionBalls 0", "set GameManager.gameOverPit 100",
            "seconds 1.5", "call Resurrect.RunOver", "seconds 2", "call RunnerMenu.CloseResultPanel", "call RunnerMenu.CloseResultPanel" };
        return HostRun.Run(save, start.Concat(during).Concat(end).Concat(after).ToArray());
    }

    [Fact]
    public void NewPlayerTasksCompleteInARunFillTheStarBarAndTheirReplacementsAreSaved()
    {
        var intro = HostRun.Run(save, "seconds 1", "call TasksPanel.Toggle", "text " + Intro + "0" + Sign, "text " + Intro + "1" + Sign, "text " + Intro + "2" + Sign);
        // Lowering the run task's target to 20 meters lets it finish in the run. The 100 added
        // session coins meet the pick-up task's 100, so two of three tasks complete.
        var run = Run(new[] { "set TaskManager2.currentTaskList.1.completeValue 20", "call GameManager.AddCoins SESSION_COINS 100", "seconds 3",
            "text TaskCompletePlane/Text" }, "seconds 10", "text Canvas/TasksPanel/StarsPanel/Handler/StatsPanel/StarsText",
            "find Canvas/TasksPanel/ButtonsPanel");
        // A fresh session on the same save reads the tasks back. Task 0 must have been replaced,
        // while task 2, which was never done, is unchanged.
        var again = HostRun.Run(save, "seconds 1", "call TasksPanel.Toggle", "text " + Intro + "0" + Sign, "text " + Intro + "2" + Sign, "print TaskManager2.currentTaskList.0.complete");

        Assert.Equal("Pick up 100 coins. Left: 100", Text(intro, Intro + "0" + Sign));
        Assert.Equal("Run 1000 meters. Left: 1000", Text(intro, Intro + "1" + Sign));
        Assert.Equal("Jump 20 times. Left: 20", Text(intro, Intro + "2" + Sign));
        Assert.Equal("Run 1000 meters (done)", Text(run, "TaskCompletePlane/Text"));
        Assert.Equal("1 (2/3)", Text(run, "StarsText"));
        // After a finished run, the map button shows and play is hidden; compare the paused state
        // checked later.
        Assert.Contains("ButtonMap (active)\n  ButtonHome (active)\n  ButtonRestart (active)\n  ButtonPlay (inactive)", run);
        Assert.DoesNotContain("Pick up 100 coins", Text(again, Intro + "0" + Sign));
        Assert.Equal("Jump 20 times. Left: 20", Text(again, Intro + "2" + Sign));
        Assert.Contains("TaskManager2.currentTaskList.0.complete = False", again);
    }

    [Fact]
    public void ALevelUpSpinsTheWheelUntilFire1AndPaysAPrizeFromThePrizeFund()
    {
        // Two stars already held plus the two tasks completed in this run trigger the level-up.
        // The wheel must still be spinning after 16 seconds, and only the Fire1 tap lets it stop.
        var output = Run(new[] { "call StatsManager.AddPrizeFund 3900", "set LevelManager.charLevel.currentStars 2",
            "set TaskManager2.currentTaskList.1.completeValue 20", "call GameManager.AddCoins SESSION_COINS 100" },
            "seconds 16", "print Fortune.wheelProcess", "tap Fire1", "seconds 20", "print Fortune.wheelProcess",
            "call StatsManager.GetStats FORTUNE_COINS", "call StatsManager.GetStats FORTUNE_GEMS", "call StatsManager.GetStats MAIN_COINS",
            "call StatsManager.GetStats MAIN_GEMS", "call StatsManager.GetStats TOTAL_PICKED_COINS", "text Canvas/TasksPanel/StarsPanel/Handler/StatsPanel/StarsText",
            "call Fortune.Init", "seconds 1", "print Fortune.root.childCount");

        // Indexes follow the call order: 0 fortune coins, 1 fortune gems, 2 main coins, 3 main
        // gems, 4 total picked coins.
        var won = Regex.Matches(output, "GetStats -> (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        Assert.Contains("Fortune.wheelProcess = True", output);
        Assert.Contains("Fortune.wheelProcess = False", output);
        // Coins and gems are folded into one number by scaling gems by 1000, so a single list
        // covers both coin and gem prizes.
        Assert.Contains(won[0] + won[1] * 1000, new[] { 1600, 800, 533, 400, 320, 266, 228, 200, 177, 1000, 3000, 5000 });
        // Main coins equal coins picked in the run plus the coin prize, so the prize reaches the
        // main balance.
        Assert.Equal(won[4] + won[0], won[2]);
        Assert.Equal(won[1], won[3]);
        Assert.Equal("2 (1/4)", Text(output, "StarsText"));
        // A second wheel replaces the first one's twelve segments.
        Assert.Contains("Fortune.root.childCount = 12", output);
    }

    [Fact]
    public void StatsGoUpOnLoginAndReadStatsShowsTheUploadedString()
    {
        string playFab = HostRun.NewSaveFolder();
        var login = HostRun.Run(save, new[] { "PLAYFAB_DATA_DIR=" + playFab, "FACEBOOK_USER=Ann" }, "call StatsManager.AddCoins 100 INNAP",
            "call StatsManager.AddCoins 50 TUTORIAL", "call StatsManager.AddCoins 30 FORTUNE", "call StatsManager.AddCoins -20 NONE",
            "call StatsManager.AddGems 2 TUTORIAL", "call StatsManager.SetBest MAX_RUN_METERS 40", "call StatsManager.SetBest MAX_RUN_METERS 50",
            "call IntroMenu.FacebookButton", "seconds 3");
        // Single() requires exactly one player file to have been written by the login. The
        // uploaded stats are one string under ServerData.Stats.
        string line = (string)JObject.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(playFab, "players"), "*.json").Single()))["ServerData"]["Stats"];
        // 100 + 50 + 30 - 20 gives the 160 main coins. The FORTUNE coins alone make up the prize
        // fund.
        var stats = StatsManager.DecodeStatsString(line);
        // The uploaded string is fed straight into ReadStats, so its text shows what the server
        // holds.
        var read = HostRun.Run(save, "set ReadStats.serializedStats " + line, "call ReadStats.Start", "print ReadStats.text");

        // SetBest answers False for 40 and True for 50. Only the two calls are matched, in order.
        Assert.Equal(new[] { "SetBest -> False", "SetBest -> True" }, Regex.Matches(login, "SetBest -> \\w+").Select(m => m.Value));
        Assert.Equal(160, stats[StatsNames.MAIN_COINS]);
        Assert.Equal(130, stats[StatsNames.TOTAL_COLLECTED_COINS]);
        Assert.Equal(30, stats[StatsNames.PRIZE_FUND]);
        Assert.Equal(2, stats[StatsNames.TOTAL_COLLECTED_GEMS]);
        // Encoding the decoded list must give the uploaded string back exactly.
        Assert.Equal(line, StatsManager.ConvertStatsListToString(stats));
        Assert.Contains(">>>>>>> MAX <<<<<<\nMAX_RUN_METERS: 50\n>>>>>>> ALL", read);
        Assert.Contains("INNAP_COINS: 100\n", read);
    }

    [Fact]
    public void LeftCountsTheRunInProgressAndTheRunTimerListsTheRun()
    {
        // TOTAL_RUN_METERS is preset to 300. The task panel is read while paused, and the timer is
        // printed before leaving for home.
        var output = HostRun.Run(save, "call StatsManager.SetStats TOTAL_RUN_METERS 300", "call GameMem.SetOptSaves FIRSTRUN 2", "call IntroMenu.GOButton",
            "seconds 4", "set KangooControl.godMode true", "seconds 3", "call RunnerMenu.PauseButton", "seconds 1",
            "text " + Game + "1" + Sign, "find Canvas/TasksPanel/ButtonsPanel", "print GameManager.tempStats.RUN_METERS", "print GameTimer.currentTime", "call RunnerMenu.ButtonHome", "seconds 2",
            "print GameTimer.timeList");

        int meters = Value(output, "GameManager.tempStats.RUN_METERS");
        Assert.True(meters > 0);
        // The task counts saved meters plus the current run: 1000 - 300 - meters = 700 - meters.
        Assert.Equal("Run 1000 meters. Left: " + (700 - meters), Text(output, Game + "1" + Sign));
        // Paused, play shows and map is hidden, the reverse of the finished-run buttons.
        Assert.Contains("ButtonMap (inactive)\n  ButtonHome (active)\n  ButtonRestart (active)\n  ButtonPlay (active)", output);
        // Going home ends the run, and its time is listed exactly as the current time printed
        // while paused.
        Assert.Contains("GameTimer.timeList = [" + Regex.Match(output, "GameTimer.currentTime = ([\\d.]+)").Groups[1].Value + "]", output);
    }

    [Fact]
    public void DoneTasksAreReplacedByTasksWhoseStatsExistAndRecentOnesComeBackWhenNoneIsLeft()
    {
        // Only collected coins and run starts have values; picked coins and run meters are zeroed.
        // Tasks 0 and 1 are then marked done before SetNewTask picks replacements.
        var output = HostRun.Run(save, "seconds 1", "call StatsManager.SetStats TOTAL_COLLECTED_COINS 300", "call StatsManager.SetStats TOTAL_RUN_START 3",
            "call StatsManager.SetStats TOTAL_PICKED_COINS 0", "call StatsManager.SetStats TOTAL_RUN_METERS 0",
            "set TaskManager2.currentTaskList.0.complete true", "set TaskManager2.currentTaskList.1.complete true", "call TaskManager2.SetNewTask",
            "print TaskManager2.currentTaskList.0.taskName", "print TaskManager2.currentTaskList.0.stars", "print TaskManager2.currentTaskList.0.countValue",
            "print TaskManager2.currentTaskList.0.completeValue", "print TaskManager2.currentTaskList.1.taskName", "print TaskManager2.currentTaskList.2.taskName");

        // The new coin task asks for 100 coins per star. Its target is added to the 300 already
        // collected, for example 2 stars gives 200 and a target of 500.
        int count = 100 * Value(output, "TaskManager2.currentTaskList.0.stars");
        Assert.Contains("currentTaskList.0.taskName = COLLECT_X_COINS", output);
        Assert.Equal(count, Value(output, "TaskManager2.currentTaskList.0.countValue"));
        Assert.Equal(300 + count, Value(output, "TaskManager2.currentTaskList.0.completeValue"));
        Assert.Contains("currentTaskList.1.taskName = PICK_X_COINS", output);
        Assert.Contains("currentTaskList.2.taskName = SINGLE_JUMP_X_TIMES", output);
    }

    [Fact]
    public void RussianTaskCountsTakeTheirPluralFromTheLastTwoDigits()
    {
        // Counts 112, 1021 and 34 need three different Russian forms: 12 uses the genitive plural,
        // 21 the singular, and 34 the paucal.
        var output = HostRun.Run(save, new[] { "GAME_LANGUAGE=Russian" }, "seconds 1", "set TaskManager2.currentTaskList.0.countValue 112",
            "set TaskManager2.currentTaskList.1.countValue 1021", "set TaskManager2.currentTaskList.2.countValue 34", "call TasksPanel.Toggle",
            "text " + Intro + "0" + Sign, "text " + Intro + "1" + Sign, "text " + Intro + "2" + Sign);

        Assert.StartsWith("Подбери 112 монет.", Text(output, Intro + "0" + Sign));
        Assert.StartsWith("Пробеги 1021 метр.", Text(output, Intro + "1" + Sign));
        Assert.StartsWith("Прыгни 34 раза.", Text(output, Intro + "2" + Sign));
    }
}
