/*
 * Drives the main menu scene as a singleton that other scripts reach through _IM. Start runs a
 * staged intro. After that, ToggleState is the main path between menu states: it switches panels,
 * cameras and scene controllers, and records visited states in lastStates so BackButton and Escape
 * can step back. UI buttons call the public methods, which mostly forward to other singletons for
 * energy, stats, Facebook, challenges and localization. The GO button consumes energy, pulls the
 * current particle effect toward the key, then shows a loading screen before loading the level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using uTools;
using Facebook.Unity;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class IntroMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can rely on it only after this object has awoken.
    /// </summary>
    public static IntroMenu _IM;

    public RectTransform canvas;
    public Text coinsText;
    public Text gemsText;
    public Text starsText;
    public Text energyText;
    public Text facebookText;
    
    public RectTransform blackScreen;
    public Text loadingText;
    public RectTransform fbPanel;
    public RectTransform kangoballChallengePanel;
    public RectTransform botomPanel;
    public RectTransform storePanel;
    public RectTransform backButton;
    public RectTransform optionsPanel;
    public RectTransform innapPanel;
    public RectTransform inboxSignal;

 

    /// <summary>
    /// History of visited states used by BackButton. A state is added only once, and the list is
    /// cleared on entering INIT.
    /// </summary>
    private List<MenuState> lastStates = new List<MenuState>();
    /// <summary>
    /// Current state. ToggleState assigns it only after its switch, so the cases still see the
    /// state being left.
    /// </summary>
    public MenuState menuState;
    public MenuState lastState;

    /// <summary>
    /// Indexed by position in CamManage, which uses indexes 0 and 2 through 8, so the array needs
    /// at least nine entries.
    /// </summary>
    public Camera[] cameras;
    public Transform keyIntro;
    public GameObject rocketScene;
    public Image[] logoFly;

    /// <summary>
    /// Stops GOButton from starting a second GoButtonProcess while one is running.
    /// </summary>
    private bool goButtonProcess;

    public Image NoAdButton;


    private void Awake()
    {
        _IM = this;
    }

    void Start()
    {
        // Makes WaitForSeconds and Time.deltaTime in this scene's coroutines run at normal speed
        // even if timeScale was changed earlier.
        Time.timeScale = 1;
        StartCoroutine(StartDelay());
    }

    void Update()
    {
        EscLikeBack();
    }

    /// <summary>
    /// Escape in the INIT state quits the app; in any other state it acts like the on-screen back
    /// button.
    /// </summary>
    private void EscLikeBack()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (menuState == MenuState.INIT)
            {
                Application.Quit();
            }
            else
            {
                BackButton();
            }
        }
    }

    public void SuitAll()
    {
        SuitsManager._SM.SetKeyByType(keyIntro, SuitsManager.BodyType.INTRO);
    }

    /// <summary>
    /// Staged start-up: sets up the intro visuals, waits for Intro2 to finish initializing, then
    /// starts the camera move and the fade together. Each yield return null defers the following
    /// step by one frame.
    /// </summary>
    IEnumerator StartDelay()
    {
        SetTweeners();
        SuitAll();
        UpdateLogo();
        yield return StartCoroutine(Intro2._I2.Init());
        IntroScenarios._IS.IntroCamForward();
        StartCoroutine(FadeFromBlack(0.5f));
        yield return null;


        EnergyManager2._EM2.AddUpdateText(energyText);

        UpdateCoinsText();
        UpdateGemsText();
        UpdateStarsText();
        UpdateEnergyText();
        UpdateFacebookButton();
        yield return null;

        // menuState starts as INIT unless set in the inspector, so ToggleState(INIT) can return at
        // once; CamManage is called directly so the INIT cameras are on before the tutorial plays.
        if (GameMem._GM.tutorFirstShop)
        {
            CamManage(MenuState.INIT);
            yield return null;
            ToggleState(MenuState.INIT);
            yield return null;
            TutorFirstShop._TFS.Play();

        }
        else
        {
            // Opening on INIT shows an ad. Any other saved start state is entered and then reset
            // to INIT, so the following load opens on the home screen.
            if (GameMem._GM.initMenuState == MenuState.INIT)
            {
                CamManage(MenuState.INIT);
                AdManager._AM.ShowIt();
            }
            else
            {
                ToggleState(GameMem._GM.initMenuState);
                GameMem._GM.initMenuState = MenuState.INIT;
            }
        }
    }

    /// <summary>
    /// Fades the black overlay from opaque to transparent over time seconds, then hides it. t grows
    /// by deltaTime/time after each frame, so the first frame is fully black; with time 0.5 at 60
    /// frames per second the alpha reaches zero after about 30 frames.
    /// </summary>
    IEnumerator FadeFromBlack(float time)
    {
        blackScreen.gameObject.SetActive(true);
        Image screen = blackScreen.GetComponent<Image>();
        Color c = Color.black;
        float t = 0;


        while (t <= 1)
        {
            float s = Mathf.Lerp(1, 0, t);
            c.a = s;
            screen.color = c;
            yield return null;
            t += Time.deltaTime / time;
        }

        blackScreen.gameObject.SetActive(false);
    }
    // ReSharper disable once UnusedMember.Global
    public void UpdateCash()
    {
        UpdateCoinsText();
        UpdateGemsText();
    }

    private void UpdateCoinsText()
    {

        coinsText.text = StatsManager._ST.GetStats(StatsNames.MAIN_COINS).ToString();
    }

    private void UpdateGemsText()
    {
        gemsText.text = StatsManager._ST.GetStats(StatsNames.MAIN_GEMS).ToString();
    }

    private void UpdateStarsText()
    {
        // Shows level and star progress, e.g. level 5 with 3 of 10 stars reads "5 (3/10)".
        starsText.text = LevelManager._LM.charLevel.levelCount + " (" +
                         LevelManager._LM.charLevel.currentStars + "/" + LevelManager._LM.charLevel.starsToNext + ")";
    }

    public void UpdateEnergyText()
    {
        // When this option reads 2201, the whole energy block two levels above the text is hidden
        // and no count is computed.
        if (GameMem._GM.GetOptSaves(OptTypes.IE) == 2201)
        {
            energyText.transform.parent.parent.gameObject.SetActive(false);
            return;
        }

        // Plays the scale tween on the sibling Image in toggled direction, so alternate calls
        // animate it back and forth.
        energyText.transform.parent.FindChild("Image").GetComponent<uTweenScale>().Play(PlayDirection.Toggle);
        int energy = EnergyManager2._EM2.CalcCurrentEnergy();

        energyText.text = energy.ToString();


    }
    /// <summary>
    /// Writes the text as given, skipping the hide check and the tween of the parameterless
    /// overload.
    /// </summary>
    public void UpdateEnergyText(string text)
    {

        energyText.text = text;



    }

    public void UpdateFacebookButton()
    {
        // Logged-out users see the login prompt; logged-in users are greeted with the name held in
        // the first entry of the friends list.
        if (!FB.IsLoggedIn)
        {
            facebookText.text = LocM2._LC2.GetLocText("loginFBToPlayFriends", LocType.STATS);
        }
        else
        {
            facebookText.text = LocM2._LC2.GetLocText("hey", LocType.STATS) + "\n" + FacebookAPI._FB.friendsList[0].NAME + "!";
        }

    }

    // ReSharper disable once UnusedMember.Global
    public void FacebookButton()
    {
        Debug.Log("Facebook Button");
        // Logs in when logged out; otherwise toggles the friends panel.
        if (!FB.IsLoggedIn)
        {
            FacebookAPI._FB.LoginToFaceBook();
        }
        else
        {
            OpenFriendsPanel();
        }

    }

    public void ToggleState(MenuState newState)
    {
        ToggleState(newState, true);
    }

    public void ToggleStateNoFade(MenuState newState)
    {
        ToggleState(newState, false);
    }

    /// <summary>
    /// Shared by both public overloads. It returns early when the state does not change, and it
    /// keeps the store closed on the first run. Cameras are switched and the new state is recorded
    /// before the switch. The world buttons and rocket touch control are turned off for every state
    /// and re-enabled only by the MAP and ROCKET cases.
    /// </summary>
    private void ToggleState(MenuState newState, bool fade)
    {
        if (menuState == newState) return;
        if (GameMem._GM.IsFirstRun() && newState == MenuState.STORE) return;

        AnalyticsManager._AM.SendEvent("New Menu State >" + newState);
        if (fade)
        {
            StartCoroutine(FadeFromBlack(0.5f));
        }
        CamManage(newState);
        // Each state appears at most once in the history, so revisiting a state does not grow the
        // list.
        if (!lastStates.Contains(newState))
        {
            lastStates.Add(newState);
        }


        canvas.FindChild("WorldButtonsPanel").gameObject.SetActive(false);
        RocketManager._RM.TurnTouchController(false);
        switch (newState)
        {
            case MenuState.INIT:
                // Returning home empties the history, so Back from the next state goes straight to
                // INIT.
                lastStates.Clear();
                canvas.FindChild("RocketPanel").gameObject.SetActive(false);
                MapManager._MP.Turn(false);
                IntroTarget._IT.enabled = true;
                storePanel.gameObject.SetActive(false);
                botomPanel.gameObject.SetActive(true);
                backButton.gameObject.SetActive(false);
                innapPanel.gameObject.SetActive(false);
                // Leaving the store disables amulet dragging and saves the player.
                if (menuState == MenuState.STORE)
                {

                    Amulet._A.enabled = false;
                    AmuletDragIcon._AD.enabled = false;

                    LoadSave._LS.SavePlayer(string.Empty);

                }
                // Entering INIT or STORE from FB calls FB_00 again, which toggles the Facebook
                // panel off.
                if (menuState == MenuState.FB )
                {
                    IntroScenarios._IS.FB_00();
                }
                break;
            case MenuState.STORE:
                SoundList._SL.PlaySound(0);
                storePanel.gameObject.SetActive(true);
                botomPanel.gameObject.SetActive(false);
                backButton.gameObject.SetActive(true);
                fbPanel.gameObject.SetActive(false);
                innapPanel.gameObject.SetActive(false);
                Amulet._A.enabled = true;
                AmuletDragIcon._AD.enabled = true;
                if (menuState == MenuState.FB)
                {
                    IntroScenarios._IS.FB_00();
                }
                break;
            case MenuState.FB:
                SoundList._SL.PlaySound(4 );
                // Coming from STORE, FB is dropped from the history and BackButton runs a nested
                // ToggleState while menuState is still STORE. E.g. history [STORE] becomes [STORE,
                // FB], then [STORE]; SetLastStates resets it to [INIT]. The store is therefore
                // closed and the player saved before the panel is toggled and menuState becomes
                // FB.
                if (menuState == MenuState.STORE)
                {
                    lastStates.Remove(newState);
                    BackButton();
                }
                IntroScenarios._IS.FB_00();
                backButton.gameObject.SetActive(true);

                break;
            case MenuState.INNAP:
                storePanel.gameObject.SetActive(false);
                innapPanel.gameObject.SetActive(true);
                backButton.gameObject.SetActive(true);
                // Leaving the store for INNAP disables amulet dragging but, unlike INIT, does not
                // save.
                if (menuState == MenuState.STORE)
                {

                    Amulet._A.enabled = false;
                    AmuletDragIcon._AD.enabled = false;


                }
                break;
            case MenuState.MAP:
                IntroTarget._IT.enabled = false;
                backButton.gameObject.SetActive(true);
                storePanel.gameObject.SetActive(false);
                botomPanel.gameObject.SetActive(false);
                innapPanel.gameObject.SetActive(false);

                canvas.FindChild("WorldButtonsPanel").gameObject.SetActive(true);
                canvas.FindChild("RocketPanel").gameObject.SetActive(false);

                Amulet._A.enabled = false;
                AmuletDragIcon._AD.enabled = false;

                MapManager._MP.Turn(true);

                break;
            // ROCKET leaves the other panels as they were. It only turns on the rocket panel, the
            // rocket scene and touch control, and turns the map off.
            case MenuState.ROCKET:
                canvas.FindChild("RocketPanel").gameObject.SetActive(true);
                rocketScene.SetActive(true);
                RocketManager._RM.TurnTouchController(true);
                MapManager._MP.Turn(false);


                break;

        }
        // Assigned last so the cases above compare against the previous state.
        menuState = newState;
    }

    // ReSharper disable once UnusedMember.Global
    public void CoinsButton()
    {
        ToggleState(MenuState.INNAP);
        Debug.Log("Coins Button");
    }

    // ReSharper disable once UnusedMember.Global
    public void GemsButton()
    {
        ToggleState(MenuState.INNAP);
        Debug.Log("Gems Button");
    }

    // ReSharper disable once UnusedMember.Global
    public void StarsButton()
    {
        // The tasks panel does not open over the INNAP screen.
        if (menuState == MenuState.INNAP) return;

        Debug.Log("Stars Button");
        TasksPanel._TP.Toggle();
    }

    // ReSharper disable once UnusedMember.Global
    public void MapButton()
    {
        Debug.Log("Map Button");
        ToggleState(MenuState.MAP);

    }

    // ReSharper disable once UnusedMember.Global
    public void RocketButton()
    {

        Debug.Log("Rocket Button");
        ToggleState(MenuState.ROCKET);
    }

    // ReSharper disable once UnusedMember.Global
    public void StoreButton()
    {
        ToggleState(MenuState.STORE);
    }
    // ReSharper disable once UnusedMember.Global
    public void GOButton()
    {
        Debug.Log("GO Button");
        // A tap while the process runs is ignored.
        if (goButtonProcess == false)
            StartCoroutine(GoButtonProcess());
    }

    // ReSharper disable once UnusedMember.Global
    public void BackButton()
    {
        // Trims the history first: if its last entry is the current state, that entry is removed
        // and the new last entry is the previous screen. E.g. history [MAP, ROCKET] while in
        // ROCKET becomes [MAP], and Back enters MAP.
        SetLastStates();
        ToggleState(lastStates[lastStates.Count - 1]);
        Debug.Log("Back Button");
    }

    // ReSharper disable once UnusedMember.Global
    public void HomeButton()
    {



        ToggleState(MenuState.INIT);
        Debug.Log("Home Button");
    }

    private void SetLastStates()
    {

        // With fewer than two entries there is nothing to step back to, so the history becomes
        // [INIT] and Back goes home.
        if (lastStates.Count < 2)
        {
            lastStates.Clear();
            lastStates.Add(MenuState.INIT);
        }
        else if (lastStates[lastStates.Count - 1] == menuState)
        {
            lastStates.RemoveAt(lastStates.Count - 1);
        }
    }
    // ReSharper disable once UnusedMember.Global
    public void ResetButton()
    {
        Debug.Log("Reset Button");
        LoadSave._LS.ResetAll();
    }

    /// <summary>
    /// Loading screen. The overlay is shown but made transparent white, the menu is reset to INIT
    /// without a fade, and the top and bottom bars are hidden. After a one-second pause the logo
    /// appears and the text shows the load percentage each frame until LoadingProgress reports
    /// READY; then the level is loaded.
    /// </summary>
    IEnumerator StartGame()
    {

        blackScreen.gameObject.SetActive(true);
        blackScreen.localScale = Vector3.one;
        // No fade here, because the fade coroutine ends by hiding the overlay this method keeps on
        // screen.
        ToggleStateNoFade(MenuState.INIT);
        botomPanel.gameObject.SetActive(false);
        canvas.FindChild("TopPanel").gameObject.SetActive(false);


        blackScreen.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
        string loadingT = LocM2._LC2.GetLocText("loading", LocType.STATS);
        yield return new WaitForSeconds(1f);
        canvas.FindChild("Logo").gameObject.SetActive(true);
        loadingText.color = Color.white;
        LoadingProgress._LG.Init("01-1");
        while (!LoadingProgress._LG.READY)
        {
            yield return null;
            loadingText.text = loadingT + "... " + LoadingProgress._LG.round_load + "%";
        }
        loadingText.text = loadingT + "... 100%";
        LoadingProgress._LG.LoadLevel();
    }

    public void InboxButton(int friendID)
    {
       
        KangaballChallenge._KC.ChallengeFriend(friendID);
    }

    public void InviteButton()
    {
        Invite.InviteFriend();
    }

    /// <summary>
    /// Builds the debug console text from play time and stats.
    /// </summary>
    private void SetOptionsText()
    {
        TimeSpan gameTime = TimeSpan.FromSeconds(GameTimer._GT.GetAllGameTimer());
        // Days, hours and minutes, e.g. 90061 seconds gives 01:01:01; seconds are dropped.
        string formatGameTimer = string.Format("{0:00}:{1:00}:{2:00}", gameTime.Days, gameTime.Hours, gameTime.Minutes);

        // Fixed hierarchy path: renaming or reordering these objects under the canvas breaks the
        // lookup.
        Text text = canvas.FindChild("ConsolePanel").FindChild("WinPanel").FindChild("Panel").FindChild("Panel")
            .FindChild("Scroll View").FindChild("Viewport").GetChild(0).GetChild(0).GetComponent<Text>();
        text.text = "All Game Time: " + formatGameTimer + "\n";
        // Minutes of play per rewarded video, e.g. 120 minutes and 8 videos give every 15 minutes.
        float r = (int)gameTime.TotalMinutes / (float)StatsManager._ST.GetStats(StatsNames.TOTAL_REWARDED_VIDEO_SHOWS);
        text.text += "GAMETIME/AD: " + (int)gameTime.TotalMinutes + "/" + StatsManager._ST.GetStats(StatsNames.TOTAL_REWARDED_VIDEO_SHOWS) + " =  every " + r + " minutes\n";
        text.text += ">>>>>>> Timers <<<<<<\n";
        foreach (float timer in GameTimer._GT.timeList)
        {
            text.text += "Level time: " + timer + " sec\n";
        }



        text.text += ">>>>>>> STATS <<<<<<\n";
        Dictionary<StatsNames, int> stats = StatsManager._ST.statsList;

        text.text += ">>>>>>> TOTAL <<<<<<\n";
        // Entries are grouped by name: those containing TOTAL_, then those containing MAX_, then
        // every entry again.
        foreach (KeyValuePair<StatsNames, int> stat in stats)
        {
            if (!stat.Key.ToString().Contains("TOTAL_")) continue;
            text.text += stat.Key + ": " + stat.Value + "\n";
        }

        text.text += ">>>>>>> MAX <<<<<<\n";
        foreach (KeyValuePair<StatsNames, int> stat in StatsManager._ST.statsList)
        {
            if (!stat.Key.ToString().Contains("MAX_")) continue;
            text.text += stat.Key + ": " + stat.Value + "\n";
        }

        text.text += ">>>>>>> ALL <<<<<<\n";
        foreach (KeyValuePair<StatsNames, int> stat in StatsManager._ST.statsList)
        {
            text.text += stat.Key + ": " + stat.Value + "\n";
        }


    }

    /// <summary>
    /// Consumes energy first; without it, only the no-energy panel opens. With energy, the bars are
    /// hidden unless on the map and the go animation plays. After 0.4 seconds the current effect's
    /// particles are steered toward the key, and the game starts a second later.
    /// </summary>
    IEnumerator GoButtonProcess()
    {
        goButtonProcess = true;
        bool energy = EnergyManager2._EM2.GetEnergy();

        if (energy)
        {
            if (menuState != MenuState.MAP)
            {
                botomPanel.gameObject.SetActive(false);
                canvas.FindChild("TopPanel").gameObject.SetActive(false);
            }
            UpdateEnergyText();
            MapManager._MP.AnimateGo();
            if (Intro_Key._IK != null)
            {
                Intro_Key._IK.SetPreRun();
            }
            yield return new WaitForSeconds(0.4f);
            if (WimpManager._WM.currentWimp != null && Intro_Key._IK != null)
            {
                Transform key = Intro_Key._IK.transform;
                ParticleSystem w = WimpManager._WM.currentWimp.GetComponent<ParticleSystem>();
                // Particles are copied out, changed and written back, since ParticleSystem exposes
                // them only through GetParticles and SetParticles.
                ParticleSystem.Particle[] particles = new ParticleSystem.Particle[w.particleCount];
                int count = w.GetParticles(particles);
                for (int i = 0; i < count; ++i)
                {
                    Vector3 vel = key.position - particles[i].position;
                    // Adds a roughly unit-length push toward the key; the 0.001 keeps the division
                    // finite when a particle sits on the key. E.g. a particle 4 units away gets a
                    // velocity change of length about 1.
                    particles[i].velocity += vel * (1 / (vel.magnitude + 0.001f));
                }
                w.SetParticles(particles, count);
            }
            yield return new WaitForSeconds(1);
            // StartGame runs as its own coroutine, so the guard below is released a frame later
            // while loading continues.
            StartCoroutine(StartGame());
        }
        else
        {
            ShowNoEnergyPanel();
        }

        yield return null;
        goButtonProcess = false;
    }

    private void ShowNoEnergyPanel()
    {
        Transform panel = canvas.FindChild("NoEnergyPanel");

        panel.gameObject.SetActive(true);

        // The rewarded-video option shows only when IsRewarded returns a non-empty collection.
        panel.FindChild("Panel/RewardedPanel").gameObject.SetActive(AdManager._AM.IsRewarded().Count > 0);
    }

    // ReSharper disable once UnusedMember.Global
    public void GetRewardedEnergy()
    {
        CloseNoEnergyPanel();
        EnergyManager2._EM2.GetRewardedVideo();
    }

    public void GetMoreEnergy()
    {
        CloseNoEnergyPanel();
        ToggleState(MenuState.INNAP);
    }

    // ReSharper disable once UnusedMember.Global
    public void CloseNoEnergyPanel()
    {
        canvas.FindChild("NoEnergyPanel").gameObject.SetActive(false);
    }

    // ReSharper disable once UnusedMember.Global
    public void ButtonDebug()
    {
        MyConsole._MC.ShowHideConsole();
    }

    /// <summary>
    /// Switches every camera off, turns on the set for the state, then drops cameras 2, 3, 4 and 7
    /// if GetHQ is false. Camera 5 stays on in every state. E.g. INIT with GetHQ false leaves
    /// cameras 0 and 5.
    /// </summary>
    private void CamManage(MenuState state)
    {
        foreach (Camera cam in cameras)
        {
            cam.enabled = false;
        }

        switch (state)
        {
            case MenuState.INIT:
                cameras[0].enabled = true;
                cameras[2].enabled = true;
                cameras[3].enabled = true;
                cameras[4].enabled = true;
                cameras[7].enabled = true;

                break;

            case MenuState.MAP:
                cameras[3].enabled = true;
                cameras[4].enabled = true;
                cameras[6].enabled = true;
                break;

            case MenuState.STORE:
            case MenuState.INNAP:
            case MenuState.FB:
                cameras[0].enabled = true;
                cameras[2].enabled = true;
                cameras[3].enabled = true;
                cameras[4].enabled = true;
                break;

            case MenuState.ROCKET:
                cameras[8].enabled = true;
                break;
        }

        if (!GetHQ())
        {
             
            cameras[2].enabled = false;
            cameras[3].enabled = false;
            cameras[4].enabled = false;
            cameras[7].enabled = false;
        }
        cameras[5].enabled = true;

    }

    public void NoAd()
    {
        // Flips between 0 and 1 and persists the choice under MYAD.
        GameMem._GM.myAd = GameMem._GM.myAd == 0 ? 1 : 0;
        PlayerPrefs.SetInt("MYAD", GameMem._GM.myAd);
        SetNoAD();
    }

    private void SetNoAD()
    {
        // 0 shows a grey button labelled off; 1 shows a green button labelled on.
        NoAdButton.color = GameMem._GM.myAd == 0 ? Color.grey : Color.green;
        NoAdButton.transform.GetChild(0).GetComponent<Text>().text = GameMem._GM.myAd == 0 ? "Random AD OFF" : "Random AD ON";
    }

    /// <summary>
    /// Child i of the rocket root is active only if RocketManager reports part i, so the children
    /// must be ordered by part index.
    /// </summary>
    private void SetupRocket(Transform rootRocket)
    {
        for (int i = 0; i < rootRocket.childCount; i++)
        {
            rootRocket.GetChild(i).gameObject.SetActive(RocketManager._RM.IsPart(i));
        }
    }

    // ReSharper disable once UnusedMember.Global
    public void MapCameraButton()
    {
        MapManager._MP.SwitchCameraMode();
        Debug.Log("SwitchCamButton");
    }

    // ReSharper disable once UnusedMember.Global
    public void OffTweeners()
    {
        // Flips the stored flag between 0 and 1. GetHQ reads the same key, so the camera set
        // changes at the next CamManage call.
        int b = PlayerPrefs.GetInt("OffTweners");
        b = b == 0 ? 1 : 0;
        bool g = b == 0 ? true : false;
        PlayerPrefs.SetInt("OffTweners", b);
    }

    private void SetTweeners()
    {
        int b = PlayerPrefs.GetInt("OffTweners");
        bool g = b == 0 ? true : false;

    }


    /// <summary>
    /// True while the OffTweners preference is 0, which is also what GetInt returns when it is
    /// unset.
    /// </summary>
    private bool GetHQ()
    {
        int b = PlayerPrefs.GetInt("OffTweners");
        bool g = b == 0 ? true : false;
        return g;
    }




    // ReSharper disable once UnusedMember.Global
    public void SetSound()
    {
        GameMem._GM.soundOn = !GameMem._GM.soundOn;
        GameMem._GM.SaveSoundMusicMode();
        SetupOptButtons();
    }

    // ReSharper disable once UnusedMember.Global
    public void SetMusic()
    {
        GameMem._GM.musicOn = !GameMem._GM.musicOn;
        // Music restarts only when TurnMusic returns true.
        if (SoundList._SL.TurnMusic(GameMem._GM.musicOn))
            SoundList._SL.PlayMusic();
        GameMem._GM.SaveSoundMusicMode();
        SetupOptButtons();
    }


    // ReSharper disable once UnusedMember.Global
    public void StartRocketButton()
    {
        Debug.Log("Start Rocket Button");
        WorldManager._WM.SwitchWorld();
    }
    // ReSharper disable once UnusedMember.Global
    public void SetVisAllMap()
    {
        GameMem._GM.mapNoFogOfWar = !GameMem._GM.mapNoFogOfWar;
        MapManager._MP.UpdateMap();
    }
    // ReSharper disable once UnusedMember.Global
    public void SetMoonAvaible()
    {
        GameMem._GM.moonAvaible = !GameMem._GM.moonAvaible;
     
    }

    public void OptionsButton()
    {
        Debug.Log("Options Button");
        ReLangOptions();
        SetupOptButtons();
        optionsPanel.gameObject.SetActive(true);
    }


    public void CloseOptionsButton()
    {

        // Re-localizes every LocMe in the scene, the store, the in-app menu if present, and the
        // logo after a possible language change.
        LocMe[] texts = FindObjectsOfType<LocMe>();
        foreach (LocMe l in texts) l.LocIt();
        Store._S.ReLang();
        if (InnapMenu._IM != null)
        {
            InnapMenu._IM.ReLang();
        }
        UpdateLogo();
        optionsPanel.gameObject.SetActive(false);
    }
     public void UpdateLogo()
    {
        foreach (Image lf in logoFly)
        {
            lf.sprite = LocM2._LC2.logoFly;
        }
    }
    /// <summary>
    /// Only the options panel is re-localized while it is open; the rest waits for
    /// CloseOptionsButton.
    /// </summary>
    private void ReLangOptions()
    {
        LocMe[] texts = optionsPanel.gameObject.GetComponentsInChildren<LocMe>();
        foreach (LocMe l in texts) l.LocIt();
    }

    // ReSharper disable once UnusedMember.Global
    public void SwitchLang()
    {
        LocM2._LC2.SwitchNextLang();
        ReLangOptions();
        SetupOptButtons();
    }

    private void SetupOptButtons()
    {
        string k = GameMem._GM.musicOn ? "on" : "off";

        optionsPanel.FindChild("Panel/Panel/GreenPanel/MusicPanel/Button/Text").GetComponent<Text>().text =
            LocM2._LC2.GetLocText(k, LocType.STATS);

        k = GameMem._GM.soundOn ? "on" : "off";

        optionsPanel.FindChild("Panel/Panel/GreenPanel/SoundPanel/Button/Text").GetComponent<Text>().text =
            LocM2._LC2.GetLocText(k, LocType.STATS);
    }


    // ReSharper disable once UnusedMember.Global
    public void ShowConsole()
    {
        SetOptionsText();
        canvas.FindChild("ConsolePanel").gameObject.SetActive(true);
    }

    // ReSharper disable once UnusedMember.Global
    public void CloseConsole()
    {
        canvas.FindChild("ConsolePanel").gameObject.SetActive(false);
    }

    // ReSharper disable once UnusedMember.Global
    public void CloseCallChallenge()
    {
        KangaballChallenge._KC.CloseChallengePanel();
    }

    public void StartCallChallengeGems()
    {
        // Without at least one gem the player is sent to INNAP; otherwise a one-gem bet is set
        // before the challenge starts.
        if (StatsManager._ST.GetStats(StatsNames.MAIN_GEMS) < 1)
        {
            ToggleState(MenuState.INNAP);
            return;
        }
        KangaballChallenge.ChallengeBet bet = new KangaballChallenge.ChallengeBet();
        bet.type = KangaballChallenge.BetType.GEMS;
        bet.cost = 1;
        KangaballChallenge._KC.SetCurrentBet(bet);
        KangaballChallenge._KC.StartCallChallenge();
    }

    public void StartCallChallenge()
    {
        KangaballChallenge._KC.StartCallChallenge();
    }

    public void AcceptChallenge()
    {
        KangaballChallenge._KC.AcceptChallenge();
    }

    public void DeclineChallenge()
    {
        KangaballChallenge._KC.DeclineChallenge();
    }

    /// <summary>
    /// Both open and close call FB_00, which toggles the panel, so each acts as a toggle.
    /// </summary>
    public void OpenFriendsPanel()
    {
        IntroScenarios._IS.FB_00();
    }

    // ReSharper disable once UnusedMember.Global
    public void CloseFriendsPanel()
    {
        IntroScenarios._IS.FB_00();
    }

    public void FB_Options()
    {
        FacebookAPI._FB.OptionsFacebook();
    }

    /// <summary>
    /// Menu screens. INIT is the home screen and the first value, so it is the default for an unset
    /// field.
    /// </summary>
    public enum MenuState
    {
        INIT,
        FB,
        STORE,
        INNAP,
        MAP,
        ROCKET
    }
}
