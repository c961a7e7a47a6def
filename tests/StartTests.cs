using Xunit;

public class StartTests
{
    [Fact]
    public void IntroMenuShowsThePlayerSavedInAnEarlierRun()
    {
        var save = HostRun.NewSaveFolder();
        HostRun.Run(save, "call StatsManager.AddCoins 500 INNAP", "call LoadSave.SavePlayer \"\"");

        var output = HostRun.Run(save, "print IntroMenu.coinsText", "print IntroMenu.starsText", "print IntroMenu.energyText");

        Assert.Contains("Scene: untro", output);
        Assert.Contains("IntroMenu.coinsText = 500", output);
        Assert.Contains("IntroMenu.starsText = 1 (0/3)", output);
        Assert.Contains("IntroMenu.energyText = 5", output);
    }
}
