/*
 * Drives the game host with scripted console commands and checks its printed output for in-app
 * purchases, ad rotation, rewarded energy videos and menu analytics. Each test starts on a fresh
 * save folder, so no run sees another run's stats or energy. The commands run in order in one
 * process. The assertions only look for substrings anywhere in the combined output, so they do not
 * check the order of lines.
 */
using Xunit;

public class AdsTests
{
    /// <summary>
    /// The purchase overlay's label: it reads the wait message at once and the failure message
    /// after 1.1 seconds, so both asserts use this one path.
    /// </summary>
    const string Overlay = "InnapPanel/InnapBlockPanel/Text";

    [Fact]
    public void BuyingGemsShowsTheWaitThenTheFailureAndPaysNothing()
    {
        // Each purchase is started, left to fail over 1.1 seconds and dismissed with Fire1. The
        // last three commands read the gems, the IE option save and the purchase state, to show
        // that neither purchase paid anything and the menu went back to NONE.
        var output = HostRun.Run(HostRun.NewSaveFolder(),
            "call IntroMenu.ToggleState INNAP",
            "text \"InnapPanel/InnapMenu/Scroll View/Viewport/Panel/10Gems/Panel/Text (1)\"",
            "call InnapMenu.Gems10", "text " + Overlay, "seconds 1.1", "text " + Overlay, "tap Fire1",
            "call InnapMenu.EnergyInfinite", "seconds 1.1", "tap Fire1",
            "call StatsManager.GetStats MAIN_GEMS", "call GameMem.GetOptSaves IE", "print InnapMenu.innapState");

        Assert.Contains("Text (1) = $0.99", output);
        Assert.Contains(Overlay + " = Please wait!", output);
        Assert.Contains(Overlay + " = Check your internet connection!", output);
        Assert.Contains("StatsManager.GetStats -> 0", output);
        Assert.Contains("GameMem.GetOptSaves -> 0", output);
        Assert.Contains("InnapMenu.innapState = NONE", output);
    }

    [Fact]
    public void AdsAlternateAndARewardedVideoRefillsEnergy()
    {
        // Mode 1 with one provider at 100 percent and a 20-second interval: two ShowIt calls come
        // at once and a third after 20 seconds, yet both a uAD and a Chartboost show are expected.
        // GetReward must then return True and leave the energy text at 5.
        var output = HostRun.Run(HostRun.NewSaveFolder(),
            "call AdManager.DecodeSettingsString {mode:1,providers:[2],parts:[100],interval:20}",
            "call AdManager.ShowIt", "call AdManager.ShowIt", "seconds 20", "call AdManager.ShowIt",
            "call EnergyManager2.GetEnergy", "call EnergyManager2.GetEnergy", "call EnergyManager2.GetEnergy",
            "call EnergyManager2.GetEnergy", "call EnergyManager2.GetEnergy", "call IntroMenu.GOButton",
            "call AdManager.IsRewarded", "call IntroMenu.GetRewardedEnergy", "seconds 3.5",
            "call AdManager.GetReward", "print IntroMenu.energyText");

        Assert.Contains("Show uAD", output);
        Assert.Contains("Show Chartboost", output);
        Assert.Contains("AdManager.IsRewarded -> [CHARTBOOST]", output);
        Assert.Contains("didCompleteRewardedVideo", output);
        Assert.Contains("AdManager.GetReward -> True", output);
        Assert.Contains("IntroMenu.energyText = 5", output);
    }

    // The cloud's settings change between the two energy videos, so the second picks the other provider of the last check.
    [Fact]
    public void AForcedVideoPlaysOnceAnIntervalAndASecondVideoPlaysTheProviderItPicked()
    {
        // Mode 2 with a 20-second interval: three ShowIt calls within 4 seconds must count only
        // one non-skip video. Each DecodeSettingsString replaces the settings that the next call
        // reads.
        var output = HostRun.Run(HostRun.NewSaveFolder(),
            "call AdManager.DecodeSettingsString {mode:2,providers:[2],parts:[100],interval:20}", "call AdManager.IsRewarded",
            "call AdManager.ShowIt", "call AdManager.ShowIt", "call AdManager.ShowIt", "seconds 4", "call StatsManager.GetStats TOTAL_NONSKIP_VIDEO_SHOWS",
            "call AdManager.DecodeSettingsString {mode:1,providers:[1,2],parts:[50,50],interval:20}", "call AdManager.IsRewarded",
            "call AdManager.DecodeSettingsString {mode:1,providers:[2],parts:[100],interval:20}", "call EnergyManager2.GetRewardedVideo", "seconds 4",
            "call AdManager.DecodeSettingsString {mode:1,providers:[1],parts:[100],interval:20}", "call EnergyManager2.GetRewardedVideo", "seconds 4",
            "print AdManager.showRewardedProcess");

        Assert.Contains("StatsManager.GetStats -> 1", output);
        Assert.Contains("UADS SHOW....", output);
        Assert.Contains("AdManager.showRewardedProcess = False", output);
    }

    [Fact]
    public void MenuStatesAreSentAsAnalyticsEvents()
    {
        var output = HostRun.Run(HostRun.NewSaveFolder(), "call IntroMenu.ToggleState MAP");

        // The analytics line carries the new state's name after the '>'.
        Assert.Contains("Analytics event: New Menu State >MAP", output);
    }
}
