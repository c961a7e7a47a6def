/*
 * Wraps PlayFab client calls for login, cloud script settings, in-game messages, ads and
 * statistics, with _PC set in Awake as the static access point. LoginNoName signs in with a fixed
 * custom ID and, on success, calls OnPlayfabConnect. That method runs the matching cloud script
 * and hands the returned string settings to the ad managers and the redirect and invite fields.
 * Most other methods send one ExecuteCloudScript request and only log the outcome.
 * GetInboxAllMessages also clears the server inbox and passes the fetched inbox to
 * PlayerSocialManager. Every call is asynchronous, and its result arrives later through a
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;


//PlayFab
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

public class UserInfo
{
    public string NAME;
    public string FACEBOOK_ID;
    public string PLAYFAB_ID;
    public string REFFER_URL;
    public string PLATFORM; //Наименование платформы (ANDROID, IOS, FB)
}

public class PlayfabCloud : MonoBehaviour
{
    public static PlayfabCloud _PC;

    public Dictionary<string, string> setts; //Скачаные настройки

    //Ссылка редиректа установки
    private string redirectURL;

    public string inviteImageURL;

    private void Awake()
    {
        _PC = this;
    }

    #region ERROR
    /// <summary>
    /// Joins the HTTP code, the error name and message, and each ErrorDetails entry on its own line
    /// into one error log; the details stay empty when ErrorDetails is null.
    /// </summary>
    void OnApiCallError(PlayFabError err)
    {
        string httpError = string.Format("HTTP:{0}", err.HttpCode);
        string errorTitle = string.Format("ERROR:{0} -- {1}", err.Error, err.ErrorMessage);
        string errorDetails = string.Empty;

        if (err.ErrorDetails != null)
            foreach (var kv in err.ErrorDetails)
            {
                errorDetails += string.Format("{0} \n", kv.ToString());
            }
        Debug.LogError(string.Format("{0}\n {1}\n {2}\n", httpError, errorTitle, errorDetails));
    }
    #endregion

    #region LOGIN

    public void LoginNoName(string token)
    {
        // CreateAccount is false, so the login ends in the error callback if no account with this
        // custom ID exists.
        var request = new LoginWithCustomIDRequest
        {
            TitleId = PlayFabSettings.TitleId,
            CustomId = "PLAYFABGUESTACCOUNT",
            CreateAccount = false
        };

        PlayFabClientAPI.LoginWithCustomID(request, result =>
        {
            // Passes true, which in OnPlayfabConnect suppresses the settings dump and the stats
            // upload.
            OnPlayfabConnect(true);
        },
            (error) =>
            {
                Debug.Log("LoginNoName error>");
                OnApiCallError(error);
            });
    }

    /// <summary>
    /// Holds null until an OnPlayfabConnect call has succeeded.
    /// </summary>
    public string GetRedirectUrl()
    {
        return redirectURL;
    }

    #endregion


    #region ON_PLAYFAB_CONNECT

    public void OnPlayfabConnect(bool noname)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "OnPlayfabConnect",
            FunctionParameter = new { message = string.Empty, platform = Application.platform.ToString(), language = LocM2._LC2.GetCurrentLang()},
        };
        PlayFabClientAPI.ExecuteCloudScript(request,
            (result) =>
            {
                foreach (LogStatement i in result.Logs)
                {
                    Debug.Log("OnPlayfabConnect> " + i.Message);
                }
                setts = new Dictionary<string, string>();
                // The function result must be a flat JSON object of string values. The lookups
                // below use the indexer, so a missing key throws and skips every step after it.
                // currentTime is read as milliseconds since the Unix epoch, e.g. "1000" lands one
                // second past it.
                setts = PlayFabSimpleJson.DeserializeObject<Dictionary<string, string>>(result.FunctionResult.ToString());
                Debug.Log("OnPlayfabConnect by user " + setts["PlayFabID"] + " " + result.FunctionResult.ToString());

                //Применим все настройки рекламы
                AdManager._AM.DecodeSettingsString(setts["adSettings"]);

                //Применим настройки промежуточной рекламы
                MainAD._MA.SetTitles(setts["mainAdTitles"]);

                //Получим серверное время
                System.DateTime dtDateTime2 = new System.DateTime(1970, 1, 1).AddMilliseconds(double.Parse(setts["currentTime"]));// Длинный формат

                //Ссылка редиректа
                redirectURL = setts["redirectURL"];
                // The invite image URL is stored publicly, next to the private redirect URL.
                inviteImageURL = setts["inviteImageURL"];
                if (!noname)
                    foreach (KeyValuePair<string,string> i in setts)
                    {
                        Debug.Log(i.Key + ">>" + i.Value);
                    }

                // Stats are sent only when the server returns exactly "YES" and the session is not
                // the guest login.
                if (setts.ContainsKey("sendMyStats") && setts["sendMyStats"] == "YES" && !noname)
                    SendStats();
            }, (error) =>
            {
                Debug.Log(error.ErrorMessage);
            });
    }

    #endregion

    #region EVENTS

    //Прекеширование медиа мейнАД
    public void CacheMainAd(string adName)
    {
        Debug.Log("Cache by name>" + adName);
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "GetMainAdByName",
            FunctionParameter = new { name = adName },
        };
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            foreach (LogStatement i in result.Logs)
                Debug.Log("LOGS> " + i.Message);
            //Распарсим результат
            Debug.Log(result.FunctionResult);
            // The result is parsed into a string dictionary and handed to MainAD; on failure
            // MainAD is told through SetFaled instead.
            MainAD._MA.SetPrecachedString(PlayFabSimpleJson.DeserializeObject<Dictionary<string, string>>(result.FunctionResult.ToString()));
        }, (error) =>
        {
            MainAD._MA.SetFaled();
            Debug.Log(error.ErrorMessage);
        });
    }

    #endregion

    public void SendMyMessage(string mess, string reciverID)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "SendMessageInbox2",
            FunctionParameter = new { messReciverID = reciverID, mess = mess },
        };
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            Debug.Log(result.FunctionResult);
        }, (error) =>
        {
            Debug.Log(error.ErrorMessage);
        });
    }

    public void GetInboxAllMessages()
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "GetInbox",
            FunctionParameter = new { getCount = string.Empty },
        };
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            Debug.Log("GetInboxAllMessages>" + result.FunctionResult);
            // The clear request goes out before the fetched data is handed on, but the fetched
            // string is already in hand, so the clear does not change what PlayerSocialManager
            // receives.
            ClearInbox();
            PlayerSocialManager._PSM.SetInboxFromServer(result.FunctionResult.ToString());
        }, (error) =>
        {
            Debug.Log(error.ErrorMessage);
        });
    }

    void ClearInbox()
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "ClearInbox",
        };
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            Debug.Log("ClearInbox>" + result.FunctionResult);
        }, (error) =>
        {
            Debug.Log(error.ErrorMessage);
        });
    }

    public void SendFirst()
    {
        // Expects the returned dictionary to hold FETCH and RAW and the friends list to have at
        // least one entry; otherwise the request is never built.
        Dictionary<string, string> s = FacebookAPI._FB.GetFetch();
      
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "SendFirst",
            FunctionParameter = new { fetch = s["FETCH"], uRaw = s["RAW"], friendName = FacebookAPI._FB.friendsList[0].FULL_NAME, friendPPID = FacebookAPI._FB.friendsList[0].ID},
        };
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            Debug.Log("SendFirst>" + result.FunctionResult);
        }, (error) =>
        {
            Debug.Log(error.ErrorMessage);
        });
    }

    #region STATISTICK

    public void SetEvent(string name)
    {
        var request = new WriteClientPlayerEventRequest();
        request.EventName = name;
        // Both callbacks are empty, so success and failure leave no trace.
        PlayFabClientAPI.WritePlayerEvent(request,
        (result) =>
        {
        },
        (error) =>
        {
        });
    }

    internal void UpdateStatistics(string fieldName, int v)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "UpdateStats",
            FunctionParameter = new { key = fieldName, value = v },
        };
        // Only failures are logged; a successful update is silent.
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
        }, (error) =>
        {
            Debug.Log(error.ErrorMessage);
        });
    }

    /// <summary>
    /// Reached only from OnPlayfabConnect when the server asks for stats. The whole stats list
    /// travels as one string in a single cloud script call.
    /// </summary>
    private void SendStats()
    {
        //Отправку будем делать CloudFunction - дешевле 
        string st = StatsManager.ConvertStatsListToString(StatsManager._ST.statsList);
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "SendStats",
            FunctionParameter = new { statLine = st },
        };
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
        }, (error) =>
        {
            Debug.Log(error.ErrorMessage);
        });
    }


    #endregion

}
