using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RunnerHeroTests
{
    static readonly string[] JumpAndParachute = { "call GameMem.SetOptSaves FIRSTRUN 1", "call StatsManager.AddCoins 9000 INNAP", "call IntroMenu.ToggleState STORE",
        "call Store.ItemButton 7", "call Store.TakeMe", "call Dialog2.Yes", "frames 2", "mouse 960 360", "press Fire1", "call Store.DragIcon", "release Fire1", "frames 1",
        "call Store.ItemButton 1", "call Store.TakeMe", "call Dialog2.Yes", "frames 2", "mouse 825 438", "press Fire1", "call Store.DragIcon", "release Fire1", "frames 1",
        "call IntroMenu.ToggleState INIT" };

    static string Run(string[] before, params string[] commands)
    {
        return HostRun.Run(HostRun.NewSaveFolder(), before.Concat(new[] { "call IntroMenu.GOButton", "seconds 6" }).Concat(commands).ToArray());
    }

    static float[] Values(string output, string name)
    {
        return Regex.Matches(output, Regex.Escape(name) + " (?:=|->) (-?[0-9.]+)").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
    }

    [Fact]
    public void TheHeroRunsJumpsTwiceWithTheMarketItemsGlidesLandsAndCountsKilometres()
    {
        var output = Run(JumpAndParachute, "call GameManager.GetTempStats RUN_METERS", "set GameManager.nextKilometer 25", "tap Space", "frames 20",
            "print KangooControl.transform.position.y", "tap Space", "frames 20", "print KangooControl.transform.position.y", "frames 25", "press Space",
            "frames 10", "print KangooControl.rb.velocity.y", "release Space", "seconds 2",
            "print KangooControl.grounded", "call GameManager.GetTempStats RUN_METERS", "call GameManager.GetTempStats DOUBLE_JUMPS", "print GameManager.kilometers");

        var meters = Values(output, "GetTempStats");
        var y = Values(output, "position.y");
        Assert.True(meters[0] > 5 && meters[1] > meters[0] + 15, output);
        Assert.True(y[0] > 2 && y[1] > 4, output);
        Assert.Equal(-2.5f, Values(output, "velocity.y")[0], 1);
        Assert.Contains("KangooControl.grounded = True", output);
        Assert.Equal(1, meters[2]);
        Assert.Contains("GameManager.kilometers = 2", output);
    }

    [Fact]
    public void TheRhinoRideTakesAFatalHitAndGivesGodMode()
    {
        var output = Run(new string[0], "call KangooControl.SetRhinoRide", "frames 10", "print KangooControl.rhinoRide", "find Kangoo/rhino_Ride_place",
            "seconds 3.5", "call KangooControl.SetGameOver true", "frames 30", "print KangooControl.rhinoRide", "print KangooControl.godMode", "print GameManager.gameOver");

        Assert.Contains("KangooControl.rhinoRide = True", output);
        Assert.Contains("rhinoRide(Clone)", output);
        Assert.Contains("KangooControl.rhinoRide = False", output);
        Assert.Contains("KangooControl.godMode = True", output);
        Assert.Contains("GameManager.gameOver = False", output);
    }

    [Fact]
    public void EachSceneHasItsMusicAndAFatalHitStopsIt()
    {
        var output = HostRun.Run(HostRun.NewSaveFolder(), "print SoundList._music.clip", "call IntroMenu.GOButton", "seconds 6", "print SoundList._music.clip",
            "call SoundList.LoopSound 11", "print SoundList._audio.loop", "call KangooControl.SetGameOver true", "frames 2", "print SoundList._music.isPlaying");

        Assert.Contains("clip = 12_full_easy-does-it-2_0135", output);
        Assert.Contains("clip = 136_full_playing-outside_0188", output);
        Assert.Contains("SoundList._audio.loop = True", output);
        Assert.Contains("SoundList._music.isPlaying = False", output);
    }
}
