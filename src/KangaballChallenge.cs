/*
 * Runs a turn-based ball-shooting duel between the local player and one friend, with every step
 * exchanged as encoded text messages. An outgoing call shows a bet panel, waits for the player to
 * confirm, then sends a call with three target positions and a key and counts down for an answer.
 * Incoming messages go through AddNewKangaballMessage, which picks an action from the message
 * type, the shared callState and the matching currentKey: it shows an incoming-call prompt, or
 * starts the duel when a call is accepted or both players called each other. StartChallenge then
 * loads the game scene, records and sends each of the player's shots, replays the friend's
 * recorded shots, and settles the bet. callState is the state machine that every coroutine polls
 * each frame and that the UI handlers change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Exposed through the static _KC, assigned in Awake, so the instance that woke last is the one
/// other code reaches.
/// </summary>
public class KangaballChallenge : MonoBehaviour {

	/// <summary>
	/// Every message passed to AddNewKangaballMessage is appended here, and nothing in this class
	/// removes one.
	/// </summary>
	public List<KangaballMessage> messagesList=new List<KangaballMessage>();
	public static KangaballChallenge _KC;
	/// <summary>
	/// Shared by all coroutines, which loop until it changes. For example, StartCallChallenge moves
	/// it from WAIT_PLAYER to WAIT_FRIEND, and that releases StartChallengeFriend to send the call.
	/// </summary>
	public CallState callState;
	public int currentFriend;
	/// <summary>
	/// Taken from the screen size carried in a friend's accept or call message.
	/// </summary>
	public Vector2 safeScreenSize;
	/// <summary>
	/// Identifies the current duel. Accept, decline and recorded-ball messages whose key differs
	/// from it are ignored.
	/// </summary>
	public string currentKey;
	/// <summary>
	/// Time in seconds at which the local call was made. It is compared with an incoming call's
	/// timestamp when both players called each other.
	/// </summary>
	long currentTimeStamp;
	/// <summary>
	/// A struct, so until it is set it holds the default COINS type with a cost of 0.
	/// </summary>
	ChallengeBet currentBet;
	/// <summary>
	/// Assigned only in ReciveCallFriend. StartChallengeFriend uses its own local variable with the
	/// same name.
	/// </summary>
	Text timerText;
	/// <summary>
	/// Index of the next friend shot to replay.
	/// </summary>
	public int friendBall;
	/// <summary>
	/// Index of the player's current shot. Once the recording loop ends, it equals the number of
	/// shots played.
	/// </summary>
	public int ball;

	/// <summary>
	/// Both sides shoot at these same targets, so the side that starts the duel sends them to the
	/// other.
	/// </summary>
	public List<Vector3> ballsPosition=new List<Vector3>();

	/// <summary>
	/// Filled as RECORDED_BALL messages arrive and cleared at the start of each duel. A count above
	/// 2 is what triggers both the stake deduction and the payout.
	/// </summary>
	public List<RecordedBall> friendsBalls=new List<RecordedBall>();
	/// <summary>
	/// StartChallenge waits on the result panel until this becomes true.
	/// </summary>
	public bool exit;
	void Awake()
	{
		_KC=this;
	}

	void Update()
	{

	}

	/// <summary>
	/// Does nothing while a call or duel is in progress. fID indexes the friends list.
	/// </summary>
	public void ChallengeFriend(int fID)
	{
		if (callState == CallState.NONE)
		{
			StartCoroutine(StartChallengeFriend(fID));
		}
	}

	/// <summary>
	/// Setting NONE makes StartChallengeFriend hide the panel once its wait loop sees the change.
	/// </summary>
	public void CloseChallengePanel()
	{
		callState = CallState.NONE;
	}

	/// <summary>
	/// If the player cannot afford currentBet, it plays sound 18 and leaves the state at
	/// WAIT_PLAYER so the panel stays open. No funds are taken here.
	/// </summary>
	public void StartCallChallenge()
	{
		switch (currentBet.type)
		{
		case BetType.COINS:
			if (StatsManager._ST.GetStats (StatsNames.MAIN_COINS) < currentBet.cost)
			{
				SoundList._SL.PlaySound (18);
				return;
			}
			break;
		case BetType.GEMS:

			if (StatsManager._ST.GetStats (StatsNames.MAIN_GEMS) < currentBet.cost)
			{
				SoundList._SL.PlaySound (18);
				return;
			}
			break;
		}
		callState = CallState.WAIT_FRIEND;
	}


	public void CloseCallChallengePanel()
	{
		callState = CallState.NONE;
	}

	/// <summary>
	/// FRIEND_ACCEPT ends ReciveCallFriend's countdown with neither NONE nor DECLINE, so that
	/// coroutine goes on to start the duel.
	/// </summary>
	public void AcceptChallenge()
	{
		callState = CallState.FRIEND_ACCEPT;
	}

	/// <summary>
	/// On the receiving side this makes ReciveCallFriend send a decline. On the calling side it
	/// holds StartChallengeFriend on the refusal screen until the panel is closed.
	/// </summary>
	public void DeclineChallenge()
	{
		callState = CallState.DECLINE;
	}

	public void SetCurrentBet(ChallengeBet bet)
	{
		currentBet=bet;
	}

	/// <summary>
	/// Maps the slider to a bet: 0 is 500 coins, 1 is 1000 coins, 2 is 1 gem, and the clamp folds
	/// other values into that range. The label always shows the chosen bet, but currentBet changes
	/// only when the player can afford it. For example, slider 2 with 0 gems shows the gem icon and
	/// 1, disables the bet button, and keeps the previous currentBet.
	/// </summary>
	public void UpdateBet(int sliderValue)
	{
		// Uses the RunnerMenu canvas when it exists, otherwise the IntroMenu one.
		Transform t = (RunnerMenu._RM != null ? RunnerMenu._RM.canvas : IntroMenu._IM.canvas).FindChild ("InboxPanel");
		sliderValue = Mathf.Clamp (sliderValue, 0, 2);
		ChallengeBet bet;
		bet = new ChallengeBet ();
		switch (sliderValue)
		{
		case 0:
			bet.type = BetType.COINS;
			bet.cost = 500;
			break;
		case 1:
			bet.type = BetType.COINS;
			bet.cost = 1000;

			break;
		case 2:
			bet.type = BetType.GEMS;
            bet.cost = 1;

            break;
		}
		bool canBet = true;
        if (bet.type == BetType.COINS && StatsManager._ST.GetStats(StatsNames.MAIN_COINS) < bet.cost)
        {
            canBet = false;
        }
        if (bet.type == BetType.GEMS && StatsManager._ST.GetStats(StatsNames.MAIN_GEMS) < bet.cost)
        {
            canBet = false;
        }
        t.FindChild ("ChallengeCallPanel/WinPanel/BetBKG/Image").GetComponent<Image> ().sprite = IconsManager._IM.icons [(int)bet.type];
		t.FindChild ("ChallengeCallPanel/WinPanel/BetBKG/Text").GetComponent<Text> ().text = bet.cost.ToString ();
		if (canBet)
		{
			SetCurrentBet (bet);
		}
		t.FindChild ("ChallengeCallPanel/WinPanel/BetBKG").GetComponent<Button> ().interactable = canBet;
	}


	/// <summary>
	/// Outgoing call: shows the bet panel, waits for confirmation, sends CALL_CHALLENGE, then waits
	/// up to about 31 seconds for an accept or a decline.
	/// </summary>
	IEnumerator StartChallengeFriend(int friendID)
	{
		callState = CallState.WAIT_PLAYER;
		// Counted as soon as the panel opens, before the player confirms.
		StatsManager._ST.IncStat (StatsNames.TOTAL_CALL_CHALLENGE);
		UserFB fb = FacebookAPI._FB.friendsList[friendID];
        Transform t = null;
        if (RunnerMenu._RM != null)
        {
            t = RunnerMenu._RM.canvas.FindChild("InboxPanel");
        }
        else if (IntroMenu._IM != null)
        {
            t = IntroMenu._IM.canvas.FindChild("InboxPanel");
        }
		string iconPath = "https://graph.facebook.com/" + fb.ID + "/picture?width=256&height=256";
		// The photo loads asynchronously, and the callback sets it whenever it arrives.
		StartCoroutine(FacebookAPI._FB.LoadMe (iconPath, result => {t.FindChild("ChallengeCallPanel/WinPanel/Border/Mask/Photo").GetComponent<Image>().sprite=result;}));
		t.FindChild("ChallengeCallPanel/WinPanel/Name").GetComponent<Text>().text = fb.FULL_NAME;
		t.FindChild("ChallengeCallPanel/WinPanel/TimerBKG").gameObject.SetActive(false);
        t.FindChild("ChallengeCallPanel/WinPanel/Slider").gameObject.SetActive(true);
		t.FindChild("ChallengeCallPanel/WinPanel/Slider").GetComponent<Slider>().interactable=true;
		// Sets the bet from wherever the slider currently sits.
		UpdateBet ((int)t.FindChild("ChallengeCallPanel/WinPanel/Slider").GetComponent<Slider>().value);
		t.FindChild("ChallengeCallPanel/WinPanel/BetBKG").gameObject.SetActive(true);
		t.FindChild("ChallengeCallPanel/WinPanel/BetBKG").GetComponent<Image>().sprite=IconsManager._IM.icons[2];
		t.FindChild("ChallengeCallPanel/WinPanel/BetBKG").GetComponent<Button>().enabled=true;
		t.FindChild("ChallengeCallPanel/WinPanel/DialogButtonsPanel").gameObject.SetActive(false);
		t.FindChild("ChallengeCallPanel").gameObject.SetActive(true);
		Text timerText = t.FindChild ("ChallengeCallPanel/WinPanel/TimerBKG/Timer").GetComponent<Text> ();
		timerText.text = 30.ToString();
		while (callState == CallState.WAIT_PLAYER)
		{
			yield return null;
		}
		// NONE means the panel was closed. WAIT_FRIEND, set by StartCallChallenge, continues to
		// sending the call.
		if (callState == CallState.NONE)
		{
			t.FindChild("ChallengeCallPanel").gameObject.SetActive(false);
			yield break;
		}
		// Three targets with x between 5 and 12, y between 2 and 5, and z left at 0.
		ballsPosition=new List<Vector3>();
		for (int i = 0; i < 3; i++)
		{
			ballsPosition.Add(new Vector3(UnityEngine.Random.Range(5f,12f),UnityEngine.Random.Range(2f,5f)));
		}
		KangaballMessage km;
		km = new KangaballMessage ();
		km.ballsCoords = ballsPosition;
        km.screenSize = new Vector2(Screen.width, Screen.height);
		km.type = KangaballMessageType.CALL_CHALLENGE;
		km.challengeBet=currentBet;
		currentTimeStamp =PlayerSocialManager.GetCurrentTimeTotalSeconds();
		// The key joins the id of friends-list entry 0, which StartChallenge also uses as the
		// player's own entry, with the timestamp. For example, id "ABC" at 5000 seconds gives
		// "ABC5000".
		currentKey = FacebookAPI._FB.friendsList[0].PLAYFAB_ID +currentTimeStamp;
		km.key = currentKey;
		string kmText=KangaballMessageToString(km);
		PlayerSocialManager._PSM.CreateAndSendMessage(fb.PLAYFAB_ID, kmText, SocialMessageType.K_CHALLENGE);
		t.FindChild("ChallengeCallPanel/WinPanel/TimerBKG").gameObject.SetActive(true);

		t.FindChild("ChallengeCallPanel/WinPanel/DialogButtonsPanel").gameObject.SetActive(false);
		t.FindChild("ChallengeCallPanel/WinPanel/BetBKG").GetComponent<Image>().sprite=IconsManager._IM.icons[3];
		t.FindChild("ChallengeCallPanel/WinPanel/BetBKG").GetComponent<Button>().enabled=false;
		t.FindChild("ChallengeCallPanel/WinPanel/Slider").GetComponent<Slider>().interactable=false;

		SoundList._SL.PlaySound (23);
		// lastSec drops whenever the truncated timer changes. Because the cast truncates toward
		// zero, -0.5 still gives 0, so NONE is set only once the timer reaches -1, about 31
		// seconds in. The label shows lastSec before the update each frame.
		float timer = 30f;
		int lastSec = 30;
		while (callState == CallState.WAIT_FRIEND)
		{
			timer -= Time.deltaTime;
			timerText.text = lastSec.ToString();
			if (lastSec != (int)timer)
			{
				if(lastSec==0)
				{
					callState=CallState.NONE;
				}
				lastSec = (int)timer;
				SoundList._SL.PlaySound (9);
			}
			yield return null;
		}
		// After a decline, shows the refusal and waits until closing the panel changes the state.
		if (callState == CallState.DECLINE)
		{
			SoundList._SL.PlaySound (18);
			t.FindChild("ChallengeCallPanel/WinPanel/Name").GetComponent<Text>().text = fb.FULL_NAME+"\nrefused the duel!";
			t.FindChild("ChallengeCallPanel/WinPanel/BetBKG").gameObject.SetActive(false);
			t.FindChild("ChallengeCallPanel/WinPanel/TimerBKG").gameObject.SetActive(false);
			t.FindChild("ChallengeCallPanel/WinPanel/Slider").gameObject.SetActive(false);

			while (callState == CallState.DECLINE)
			{
				yield return null;
			}
		}
		// A timeout or a close hides the panel. If the call was accepted, StartChallenge has set
		// STARTING_GAME and this coroutine just ends.
		if (callState == CallState.NONE)
		{
			SoundList._SL.PlaySound (18);
			t.FindChild("ChallengeCallPanel").gameObject.SetActive(false);
			yield break;
		}
	}

	/// <summary>
	/// Incoming call prompt: a full panel under IntroMenu or a sliding notice under RunnerMenu,
	/// then a 10-second countdown that lasts about 11 seconds for the same truncation reason as the
	/// outgoing one. The outcome is decline, timeout or accept.
	/// </summary>
	IEnumerator ReciveCallFriend(int friendID)
	{
		callState = CallState.WAIT_PLAYER;
		UserFB fb = FacebookAPI._FB.friendsList[friendID];
		int iconID = 0;
		Transform t = null;
        if (RunnerMenu._RM != null)
        {
            t = RunnerMenu._RM.canvas.FindChild("InboxPanel");
        }
        else if (IntroMenu._IM != null)
        {
            t = IntroMenu._IM.canvas.FindChild("InboxPanel");
        }
		if (IntroMenu._IM != null)
		{
			timerText=t.FindChild("ChallengePanel/WinPanel/TimerBKG/Timer").GetComponent<Text>();
			t.FindChild("ChallengePanel/WinPanel/Border/Mask/Photo").GetComponent<Image> ().sprite=fb.ICON;
			t.FindChild("ChallengePanel/WinPanel/Name").GetComponent<Text>().text = fb.FULL_NAME+"\n"+LocM2._LC2.GetLocText("challengeYou",LocType.STATS)+"!";
			t.FindChild("ChallengePanel/WinPanel/DialogButtonsPanel/AcceptButton/Image").GetComponent<Image>().sprite=IconsManager._IM.icons[(int)currentBet.type];
			t.FindChild("ChallengePanel/WinPanel/DialogButtonsPanel/AcceptButton/Text").GetComponent<Text>().text=currentBet.cost.ToString();
			t.FindChild("ChallengePanel").gameObject.SetActive(true);
		}

		if (RunnerMenu._RM != null)
		{
			timerText=t.FindChild("NoticeChallengePanel/Panel/Counter/Text").GetComponent<Text>();
			t.FindChild("NoticeChallengePanel/Panel/Panel/Text").GetComponent<Text>().text = "<color=#00FF41FF>"+fb.FULL_NAME+"</color>"+LocM2._LC2.GetLocText("challengeYou",LocType.STATS)+"!";
			// The notice uses icon 0 for coins and icon 2 for gems.
			switch (currentBet.type)
			{
			case BetType.COINS:
				iconID = 0;
				break;
			case BetType.GEMS:
                iconID = 2;
				break;
			}
			t.FindChild("NoticeChallengePanel/Panel/Panel/Panel/BetIcon").GetComponent<Image>().sprite=IconsManager._IM.icons[iconID];
			t.FindChild("NoticeChallengePanel/Panel/Panel/Panel/BetText").GetComponent<Text>().text=currentBet.cost.ToString();
			t.FindChild("NoticeChallengePanel/Panel").GetComponent<uTools.uTweenPosition> ().Play (uTools.PlayDirection.Forward);
		}
		float timer = 10f;
		int lastSec = 10;

		while (callState == CallState.WAIT_PLAYER)
		{
			timer -= Time.deltaTime;
			timerText.text = lastSec.ToString();
			if (lastSec != (int)timer)
			{
				if(lastSec==0)
				{
					callState=CallState.NONE;
				}
				lastSec = (int)timer;
				SoundList._SL.PlaySound (9);
			}
			yield return null;
		}
		// The decline carries currentKey, set from the caller's message, so the caller's key check
		// matches it. The state then goes to NONE so the prompt is hidden below.
		if (callState == CallState.DECLINE)
		{
			StatsManager._ST.IncStat (StatsNames.TOTAL_REFUSE_CHALLENGE);
			KangaballMessage km;
			km = new KangaballMessage ();
			km.type = KangaballMessageType.DECLINE_CHALLENGE;
			currentTimeStamp =PlayerSocialManager.GetCurrentTimeTotalSeconds();
			km.key = currentKey;
			string kmText = KangaballMessageToString (km);

			PlayerSocialManager._PSM.CreateAndSendMessage (fb.PLAYFAB_ID, kmText, SocialMessageType.K_CHALLENGE);
			callState=CallState.NONE;
		}
		if (callState == CallState.NONE)
		{
			if (RunnerMenu._RM != null)
			{
				t.FindChild ("NoticeChallengePanel/Panel").GetComponent<uTools.uTweenPosition> ().Play (uTools.PlayDirection.Reverse);
			}
			// Gives the reverse tween half a second before the panel is deactivated.
			yield return new WaitForSeconds(0.5f);	
			if (IntroMenu._IM != null)
			{
				t.FindChild ("ChallengePanel").gameObject.SetActive (false);
			}
			yield break;
		}
		// Reached only through AcceptChallenge's FRIEND_ACCEPT. The duel starts as first with
		// fresh targets, so the accepting side sends its own positions rather than those in the
		// call.
		yield return null;
		StatsManager._ST.IncStat (StatsNames.TOTAL_ACCEPT_CHALLENGE);
		StartCoroutine(StartChallenge(friendID,true,true));
	}
	

	/// <summary>
	/// Wraps each field between two copies of its marker, so type 1 gives "$0#1$0#". Screen size is
	/// written as "WxH", for example "1920x1080". Each ball is "v" + x + "," + y with invariant
	/// formatting and z dropped, so (5.5,2) and (7,3) give "v5.5,2v7,3".
	/// </summary>
	public static string KangaballMessageToString(KangaballMessage km)
	{
		string data = string.Empty;
		data+=TYPE + (int)km.type + TYPE;
		data+=SCREEN_SIZE+km.screenSize.x+"x"+km.screenSize.y+SCREEN_SIZE;
		data+=BALL_RECORD+km.ballRecord+BALL_RECORD;
		string bcoord = string.Empty;
		foreach(Vector3 bc in km.ballsCoords)
		{
			bcoord+="v"+bc.x.ToString(CultureInfo.InvariantCulture)+","+bc.y.ToString(CultureInfo.InvariantCulture);
		}
		data+=BALLS_COORDS+bcoord+BALLS_COORDS;
		data+=KEY+km.key+KEY;
		// A zero cost leaves the bet fields out, so the decoder keeps the default bet.
		if (km.challengeBet.cost > 0)
		{
			data += BET_TYPE + (int)km.challengeBet.type + BET_TYPE;
			data += BET_COST + km.challengeBet.cost + BET_COST;
		}
		return data;
	}
	
	/// <summary>
	/// Each field is looked up by its marker and compared against "NONE", which this code treats as
	/// absent. An absent field keeps its default, and the bet cost is read only when a bet type is
	/// present.
	/// </summary>
	public static KangaballMessage DecodeToKangaballMessage(SocialMessage sm)
	{
		KangaballMessage km = new KangaballMessage();
		string value = PlayerSocialManager.GetStringValue(sm.text, TYPE);
		if (value != "NONE")
		{
			km.type = (KangaballMessageType)int.Parse(value);
		}
		
		value = PlayerSocialManager.GetStringValue(sm.text, SCREEN_SIZE);
		if (value != "NONE")
		{
			// "1920x1080" splits into 1920 and 1080.
			string[] screenSize = value.Split(new string[] { "x" }, StringSplitOptions.RemoveEmptyEntries);
			km.screenSize = new Vector2(int.Parse(screenSize[0]), int.Parse(screenSize[1]));
		}
		
		value = PlayerSocialManager.GetStringValue(sm.text, KEY);
		if (value != "NONE")
		{
			km.key = value;
		}
		
		value = PlayerSocialManager.GetStringValue(sm.text, BET_TYPE);
		if (value != "NONE")
		{
			BetType bet = (BetType)int.Parse(value);
			int betCost = int.Parse(PlayerSocialManager.GetStringValue(sm.text, BET_COST));
			km.challengeBet.type = bet;
			km.challengeBet.cost = betCost;
		}
		
		value = PlayerSocialManager.GetStringValue(sm.text, BALLS_COORDS);
		if  (value != "NONE")
		{
			if (value.Contains("v"))
			{
				km.ballsCoords=new List<Vector3>();
				// Splitting "v5.5,2v7,3" on "v" gives "5.5,2" and "7,3". Pieces without a comma
				// are skipped.
				string[] ballCoords = value.Split(new string[] { "v" }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string s in ballCoords)
				{	
					if (!s.Contains(","))continue;
					string[] vc = s.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
					km.ballsCoords.Add(new Vector3(float.Parse(vc[0], CultureInfo.InvariantCulture), float.Parse(vc[1], CultureInfo.InvariantCulture)));
				}
			}
		}
		
		value = PlayerSocialManager.GetStringValue(sm.text, BALL_RECORD);
		if  (value != "NONE")
		{
			km.ballRecord = value;		
		}
		
		// Timestamp and sender come from the message envelope, not from the encoded text.
		km.timeStamp=sm.timeStamp;
		km.sender=sm.sender;
		
		return km;
	}

	/// <summary>
	/// Builds an accept as if it came from friendsList[1], with the current key and fresh targets.
	/// It forces WAIT_FRIEND so the accept branch of AddNewKangaballMessage runs. The screen size
	/// stays at its default of zero.
	/// </summary>
	public void SimulateAccept()
	{
		KangaballMessage km;
		km = new KangaballMessage ();
		km.type = KangaballMessageType.ACCEPT_CHALLENGE;
		km.key = currentKey;
		
		km.sender = FacebookAPI._FB.friendsList [1].PLAYFAB_ID;
		
		km.timeStamp = PlayerSocialManager.GetCurrentTimeTotalSeconds ().ToString ();
		ballsPosition = new List<Vector3> ();
		for (int i = 0; i < 3; i++) {
			ballsPosition.Add (new Vector3 (UnityEngine.Random.Range (5f, 12f), UnityEngine.Random.Range (2f, 5f)));
		}
		km.ballsCoords = ballsPosition;
		callState = CallState.WAIT_FRIEND;
		AddNewKangaballMessage (km);
	}

	/// <summary>
	/// The checks are separate ifs, not else-ifs, so an earlier branch can change the state seen by
	/// a later one. ReciveCallFriend sets WAIT_PLAYER before its first yield, so a call that starts
	/// it does not also match the double-call branch.
	/// </summary>
	public void AddNewKangaballMessage(KangaballMessage km)
	{
		messagesList.Add (km);
		if (km.type == KangaballMessageType.CALL_CHALLENGE && callState == CallState.NONE)
		{
			// A call the player cannot afford, or with an invalid bet, is declined automatically
			// with the caller's key.
			bool canBet = IsValidBet(km.challengeBet);
            if (km.challengeBet.type ==BetType.COINS && StatsManager._ST.GetStats(StatsNames.MAIN_COINS) < km.challengeBet.cost)
            {
                canBet = false;
            }
            if (km.challengeBet.type == BetType.GEMS && StatsManager._ST.GetStats(StatsNames.MAIN_GEMS) < km.challengeBet.cost)
            {
                canBet = false;
            }
            if (canBet)
            {
                int fbId = FacebookAPI._FB.GetFrienFromListByPlayFabId(km.sender);
                currentKey = km.key;
                SetCurrentBet(km.challengeBet);
                long timeNow = PlayerSocialManager.GetCurrentTimeTotalSeconds();
                Debug.Log("km TIMESTAMP>" + km.timeStamp);
                // The timestamp string must parse as a long, and the log shows how many seconds
                // the call took to arrive.
                Debug.Log("CALL SECONDS PASSED... >" + (timeNow - long.Parse(km.timeStamp)).ToString());
                StartCoroutine(ReciveCallFriend(fbId));
            }
            else
            {
                StatsManager._ST.IncStat(StatsNames.TOTAL_REFUSE_CHALLENGE);
                KangaballMessage km1 = new KangaballMessage();
                km1.type = KangaballMessageType.DECLINE_CHALLENGE;
                currentTimeStamp = PlayerSocialManager.GetCurrentTimeTotalSeconds();
                km1.key = km.key;
                string kmText = KangaballMessageToString(km1);

                PlayerSocialManager._PSM.CreateAndSendMessage(km.sender, kmText, SocialMessageType.K_CHALLENGE);
            }
        }
        // An accept counts only while waiting and under the same key. The friend's targets and
        // screen size are adopted, and first=false because no reply is needed.
        if (km.type == KangaballMessageType.ACCEPT_CHALLENGE && callState==CallState.WAIT_FRIEND && km.key==currentKey)
		{
			int fbId = FacebookAPI._FB.GetFrienFromListByPlayFabId(km.sender);
			long timeNow = PlayerSocialManager.GetCurrentTimeTotalSeconds();

			Debug.Log("ACCEPT SECONDS PASSED... >" + (timeNow - long.Parse(km.timeStamp)).ToString());		
			ballsPosition=km.ballsCoords;
			safeScreenSize=km.screenSize;
			StartCoroutine(StartChallenge(fbId,false,false));
		}
		if (km.type == KangaballMessageType.DECLINE_CHALLENGE && callState==CallState.WAIT_FRIEND && km.key==currentKey)
		{
			callState=CallState.DECLINE;
		}
		// ballRecord "@0@xyz" splits, with empty pieces dropped, into "0" and "xyz". When the
		// third one arrives, the stake is deducted. With a 500-coin bet, the later settlement
		// makes a win net +500, a draw net 0 and a loss net -500.
		if (km.type == KangaballMessageType.RECORDED_BALL && km.key==currentKey)
		{
			RecordedBall rb=new RecordedBall();
			string[] data=km.ballRecord.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries);
			rb.ID=int.Parse(data[0]);
			rb.savedBall=data[1];
			friendsBalls.Add(rb);
			if (friendsBalls.Count > 2)
			{
				switch (currentBet.type)
				{
				case BetType.COINS:
					StatsManager._ST.DecCoins(currentBet.cost);
					break;
				case BetType.GEMS:
					StatsManager._ST.DecGems(currentBet.cost);
					break;
				}
			}
		}
		// Both players called each other. The later caller replies with an accept carrying its own
		// key and targets. The earlier caller adopts the other's key, bet and targets and waits
		// for replays, so both play the later call. Equal timestamps start neither.
		if (km.type == KangaballMessageType.CALL_CHALLENGE && callState==CallState.WAIT_FRIEND && IsValidBet(km.challengeBet))
		{
			Debug.Log("DOUBLE CALL!");
			Debug.Log(currentTimeStamp+" - "+km.timeStamp);
			if (currentTimeStamp > long.Parse(km.timeStamp))
			{
				Debug.Log("MAIN CALL PRIORITY!");
			}
			if (currentTimeStamp < long.Parse(km.timeStamp))
			{
				Debug.Log("FRIEND CALL PRIORITY!");
			}
			int fbId = FacebookAPI._FB.GetFrienFromListByPlayFabId(km.sender);
			if (currentTimeStamp > long.Parse(km.timeStamp))
			{
				fbId = FacebookAPI._FB.GetFrienFromListByPlayFabId(km.sender);
				long timeNow = PlayerSocialManager.GetCurrentTimeTotalSeconds();

				Debug.Log("ACCEPT SECONDS PASSED... >" + (timeNow - long.Parse(km.timeStamp)).ToString());		
				safeScreenSize=km.screenSize;
				StartCoroutine(StartChallenge(fbId,true,false));	
			}
			if (currentTimeStamp < long.Parse(km.timeStamp))
			{
				currentKey=km.key;
				SetCurrentBet(km.challengeBet);
				ballsPosition=km.ballsCoords;
				StartCoroutine(StartChallenge(fbId,false,false));
			}
		}
	}

	/// <summary>
	/// first=true sends ACCEPT with the targets both sides will use, generating them if asked. The
	/// coroutine then saves, loads the game scene, and waits until callState is moved off
	/// STARTING_GAME. After that come the player turn, the friend turn, the result screen,
	/// settlement and the return to the menu scene.
	/// </summary>
	IEnumerator StartChallenge(int fbID,bool first,bool generateBallsPositions)
	{
		exit = false;
		friendsBalls = new List<RecordedBall> ();
		UserFB fb = FacebookAPI._FB.friendsList [fbID];
		callState = CallState.STARTING_GAME;
		currentFriend = fbID;
		if (first == true)
		{
			if (generateBallsPositions)
			{
				ballsPosition=new List<Vector3>();
				for (int i = 0; i < 3; i++)
				{
					ballsPosition.Add(new Vector3(UnityEngine.Random.Range(5f,12f),UnityEngine.Random.Range(2f,5f)));
				}
			}
			KangaballMessage km;
			km = new KangaballMessage ();
			km.key = currentKey;
			km.ballsCoords = ballsPosition;
			km.screenSize = new Vector2(Screen.width, Screen.height);
			km.type = KangaballMessageType.ACCEPT_CHALLENGE;
			string kmText=KangaballMessageToString(km);
			PlayerSocialManager._PSM.CreateAndSendMessage(fb.PLAYFAB_ID, kmText, SocialMessageType.K_CHALLENGE);
		}
		LoadSave._LS.SavePlayer (string.Empty);
		Application.LoadLevel ("kangoball2");
		while (callState == CallState.STARTING_GAME)
		{
			yield return null;
		}
		SoundList._SL.PlaySound (23);
		KangoballMenu._KM.SetupInfo (FacebookAPI._FB.friendsList [0], FacebookAPI._FB.friendsList [currentFriend]);
		KangoballMenu._KM.SetupBalls (ballsPosition.Count);

		FlareText._FT.ShowMessage (LocM2._LC2.GetLocText("playerChallenge",LocType.STATS), 2f, 0.7f, Color.yellow);
		ball = 0;
		// For each target it starts a recorded shot. The 10-second limit counts only while no shot
		// is in flight, and the label is blanked during a shot. On timeout the ball is failed and
		// the loop waits for it to finish.
		float shotTimer = 10f;
		int oldTimer = 0;
		while (ball < ballsPosition.Count)
		{
			KangoballMenu._KM.UpdateBalls(ball+1,0);
			Kangaball._K.ExternalNewShot(ballsPosition[ball],Kangaball.PlayMode.RECORD,string.Empty);
			shotTimer = 10f;
			oldTimer=0;
			while (!Kangaball._K.externalReady && shotTimer >= 0f)
			{				
				if (!Kangaball._K.externalShot)
				{
					if (oldTimer != (int)shotTimer)
					{
						oldTimer = (int)shotTimer;
						KangoballMenu._KM.timerText.text=oldTimer.ToString();
					}
					yield return null;
					// Unscaled time keeps the limit in real seconds even if time scale changes.
					shotTimer -= Time.unscaledDeltaTime;
				} else
				{
					if (oldTimer > 0)
					{
						oldTimer=0;
						KangoballMenu._KM.timerText.text=string.Empty;
					}
					yield return null;
				}
			}
			if (shotTimer < 0f && !Kangaball._K.externalReady)
			{
				Kangaball._K.SetFailBall();
				while (!Kangaball._K.externalReady)
				{
					yield return null;
				}
			}
			KangaballMessage km;
			km = new KangaballMessage ();
			km.type = KangaballMessageType.RECORDED_BALL;
			km.key = currentKey;
			// Ball 1 with record "xyz" becomes "@1@xyz", which the receiver splits back into ID
			// and record.
			km.ballRecord="@"+ball+"@"+Kangaball._K.savedBalls[Kangaball._K.savedBalls.Count-1];
			string kmText=KangaballMessageToString(km);
			PlayerSocialManager._PSM.CreateAndSendMessage(fb.PLAYFAB_ID, kmText, SocialMessageType.K_CHALLENGE);
			ball++;
		}
		KangoballMenu._KM.timerText.text=string.Empty;
		yield return new WaitForSeconds (1f);
		FlareText._FT.ShowMessage (LocM2._LC2.GetLocText("friendChallenge",LocType.STATS)+" "+fb.FULL_NAME+"!", 2f, 0.7f, Color.green);
		yield return new WaitForSeconds (1f);
		// Replays friend shots in index order, though they may arrive in any order, by scanning
		// for the ID equal to friendBall. Each replay resets the 15-second wait. The turn ends
		// when all shots the player took are replayed, or when 15 seconds pass without the next
		// one.
		callState = CallState.TURN_FRIEND;
		friendBall = 0;
		oldTimer = 0;
		 shotTimer = 15f;
		while (friendBall < ball && shotTimer > 0f)
		{
			for (int i = 0; i < friendsBalls.Count; i++)
			{
				if (friendBall == friendsBalls [i].ID)
				{
					KangoballMenu._KM.UpdateBalls(ball+1,friendBall+1);
					Kangaball._K.ExternalNewShot (ballsPosition[friendBall],Kangaball.PlayMode.PLAY, friendsBalls [i].savedBall);				
				
					shotTimer=15f;
					oldTimer = 15;
					KangoballMenu._KM.timerText.text=string.Empty;
					while (!Kangaball._K.externalReady)
					{
						yield return null;
					}
					friendBall++;
				}
			}
			if (oldTimer != (int)shotTimer)
			{
				oldTimer = (int)shotTimer;
				KangoballMenu._KM.timerText.text=oldTimer.ToString();
			}
			yield return null;
			shotTimer -= Time.unscaledDeltaTime;
		}
		KangoballMenu._KM.timerText.text=string.Empty;
		callState = CallState.ENDING;
		SoundList._SL.PlaySound (2);
		// Only a strictly higher player score makes entry 0 the winner. A tie is handled below by
		// overriding the photo, text and multiplier.
		int winnerID = Kangaball._K.playerScore > Kangaball._K.friendScore ? 0 : currentFriend;
		bool playerWin=Kangaball._K.playerScore > Kangaball._K.friendScore ? true : false;
		string winnerName = FacebookAPI._FB.friendsList [winnerID].FULL_NAME;
		string winText = winnerName + "\n"+LocM2._LC2.GetLocText("win",LocType.STATS)+"!";
		int photoID = winnerID;
		bool activeBetSlot = playerWin;
		int winBetMult=2;
        if (Kangaball._K.playerScore == Kangaball._K.friendScore)
		{
			photoID=0;
			activeBetSlot=true;
			winText=LocM2._LC2.GetLocText("draw",LocType.STATS)+"!";
			winBetMult=1;
			StatsManager._ST.IncStat(StatsNames.TOTAL_DRAFT_CHALLENGE);
		}else
		{
			if (playerWin)
			{
				StatsManager._ST.IncStat (StatsNames.TOTAL_WON_CHALLENGE);
			}else
			{
				StatsManager._ST.IncStat (StatsNames.TOTAL_LOSE_CHALLENGE);
			}
		}
		string iconPath = "https://graph.facebook.com/" + FacebookAPI._FB.friendsList[photoID].ID + "/picture?width=256&height=256";
		StartCoroutine(FacebookAPI._FB.LoadMe (iconPath, result => {KangoballMenu._KM.finalPanel.transform.FindChild("ResultPanel/PlayerPhotoPanel/Border/Mask/Photo").GetComponent<Image>().sprite=result;}));
		KangoballMenu._KM.finalPanel.transform.FindChild ("ResultPanel/BetBKG/Image").GetComponent<Image> ().sprite = IconsManager._IM.icons [(int)currentBet.type];
		KangoballMenu._KM.finalPanel.transform.FindChild ("ResultPanel/BetBKG/Text").GetComponent<Text> ().text = (winBetMult*currentBet.cost).ToString();
		// The stake slot shows only on a win or draw, and only when more than two friend shots
		// arrived, which is the same condition under which the stake was deducted.
		KangoballMenu._KM.finalPanel.transform.FindChild ("ResultPanel/BetBKG").gameObject.SetActive (activeBetSlot && friendsBalls.Count > 2);
		KangoballMenu._KM.finalPanel.transform.FindChild ("ResultPanel/ExitButton/Text").GetComponent<Text> ().text =playerWin?LocM2._LC2.GetLocText("takeJackpot",LocType.STATS) : LocM2._LC2.GetLocText("home",LocType.STATS);
		KangoballMenu._KM.finalPanel.transform.FindChild ("ResultPanel/Name").GetComponent<Text> ().text = winText;
		yield return new WaitForSeconds (1f);
		KangoballMenu._KM.finalPanel.gameObject.SetActive (true);
		while (!exit)
		{
			yield return null;
		}
		KangoballMenu._KM.finalPanel.gameObject.SetActive (false);

		// A draw refunds the stake and a win pays twice the stake. A loss pays nothing, since the
		// stake was already deducted on the third friend shot.
		if (Kangaball._K.playerScore == Kangaball._K.friendScore && friendsBalls.Count > 2)
		{
			switch (currentBet.type)
			{
			case BetType.COINS:	
				StatsManager._ST.AddCoins (currentBet.cost,StatsManager.TypeCollect.NONE);
				break;
			case BetType.GEMS:
					StatsManager._ST.AddGems(currentBet.cost,StatsManager.TypeCollect.NONE);
					break;
			}
		}
		else
		{
			if (Kangaball._K.playerScore > Kangaball._K.friendScore && friendsBalls.Count > 2)
			{
				switch (currentBet.type)
				{
				case BetType.COINS:	
					StatsManager._ST.AddCoins (currentBet.cost*2, StatsManager.TypeCollect.CHALLENGE);
					SoundList._SL.PlaySound (1);
					break;
				case BetType.GEMS:
					StatsManager._ST.AddGems(currentBet.cost*2, StatsManager.TypeCollect.CHALLENGE);
					SoundList._SL.PlaySound (12);
					break;
				}
			}			

		}
		// The state is reset before saving and returning to the menu scene.
		callState = CallState.NONE;
		LoadSave._LS.SavePlayer (string.Empty);
		yield return new WaitForSeconds (1f);
		Application.LoadLevel ("untro");
	}

	/// <summary>
	/// Stops every coroutine on this component, including any call or duel, without hiding panels
	/// or changing scenes.
	/// </summary>
	public void StopAll()
	{
		StopAllCoroutines ();
		callState = CallState.NONE;
	}

	/// <summary>
	/// The cost must be non-negative and the type a defined enum value, so a decoded type of 5 is
	/// rejected.
	/// </summary>
	private static bool IsValidBet(ChallengeBet bet)
	{
		return bet.cost >= 0 && Enum.IsDefined(typeof(BetType), bet.type);
	}



	/// <summary>
	/// ID is the target index. savedBall is the opaque record passed back to ExternalNewShot in
	/// play mode.
	/// </summary>
	[Serializable]
	public class RecordedBall
	{
		public int ID;
		public string savedBall;
	}

	/// <summary>
	/// Each field is framed by the same marker on both sides, and only the digit tells the fields
	/// apart.
	/// </summary>
	const string TYPE = "$0#";
	const string KEY = "$2#";

	const string BALL_RECORD = "$1#";
	const string SCREEN_SIZE = "$3#";
	const string BALLS_COORDS = "$4#";
	
	const string BET_TYPE = "$5#";
	const string BET_COST = "$6#";
	
	
	/// <summary>
	/// Written into messages as integers, so the value order is part of the message format.
	/// </summary>
	public enum BetType
	{
		COINS,GEMS,
	}

	public enum CallState
	{
		NONE,WAIT_PLAYER,WAIT_FRIEND,FRIEND_ACCEPT,DECLINE,STARTING_GAME,TURN_PLAYER,TURN_FRIEND,ENDING,
	}

	/// <summary>
	/// Copied by value. The default is COINS with cost 0, which the encoder treats as no bet.
	/// </summary>
	public struct ChallengeBet
	{
		public BetType type;
		public int cost;
	}
}
