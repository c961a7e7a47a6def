/*
 * Keeps the player's inbox of social messages and moves them to and from a marker-delimited text
 * format. SetInboxFromServer splits the server string into message chunks, decodes each with
 * DecodeToSocialMessage and GetStringValue, skips ones already held in myMessages, and passes
 * challenges to KangaballChallenge. CreateAndSendMessage builds the reverse string with
 * SocialMessageToString and hands it to PlayfabCloud. Two coroutines play timed notice panels on
 * whichever menu canvas exists, and the time helpers count whole seconds from DateTime.MinValue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using uTools;

[System.Serializable]
public class SocialMessage
{
	public SocialMessageType type;
	public string reciver;
	public string sender;
	public string text;
	public string timeStamp;
	public bool unread;

}//END CLASS


public class PlayerSocialManager : MonoBehaviour {
	
	/// <summary>
	/// Field markers: DEL opens each message, and every other marker appears on both sides of its
	/// field's value.
	/// </summary>
	private const string DEL = "@0#";
	private const string RECIVER = "@1#";
	private const string TIMESTAMP = "@2#";
	private const string TYPE = "@3#";
	private const string TEXT = "@4#";
	private const string SENDER = "@5#";
	
	/// <summary>
	/// Inbox kept for the lifetime of this component; CheckDoubles compares against it, so it only
	/// grows.
	/// </summary>
	public List<SocialMessage> myMessages = new List<SocialMessage>();

	public static PlayerSocialManager _PSM;

	// Use this for initialization

	void Awake()
	{
		_PSM = this;
	}


	void Update () 
	{
	
	}
	public void SetInboxFromServer(string s)
	{
		
		// These words are removed anywhere in the string, including inside message text, before
		// splitting.
		s= s. Replace("undefined", string.Empty);
		s= s. Replace("NONE", string.Empty);
		s= s. Replace("null", string.Empty);
		// Each encoded message starts with DEL, so the empty chunk before the first one is dropped
		// by RemoveEmptyEntries.
		string[] msgs = s.Split(new string[]{DEL},StringSplitOptions.RemoveEmptyEntries);
		Debug.Log("recived " + msgs.Length + "messages");
		bool newMsg = false;
		foreach (string item in msgs) 
		{
			if (item.Length>0)
			{
					SocialMessage sm = DecodeToSocialMessage(item);
					// A message already held with the same timestamp and text is skipped.
					if (!CheckDoubles(sm))
					{
						myMessages.Add(sm);
						newMsg = true;
					
						switch (sm.type) {
						case SocialMessageType.CHALLENGE:
						
						KangaballMessage km = KangaballChallenge.DecodeToKangaballMessage(sm);
						KangaballChallenge._KC.AddNewKangaballMessage(km);
					break;
					case SocialMessageType.GIFT:

					break;
					case SocialMessageType.TEXT:
							break;
					case SocialMessageType.LEAVE_GROUP:
							break;
					case SocialMessageType.NEW_MEMBER_IN_GROUP:
							break;
					case SocialMessageType.ENERGY_GIFT:
						break;
						
						default: break;
						
						}//END switch
					
				
					}//END CHECK

				
			}//END LENGH ENTRIES
		}//END FOREACH
		
	}//END GET FROM MENU

	/// <summary>
	/// Looks up InboxPanel on RunnerMenu's canvas first, then IntroMenu's, waits one frame, and
	/// stops if neither is found. The tween is snapped back with duration 0 and then played forward
	/// over 0.5 s, and the panel hides after 3 s.
	/// </summary>
	IEnumerator IncomingChallengeNotice(SocialMessage sm)
	{
		Transform t = null;
		if (RunnerMenu._RM!=null)
		{
		t = RunnerMenu._RM.canvas.FindChild("InboxPanel");
		}
		else if (IntroMenu._IM!=null)
		{
			t = IntroMenu._IM.canvas.FindChild("InboxPanel");
		}
		yield return null;
		if (t==null)		yield break;
		t.FindChild("NoticeChallengePanel").gameObject.SetActive(true);
		t.FindChild("NoticeChallengePanel/Image").GetComponent<uTweenPosition>().duration = 0f;
		t.FindChild("NoticeChallengePanel/Image").GetComponent<uTweenPosition>().Play( PlayDirection.Reverse);
		t.FindChild("NoticeChallengePanel/Image").GetComponent<uTweenPosition>().duration = 0.5f;
		
		
		SoundList._SL.PlaySound((int)SoundList.Sounds.NOTIFY);
		t.FindChild("NoticeChallengePanel/Image").GetComponent<uTweenPosition>().Play( PlayDirection.Forward);

		
		yield return new WaitForSeconds(3);
		t.FindChild("NoticeChallengePanel").gameObject.SetActive(false);
		yield return null;
		
		
	}//END SHOW ONE NOTICE BY  ID
	
	
	
	
	public void FriendOnline(int fbID) //MESSAGE FROM FBAPI
	{
		StartCoroutine(IncomingOnlineNotice(fbID));
	}//END FRIENDZONE

	IEnumerator IncomingOnlineNotice(int fbID)
	{
		Transform t = null;
		if (RunnerMenu._RM!=null)
		{
			t = RunnerMenu._RM.canvas.FindChild("InboxPanel");
		}
		else if (IntroMenu._IM!=null)
		{
			t = IntroMenu._IM.canvas.FindChild("InboxPanel");
		}
		yield return null;
		if (t==null)		yield break;
		t.FindChild("NoticeOnlinePanel").gameObject.SetActive(true);
		// fbID is used directly as the key or index into friendsList.
		UserFB ufb = FacebookAPI._FB.friendsList[fbID];
		t.FindChild("NoticeOnlinePanel/Image").GetComponent<Image>().sprite = ufb.ICON;
		t.FindChild("NoticeOnlinePanel/Image/Text").GetComponent<Text>().text = "<color=#00FF41FF>"+ufb.NAME + "</color> online!";
		t.FindChild("NoticeOnlinePanel/Image").GetComponent<uTweenPosition>().duration = 0f;
		t.FindChild("NoticeOnlinePanel/Image").GetComponent<uTweenPosition>().Play( PlayDirection.Reverse);
		t.FindChild("NoticeOnlinePanel/Image").GetComponent<uTweenPosition>().duration = 0.5f;
		
		
		SoundList._SL.PlaySound((int)SoundList.Sounds.NOTIFY);
		t.FindChild("NoticeOnlinePanel/Image").GetComponent<uTweenPosition>().Play( PlayDirection.Forward);
		

		yield return new WaitForSeconds(3);
		t.FindChild("NoticeOnlinePanel").gameObject.SetActive(false);
		yield return null;
		
		
	}//END SHOW ONE NOTICE BY 



	bool CheckDoubles(SocialMessage sm)
	{
		foreach (SocialMessage item in myMessages)
		{
			if (item.timeStamp == sm.timeStamp && item.text == sm.text) return true;
		}

		return false;
	}//




	public static string SocialMessageToString(SocialMessage sm)
	{
		string s = DEL;
		s = s+ RECIVER + sm.reciver  + RECIVER;
		s = s+ TIMESTAMP +  sm.timeStamp + TIMESTAMP;
		s = s+ TYPE + (int)sm.type + TYPE;
		s = s+ TEXT +  sm.text + TEXT;
		s = s+ SENDER + sm.sender + SENDER;
		return s;
	}//END


	public static SocialMessage DecodeToSocialMessage(string s)
	{
		SocialMessage sm = new SocialMessage();
		sm.reciver = GetStringValue(s, RECIVER);
		sm.timeStamp = GetStringValue(s, TIMESTAMP);
		
		
		// A missing TYPE marker makes GetStringValue return "NONE", and int.Parse then throws a
		// FormatException.
		sm.type = (SocialMessageType)(int.Parse(GetStringValue(s, TYPE)));
		sm.text =  GetStringValue(s, TEXT);
		sm.sender = GetStringValue(s, SENDER);
		
		return sm;
		
		
	}//END DECODE SMSG
	
	public static string GetStringValue(string text, string valueCode)
	{
		
		string res = "NONE";
		
		text = "hack"+text;
		
		string[] parts = text.Split(new string[]{valueCode}, StringSplitOptions.None);
		
		if (parts == null) return res;
		
		if (parts.Length>1) res = parts[1];
		return res;
	}
	
	
	
	public void CreateAndSendMessage(string reciverID,  string text, SocialMessageType type)
	{
		SocialMessage sm = new SocialMessage();
		sm.timeStamp = GetCurrentTimeTotalSeconds().ToString();
		
		sm.reciver = reciverID;
		
		sm.text = text;
		sm.type = type;
		// The sender ID is read from entry 0 of the friends list.
		sm.sender = FacebookAPI._FB.friendsList[0].PLAYFAB_ID;
		
		string msg = SocialMessageToString(sm);
		
		PlayfabCloud._PC. SendMyMessage(msg,sm.reciver);
		
		Debug.Log("SEND MESSAGE "+ sm.type + " >> " + sm.text);

		
		
		
	}//END CREATE MESSAGE
	
	
	
	
	
	public  double GetSecondsFromLastOnline(long last)
	{
		
		// last must be in DateTime.ToBinary form, not a seconds count.
		DateTime lastDate = DateTime.FromBinary(last);
		TimeSpan elapsed = DateTime.UtcNow -lastDate;
		return elapsed.TotalSeconds;
		

	}//END  SECS
	public  double AddSeconds(int seconds)
	{
		return GetCurrentTimeTotalSeconds ()+seconds ;
		
		
	}//END  SECS
	
	public static long GetCurrentTimeTotalSeconds()
	{
		// Ticks counted from DateTime.MinValue, so the result is seconds since that date, not Unix
		// time.
		TimeSpan currentTime = new TimeSpan(DateTime.UtcNow.Ticks);
		return (long)currentTime.TotalSeconds;

		
	}//END TIME
	
	
	
}//END CLASS
