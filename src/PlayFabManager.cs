/*
 * Connects the game to PlayFab through a Facebook login, fills FacebookAPI._FB.friendsList with
 * the player's friends, and then polls shared user data. Entry 0 of friendsList is the player and
 * entries from 1 up are friends. When a login succeeds and no OnLoginSuccess handler is
 * subscribed, the result records the player's PlayFab ID, seeds a new account, sets the display
 * name and requests the friend list. The friend-list callback then sets GameMem._GM.playerInit,
 * which lets Update run. Update uses unscaled-time timers to publish the player's LastOnline
 * stamp, read friends who are due a check, and read the player's own INBOX2 key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PlayFab;
using PlayFab.ClientModels;

public class PlayFabManager : MonoBehaviour {
	// Singleton pattern:
	public static PlayFabManager _PFM;
	/// <summary>
	/// Awake copies this into PlayFabSettings.TitleId, so it has to be set in the Inspector before
	/// the scene starts.
	/// </summary>
	public string PlayFabId;			// PlayFab ID for your game, available in the developer

	public Dictionary<string, string> INBOX = new Dictionary<string, string>();

	bool checkProcess;
	bool checkOnlineProcess;
	/// <summary>
	/// The timers start at 5 seconds, so each of the three checks in Update fires on the first
	/// frame after its guards pass instead of after a wait.
	/// </summary>
	float timer = 5.0f;
	float onlineTimer = 5.0f;
	float checkOnlineTimer = 5.0f;
	/// <summary>
	/// This is the gap between inbox reads. Update sets it to 2 seconds while a challenge call is
	/// active and to 5 seconds otherwise.
	/// </summary>
	public float inboxTime = 5.0f;

	public delegate void SuccessfulLoginHandler(string path);
	public delegate void FailedLoginHandler(string message);

	/// <summary>
	/// If any handler is subscribed, OnLoginResult only raises this event with the session ticket
	/// and skips all of its own setup.
	/// </summary>
	public static  event SuccessfulLoginHandler OnLoginSuccess;
	/// <summary>
	/// OnLoginError raises this with a readable message before it marks PlayFab init as failed.
	/// </summary>
	public static event FailedLoginHandler OnLoginFail;

	// Use this for initialization

	void Awake () {
		// The static login callback reaches instance methods such as GetFriends through this
		// reference.
		_PFM = this;
		// This has to run before LoginWithFacebook, because the request takes its TitleId from
		// this setting.
		PlayFabSettings.TitleId = PlayFabId;
	}
	
	// Update is called once per frame
	void Update () {
		// ON LINE UPDATE MANAGER:

		// Must be true login to Playfab:
		if(GameMem._GM.playerInit != ServisStatus.INIT) return;
		// A list holding only the player (entry 0) stops all polling, including the player's own
		// LastOnline write and inbox read.
		if(FacebookAPI._FB.friendsList.Count <2) return;
				// Unscaled delta time keeps the polling going while Time.timeScale is changed or
				// set to zero.
				onlineTimer += Time.unscaledDeltaTime;
				if(onlineTimer > 5.0f) {
						onlineTimer = 0.0f;
						UpdatePlayerOnline();
			   }
		// ONLINE CHECK
				checkOnlineTimer  += Time.unscaledDeltaTime;
				if(checkOnlineTimer  > 5.0f) {
						checkOnlineTimer = 0.0f;
						CheckOnlineFriends();
				}
		// INBOX UPDATE:
		timer += Time.unscaledDeltaTime;
		if(timer > inboxTime) {
						timer = 0.0f;
						checkProcess = true;
						// The inbox read always targets entry 0, the player, whose callback branch
						// reads only INBOX2.
						int fbID = 0;
						FacebookAPI._FB.friendsList[fbID].onCheck = true;
						GetPlayerData(fbID);
						// This interval applies to the next inbox read: 2 seconds while a
						// challenge call is in progress, otherwise 5.
						if(KangaballChallenge._KC.callState != KangaballChallenge.CallState.NONE) inboxTime = 2.0f;
						else inboxTime = 5.0f;
				}

	}

	void CheckOnlineFriends() {
		long currentTime = PlayerSocialManager.GetCurrentTimeTotalSeconds();
		// The loop starts at 1 so the player's own entry is skipped.
		for (int i=1; i<FacebookAPI._FB.friendsList.Count; i++) {
				// A friend is requested only when its NEXT_CHECK time has passed and no request
				// for it is still pending.
				if((currentTime > FacebookAPI._FB.friendsList[i].NEXT_CHECK) && (!FacebookAPI._FB.friendsList[i].onCheck)) {
						// With NEXT_CHECK at zero, the stale test below would pass on the next
						// pass. Moving it 20 seconds ahead keeps the pending request alive until
						// the callback sets the real value.
						if(FacebookAPI._FB.friendsList[i].NEXT_CHECK == 0) FacebookAPI._FB.friendsList[i].NEXT_CHECK =  (long)PlayerSocialManager._PSM.AddSeconds(20);
						FacebookAPI._FB.friendsList[i].onCheck = true;
						GetPlayerData(i);
				}else if( ((currentTime - FacebookAPI._FB.friendsList[i].NEXT_CHECK) > 60) && (FacebookAPI._FB.friendsList[i].onCheck)) {
					// A request still pending more than 60 seconds past its due time is treated as
					// lost, which makes the friend eligible for another request.
					FacebookAPI._FB.friendsList[i].onCheck = false;
				}
		}
	}
	/// <summary>
	/// Login to Playfab with you facebook token
	/// </summary>
	public static void LoginWithFacebook(String token){
		// CreateAccount makes PlayFab create a new account the first time this Facebook token logs
		// in, which shows up as NewlyCreated in the result.
		LoginWithFacebookRequest request = new LoginWithFacebookRequest
		{   AccessToken = token,
			TitleId = PlayFabSettings.TitleId, 
			CreateAccount = true
		};
		Debug.Log ("Try for access token: " + token);
		PlayFabClientAPI.LoginWithFacebook(request, OnLoginResult, OnLoginError);

	}
	/// <summary>
	/// Ons the login result.
	/// </summary>
	/// <param name="result">Result.</param>
	static void OnLoginResult(LoginResult result)
	{
		if (OnLoginSuccess != null) {
			OnLoginSuccess (string.Format ("{0}", result.SessionTicket));
		} else {
			// This path assumes friendsList[0] already holds the player's Facebook entry.
			Debug.Log("PlayerName> "+FacebookAPI._FB.friendsList[0].NAME);
			Debug.Log("PlayerFB_ID> "+FacebookAPI._FB.friendsList[0].ID);
			Debug.Log("Login result>"+result.PlayFabId);

			GameMem._GM.playFabInit = ServisStatus.INIT;
			FacebookAPI._FB.friendsList[0].PLAYFAB_ID = result.PlayFabId;
			Debug.Log("NewlyCreated>>"+result.NewlyCreated);
			// A new account gets its full name and Facebook ID stored as public user data,
			// followed by the first cloud send.
			if(result.NewlyCreated) {
				     SetNewPlayerData(FacebookAPI._FB.friendsList[0].FULL_NAME, FacebookAPI._FB.friendsList[0].ID);
				     PlayfabCloud._PC.SendFirst();
			}
			// The display name is the first name, an underscore, then the Facebook ID.
			UpdatePlayerName(FacebookAPI._FB.friendsList[0].NAME+"_"+FacebookAPI._FB.friendsList[0].ID);

			PlayfabCloud._PC.OnPlayfabConnect(false);
			// GetFriends is reached through _PFM because this callback is static. Its callback
			// appends friends and sets playerInit, which unlocks Update.
			_PFM.GetFriends();

		}
	}
	
	private void GetPlayerData(int fbID)
	{
		// Null Keys asks PlayFab for every user data key of that player.
		var request = new GetUserDataRequest()
		{
			PlayFabId = FacebookAPI._FB.friendsList[fbID].PLAYFAB_ID,
			Keys = null
		};
		PlayFabClientAPI.GetUserData(request, 
		                             (result) => {
			    // Clearing onCheck first lets CheckOnlineFriends request this friend again even
			    // when the data turns out empty.
			    FacebookAPI._FB.friendsList[fbID].onCheck = false;

			    // Friends default to a check 20 seconds ahead, and the LastOnline branch below may
			    // shorten that.
			    if(fbID > 0) FacebookAPI._FB.friendsList[fbID].NEXT_CHECK =  (long)PlayerSocialManager._PSM.AddSeconds(20);

			    if (result.Data == null || result.Data.Count == 0){
				} else
				{
						foreach (var item in result.Data){
							// For the player only INBOX2 matters. A non-empty value goes to
							// PlayerSocialManager and is then blanked on the server, so the next
							// read skips it.
							if(fbID == 0) {
												if(item.Key == "INBOX2") {
													if(!string.IsNullOrEmpty(item.Value.Value)) {
															PlayerSocialManager._PSM.SetInboxFromServer(item.Value.Value);
															ClearInboxData();
													}
												}
							}else
							{
									if(item.Key == "LastOnline") {
											// The value is the DateTime.ToBinary number written by
											// UpdatePlayerOnline. long.Parse throws if the stored
											// text is not a number.
											long lastOnlineTime = long.Parse(item.Value.Value);
											FacebookAPI._FB.friendsList[fbID].LAST_ONLINE = lastOnlineTime;
											double lastSeconds = PlayerSocialManager._PSM.GetSecondsFromLastOnline(lastOnlineTime);
											bool isOnlineNow = FacebookAPI._FB.friendsList[fbID].ONLINE;
											bool onlineProcess = false;
										
										// Worked cases: 7 seconds ago counts as online with the
										// next check in 5; 15 seconds counts as online with the
										// next check in 10; 30 seconds counts as offline with the
										// next check in 20.
										if(lastSeconds <= 10) {
											FacebookAPI._FB.friendsList[fbID].NEXT_CHECK =  (long)PlayerSocialManager._PSM.AddSeconds(5);
											onlineProcess = true;
										}
										if((lastSeconds > 10) && (lastSeconds <= 20)) {
											FacebookAPI._FB.friendsList[fbID].NEXT_CHECK =  (long)PlayerSocialManager._PSM.AddSeconds(10);
											onlineProcess = true;
									     }
										// Exactly zero seconds matches the first branch and then
										// this one, so it ends up offline with a 20-second check.
										if(lastSeconds > 20 || (lastSeconds ==0)) {
										    FacebookAPI._FB.friendsList[fbID].NEXT_CHECK =  (long)PlayerSocialManager._PSM.AddSeconds(20);
										    onlineProcess = false;
										}
										// call player notify:
										if(onlineProcess && (!FacebookAPI._FB.friendsList[fbID].ONLINE)) {
												PlayerSocialManager._PSM.FriendOnline(fbID);
										}

										FacebookAPI._FB.friendsList[fbID].ONLINE = onlineProcess;
										// The leaderboard panel is refreshed only when the online
										// state actually changed.
										if(isOnlineNow!=onlineProcess)
										     Leaderboards._LD.UpdateCurrentPanel();
								 }
							}


						}
				}
		  

		}, (error) => {
						// Clearing onCheck on failure lets the friend be retried on its next due
						// time.
						FacebookAPI._FB.friendsList[fbID].onCheck = false;
						Debug.Log("Got error retrieving user data:");
						Debug.Log(error.ErrorMessage);
		});
	}
	/// <summary>
	/// Sets the new UserData.
	/// </summary>
	private static void SetNewPlayerData(string fullName, string fbID){
		// Public permission lets other players read FULL_NAME and FACEBOOK through GetUserData.
		var request = new UpdateUserDataRequest()
		{
			Data = new Dictionary<string, string> { { "FULL_NAME", fullName},
				                                    { "FACEBOOK", fbID}}
			,
		   Permission = UserDataPermission.Public
		}; 

		PlayFabClientAPI.UpdateUserData(request,
		                                (result) => {
		},
		                                               OnError);
		Debug.Log("Update stats...");

	}

	private static void ClearInboxData() {
		var request = new UpdateUserDataRequest()
		{
			Data = new Dictionary<string, string> { { "INBOX2", string.Empty } }
			,
			Permission = UserDataPermission.Public
		};

		PlayFabClientAPI.UpdateUserData(request,
		                                (result) => {
			Debug.Log("Clear inbox...");
		},
		                                OnError);
	}

	/// <summary>
	/// Get group player Id by Facebook Id
	/// </summary>
	public void GetPlayFabIdByFacebookId () {
		// The callback only logs the result. A failure marks PlayFab init as failed through
		// ErrorGetFriends.
		PlayFabClientAPI.GetPlayFabIDsFromFacebookIDs(
			new GetPlayFabIDsFromFacebookIDsRequest() { FacebookIDs = { FacebookAPI._FB.playerFB.ID } }, 
			CallBackPlayfabIDByFacebookId, 
			ErrorGetFriends
		);
	}
	/// <summary>
	/// Get playerFriends
	/// </summary>
	public void GetFriends() {
		// Each call appends to friendsList through CallBackGetFriensList, so a second call would
		// add duplicate entries.
		PlayFabClientAPI.GetFriendsList(
			new GetFriendsListRequest(){IncludeFacebookFriends = true}, 
			CallBackGetFriensList, 
			OnError
			);
	}
	public static void ErrorGetFriends(PlayFabError error) {
		GameMem._GM.playFabInit = ServisStatus.FAILED;
		Debug.Log("ErrorGetFriends>>"+error.Error);
	}


	/// <summary>
	/// Get friends leaderboard
	/// </summary>
	public void GetFriendsLeaderboard(string field, int maxCount) {
		PlayFabClientAPI.GetFriendLeaderboard(new GetFriendLeaderboardRequest{ StatisticName = field, IncludeFacebookFriends = true, MaxResultsCount = maxCount}, 
			                                      CallBackGetFriendsLeaderboard, OnError);
	}




	/// <summary>
	/// Update displayname. Async
	/// </summary>
	public static void UpdatePlayerName(string name) {
        
		Debug.Log("Try to update name... "+name);
		PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = name }, 
		                                            CallBackUpdateName, OnError);
	}

	public void UpdatePlayerOnline() {
				var data = new Dictionary<string, string>()
				{
						{ "LastOnline",  DateTime.UtcNow.ToBinary().ToString()}
				};

				// Public permission is what lets friends' GetPlayerData calls read this stamp.
				var permission = UserDataPermission.Public;

				SetUserData(data, permission);		
	}

	internal void SetUserData(Dictionary<string,string> data, UserDataPermission permission)
	{
		
		
		var request = new UpdateUserDataRequest{Data=data, Permission=permission};
		// Success is ignored and failures are only logged, so a lost LastOnline write simply waits
		// for the next 5-second update.
		PlayFabClientAPI.UpdateUserData(request, (result)=>
		                                {
		       
		},(error)=>
		                                {
						Debug.Log("Got error setting user data");
						Debug.Log(error.ErrorDetails);
		});
	}

	/// <summary>
	/// Update playerStat.
	/// </summary>
	public static void UpdatePlayerStat(string field, int v) {
		var request = new UpdatePlayerStatisticsRequest {

			// request.Statistics is a list, so multiple StatisticUpdate objects can be defined if required.
			Statistics = new List<StatisticUpdate> {
				new StatisticUpdate { StatisticName = field, Value = v },
			}
		};
		PlayFabClientAPI.UpdatePlayerStatistics(request, 
		                                        (result) => {
			
		},  (error) => {
			Debug.Log(error.ErrorMessage);
			
		});
	}

	/** CALLBACKS **/
	private static void CallBackGetFriensList(GetFriendsListResult result) {
		
		Debug.Log("ResultCallBack>>"+result);
		Debug.Log("Leaderboard Count>"+result.Friends.Count);
		// Set friends
		foreach(FriendInfo f in result.Friends) {
			// Fill FBManager:
			UserFB f1 = new UserFB();
			// FacebookInfo is read unconditionally, so every friend is expected to come back with
			// Facebook details.
			f1.ID = f.FacebookInfo.FacebookId;
			f1.FULL_NAME = f.FacebookInfo.FullName;
			
			// NAME is the text before the first space, and a name with no space is kept whole.
			string[] str = f1.FULL_NAME.Split (' ');
			f1.NAME =  str[0];
			
			f1.PLAYFAB_ID = f.FriendPlayFabId;
			
			// Friends are appended after the player's entry, which is why they occupy index 1 and
			// up.
			FacebookAPI._FB.friendsList.Add(f1);
            
			
		}
		// Setting playerInit here is what starts the online, friend and inbox polling in Update.
		GameMem._GM.playerInit = ServisStatus.INIT;
		//NOW READ DATA ABOUT USERS!
		FacebookAPI._FB.GetAllUserPhotos();

	}
	/// <summary>
	/// Call back with list of friends leaderboard
	/// </summary>
	private static void CallBackGetFriendsLeaderboard(GetLeaderboardResult result) {
		Debug.Log("ResultCallBack>>"+result);
		Debug.Log("Leaderboard Count>"+result.Leaderboard.Count);
		
		
		// The list is replaced rather than merged, and isLeaderboadLoaded is set only after every
		// entry is added.
		Leaderboards._LD.currentLeaderboard.Clear();
		
		foreach(PlayerLeaderboardEntry f in result.Leaderboard) {
			LeaderboardUser u = new LeaderboardUser();
			u.NAME= f.DisplayName;
			u.PLAYFAB_ID = f.PlayFabId;
			u.POSITION = f.Position;
			u.SCORE = f.StatValue;

			// Set values!!!
			Leaderboards._LD.currentLeaderboard.Add(u);

			Debug.Log (f.DisplayName+" "+f.Position+" "+f.StatValue);
		}


		Leaderboards._LD.isLeaderboadLoaded = true;
	}
	

	private static void CallBackPlayfabIDByFacebookId(GetPlayFabIDsFromFacebookIDsResult result) {
		Debug.Log("ResultCallBack>>"+result.CustomData.ToString());
		Debug.Log("ID is> "+result);
	}
	private static void CallBackUpdateName(UpdateUserTitleDisplayNameResult result) {
		Debug.Log("ResultCallBackUpdateName>> ...");
	}

	private static void OnError(PlayFabError error)
	{
		Debug.Log("ErrorCallBack>>"+error.Error);
	}


	private static void OnLoginError (PlayFabError error)
	{
		string errorMessage = string.Empty;
		// The checks run in order, so an InvalidParams error that names Password wins over one
		// that names Username.
		if (error.Error == PlayFabErrorCode.InvalidParams && error.ErrorDetails.ContainsKey ("Password")) {
			errorMessage = "Invalid Password";
		} else if (error.Error == PlayFabErrorCode.InvalidParams && error.ErrorDetails.ContainsKey ("Username") || error.Error == PlayFabErrorCode.InvalidUsername) {
			errorMessage = "Invalid Username";
		} else if (error.Error == PlayFabErrorCode.AccountNotFound) {
			errorMessage = "Account Not Found, you must have a linked PlayFab account. Start by registering a new account or using your device id";

		} else if (error.Error == PlayFabErrorCode.AccountBanned) {
			errorMessage = "Account Banned";

		} else if (error.Error == PlayFabErrorCode.InvalidUsernameOrPassword) {
			errorMessage = "Invalid Username or Password";
		}  else {
			// Any other code falls back to the HTTP status and server message, such as "Error 400:
			// " followed by the text.
			errorMessage = string.Format("Error {0}: {1}", error.HttpCode, error.ErrorMessage);
		}

		if (OnLoginFail != null) {
			OnLoginFail (errorMessage);
		}
		Debug.Log ("OnLoginError>>>"+error.Error.ToString());
		// PlayFab init is marked failed whether or not a failure handler is subscribed, unlike the
		// success path.
		GameMem._GM.playFabInit = ServisStatus.FAILED;

	}

       
}
