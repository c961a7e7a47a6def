/*
 * Checks the intro menu through host runs: the state history walked by buttons and Escape, the
 * options screen's language and sound, energy spending and its regeneration clock, the start
 * theme's dressing of the intro key, and localized text lookup. Several tests run the host more
 * than once on the same save folder, so a later run reads what an earlier one saved. SaveEnergy
 * edits PlayerPrefs.json between runs to set the energy and the age of its clock.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class MenuTests
{
    const string Helmet = "Key/kangoo_Pelvis/kangoo_Spine1/kangoo_Spine2/kangoo_Spine3/kangoo_Ribcage/kangoo_Neck/Head/helmet";
    const string AboHelmet = "Abo/Base HumanPelvis/Base HumanSpine1/Base HumanSpine2/Base HumanRibcage/Base HumanNeck/Base HumanHead/helmet";
    const string Options = "Canvas/OptionsPanel/Panel/Panel/";
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own save folder.
    /// </summary>
    readonly string save = HostRun.NewSaveFolder();

    static string[] States(string output)
    {
        // Collects every printed menu state in output order, so a test can compare the whole walk.
        return Regex.Matches(output, "IntroMenu.menuState = (\\w+)").Select(m => m.Groups[1].Value).ToArray();
    }

    // The saved energy state, its clock started `age` seconds ago (EnergyManager2 counts wall-clock seconds).
    void SaveEnergy(int energy, long age)
    {
        var file = Path.Combine(save, "PlayerPrefs.json");
        var prefs = JObject.Parse(File.ReadAllText(file));
        // Seconds since DateTime's zero point in UTC. Subtracting age makes the saved clock look
        // started that many seconds ago; age 600 puts it ten minutes back.
        long now = (long)new TimeSpan(DateTime.UtcNow.Ticks).TotalSeconds;
        // Overwrites the saved energy state in the host's encoded form. The file must already
        // exist, which is why some tests run the host once first.
        prefs["savedEnergyState"] = PlayerPrefsSerializer.Encode(new EnergyState2(energy, now - age));
        File.WriteAllText(file, prefs.ToString());
    }

    [Fact]
    public void MenuButtonsWalkTheStatesBackThroughTheHistoryAndLeavingTheStoreSaves()
    {
        // The first StoreButton, before FIRSTRUN is set, leaves the state at INIT. After that,
        // Store, Coins, Map and Rocket open in turn, and Back plus three Escapes walk back through
        // Map, INNAP, Store and INIT.
        var output = HostRun.Run(save, "call IntroMenu.StoreButton", "print IntroMenu.menuState",
            "call GameMem.SetOptSaves FIRSTRUN 1", "call IntroMenu.StoreButton", "call StatsManager.AddCoins 100 INNAP",
            "call IntroMenu.CoinsButton", "call IntroMenu.MapButton", "print CameraMover.enabled", "call IntroMenu.RocketButton",
            "call IntroMenu.BackButton", "print IntroMenu.menuState", "tap Escape", "print IntroMenu.menuState",
            "tap Escape", "print IntroMenu.menuState", "tap Escape", "print IntroMenu.menuState",
            "call IntroMenu.RocketButton", "call IntroMenu.HomeButton", "find Canvas/RocketPanel",
            "call IntroMenu.StarsButton", "print TasksPanel.tasksPanel.gameObject");

        Assert.Equal(new[] { "INIT", "MAP", "INNAP", "STORE", "INIT" }, States(output));
        Assert.Contains("CameraMover.enabled = True", output);
        Assert.Contains("RocketPanel (inactive)", output);
        Assert.Contains("TasksPanel.tasksPanel.gameObject = Tasks (active)", output);
        // A second run reads the 100 coins added inside the store, so they were saved on leaving
        // it.
        Assert.Contains("IntroMenu.coinsText = 100", HostRun.Run(save, "print IntroMenu.coinsText"));
    }

    [Fact]
    public void FriendsOverTheStoreLeaveTheStoreAndGoRunsWhenTheSceneHasNoIntroKey()
    {
        // FB opened over the store hides the Store and shows fbPanel; Back returns to INIT and
        // hides fbPanel again.
        var output = HostRun.Run(save, "call GameMem.SetOptSaves FIRSTRUN 1", "call IntroMenu.StoreButton", "call IntroMenu.ToggleState FB",
            "print IntroMenu.menuState", "find Store", "find Canvas/fbPanel", "call IntroMenu.BackButton", "print IntroMenu.menuState", "find Canvas/fbPanel");
        // Canvas holds no Intro_Key, so the key instance is gone while the intro's wimp is there.
        var go = HostRun.Run(save, "set Intro_Key._IK Canvas", "call IntroMenu.GOButton", "seconds 2", "print IntroMenu.goButtonProcess");

        Assert.Equal(new[] { "FB", "INIT" }, States(output));
        Assert.Contains("Store (inactive)", output);
        Assert.Matches("fbPanel \\(active\\)(.*\n)*fbPanel \\(inactive\\)", output);
        Assert.Contains("IntroMenu.goButtonProcess = False", go);
    }

    [Fact]
    public void OptionsSwitchTheLanguageOfEveryTextAndSoundOffSurvivesARestart()
    {
        // The first run turns sound and music off and switches the language once. The second run
        // starts with those saved settings, and one more switch brings the caption back to
        // English.
        var output = HostRun.Run(save, "call IntroMenu.OptionsButton", "call IntroMenu.SetSound", "call IntroMenu.SetMusic",
            "print SoundList._music.enabled", "call IntroMenu.SwitchLang", "text " + Options + "Caption",
            "call IntroMenu.CloseOptionsButton", "text Canvas/BottomPanel/OptionsButton/Text", "print LocM2.logoFly");
        var again = HostRun.Run(save, "print GameMem.soundOn", "call IntroMenu.OptionsButton",
            "text " + Options + "GreenPanel/SoundPanel/Button/Text", "call IntroMenu.SwitchLang", "text " + Options + "Caption");

        Assert.Contains("SoundList._music.enabled = False", output);
        Assert.Contains("Caption = Настройки", output);
        Assert.Contains("OptionsButton/Text = Настройки", output);
        Assert.Contains("LocM2.logoFly = fly_RUS", output);
        Assert.Contains("GameMem.soundOn = False", again);
        Assert.Contains("Button/Text = ВЫКЛ", again);
        Assert.Contains("Caption = Options", again);
    }

    [Fact]
    public void GoSpendsOneEnergyAndAClockStarted600SecondsAgoGivesItBack()
    {
        // GO spends one of the five, and the 4 is still there in the next run.
        Assert.Contains("IntroMenu.energyText = 4", HostRun.Run(save, "call IntroMenu.GOButton", "print IntroMenu.energyText"));
        Assert.Contains("IntroMenu.energyText = 4", HostRun.Run(save, "print IntroMenu.energyText"));

        // Four energy with a clock 600 seconds old: the next run shows 5, one unit regained.
        SaveEnergy(4, 600);
        Assert.Contains("IntroMenu.energyText = 5", HostRun.Run(save, "print IntroMenu.energyText"));
    }

    [Fact]
    public void TheStartThemeDressesTheIntroKeyAndBuildsItsDiorama()
    {
        var first = HostRun.Run(save, "find " + Helmet, "set WorldManager.worldPlayer.currentCell.cellType MOON", "call LoadSave.SavePlayer \"\"");
        var output = HostRun.Run(save, "print SuitsManager.currentTheme", "find " + Helmet, "find ROOT");
        var run = HostRun.Run(save, "call IntroMenu.GOButton", "seconds 5", "find \"" + AboHelmet + "\"");

        Assert.Contains("helmet (inactive)", first);
        Assert.Contains("SuitsManager.currentTheme = SPACE", output);
        Assert.Contains("helmet (active)", output);
        Assert.Contains("moon_ground_01(Clone)", output);
        Assert.Contains("helmet (active)", run);
    }

    [Fact]
    public void RegenerationKeepsTheLeftoverOfTheClock()
    {
        HostRun.Run(save);
        // One unit takes 600 seconds (an age of 10 shows about 9:50 below). So 900 seconds gives
        // one unit with 300 left over, and the timer after GO reads 5:00 or just under.
        SaveEnergy(0, 900);

        var output = HostRun.Run(save, "print IntroMenu.energyText", "call IntroMenu.GOButton", "seconds 1.2", "print IntroMenu.energyText");

        Assert.Contains("IntroMenu.energyText = 1", output);
        Assert.Matches("IntroMenu.energyText = 0(5:00|4:[0-5][0-9])", output);
        // A fresh run continues the same clock.
        Assert.Matches("IntroMenu.energyText = 0(5:00|4:[0-5][0-9])", HostRun.Run(save, "seconds 1", "print IntroMenu.energyText"));
    }

    [Fact]
    public void WithoutEnergyGoOffersARewardedVideoThatRefills()
    {
        HostRun.Run(save);
        // An age of 10 plus the second waited leaves about 9:49 on the 10-minute clock, hence
        // 09:[45]x.
        SaveEnergy(0, 10);

        var output = HostRun.Run(save, "seconds 1", "print IntroMenu.energyText", "call IntroMenu.GOButton", "find Canvas/NoEnergyPanel/Panel/RewardedPanel",
            "call IntroMenu.GetRewardedEnergy", "seconds 5", "print IntroMenu.energyText");

        Assert.Matches("IntroMenu.energyText = 09:[45][0-9]", output);
        Assert.Contains("RewardedPanel (active)", output);
        Assert.Contains("IntroMenu.energyText = 5", output);
    }

    [Fact]
    public void LocalizedTextsAreLookedUpInTheirOwnSection()
    {
        // "music" is found in STATS but not in MESSAGES, where the lookup returns an error naming
        // the key. After SwitchNextLang, the same key comes back in Russian.
        var output = HostRun.Run(save, "call LocM2.GetLocText music STATS", "call LocM2.GetLocText music MESSAGES",
            "call LocM2.GetLocText loginFBToPlayFriends STATS", "call LocM2.SwitchNextLang", "call LocM2.GetLocText music STATS");

        Assert.Contains("-> Music\n", output);
        Assert.Contains("-> error, key> music", output);
        Assert.Contains("-> Log in with Facebook\nto play with friends", output);
        Assert.Contains("-> Музыка", output);
    }
}
