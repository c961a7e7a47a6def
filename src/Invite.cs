/*
 * Sends a Facebook mobile app invite, but only while a Facebook session is logged in. When PlayFab
 * supplies a redirect URL, the link is built from it plus the first friend's Facebook and PlayFab
 * IDs. Otherwise a fixed app link is used. The callback only logs an error or a cancellation.
 */
using UnityEngine;

using Facebook.Unity;

public static class Invite
{
    public static void InviteFriend()
    {
        if (!FB.IsLoggedIn) return;

        string prefixUrl = PlayfabCloud._PC.GetRedirectUrl();

        string facebookID = string.Empty;
        string playfabID = string.Empty;

        string url = string.Empty;

        if (prefixUrl == string.Empty)
        {
            Debug.Log("REDIRECT URL IS EMPTY!");
            url = "https://fb.me/APP_LINK_ID";
        }
        else
        {
            prefixUrl += "invite_android.php?fb_id=";
            // Needs at least one entry in friendsList; both IDs come from the first friend.
            facebookID = FacebookAPI._FB.friendsList[0].ID;
            playfabID = FacebookAPI._FB.friendsList[0].PLAYFAB_ID;

            url = prefixUrl + facebookID + "&pf_id="+ playfabID;
        }

        Debug.Log(">>>" + url + "<<<");

        System.Uri link = new System.Uri(url);

        string imageURL = PlayfabCloud._PC.inviteImageURL;
        System.Uri imageLink = new System.Uri(imageURL);


        FB.Mobile.AppInvite(
            link,
            imageLink,
            SetInviteCallBack
            );
    }

    static void SetInviteCallBack(IAppInviteResult result)
    {
        Debug.Log("Callback: " + result.RawResult.ToString());

        if (result.Error != null)
        {
            Debug.Log(result.Error.ToString());
            return;
        }
        else if (result.Cancelled)
        {
            Debug.Log("Canceled");
            return;
        }
    }
}
