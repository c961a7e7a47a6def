/*
 * Button that passes its mainID to IntroMenu's InboxButton when pressed.
 */
using UnityEngine;

public class FriendButton : MonoBehaviour 
{
	public int mainID;
	public string playFabID;

	void Start () 
	{
		
	}
	
	public void ChallengePanel()
    {
        IntroMenu._IM.InboxButton(mainID);
    }
}
