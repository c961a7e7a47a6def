/*
 * Fetches, caches and shows a full-screen in-house ad whose data comes through PlayfabCloud.
 * SetTitles sets the title list and refresh interval from JSON. Init starts InitAd, which asks for
 * the current title through CacheAd every interval while cacheStatus is NONE or FAILED.
 * SetPrecachedString and SetFaled end the PROCESS wait; a new ad then has its image downloaded,
 * and a video ad also waits for VideoReady. Show pauses the game and builds the panel from
 * Resources. Close restores time, reports the reward to AdManager and sets NONE so the next fetch
 * can start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using PlayFab;
using System;

public class MainAD : MonoBehaviour
{
    public static MainAD _MA;
    [SerializeField]
    private string[] titles; //Стринги к именем базы данных для подгрузки рекламы.
    [SerializeField]
    private MainAdUnit currentAd;
    private RectTransform currentPanel;
    private Transform screenRaw;
    [SerializeField]
    private CacheStatus cacheStatus;
    private int current;
    //platform
    private Platform mainPlatform;
    //process lock
    private bool showAdProcess;
    public bool initAd;
    [SerializeField]
    float cacheTime = 10f;        //Время обновления блока рекламы в секундах
    /// <summary>
    /// Unscaled seconds since the last fetch attempt; counts only while no ad is cached or being
    /// fetched.
    /// </summary>
    public float cacheTimer;
    //status controll
    private bool videoReady;

    void Awake()
    {
        _MA = this;
        // The platform is fixed here; it picks the download button sprite.
        mainPlatform = Platform.GOOGLE_PLAY;
    }

    //Запускает выгрузку МЕЙН Рекламы с Плей фаб
    public void Init()
    {
        // Clearing coroutines and initAd first lets a repeated Init restart the loop instead of
        // adding a second one; this also stops any ShowAd or CacheAd in progress.
        StopAllCoroutines();
        initAd = false;
        EnableMainAd();
    }

    #region//interface
    public void SetTitles(string tt)
    {
        // Interval from the JSON becomes cacheTime in seconds; the JSON keys must match the
        // MainAdSetts field names.
        MainAdSetts ms = JsonUtility.FromJson<MainAdSetts>(tt);
        titles = ms.Titles;
        cacheTime = ms.Interval;
    }

    public void EnableMainAd()
    {
        if (!initAd)
        {
            StartCoroutine(InitAd());
        }
    }

    public void Show()
    {
        // showAdProcess stays true until Close or VideoEnd, so calls while an ad is up do nothing.
        if (!showAdProcess)
        {
            StartCoroutine(ShowAd());
        }
    }
    #endregion

    #region//ad
    private void CreateAdPanel()
    {
        if (currentPanel != null)
        {
            Destroy(currentPanel.gameObject);
        }

        GameObject main = GameObject.Find("Canvas");
        GameObject prefab = Instantiate( Resources.Load<GameObject>("MainAd/MainAD") );
        currentPanel = prefab.GetComponent<RectTransform>();
        // Parented to the object named Canvas without keeping world position, so the prefab's own
        // layout applies.
        currentPanel.SetParent(main.GetComponent<RectTransform>(), false);
        Resources.UnloadUnusedAssets();
    }

    private void SetupAdPanel()
    {
        currentPanel.FindChild("Panel").FindChild("BorderBack").FindChild("ScreenImage").GetComponent<Image>().sprite = currentAd.image;
        screenRaw = currentPanel.FindChild("Panel").FindChild("BorderBack").FindChild("ScreenVideo");
        //Close button
        Button closeButton = currentPanel.FindChild("Panel").FindChild("CloseButton").GetComponent<Button>();
        closeButton.onClick.AddListener(() => CloseButton());
        closeButton.gameObject.SetActive(false);
    }

    private void TurnCloseButton(bool turn)
    {
        currentPanel.FindChild("Panel").FindChild("CloseButton").gameObject.SetActive(turn);
    }

    private void ShowScreen(AdType adType)
    {
        string screenName = string.Empty;
        switch(adType)
        {
            case AdType.FULL_BANNER:
                screenName = "ScreenImage";
                //1
                currentPanel.FindChild("Panel").FindChild("BorderBack").FindChild("ScreenVideo").gameObject.SetActive(false);
                break;
            case AdType.VIDEO:
                screenName = "ScreenVideo";
                //1
                currentPanel.FindChild("Panel").FindChild("BorderBack").FindChild("ScreenImage").gameObject.SetActive(false);
                break;
        }
        //2
        currentPanel.FindChild("Panel").FindChild("BorderBack").FindChild(screenName).
            FindChild("DownloadButton").GetComponent<Image>().sprite = LoadDownloadButtonImage(mainPlatform);
        currentPanel.FindChild("Panel").FindChild("BorderBack").FindChild(screenName).
            FindChild("DownloadButton").gameObject.SetActive(true);
        currentPanel.FindChild("Panel").FindChild("BorderBack").FindChild(screenName).gameObject.SetActive(true);
        Button adButton = currentPanel.FindChild("Panel").FindChild("BorderBack").FindChild(screenName).GetComponent<Button>();
        // A video ad calls this again to switch to its banner, so listeners are cleared first to
        // keep the handler from being added twice.
        adButton.onClick.RemoveAllListeners();
        adButton.onClick.AddListener(() => AdButton());
    }

    #endregion
    internal void SetFaled()
    {
        cacheStatus = CacheStatus.FAILED;
    }

    private void Close()
    {
        // Setting NONE lets InitAd start counting toward the next fetch again.
        showAdProcess = false;
        Destroy(currentPanel.gameObject);
        cacheStatus = CacheStatus.NONE;
        Time.timeScale = 1f;
        AdManager._AM.SetAdState(AdState.COMPLETE);
        AdManager._AM.SetReward(true);
        StatsManager._ST.IncStat(StatsNames.TOTAL_MAIN_REWARDED_VIDEO);
        AdManager._AM.showRewardedProcess = false;
        SoundList._SL.TurnMusic(GameMem._GM.musicOn);
    }
    
    IEnumerator ShowAd()
    {
        showAdProcess = true;
        // The game is paused during the ad; the frame-by-frame yields below still run because null
        // yields do not depend on timeScale.
        Time.timeScale = 0f;
        CreateAdPanel();
        yield return null;
        SetupAdPanel();
        yield return null;
        currentPanel.FindChild("Panel").gameObject.SetActive(true);
        yield return null;
        switch(currentAd.type)
        {
            case AdType.VIDEO:
                ShowScreen(AdType.VIDEO);
                // A video ad starts with music off and no close button, while a banner shows its
                // close button at once.
                SoundList._SL.TurnMusic(false);
                break;
            case AdType.FULL_BANNER:
                ShowScreen(AdType.FULL_BANNER);
                TurnCloseButton(true);
                break;
        }

        // Waits until Close or VideoEnd clears showAdProcess.
        while (showAdProcess)
        {
            yield return null;
        }
    }

    IEnumerator InitAd()        //Запуск обновления рекламы.Каждое N время
    {
        initAd = true;
        cacheTimer = 0f;
        while (true)
        {
            // The timer holds while the status is PROCESS, PRECACHED or CACHED. With cacheTime 10,
            // the first fetch starts 10 unscaled seconds after Init. With no titles the timer
            // still resets but nothing is fetched.
            if (cacheStatus == CacheStatus.NONE || cacheStatus == CacheStatus.FAILED)
            {
                cacheTimer += Time.unscaledDeltaTime;
                if (cacheTimer >= cacheTime)
                {
                    cacheTimer = 0f;
                    if (titles.Length > 0)
                    {
                        yield return StartCoroutine(CacheAd());
                    }
                }
            }
            yield return null;
        }
    }

    IEnumerator CacheAd()
    {
        cacheStatus = CacheStatus.PROCESS;
        PlayfabCloud._PC.CacheMainAd( titles[current] );
        // Waits for SetPrecachedString or SetFaled to move the status on.
        while (cacheStatus == CacheStatus.PROCESS)
        {
            yield return null;
        }
        //check ad
        if (cacheStatus == CacheStatus.FAILED)
        {
            // The status stays FAILED, so InitAd retries after another interval; current is not
            // advanced, so the same title is tried again.
            currentAd = null;
            yield break;
        }
        //new ad add texture
        if (cacheStatus == CacheStatus.PRECACHED)
        {
            yield return StartCoroutine(LoadMeImage(currentAd.imageUrl, delegate (Sprite result)
            {
                currentAd.image = result;
            }));
            //chech video
            if (currentAd.type == AdType.VIDEO)
            {
                // A new video ad is not marked cached until VideoReady sets videoReady.
                videoReady = false;
                while (!videoReady)
                {
                    yield return null;
                }
            }
            IncCurrent();
        }
        //if ad in cache - change ad
        if (cacheStatus == CacheStatus.CACHED)
        {
            if (currentAd.type == AdType.VIDEO)
            {
                // Same ad as before, so a video ad is marked ready without waiting.
                videoReady = true;
            }
            IncCurrent();
        }
        // Both success paths end at CACHED, which makes IsAd true and holds InitAd's timer.
        cacheStatus = CacheStatus.CACHED;
    }

    void IncCurrent()
    {
        // Cycles through titles: with three titles, index 2 goes back to 0.
        current++;
        if (current >= titles.Length)
        {
            current = 0;
        }
    }

    void VideoReady()
    {
        Debug.Log("Video downloaded!");
        videoReady = true;
    }

    void VideoEnd()
    {
        // After the video the panel stays up as a banner with its close button, while ShowAd
        // finishes.
        ShowScreen(AdType.FULL_BANNER);
        TurnCloseButton(true);
        showAdProcess = false;
        Debug.Log("Video end!");
    }

    //prccached news
    public void SetPrecachedString(Dictionary<string,string> settings)
    {
        //Set ad
        MainAdUnit pcMa = new MainAdUnit();
        // Each listed key must be present or the dictionary indexer throws; Type is parsed as the
        // AdType number (0 banner, 1 video).
        pcMa.setts = settings;

        //urls
        pcMa.imageUrl = settings["ImageUrl"];
        pcMa.videoUrl = settings["VideoUrl"];
        pcMa.name = settings["ProductName"];
        pcMa.googlePlayUrl = settings["GooglePlayUrl"];
        pcMa.appStoreUrl = settings["AppstoreUrl"];
        pcMa.type = (AdType)int.Parse( settings["Type"] );

        if (currentAd != null)
        {
            // Same product name and type as the held ad keeps that ad and its image and goes
            // straight to CACHED, skipping the download.
            if (currentAd.name == pcMa.name && currentAd.type == pcMa.type)
            {
                //nothing change                
                Debug.Log("YES!>");
                cacheStatus = CacheStatus.CACHED;
                return;
            }
        }
        Debug.Log("NO!>");
        //cache new ad
        currentAd = pcMa;
        cacheStatus = CacheStatus.PRECACHED;
    }

    //any
    public IEnumerator LoadMeImage(string url, Action<Sprite> result)
    {
        // On a download error the callback gets null; otherwise the image is loaded into a new
        // texture and wrapped in a sprite covering the whole texture with a centred pivot.
        WWW wwwLoader = new WWW(url);
        yield return wwwLoader;
        if (wwwLoader.error != null)
        {
            result(null);
        }
        else
        {
            Texture2D textFb = new Texture2D(128, 128, TextureFormat.DXT1, false);
            yield return url;
            wwwLoader.LoadImageIntoTexture(textFb);
            result(Sprite.Create(textFb, new Rect(0, 0, textFb.width, textFb.height), new Vector2(0.5f, 0.5f)));
        }
        wwwLoader.Dispose();
        yield return null;
    }

    //View buttons logic
    public void AdButton()
    {
        Debug.Log("MainAd Button");
        // The Google Play link is opened whatever mainPlatform is; a video ad then switches to its
        // banner with the close button.
        string url = currentAd.googlePlayUrl;
        Application.OpenURL(url);
        //change ad image
        if (currentAd.type == AdType.VIDEO)
        {
            ShowScreen(AdType.FULL_BANNER);
            TurnCloseButton(true);
        }
    }

    public void CloseButton()
    {
        Close();
    }

    public bool IsAd()
    {
        // True only from a finished CacheAd until Close resets the status.
        return cacheStatus == CacheStatus.CACHED;
    }

    public enum CacheStatus
    {
        NONE,
        PROCESS,
        PRECACHED,
        CACHED,
        FAILED
    }

    public enum AdType
    {
        FULL_BANNER,
        VIDEO
    }

    public enum Platform
    {
        GOOGLE_PLAY,
        APPSTORE
    }

    //Others
    private Sprite LoadDownloadButtonImage(Platform platform)
    {
        Sprite[] buttonIcons = Resources.LoadAll<Sprite>("MainAd/downloads");
        // The platform's enum number indexes the loaded sprites, so GOOGLE_PLAY takes the first.
        return buttonIcons[(int)platform];
    }

    #region// structure
    /// <summary>
    /// Field names match the keys read from the settings JSON.
    /// </summary>
    public struct MainAdSetts
    {
        public string[] Titles;
        public int Interval;
    }
    #endregion
}
