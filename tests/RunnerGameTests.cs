/*
 * Drives the game end to end: each test types console commands into a fresh host process on its
 * own new save folder, then reads values back out of the printed text. Run puts the same opening
 * before every test's commands (the FIRSTRUN option, GO on the intro menu, four seconds of play),
 * so each test starts inside a running game. Value turns a printed "name = number" line into an
 * int for the assertions. Tests share no state, because every run gets a new folder.
 */
using System.Text.RegularExpressions;
using Xunit;

public class RunnerGameTests
{
    /// <summary>
    /// Takes the first match only. The name is escaped so its dots match literally, and the number
    /// may be negative. If the name was never printed with an integer, the group is empty and
    /// int.Parse throws, so the test fails rather than reading a default.
    /// </summary>
    static int Value(string output, string name)
    {
        return int.Parse(Regex.Match(output, Regex.Escape(name) + " = (-?\\d+)").Groups[1].Value);
    }

    static string Run(params string[] commands)
    {
        // Three slots more than the test's own commands. The fixed opening fills indices 0 to 2,
        // and CopyTo starts the test's commands at index 3, so they run in the order given after
        // it.
        var all = new string[commands.Length + 3];
        all[0] = "call GameMem.SetOptSaves FIRSTRUN 2";
        all[1] = "call IntroMenu.GOButton";
        all[2] = "seconds 4";
        commands.CopyTo(all, 3);
        return HostRun.Run(HostRun.NewSaveFolder(), all);
    }

    [Fact]
    public void GoFromTheIntroStartsTheRunInTheGameScene()
    {
        // After three more seconds the menu must read Game, the checkM count must have grown past
        // zero, and exactly one run start must have been counted.
        var output = Run("seconds 3", "print GameManager.gameMenu", "print KangooControl.checkM", "print StatsManager.statsList.TOTAL_RUN_START");

        Assert.Contains("GameManager.gameMenu = Game", output);
        Assert.True(Value(output, "KangooControl.checkM") > 0);
        Assert.Equal(1, Value(output, "StatsManager.statsList.TOTAL_RUN_START"));
    }

    [Fact]
    public void OvertakingTheBossPaysItsPurseAndTheDealSellsTheBalls()
    {
        // Three seconds after the run ends, the deal button's text is read before the deal is
        // pressed. Its 150 is the three session balls at 50 coins each, the same per-ball rate the
        // lifetime-stats test uses.
        var output = Run("set AboControll.speed 0", "set KangooControl.godMode true", "seconds 6",
            "print GameManager.aboLose", "print GameManager.tempStats.ABO_OFF_BALLS", "print GameManager.tempStats.ABO_OFF_COINS",
            "set GameManager.sessionBalls 3", "set KangooControl.godMode false", "set GameManager.gameOverPit 100", "seconds 2", "call Resurrect.RunOver", "seconds 1",
            "text Canvas/AboProposition/Panel/DealButton/Text", "call RunnerMenu.DealButton",
            "print StatsManager.statsList.MAIN_BALLS", "print StatsManager.statsList.TOTAL_COINS_SOLD_BALLS");

        Assert.Contains("GameManager.aboLose = True", output);
        Assert.Equal(3, Value(output, "GameManager.tempStats.ABO_OFF_BALLS"));
        Assert.Equal(40, Value(output, "GameManager.tempStats.ABO_OFF_COINS"));
        Assert.Contains("DealButton/Text = 150", output);
        Assert.Equal(0, Value(output, "StatsManager.statsList.MAIN_BALLS"));
        Assert.Equal(150, Value(output, "StatsManager.statsList.TOTAL_COINS_SOLD_BALLS"));
    }

    [Fact]
    public void AFallOffersTheResurrectThenResultsAndARestartKeepsTheGains()
    {
        // CloseResultPanel is called twice between the two finds. The expected output has the
        // panel active before the calls and inactive after them.
        var output = Run("set KangooControl.godMode true", "seconds 6", "set KangooControl.godMode false",
            "set GameManager.sessionBalls 0", "set GameManager.gameOverPit 100", "seconds 1.5",
            "text Canvas/ResurrectPanel/Panel/ResurrectButtonGem/CostText", "call Resurrect.RunOver", "seconds 2",
            "call GameManager.GetTempStats RUN_METERS", "call GameManager.GetTempStats SESSION_COINS",
            "find Canvas/ResultPanel", "call RunnerMenu.CloseResultPanel", "call RunnerMenu.CloseResultPanel", "seconds 1",
            "find Canvas/ResultPanel", "print GameManager.gameMenu", "call RunnerMenu.ButtonRestart", "seconds 4",
            "print StatsManager.statsList.TOTAL_RUN_METERS", "print StatsManager.statsList.MAIN_COINS",
            "print KangooControl.checkM", "print Time.timeScale", "print EnergyManager2.mainState.energy");

        // The matches follow the order the calls were typed: index 0 is RUN_METERS and index 1 is
        // SESSION_COINS. After the restart, each must equal the matching lifetime stat.
        var gains = Regex.Matches(output, "GetTempStats -> (\\d+)");
        Assert.Contains("CostText = 2", output);
        Assert.Contains("ResultPanel (active)", output);
        Assert.Contains("ResultPanel (inactive)", output);
        Assert.Contains("GameManager.gameMenu = Results", output);
        Assert.True(int.Parse(gains[0].Groups[1].Value) > 0);
        Assert.Equal(int.Parse(gains[0].Groups[1].Value), Value(output, "StatsManager.statsList.TOTAL_RUN_METERS"));
        Assert.Equal(int.Parse(gains[1].Groups[1].Value), Value(output, "StatsManager.statsList.MAIN_COINS"));
        Assert.True(Value(output, "KangooControl.checkM") > 0);
        Assert.Contains("Time.timeScale = 1", output);
        Assert.Equal(3, Value(output, "EnergyManager2.mainState.energy"));
    }

    [Fact]
    public void SessionStatsGoIntoLifetimeStatsOnce()
    {
        var output = Run("set Time.timeScale 0", "call GameManager.AddCoins ABO_OFF_COINS 7", "call GameManager.AddGems PICKED_GEMS 3",
            "call GameManager.AddBalls PICKED_BALLS 2", "call GameManager.AddSessionBonus 5",
            "print GameManager.tempStats.SESSION_COINS", "print GameManager.tempStats.SESSION_GEMS",
            "call GameManager.TaskOver", "call GameManager.DealButton",
            "print StatsManager.statsList.MAIN_COINS", "print StatsManager.statsList.MAIN_GEMS", "print StatsManager.statsList.MAIN_BALLS",
            "print StatsManager.statsList.TOTAL_ABO_OFF_COINS", "print StatsManager.statsList.TOTAL_PICKED_BALLS",
            "print StatsManager.statsList.TOTAL_BONUS_COINS");

        // Expected main coins: the session coins, plus the 5 bonus coins, plus 2 picked balls at
        // 50 each. MAIN_BALLS must then be 0, so the balls are paid out as coins and not kept as
        // balls.
        Assert.Equal(Value(output, "GameManager.tempStats.SESSION_COINS") + 5 + 2 * 50, Value(output, "StatsManager.statsList.MAIN_COINS"));
        Assert.Equal(Value(output, "GameManager.tempStats.SESSION_GEMS"), Value(output, "StatsManager.statsList.MAIN_GEMS"));
        Assert.Equal(0, Value(output, "StatsManager.statsList.MAIN_BALLS"));
        Assert.Equal(7, Value(output, "StatsManager.statsList.TOTAL_ABO_OFF_COINS"));
        Assert.Equal(2, Value(output, "StatsManager.statsList.TOTAL_PICKED_BALLS"));
        Assert.Equal(5, Value(output, "StatsManager.statsList.TOTAL_BONUS_COINS"));
    }

    [Fact]
    public void TheSecondResurrectCostsFiveGemsSessionGemsFirst()
    {
        // The gems start as 10 main plus 2 in the session. A cost of 5 takes both session gems
        // first, then 3 main gems, so 10 − 3 = 7 main gems must remain and SESSION_GEMS must end
        // at 0.
        var output = Run("set GameManager.resurrectCount 1", "call StatsManager.AddGems 10 NONE", "call GameManager.AddGems SESSION_GEMS 2",
            "set GameManager.gameOverPit 100", "seconds 1.5", "text Canvas/ResurrectPanel/Panel/ResurrectButtonGem/CostText",
            "call Resurrect.ResurectButtonGem", "seconds 1", "set GameManager.gameOverPit -5",
            "print StatsManager.statsList.MAIN_GEMS", "print GameManager.tempStats.SESSION_GEMS", "print GameManager.gameOver",
            "print GameManager.tempStats.RESSURECT_GEMS");

        Assert.Contains("CostText = 5", output);
        Assert.Equal(7, Value(output, "StatsManager.statsList.MAIN_GEMS"));
        Assert.Equal(0, Value(output, "GameManager.tempStats.SESSION_GEMS"));
        Assert.Contains("GameManager.gameOver = False", output);
        Assert.Equal(5, Value(output, "GameManager.tempStats.RESSURECT_GEMS"));
    }
}
