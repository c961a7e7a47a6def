/*
 * Plays the Kangaball minigame through the host. A runner run ends to buy a round, throws are
 * scripted as pointer drags, goals are registered through direct Kangaball calls, and the
 * challenge message codec runs in process. Two hosts sharing one PlayFab folder play a three-shot
 * challenge against each other. LiveHost keeps a host open, so a test can read a value such as a
 * basket position or coin count before acting on it, and two hosts can advance in step one second
 * at a time. Challenge runs the whole two-player flow and returns both logs for the asserts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class KangaballTests
{
    // A host fed a command at a time: a test reads a value before it acts, and two hosts take turns.
    sealed class LiveHost : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// Holds every line Receive has read over the host's life, so Challenge can return the
        /// whole session.
        /// </summary>
        public readonly StringBuilder log = new StringBuilder();

        public LiveHost(string saveFolder, params string[] env)
        {
            // Same start info as HostRun, but stderr is not redirected, so only stdout is read,
            // line by line.
            process = Process.Start(HostRun.StartInfo(saveFolder, env));
        }

        public string Do(params string[] commands)
        {
            Send(commands);
            return Receive();
        }

        public void Send(params string[] commands)
        {
            // Each batch ends with a print of GameMem.name, whose known reply marks for Receive
            // where this batch's output stops.
            foreach (var c in commands.Append("print GameMem.name")) process.StandardInput.WriteLine(c);
        }

        public string Receive()
        {
            var output = new StringBuilder();
            // Reads up to the marker and drops it; a closed stdout (null) also ends the loop, so
            // an exited host returns what it printed instead of blocking.
            for (string line; (line = process.StandardOutput.ReadLine()) != null && line != "GameMem.name = GameMem";) output.AppendLine(line);
            log.Append(output);
            return output.ToString();
        }

        public string Get(string path)
        {
            // Takes the rest of the line after "path = "; with no match, Groups[1].Value is empty,
            // so the caller gets an empty string.
            return Regex.Match(Do("print " + path), Regex.Escape(path) + " = (.*)").Groups[1].Value.Trim();
        }

        public void Dispose()
        {
            // Closing stdin ends the host's commands; WaitForExit then blocks until the process
            // finishes.
            process.StandardInput.Close();
            process.WaitForExit();
        }
    }

    // Puts the ball at x,y,z and drags the pointer right and down by dx,dy pixels (about 0.0208 units a pixel on the aim plane).
    static string[] Throw(float x, float y, float z, float dx, float dy)
    {
        // The two-frame pauses give the host frames to see the move, the press and the release
        // separately. InvariantCulture keeps dots in the typed numbers whatever the test machine's
        // culture. Example: dx 72.2 and dy 144.5 send "mouse 672.2 255.5".
        return new[] { string.Format(CultureInfo.InvariantCulture, "set Kangaball.ball.position {0},{1},{2}", x, y, z), "mouse 600 400", "frames 2",
            "press Fire1", "frames 2", string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", 600 + dx, 400 - dy), "frames 2", "release Fire1", "frames 1" };
    }

    static float[] Vector(string text)
    {
        // Parses a printed vector such as "(1.5, 2, -5)": the parentheses are trimmed and each
        // part is parsed invariantly, with float.Parse accepting the leading spaces.
        return text.Trim('(', ')').Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>
    /// Ends a runner run after one ball is collected: FIRSTRUN 2 is set before GO, god mode is held
    /// for two seconds, then sessionBalls and gameOverPit are set before RunOver.
    /// </summary>
    static readonly string[] RunnerOver = { "call GameMem.SetOptSaves FIRSTRUN 2", "call IntroMenu.GOButton", "seconds 4", "set KangooControl.godMode true",
        "seconds 2", "set KangooControl.godMode false", "set GameManager.sessionBalls 1", "set GameManager.gameOverPit 100", "seconds 2",
        "call Resurrect.RunOver", "seconds 1" };

    [Fact]
    public void J23_TheRunnersBallsBuyARoundWhoseDragAndReleaseThrowScoresAndIsPaidAtTheEnd()
    {
        using var host = new LiveHost(HostRun.NewSaveFolder());
        host.Do(RunnerOver);
        int coins = int.Parse(host.Get("StatsManager.statsList.MAIN_COINS"));
        host.Do("call RunnerMenu.KangoballButton", "seconds 4");
        // The basket's position is read from the level, so the throw below starts 6 units along x
        // from it, at height 2.5 and depth -5.
        var basket = Vector(host.Get("KangaballLevel.objs.1.transform.position"));
        host.Do(Throw(basket[0] + 6, 2.5f, -5, 72.2f, 144.5f));
        // Six seconds let the throw land and the round end in Results.
        var output = host.Do("seconds 6", "print Kangaball.goals", "print StatsManager.statsList.MAIN_GEMS", "print GameManager.gameMenu");

        Assert.Contains("Clear goal!", output);
        Assert.Contains("Kangaball.goals = 1", output);
        // Checked against the coin count read before the round: the one clean goal adds 100.
        Assert.Equal(coins + 100, int.Parse(host.Get("StatsManager.statsList.MAIN_COINS")));
        Assert.Contains("StatsManager.statsList.MAIN_GEMS = 1", output);
        Assert.Contains("GameManager.gameMenu = Results", output);
    }

    [Fact]
    public void CleanGoalsPayDoubleDirtyOnesInARowMultiplyOnlyInTheAirAndOutOfOrderDetectorsScoreNothing()
    {
        using var host = new LiveHost(HostRun.NewSaveFolder());
        host.Do(RunnerOver);
        // Each shot is closed with NewShot and given two frames. NotClear and Ground mark the goal
        // that follows. The fifth shot fires detector 2 before 1, and the final pair starts a new
        // row.
        var output = host.Do("call RunnerMenu.KangoballButton", "seconds 4",
            "call Kangaball.RegGoal 1", "call Kangaball.RegGoal 2", "call Kangaball.NewShot", "frames 2",
            "call Kangaball.RegGoal 1", "call Kangaball.RegGoal 2", "call Kangaball.NewShot", "frames 2",
            "call Kangaball.NotClear", "call Kangaball.RegGoal 1", "call Kangaball.RegGoal 2", "call Kangaball.NewShot", "frames 2",
            "call Kangaball.NotClear", "call Kangaball.Ground", "call Kangaball.RegGoal 1", "call Kangaball.RegGoal 2", "call Kangaball.NewShot", "frames 2",
            "call Kangaball.RegGoal 2", "call Kangaball.RegGoal 1", "call Kangaball.RegGoal 2", "call Kangaball.NewShot", "frames 2",
            "call Kangaball.RegGoal 1", "call Kangaball.RegGoal 2",
            "print GameManager.tempStats.KANGOBALL_COINS", "print GameManager.tempStats.KANGOBALL_GEMS", "print GameManager.tempStats.KANGOBALL_COMBO");

        // 100, then 2 x 100 clean, 3 x 50 in the air, 50 on the ground, nothing, then a new row: 100.
        Assert.Contains("GameManager.tempStats.KANGOBALL_COINS = 600", output);
        Assert.Contains("GameManager.tempStats.KANGOBALL_GEMS = 3", output);
        // The first four shots score in a row, which gives the combo of 4. The out-of-order shot
        // breaks the row, and the last goal starts a new one.
        Assert.Contains("GameManager.tempStats.KANGOBALL_COMBO = 4", output);
    }

    // Two players on one device ("kangoball2" with no challenge): a basket, then its replay for the friend, on a device with a decimal comma;
    // a replayed basket that misses (the ball moved off its path) ends without holding the next ball.
    [Fact]
    public void TwoPlayersOnOneDeviceScoreTheReplayOfABasketForTheFriend()
    {
        // One throw in the two-player scene kangoball2 from 7, 3.5, -5, after six seconds of
        // waiting; both runs below share it.
        var round = new[] { "scene kangoball2", "seconds 6" }.Concat(Throw(7, 3.5f, -5, 61.5f, 176.7f)).ToArray();
        // LANG=ru_RU.UTF-8 gives the host a decimal-comma culture, and the savedBalls assert
        // checks that the record still writes dots.
        var replay = HostRun.Run(HostRun.NewSaveFolder(), new[] { "LANG=ru_RU.UTF-8" }, round.Concat(new[] { "seconds 10", "print Kangaball.savedBalls",
            "print Kangaball.playerScore", "print Kangaball.friendScore" }).ToArray());
        // After 5.5 seconds the replayed ball is moved to 1, 0.5, -5 and stopped, so it leaves its
        // recorded path. Four seconds later the mode must be RECORD and the ball's x beyond 2.
        var missed = HostRun.Run(HostRun.NewSaveFolder(), round.Concat(new[] { "seconds 5.5", "set Kangaball.ball.position 1,0.5,-5",
            "set KangaballBall.rb.velocity 0,0,0", "seconds 4", "print Kangaball.playMode", "print Kangaball.ball.position" }).ToArray());

        Assert.Contains("Kangaball.savedBalls = [g1g2gv4.67,3.58,v7,3.5,", replay);
        Assert.Contains("Kangaball.playerScore = 2", replay);
        Assert.Contains("Kangaball.friendScore = 2", replay);
        Assert.DoesNotContain("Exception", replay);
        Assert.Contains("Kangaball.playMode = RECORD", missed);
        // The regex takes the printed vector from its opening parenthesis, and Vector reads its x.
        Assert.True(Vector(Regex.Match(missed, "Kangaball.ball.position = (\\(.*)").Groups[1].Value)[0] > 2);
    }

    [Fact]
    public void AChallengeMessageSurvivesItsCodecOnADeviceWithADecimalComma()
    {
        var culture = CultureInfo.CurrentCulture;
        // With ru-RU current, any culture-dependent number formatting in the codec would write
        // commas; the saved culture is put back at the end.
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        var call = new KangaballMessage { type = KangaballMessageType.CALL_CHALLENGE, key = "A1B2", screenSize = new UnityEngine.Vector2(1280, 720),
            ballsCoords = new List<UnityEngine.Vector3> { new UnityEngine.Vector3(5.5f, 2.25f, 0), new UnityEngine.Vector3(11, 4, 0) } };
        call.challengeBet.type = KangaballChallenge.BetType.GEMS;
        call.challengeBet.cost = 1;
        var ball = new KangaballMessage { type = KangaballMessageType.RECORDED_BALL, key = "A1B2", ballRecord = "@2@g1g2gv4.67,3.58,v7,3.5,v-0.8,2.3sp1,2a0,-1t7" };

        // Sender and timestamp come from the SocialMessage rather than the text, and must appear
        // on the decoded message.
        var gotCall = KangaballChallenge.DecodeToKangaballMessage(new SocialMessage { text = KangaballChallenge.KangaballMessageToString(call), sender = "S", timeStamp = "9" });
        var gotBall = KangaballChallenge.DecodeToKangaballMessage(new SocialMessage { text = KangaballChallenge.KangaballMessageToString(ball) });

        Assert.Equal(KangaballMessageType.CALL_CHALLENGE, gotCall.type);
        Assert.Equal(new[] { "A1B2", "S", "9" }, new[] { gotCall.key, gotCall.sender, gotCall.timeStamp });
        Assert.Equal(new[] { 1280f, 720f, 5.5f, 2.25f, 11f, 4f }, new[] { gotCall.screenSize.x, gotCall.screenSize.y,
            gotCall.ballsCoords[0].x, gotCall.ballsCoords[0].y, gotCall.ballsCoords[1].x, gotCall.ballsCoords[1].y });
        Assert.Equal(KangaballChallenge.BetType.GEMS, gotCall.challengeBet.type);
        Assert.Equal(1, gotCall.challengeBet.cost);
        // A call carries no ball record, so it decodes as empty; a recorded ball carries no bet,
        // so its cost decodes as 0.
        Assert.Equal("", gotCall.ballRecord);
        Assert.Equal(KangaballMessageType.RECORDED_BALL, gotBall.type);
        Assert.Equal(ball.ballRecord, gotBall.ballRecord);
        Assert.Equal(0, gotBall.challengeBet.cost);
        CultureInfo.CurrentCulture = culture;
    }

    // Ann calls her friend Bob with the bet the slider picks (from a run with the first bet, if annRuns) and Bob accepts (from a run, if bobRuns);
    // in "kangoball2" each sets the ball and drags for each of the three shots: Ann into the basket, Bob by the pixels bob[2 * shot],
    // bob[2 * shot + 1], or, given none, Bob leaves at his first turn. Both end in the intro menu.
    static (string ann, string bob) Challenge(int slider, bool annRuns, bool bobRuns, params float[] bob)
    {
        // One PlayFab folder shared by both users lets each see the other. Each user first logs in
        // once in a plain run, both runs in parallel, before the live hosts start.
        string playFab = HostRun.NewSaveFolder(), annSave = HostRun.NewSaveFolder(), bobSave = HostRun.NewSaveFolder();
        string[] Env(string who) => new[] { "PLAYFAB_DATA_DIR=" + playFab, "FACEBOOK_USER=" + who };
        Parallel.Invoke(() => HostRun.Run(annSave, Env("Ann"), "call IntroMenu.FacebookButton"), () => HostRun.Run(bobSave, Env("Bob"), "call IntroMenu.FacebookButton"));
        using var ann = new LiveHost(annSave, Env("Ann"));
        using var bobHost = new LiveHost(bobSave, Env("Bob"));
        // A host throws only when it is on its turn with Kangaball enabled, the challenge's ball
        // index equals the shots it has thrown, and no external shot is playing.
        bool Ready(LiveHost h, int shot) => h.Get("KangaballChallenge.callState") == "TURN_PLAYER" && h.Get("Kangaball.enabled") == "True"
            && h.Get("KangaballChallenge.ball") == shot.ToString() && h.Get("Kangaball.externalShot") == "False";

        // Both users get 1500 coins and 3 gems, so either can stake coins or gems.
        bobHost.Do("call IntroMenu.FacebookButton", "frames 3", "call StatsManager.AddCoins 1500 NONE", "call StatsManager.AddGems 3 NONE");
        if (bobRuns) bobHost.Do("call GameMem.SetOptSaves FIRSTRUN 2", "call IntroMenu.GOButton", "seconds 4", "set KangooControl.godMode true");
        ann.Do("call IntroMenu.FacebookButton", "frames 3", "call StatsManager.AddCoins 1500 NONE", "call StatsManager.AddGems 3 NONE");
        // From a run, the bet is set with ChallengeFriend 1 and its text is read before the call.
        // Otherwise the inbox slider value picks the bet.
        if (annRuns) ann.Do("call GameMem.SetOptSaves FIRSTRUN 2", "call IntroMenu.GOButton", "seconds 4", "set KangooControl.godMode true",
            "call KangaballChallenge.ChallengeFriend 1", "frames 2", "text Canvas/InboxPanel/ChallengeCallPanel/WinPanel/BetBKG/Text",
            "call KangaballChallenge.StartCallChallenge");
        else ann.Do("call IntroMenu.InboxButton 1", "frames 2", "set Slider.value " + slider, "call BetSlider.UpdateSlider", "call IntroMenu.StartCallChallenge");
        int annShots = 0, bobShots = 0;
        // Runs until the caller reaches ENDING and, when the friend has shots, the friend as well.
        // The 150-step cap stops a stalled game.
        for (int i = 0; i < 150 && (ann.Get("KangaballChallenge.callState") != "ENDING" || (bob.Length > 0 && bobHost.Get("KangaballChallenge.callState") != "ENDING")); i++)
        {
            // Given no shots, the friend goes home at his first turn.
            if (bob.Length == 0 && bobHost.Get("KangaballChallenge.callState") == "TURN_PLAYER") bobHost.Do("call KangoballMenu.HomeButton");
            // Accepts from the runner menu or the intro menu, matching where the friend was left.
            if (bobHost.Get("KangaballChallenge.callState") == "WAIT_PLAYER") bobHost.Do(bobRuns ? "call RunnerMenu.AcceptChallenge" : "call IntroMenu.AcceptChallenge");
            if (annShots < 3 && Ready(ann, annShots))
            {
                ann.Do(Throw(7, 3.5f, -5, 61.5f, 176.7f));
                annShots++;
            }
            if (bobShots < bob.Length / 2 && Ready(bobHost, bobShots))
            {
                bobHost.Do(Throw(7, 3.5f, -5, bob[2 * bobShots], bob[2 * bobShots + 1]));
                bobShots++;
            }
            // Both hosts are sent a second before either is read, so they advance together and
            // messages pass between them within one step.
            ann.Send("seconds 1");
            bobHost.Send("seconds 1");
            ann.Receive();
            bobHost.Receive();
        }
        // Reads the final scores and replay state, then exits to the intro and reads the coins and
        // gems each ends with.
        foreach (var host in new[] { ann, bobHost })
            host.Do("seconds 2", "print Kangaball.playerScore", "print Kangaball.friendScore", "print TrackRb.rbStates.Count", "print TrackRb.mode", "call KangoballMenu.ExitButton",
                "seconds 3", "print IntroMenu.name", "print StatsManager.statsList.MAIN_COINS", "print StatsManager.statsList.MAIN_GEMS");
        return (ann.log.ToString(), bobHost.log.ToString());
    }

    [Fact]
    public void J24_TwoFriendsPlayAChallengeOfThreeShotsEachAndTheLosersStakeGoesToTheWinner()
    {
        // Bob accepts from a run; his first shot flies wide, the next two bounce off the rim: their records carry TrackRb states for Ann's replay.
        var (ann, bob) = Challenge(1, false, true, -61.5f, 176.7f, 107.6f, 92.3f, 107.6f, 92.3f);

        Assert.Contains("SEND MESSAGE CHALLENGE >> $0#0$0#", ann);
        Assert.Equal(3, Regex.Matches(ann, "SEND MESSAGE CHALLENGE >> \\$0#3\\$0#").Count);
        Assert.Equal(3, Regex.Matches(ann, "Clear goal!").Count);
        Assert.Contains("Kangaball.playerScore = 12", ann);
        Assert.Contains("Kangaball.playerScore = 0", bob);
        Assert.Contains("Kangaball.friendScore = 12", bob);
        Assert.Contains("Kangaball.friendScore = 0", ann);
        Assert.Equal(2, Regex.Matches(bob, "SEND MESSAGE CHALLENGE >> .*@\\d@g0g0g[^$]*sp").Count);
        Assert.DoesNotContain("TrackRb.rbStates.Count = 0", ann);
        Assert.Contains("TrackRb.mode = STOP", ann);
        // Both started at 1500 coins; the winner ends at 2500 and the loser at 500, so 1000 moved
        // from loser to winner.
        Assert.Contains("StatsManager.statsList.MAIN_COINS = 2500", ann);
        Assert.Contains("StatsManager.statsList.MAIN_COINS = 500", bob);
        Assert.Contains("IntroMenu.name = Canvas", ann);
        Assert.Contains("IntroMenu.name = Canvas", bob);
    }

    [Fact]
    public void ADrawGivesBothTheirGemStakesBack()
    {
        // Slider 2 picks a gem bet, and the friend makes the same basket throw three times, for a
        // 12-12 draw.
        var (ann, bob) = Challenge(2, false, false, 61.5f, 176.7f, 61.5f, 176.7f, 61.5f, 176.7f);

        Assert.Contains("$5#1$5#$6#1$6#", ann);
        Assert.Contains("Kangaball.playerScore = 12", bob);
        // After the draw, gems are back at 3 for both, and the friend's coins are untouched at
        // 1500.
        Assert.Contains("StatsManager.statsList.MAIN_GEMS = 3", ann);
        Assert.Contains("StatsManager.statsList.MAIN_GEMS = 3", bob);
        Assert.Contains("StatsManager.statsList.MAIN_COINS = 1500", bob);
        Assert.Contains("IntroMenu.name = Canvas", bob);
    }

    [Fact]
    public void AChallengeCalledFromARunPaysNothingWhenTheFriendLeavesBeforeHisThreeShotsArrive()
    {
        // No shots for the friend, so he goes home at his first turn.
        var (ann, _) = Challenge(0, true, false);

        // The bet text reads 500 when the call is made, yet the caller's coins stay at 1500 after
        // the friend leaves.
        Assert.Contains("ChallengeCallPanel/WinPanel/BetBKG/Text = 500", ann);
        Assert.Contains("SEND MESSAGE CHALLENGE >> $0#0$0#", ann);
        Assert.Contains("Kangaball.playerScore = 12", ann);
        Assert.Contains("Kangaball.friendScore = 0", ann);
        Assert.Contains("StatsManager.statsList.MAIN_COINS = 1500", ann);
        Assert.Contains("IntroMenu.name = Canvas", ann);
    }
}
