using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RunnerLevelTests
{
    // GO into "01-1", then the hero runs `seconds` of game time, jumping every half second, safe in god mode.
    static string Run(int seconds, string[] before, params string[] after)
    {
        var jumps = Enumerable.Range(0, seconds * 2).SelectMany(i => new[] { "tap Space", "seconds 0.5" });
        var commands = new[] { "call Random.InitState 7", "call IntroMenu.GOButton", "seconds 5", "call KangooControl.SetGodMode 100 false" }.Concat(before).Concat(jumps).Concat(after);
        return HostRun.Run(HostRun.NewSaveFolder(), commands.ToArray());
    }

    static float Value(string output, string name)
    {
        return float.Parse(Regex.Match(output, Regex.Escape(name) + " (?:=|->) \\(?(-?[0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void GroundIsLaidAheadOfTheHeroAndClearedBehindCoinsArePicked()
    {
        var output = Run(20, new string[0], "print KangooControl.transform.position", "print GenLevel.next",
            "print Unspawner2.spawnList.0._transform.position", "call GameManager.GetTempStats SESSION_COINS", "find LEVELPOOL");

        float hero = Value(output, "KangooControl.transform.position");
        Assert.True(hero > 100, output);
        Assert.True(Value(output, "GenLevel.next") > hero + 33, output);
        Assert.True(Value(output, "spawnList.0._transform.position") > 0, output);
        Assert.True(Value(output, "GetTempStats") > 0, output);
        Assert.Contains("LEVELPOOL (active)", output);
    }

    [Fact]
    public void PrizesFlyInAndAreCollectedEnemiesAppearAhead()
    {
        var output = Run(60, new[] { "call ObstacleManager.AddObstacleMode ENEMIES" }, "call GameManager.GetTempStats PICKED_BALLS", "find SHARED");

        Assert.True(Value(output, "GetTempStats") >= 1, output);
        Assert.Matches("(zoy|electro|raptor)\\(Clone\\) \\(active\\)", output);
    }

    [Fact]
    public void TheObstacleScheduleIsClearedAtEachTurnAndHoldsOnlyKnownObstacles()
    {
        var output = HostRun.Run(HostRun.NewSaveFolder(), "call ObstacleManager.Init", "seconds 80", "print ObstacleManager.obstacles",
            "seconds 80", "print ObstacleManager.obstacles");

        var lists = Regex.Matches(output, "ObstacleManager.obstacles = \\[(.*)\\]").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(2, lists.Length);
        Assert.All(lists, l => Assert.Matches("^((HOLES|STONES|ENEMIES)(, )?)+$", l));
    }

    [Fact]
    public void AThemeLoadStoppedMidwayLoadsAgainEachBlockInItsPlace()
    {
        var output = HostRun.Run(HostRun.NewSaveFolder(), "call IntroMenu.GOButton", "seconds 5", "call GenLevel.LoadPool SAND", "frames 3",
            "call GenLevel.ClearAllPools", "call GenLevel.LoadPool SAND", "seconds 5", "print GenLevel.loadedThemes",
            "call GenLevel.GetObjByName sand_ground_01", "call GenLevel.GetObjByName sand_far_01", "print GenLevel.levelsPool.elements");

        Assert.Contains("GenLevel.loadedThemes = [JUNGLE, SAND]", output);
        var pool = Regex.Match(output, "levelsPool.elements = \\[(.*)\\]").Groups[1].Value.Split(", ");
        var ids = Regex.Matches(output, "GetObjByName -> (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        Assert.Equal("sand_ground_01 (inactive)", pool[ids[0]]);
        Assert.Equal("sand_far_01 (inactive)", pool[ids[1]]);
    }
}
