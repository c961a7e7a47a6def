/*
 * Builds the friends panel from FacebookAPI's friends list and shows who is online, and starts
 * PlayFab leaderboard requests that are awaited by polling a flag. An empty board name builds the
 * friends panel. Any other name fetches a leaderboard or, when the panel flag is already on, just
 * turns that flag off. SetFriendsPanels creates one row per friend and then calls
 * UpdateCurrentPanel, which can be called again later to refresh online state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using System;
using UnityEngine.UI;


public class LeaderboardUser
{
    public string NAME;
    public int POSITION;
    public string FACEBOOK_ID;
    public string PLAYFAB_ID;
    public int SCORE;
}

public class Leaderboards : MonoBehaviour 
{
    public static Leaderboards _LD;

    public GameObject boardPrefab;

    public List<LeaderboardUser> currentLeaderboard = new List<LeaderboardUser>();

    RectTransform lbPanel;
    RectTransform currentPanel;

    public bool leaderboardProcess;

    public bool isLeaderboadLoaded;
    public bool timeout;

    bool showFriendsPanel;

    void Awake()
    {
        _LD = this;
    }

    public void SetLBPanel(RectTransform panel)
    {
        lbPanel = panel;
    }

    public void GetLeaderBoard(string name)
    {
        if (name == string.Empty)
        {
            GetFriendsBoard();
            return;
        }

        // showFriendsPanel alternates: a successful fetch turns it on, and the next call with a
        // name turns it off instead of fetching.
        if (!showFriendsPanel)
            StartCoroutine(GetLeaderboard(name, 100));
        else
            ShowHideFriendsPanel(string.Empty);
    }

    void GetFriendsBoard()
    {
        currentLeaderboard = new List<LeaderboardUser>();

        foreach (UserFB f in FacebookAPI._FB.friendsList)
        {
            LeaderboardUser u = new LeaderboardUser();
            u.NAME = f.FULL_NAME;
            u.PLAYFAB_ID = f.PLAYFAB_ID;
            currentLeaderboard.Add(u);
        }

        StartCoroutine(SetFriendsPanels(string.Empty));
    }

    IEnumerator GetLeaderboard(string field, int maxCount)
    {
        leaderboardProcess = true;

        isLeaderboadLoaded = false;
        timeout = false;

        PlayFabManager._PFM.GetFriendsLeaderboard(field, maxCount);

        float timer = 0f;
        // Waits up to 3 s of frame time for isLeaderboadLoaded, a public flag this class only ever
        // sets to false. A timeout sets timeout and leaves the panel flag alone.
        while (!isLeaderboadLoaded && timer < 3f)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        if (!isLeaderboadLoaded)
        {
            timeout = true;
            Debug.Log("Error leaderboard loading: timeout!");
        }
        else
        {
            ShowHideFriendsPanel(field);
        }

        yield return null;
        // leaderboardProcess stays true for one more frame after the result is handled.
        leaderboardProcess = false;
    }

    
    public void ShowHideFriendsPanel(string namePanel)
    {
        showFriendsPanel = !showFriendsPanel;
    }

    /// <summary>
    /// Returns the first friend index whose PLAYFAB_ID contains the given id, or -1 if none does;
    /// the match is by substring, not equality.
    /// </summary>
    int GetFriendId(string playfabID)
    {
        int ID = -1;

        for (int i = 0; i < FacebookAPI._FB.friendsList.Count; i++)
        {
            if (FacebookAPI._FB.friendsList[i].PLAYFAB_ID.Contains(playfabID))
                return i;
        }

        return ID;
    }

    IEnumerator SetFriendsPanels(string namePanel)
    {
        RectTransform panel = IntroMenu._IM.fbPanel.FindChild("Panel/Scroll View/Viewport/Content").GetComponent<RectTransform>();
        RectTransform scroll = IntroMenu._IM.fbPanel.FindChild("Panel/Scroll View").GetComponent<RectTransform>();

        // Clears the previous rows. Destroy takes effect at frame end, which the yield before
        // UpdateCurrentPanel waits out, so the refresh walks only the new rows.
        for (int i = panel.childCount-1 ; i>=0 ; i--)
            Destroy(panel.GetChild(i).gameObject);

        int n = -1;
        foreach (UserFB user in FacebookAPI._FB.friendsList)
        {
            n++;
            // The list's first entry is never given a row, neither by position nor when
            // GetFriendId resolves to index 0.
            if (n == 0) continue;
            int friendId = GetFriendId(user.PLAYFAB_ID);
            if (friendId == -1) continue;
            if (friendId == 0) continue;

            GameObject g = Instantiate(boardPrefab);
            g.GetComponent<RectTransform>().SetParent(panel,false);
            g.GetComponent<RectTransform>().SetAsLastSibling();
            // mainID stores the friends-list index, which UpdateCurrentPanel later uses to look up
            // the friend's online state.
            g.GetComponent<FriendButton>().mainID = friendId;
            g.GetComponent<FriendButton>().playFabID = FacebookAPI._FB.friendsList[friendId].PLAYFAB_ID;
            g.transform.FindChild("Panel/Name").GetComponent<Text>().text = FacebookAPI._FB.friendsList[friendId].FULL_NAME;

            Image photo = g.transform.FindChild("PhotoPanel/Border/Mask/Photo").GetComponent<Image>();

            photo.sprite = FacebookAPI._FB.friendsList[friendId].ICON;
            photo.color = Color.white;

            // Only online friends get an active button and a visible challenge icon.
            bool speakable = FacebookAPI._FB.friendsList[friendId].ONLINE;
            
            g.transform.GetComponent<Button>().enabled = speakable;
            g.transform.FindChild("ChallengeButton").GetComponent<Image>().enabled = speakable;
        }

        currentPanel = panel;
        yield return null;
        UpdateCurrentPanel();
    }



    public void UpdateCurrentPanel()
    {
        // Does nothing until SetFriendsPanels has run once. Every row must carry a FriendButton
        // whose mainID is still a valid friends-list index.
        if (currentPanel == null) return;

        for (int i = 0; i < currentPanel.childCount; i++)
        {
            Color c = Color.white;
            int mainID = currentPanel.GetChild(i).GetComponent<FriendButton>().mainID;

            if (FacebookAPI._FB.friendsList[mainID].ONLINE)
            {
                c = Color.green;
            }

            currentPanel.GetChild(i).GetComponent<Button>().enabled = FacebookAPI._FB.friendsList[mainID].ONLINE;
            currentPanel.GetChild(i).FindChild("ChallengeButton").GetComponent<Image>().enabled = FacebookAPI._FB.friendsList[mainID].ONLINE;
        }
    }
}
