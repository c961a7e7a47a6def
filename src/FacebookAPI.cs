/*
 * Wraps the Facebook SDK for login, the player's profile, friend avatars and deferred deep links.
 * Start initializes the SDK. Once the player is logged in, either already or through
 * LoginToFaceBook, a Graph request for the profile fills playerFB and resets friendsList with the
 * player at index 0. That step also marks the service initialized, fetches deferred app link data
 * and signs into PlayFab with the current access token. Avatar downloads run per list entry and
 * write sprites back by index, so replacing the list while they run makes those indices refer to
 * the new list. Deep link data carrying fb_id is split into the two referrer ids that GetFetch
 * returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
/// <summary>
/// Plain data per user; this file fills only the names, ID and ICON, and reads PLAYFAB_ID in a
/// lookup.
/// </summary>
[Serializable]
public class UserFB {
    public string NAME;
    public string FULL_NAME;
    public string ID;
    public Sprite ICON;
    public string PLAYFAB_ID;
    public long LAST_ONLINE;
    public long NEXT_CHECK;
    public List<string> MESSAGES = new List<string>();
    public string CHECK_MESSAGE = string.Empty;

    public bool ONLINE;
    public int CHECK_COUNTER;

    public bool onCheck;
}

public class FacebookAPI : MonoBehaviour {
    public static FacebookAPI _FB;

    public List<UserFB> friendsList = new List<UserFB>();
    public UserFB playerFB = new UserFB();

    //RAWDATA
    public bool fetchUrl;

    private string fetch;
    private string fb_refer;
    private string pf_refer;

    public string rawData;

    void Awake() {
        _FB = this;
    }

    void Start() {
        // FacebookInited runs once the SDK finishes initializing, and login state is checked only
        // there.
        FB.Init(FacebookInited);
    }

    void FacebookInited() {
        Debug.Log("FacebookInited");

        // An existing session goes straight to the profile request, and fbInit is then set in
        // UserCallBack. Otherwise fbInit reflects only whether the SDK initialized.
        if (FB.IsLoggedIn) {
            Debug.Log("Already logged in");
            FB.API("me?fields=id,first_name,name,friends", HttpMethod.GET, UserCallBack);
        } else {
            if (FB.IsInitialized) {
                GameMem._GM.fbInit = ServisStatus.INIT;
            } else {
                GameMem._GM.fbInit = ServisStatus.FAILED;
            }
        }
    }


    #region OAUTH
    public void LoginToFaceBook() {
        if (!FB.IsLoggedIn) {
            Debug.Log("Try to logging...");
            // Read permissions for the basic profile and the friend list; FBCallBack handles the
            // outcome.
            List<string> permissions = new List<string>() { "public_profile", "user_friends" };
            FB.LogInWithReadPermissions(permissions, FBCallBack);
        } else {
            Debug.Log("Already logged");
        }
    }

    /// <summary>
    /// Logs in when logged out, and logs out otherwise.
    /// </summary>
    public void OptionsFacebook() {
        if (!FB.IsLoggedIn) {
            LoginToFaceBook();
            return;
        } else {
            LoggoutFB();
        }
    }

    private void FBCallBack(IResult result) {
        Debug.Log("Result>>> " + result);

        if (result == null) {
            Debug.Log("Null Response\n");
            return;
        }

        // The checks run in order: error, then cancellation, then any non-empty raw result counts
        // as success and requests the profile.
        if (!string.IsNullOrEmpty(result.Error)) {
            Debug.Log("Error: " + result.Error);

        } else if (result.Cancelled) {
            Debug.Log("Cancelled Response:\n" + result.RawResult);

        } else if (!string.IsNullOrEmpty(result.RawResult)) {
            // Success response
            FB.API("me?fields=id,first_name,name,friends", HttpMethod.GET, UserCallBack);
        } else {
            Debug.Log("Empty Response\n");
        }
    }

    private void UserCallBack(IResult result) {
        // A new list is made on every call, so afterwards the player is the first entry and any
        // earlier friend entries are gone.
        friendsList = new List<UserFB>();

        Debug.Log("FRIENDS_CALLBACK>> " + result.RawResult);
        // The keys match the fields in the request; the friends field is requested but not read
        // here.
        playerFB.NAME = result.ResultDictionary["first_name"].ToString();
        playerFB.FULL_NAME = result.ResultDictionary["name"].ToString();
        playerFB.ID = result.ResultDictionary["id"].ToString();


        // playerFB is the same object on every call, and the list holds a reference to it.
        friendsList.Add(playerFB);

        // IntroMenu may not exist in the current scene, hence the null check.
        if (IntroMenu._IM != null) {
            IntroMenu._IM.UpdateFacebookButton();
        }

        GameMem._GM.fbInit = ServisStatus.INIT;

        Fetch();

        if (FB.IsLoggedIn) {
            Debug.Log("Try Log in Playfab...");
            // PlayFab sign-in uses the token of the session just confirmed.
            PlayFabManager.LoginWithFacebook(AccessToken.CurrentAccessToken.TokenString);
        }
    }



    #endregion





    /// <summary>
    /// Parses a Graph response containing friends.data and appends each friend after the existing
    /// entries. NAME is the first word of the full name, so "Ann Lee" gives "Ann".
    /// </summary>
    void GetFriends(string jsonString) {

        // MiniJSON yields nested Dictionary<string, object> and List<object> values, hence the
        // casts below.
        var response = Json.Deserialize(jsonString) as Dictionary<string, object>;
        object friendsH;

        List<object> list = new List<object>();


        if (response.TryGetValue("friends", out friendsH)) {
            list = (List<object>)(((Dictionary<string, object>)friendsH)["data"]);

            int i = 0;
            foreach (object v in list) {

                // i advances with the foreach, so list[i] is the same element as v.
                var dict = (Dictionary<string, object>)list[i];
                Dictionary<string, string> friendData = new Dictionary<string, string>();

                friendData["id"] = (string)dict["id"];
                friendData["name"] = (string)dict["name"];

                UserFB friend = new UserFB();
                friend.ID = friendData["id"];
                friend.FULL_NAME = friendData["name"];

                string[] n = friend.FULL_NAME.Split(' ');

                friend.NAME = n[0];
                Debug.Log("USER NAME>" + friend.NAME);
                friendsList.Add(friend);
                Debug.Log("FRIEND_NAME " + i + " >" + friendData["name"] + " id:" + friendData["id"]);
                i++;


            }
        }
    }

    public void GetAllUserPhotos() {
        Debug.Log("Get user photos...");
        // Requests an avatar for every entry, including the player at index 0.
        for (int i = 0; i < friendsList.Count; i++) {
            UpdateScoreAvatar(friendsList[i].ID);

        }
    }


    /// <summary>
    /// Downloads an image and stores it as the sprite of friendsList entry id; id is a list index,
    /// not a Facebook id.
    /// </summary>
    IEnumerator UserImage(int id, string url) {
        WWW www = new WWW(url);

        Texture2D textFb2 = new Texture2D(128, 128, TextureFormat.DXT1, false);
        yield return www;

        // LoadImageIntoTexture replaces the contents of the placeholder texture, and the sprite
        // rect uses the resulting width and height.
        www.LoadImageIntoTexture(textFb2);
        if (www.error == null) this.friendsList[id].ICON = Sprite.Create(textFb2, new Rect(0, 0, textFb2.width, textFb2.height), new Vector2(0.5f, 0.5f));
        www.Dispose();
    }

    public void UpdateScoreAvatar(string fbID) {

        // With redirect=false, the Graph API returns JSON holding the picture URL instead of image
        // bytes. The lambda captures fbID so the callback knows which user the picture belongs to.
        FB.API("/" + fbID + "/picture?width=128&height=128&redirect=false", HttpMethod.GET, delegate (IGraphResult t) { GetFBAvatar(t, fbID); });

    }
    private void GetFBAvatar(IGraphResult result, string id) {

        if (result.Error != null) {
            Debug.Log("error with getting user avatar"); return;
        }

        // Maps the Facebook id back to a list index, or -1 when it is not found.
        int target_id = GetFrienFromListByFacebookId(id);

        string img = string.Empty;




        // The picture URL sits under data.url; if it is absent, img stays empty.
        Dictionary<string, object> data = result.ResultDictionary["data"] as Dictionary<string, object>;

        object url;

        if (data.TryGetValue("url", out url)) {
            img = data["url"] as string;
        }
        StartCoroutine(UserImage(target_id, img));
    }



    /// <summary>
    /// Returns the index of the first entry whose ID contains fbID as a substring, or -1 when none
    /// does.
    /// </summary>
    public int GetFrienFromListByFacebookId(string fbID) {
        int tid = 0;
        foreach (UserFB x in friendsList) {
            if (x.ID.Contains(fbID)) {
                return tid;
            }
            tid++;
        }

        return -1;
    }

    /// <summary>
    /// The same substring search, over PLAYFAB_ID.
    /// </summary>
    public int GetFrienFromListByPlayFabId(string playfabID) {
        int tid = 0;
        foreach (UserFB x in friendsList) {
            if (x.PLAYFAB_ID.Contains(playfabID)) {
                return tid;
            }
            tid++;
        }

        return -1;
    }



    /// <summary>
    /// The caller starts this coroutine; it hands result a sprite of the downloaded image, or null
    /// when the download failed.
    /// </summary>
    public IEnumerator LoadMe(string url, Action<Sprite> result) {
        var www = new WWW(url);
        yield return www;

        if (www.error != null) {
            result(null);
        } else {
            Texture2D textFb2 = new Texture2D(128, 128, TextureFormat.DXT1, false);
            // Yielding a string just waits one frame before the texture is filled.
            yield return url;

            www.LoadImageIntoTexture(textFb2);
            result(Sprite.Create(textFb2, new Rect(0, 0, textFb2.width, textFb2.height), new Vector2(0.5f, 0.5f)));
        }
        www.Dispose();

        yield return null;
    }




    #region SERVICES




    private void APICallBack(IResult result) {
        Debug.Log("SCRORE CALLBACK>" + result.RawResult);
    }
    #endregion

    public void LoggoutFB() {

        if (FB.IsLoggedIn) {
            Debug.Log("Try to logout...");
            FB.LogOut();
        }
    }

    /// <summary>
    /// Deferred app link data comes through FB.Mobile, the mobile part of the SDK, and
    /// DeepLinkCallback receives it.
    /// </summary>
    public void Fetch() {
        Debug.Log("Fetch...");
        FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
    }

    private void DeepLinkCallback(IAppLinkResult result) {
        Debug.Log("DeepLinkCallback...");


        // Cleared on each callback; it is set again only when the target URL carries fb_id.
        this.fetch = string.Empty;


        if (!string.IsNullOrEmpty(result.Url)) {
            Debug.Log("Url> " + result.Url);
        }
        if (!string.IsNullOrEmpty(result.TargetUrl)) {
            Debug.Log("Url> " + result.TargetUrl);
        }
        // Only a target URL containing fb_id is parsed into referrer ids.
        if (!string.IsNullOrEmpty(result.TargetUrl) && result.TargetUrl.Contains("fb_id")) {

            string link = result.TargetUrl;

            fetchUrl = true;
            SetFetchParams(link);
        }
        // The raw result is stored only while the RAW preference is empty, so the first callback's
        // data is kept across later runs.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("RAW"))) {
            this.rawData = result.RawResult;
            PlayerPrefs.SetString("RAW", rawData);
            Debug.Log("RAW> " + result.RawResult);
        }
    }

    //REFER

    private string GetReferID(string url, bool fbID) {
        string refer = string.Empty;

        // Reads the value of the first query parameter and splits it on '_'. For
        // a?fb_id=111_222&x=1 it returns 222 when fbID is true and 111 otherwise. A URL with no
        // '?', '=' or '_' makes the indexing throw.
        string[] splitUrl = url.Split('?');
        string query = splitUrl[1];
        string[] splitParams = query.Split('&');


        string[] vals = splitParams[0].Split('=');
        string[] refers = vals[1].Split('_');

        int index = 0;

        if (fbID) {
            index = 1;
        }

        refer = refers[index];

        return refer;
    }


    /// <summary>
    /// Both referrer ids come from the same URL: fb_refer from the second part and pf_refer from
    /// the first.
    /// </summary>
    public void SetFetchParams(string url) {
        fetch = url;
        fb_refer = GetReferID(fetch, true);
        pf_refer = GetReferID(fetch, false);
    }

    /// <summary>
    /// The keys are fixed; the values stay empty or null until a deep link has been parsed and raw
    /// data stored.
    /// </summary>
    public Dictionary<string, string> GetFetch() {
        return new Dictionary<string, string>() { { "FETCH", fetch }, { "FB_REFERRER", fb_refer }, { "PF_REFERRER", pf_refer }, { "RAW", rawData } };
    }
}
