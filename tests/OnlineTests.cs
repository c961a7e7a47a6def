/*
 * Runs the host as Facebook users against PlayFab data kept in a folder shared by every run of one
 * test instance. As gives each user one save folder and starts every run with the Facebook button,
 * so each run logs in before its commands. The tests check the profile, PlayFab login and stored
 * player, friends, leaderboard and presence. The social message codec is checked in process and
 * through the inbox.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// Per test instance: the users of one test share it, so their runs see each other's players,
    /// statistics and messages.
    /// </summary>
    readonly string playFabFolder = HostRun.NewSaveFolder();
    readonly Dictionary<string, string> saves = new Dictionary<string, string>();

    // A run of the host where the Facebook user `who` presses the Facebook button first; one save folder per user.
    string As(string who, params string[] commands)
    {
        // A user's folder is created on the first run and reused, so that user's later runs see
        // the saved login.
        if (!saves.ContainsKey(who)) saves[who] = HostRun.NewSaveFolder();
        return HostRun.Run(saves[who], new[] { "PLAYFAB_DATA_DIR=" + playFabFolder, "FACEBOOK_USER=" + who },
            new[] { "call IntroMenu.FacebookButton" }.Concat(commands).ToArray());
    }

    static string PlayFabId(string output)
    {
        // Reads the PlayFab id from the host's login line; empty when no login line was printed.
        return Regex.Match(output, "Login result>(\\w+)").Groups[1].Value;
    }

    [Fact]
    public void FacebookLoginFillsTheProfileAndTheButtonThenInvitesAndLogsOut()
    {
        var output = As("Cid", "print FacebookAPI.friendsList.0.FULL_NAME", "print IntroMenu.facebookText", "call FacebookAPI.GetFetch",
            "call Invite.InviteFriend", "call IntroMenu.FB_Options", "print FB.IsLoggedIn");

        Assert.Contains("FacebookAPI.friendsList.0.FULL_NAME = Cid Moss", output);
        Assert.Contains("IntroMenu.facebookText = Hey\nCid!", output);
        Assert.Contains("FB_REFERRER: 100001, PF_REFERRER: 0A1B2C3D4E5F6071", output);
        Assert.Contains(">>>https://invite.example.com/invite_android.php?fb_id=100003&pf_id=" + PlayFabId(output) + "<<<", output);
        Assert.Contains("Callback: {\"didComplete\":true}", output);
        Assert.Contains("FB.IsLoggedIn = False", output);
    }

    [Fact]
    public void WithoutAFacebookUserTheLoginIsCancelled()
    {
        // An empty user name cancels the login, so the button keeps its logged-out text and
        // PlayFab is never marked INIT.
        var output = As("", "print IntroMenu.facebookText", "print GameMem.playFabInit");

        Assert.Contains("Cancelled Response", output);
        Assert.Contains("IntroMenu.facebookText = Log in with Facebook", output);
        Assert.DoesNotContain("GameMem.playFabInit = INIT", output);
    }

    [Fact]
    public void PlayFabLoginStoresTheNewPlayerAndAppliesTheTitleSettings()
    {
        // The first run creates the player. The second run of the same user must reach the same id
        // without creating one.
        var first = As("Ann", "print GameMem.playFabInit", "call PlayfabCloud.GetRedirectUrl", "print AdManager.currentSettings.interval");
        var again = As("Ann");

        string id = PlayFabId(first);
        Assert.Contains("NewlyCreated>>True", first);
        Assert.Contains("NewlyCreated>>False", again);
        Assert.Equal(id, PlayFabId(again));
        Assert.Contains("GameMem.playFabInit = INIT", first);
        Assert.Contains("PlayfabCloud.GetRedirectUrl -> https://invite.example.com/", first);
        Assert.Contains("AdManager.currentSettings.interval = 60", first);
        // The player record is read straight from the shared folder, under players/<id>.json.
        var player = JObject.Parse(File.ReadAllText(Path.Combine(playFabFolder, "players", id + ".json")));
        Assert.Equal("Ann_100001", (string)player["DisplayName"]);
        Assert.Equal("Ann Lee", (string)player["Data"]["FULL_NAME"]["Value"]);
        Assert.Contains("\"friendName\":\"Ann Lee\"", (string)player["ServerData"]["SendFirst"]);
    }

    [Fact]
    public void FriendsPanelShowsTheFriendAndTheFriendLeaderboardRanksByLevel()
    {
        As("Ann");
        // Both users must have logged in once to appear as friends. A level of 4 against 2 puts
        // the second user first on the leaderboard.
        string bob = PlayFabId(As("Bob", "call PlayfabCloud.UpdateStatistics Level 4"));

        var output = As("Ann", "call PlayfabCloud.UpdateStatistics Level 2", "call IntroMenu.FacebookButton", "frames 2",
            "print FriendButton.playFabID", "text \"Canvas/fbPanel/Panel/Scroll View/Viewport/Content/FriendButton(Clone)/Panel/Name\"",
            "call Leaderboards.GetLeaderBoard Level", "frames 2",
            "print Leaderboards.currentLeaderboard.0.NAME", "print Leaderboards.currentLeaderboard.1.NAME");

        Assert.Contains("FriendButton.playFabID = " + bob, output);
        Assert.Contains("Panel/Name = Bob Stone", output);
        Assert.Contains("Leaderboards.currentLeaderboard.0.NAME = Bob_100002", output);
        Assert.Contains("Leaderboards.currentLeaderboard.1.NAME = Ann_100001", output);
    }

    // Presence is the wall clock: each run starts within seconds of the friend's last one.
    [Fact]
    public void TwoFriendsSeeEachOtherOnlineAndAChallengeMessageArrives()
    {
        // The first user's login is needed before the second user's, so each finds the other.
        As("Ann");
        string bob = PlayFabId(As("Bob"));

        // Sent as K_CHALLENGE; the friend's run then reads it back as DECLINE_CHALLENGE, with its
        // key as k7.
        var ann = As("Ann", "frames 3", "print FacebookAPI.friendsList.1.ONLINE", "text Canvas/InboxPanel/NoticeOnlinePanel/Image/Text",
            "call PlayerSocialManager.CreateAndSendMessage " + bob + " \"$0#2$0#$2#k7$2#\" K_CHALLENGE");
        var bobRun = As("Bob", "frames 3", "print FacebookAPI.friendsList.1.ONLINE", "print PlayerSocialManager.myMessages.0.sender",
            "print KangaballChallenge.messagesList.0.type", "print KangaballChallenge.messagesList.0.key");

        Assert.Contains("FacebookAPI.friendsList.1.ONLINE = True", ann);
        Assert.Contains("Image/Text = <color=#00FF41FF>Bob</color> online!", ann);
        Assert.Contains("FacebookAPI.friendsList.1.ONLINE = True", bobRun);
        Assert.Contains("PlayerSocialManager.myMessages.0.sender = " + PlayFabId(ann), bobRun);
        Assert.Contains("KangaballChallenge.messagesList.0.type = DECLINE_CHALLENGE", bobRun);
        Assert.Contains("KangaballChallenge.messagesList.0.key = k7", bobRun);
    }

    [Fact]
    public void AMessageSurvivesEncodingAndAKangaballChallengeDecodesAsCHALLENGE()
    {
        var sent = new SocialMessage { reciver = "R1", sender = "S1", timeStamp = "63890000001", text = "$0#1$0#$2#k$2#", type = SocialMessageType.K_CHALLENGE };

        // Encodes and decodes in process, with no host run.
        var got = PlayerSocialManager.DecodeToSocialMessage(PlayerSocialManager.SocialMessageToString(sent));
        sent.text = string.Empty;
        // Encoding again with an empty text checks that the empty field survives and that the
        // sender after it stays intact.
        var empty = PlayerSocialManager.DecodeToSocialMessage(PlayerSocialManager.SocialMessageToString(sent));

        Assert.Equal(new[] { "R1", "S1", "63890000001", "$0#1$0#$2#k$2#" }, new[] { got.reciver, got.sender, got.timeStamp, got.text });
        Assert.Equal(SocialMessageType.CHALLENGE, got.type);
        Assert.Equal(new[] { "", "S1" }, new[] { empty.text, empty.sender });
    }

    [Fact]
    public void TheInboxDropsRepeatsAndTheServersEmptyMarkers()
    {
        string one = PlayerSocialManager.SocialMessageToString(new SocialMessage { reciver = "R", sender = "S", timeStamp = "1", text = "hi", type = SocialMessageType.TEXT });
        // A copy that differs only in its timestamp field, 2 instead of 1.
        string two = one.Replace("@2#1@2#", "@2#2@2#");

        // The inbox string is wrapped in "undefined" and "null" markers and holds the first
        // message twice. The log counts 3, but only 2 are kept, the second being the timestamp-2
        // copy.
        var output = HostRun.Run(HostRun.NewSaveFolder(), "call PlayerSocialManager.SetInboxFromServer \"undefined" + one + one + two + "null\"",
            "print PlayerSocialManager.myMessages.Count", "print PlayerSocialManager.myMessages.1.timeStamp");

        Assert.Contains("recived 3messages", output);
        Assert.Contains("PlayerSocialManager.myMessages.Count = 2", output);
        Assert.Contains("PlayerSocialManager.myMessages.1.timeStamp = 2", output);
    }
}
