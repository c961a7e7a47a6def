/*
 * Drives the runner scene's UI: in-run counters, pause, the end-of-run result panel with its
 * animated tally, restart and home navigation, and rewarded-video doubling. Other code reaches it
 * through the static _RM set in Awake. Visible counters are tracked in a dictionary: a panel is
 * registered when its value turns positive, then hidden and dropped at zero. AddResult fills two
 * parallel lists that FinalCountdown drains row by row into the coin, ball and gem totals. The
 * shared skip flag lets CloseResultPanel first cut the animation short and then close the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class RunnerMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last RunnerMenu to wake overwrites it.
    /// </summary>
    public static RunnerMenu _RM;

    public Text metersText;
    public Text coinsText;
    public Text ballsText;
    public Text potsText;

    public RectTransform canvas;
    public RectTransform rhinoPanel;
    public GameObject resultPrefab;

    public Transform camAmulet;

    /// <summary>
    /// Shared by FinalCountdown, CountDown and CloseResultPanel: false while the tally animates,
    /// true once it has finished or been cut short.
    /// </summary>
    private bool skip;
    /// <summary>
    /// Blocks ButtonRestart while RestartProcess waits; RestartProcess is the only code that sets
    /// it.
    /// </summary>
    private bool restartProcess;

    private enum CounterType
    {
        DISTANCE,
        COINS,
        GEMS,
        BALLS,
        POTS,
        HEARTS,
        BONUS
    }

    /// <summary>
    /// Parallel to resultCounters: entry i holds the total for row i (0 coins, 1 balls, 2 gems).
    /// Both lists are appended in AddResult and cleared by FinalCountdown, so their indexes must
    /// stay aligned.
    /// </summary>
    public  List<int> resultCountersID = new List<int>();
    public List<Text> resultCounters = new List<Text>();
    /// <summary>
    /// Counters now shown, keyed by type; only CheckCounter, ResetCounters and UpdateAllCounters
    /// change it.
    /// </summary>
    private Dictionary<CounterType, Text> counters = new Dictionary<CounterType, Text>();

    /// <summary>
    /// Gem total read at the end of FinalCountdown; ShowRewardedVideo grants it again when a reward
    /// is earned.
    /// </summary>
    private int totalCoins;

    void Awake()
    {
        _RM = this;
        // Looks up both objects by name and overrides any inspector values, so "Canvas" and
        // "RhinoPanel" with a child must exist in the scene.
        canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        rhinoPanel = canvas.FindChild("RhinoPanel").GetChild(0).GetComponent<RectTransform>();
    }
    void Start()
    {

    }

    void Update()
    {
        EscLikeBack();

    }

    /// <summary>
    /// Escape acts like the home button; Update checks it once per frame.
    /// </summary>
    private void EscLikeBack()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            ButtonHome();
    }

    public void UpdateMeters(string v)
    {
        // Writes the text directly, without the show/hide handling the other counters get.
        metersText.text = v;
    }

    public void UpdateGems(int v)
    {

        // The Text is looked up by path on every call, but CheckCounter stores it only when the
        // type is first registered.
        bool check = CheckCounter(CounterType.GEMS, canvas.FindChild("CountersPanel").FindChild("GemsPanel").FindChild("Text").GetComponent<Text>(), v);
        if (!check) return;

        counters[CounterType.GEMS].text = v.ToString();
    }

    public void UpdateCoins(int v)
    {
        bool check = CheckCounter(CounterType.COINS, canvas.FindChild("CountersPanel").FindChild("CoinsPanel").FindChild("Text").GetComponent<Text>(), v);
        if (!check) return;

        counters[CounterType.COINS].text = v.ToString();

    }

    public void UpdateBalls(int v)
    {

        bool check = CheckCounter(CounterType.BALLS, canvas.FindChild("CountersPanel").FindChild("BallsPanel").FindChild("Text").GetComponent<Text>(), v);
        if (!check) return;

        counters[CounterType.BALLS].text = v.ToString();
        // Every positive update also toggles the scale tween on the icon beside the text.
        counters[CounterType.BALLS].rectTransform.parent.FindChild("Image").GetComponent<uTools.uTweenScale>().Toggle();
    }

    public void UpdatePots(int v)
    {

        bool check = CheckCounter(CounterType.POTS, canvas.FindChild("CountersPanel").FindChild("PotsPanel").FindChild("Text").GetComponent<Text>(), v);
        if (!check) return;

        counters[CounterType.POTS].text = v.ToString();
        counters[CounterType.POTS].rectTransform.parent.FindChild("Image").GetComponent<uTools.uTweenScale>().Toggle();

    }

    public void UpdateHearts(int v)
    {
        bool check = CheckCounter(CounterType.HEARTS, canvas.FindChild("CountersPanel").FindChild("HeartsPanel").FindChild("Text").GetComponent<Text>(), v);
        if (!check) return;

        counters[CounterType.HEARTS].text = v.ToString();
        counters[CounterType.HEARTS].rectTransform.parent.FindChild("Image").GetComponent<uTools.uTweenScale>().Toggle();
    }

    public void UpdateBonus(int v)
    {
        bool check = CheckCounter(CounterType.BONUS, canvas.FindChild("CountersPanel").FindChild("BonusPanel").FindChild("Text").GetComponent<Text>(), v);
        if (!check) return;

        counters[CounterType.BONUS].text = v.ToString();
    }

    /// <summary>
    /// Keeps the registry in step with v. A positive v registers text if the type is new and shows
    /// its parent panel. Zero or below hides the panel and unregisters the type. Returns true only
    /// for v of at least 1, so callers skip the write otherwise. Example: UpdateCoins(5) shows the
    /// coin panel and writes 5; a later UpdateCoins(0) hides it and leaves the text at 5.
    /// </summary>
    private bool CheckCounter(CounterType type,Text text,int v)
    {

        bool have = counters.ContainsKey(type);

        #region set
        if (v > 0)
        {
            if (!have)
                counters.Add(type, text);

            counters[type].transform.parent.gameObject.SetActive(true);
        }
        else
            if (have && v < 1)
            {
                counters[type].transform.parent.gameObject.SetActive(false);
                counters.Remove(type);
            }
        #endregion

        if (v < 1) return false;

        return true;

    }

    public void PauseButton()
    {
        Debug.Log("PauseButton");

        // Any non-zero scale counts as running and goes to 0; 0 goes back to 1.
        Time.timeScale = Time.timeScale > 0 ? 0 : 1;
        TasksPanel._TP.Toggle();

        // True when the game is now paused; it drives the timer pause and the amulet camera.
        bool turn = (Time.timeScale > 0) ? false : true;

        GameTimer._GT.Pause(turn);

        camAmulet.gameObject.SetActive(turn);
    }

    public void ResetCounters()
    {

        // Hides every registered panel and empties the registry, so the next positive update
        // registers each counter again.
        foreach (var c in counters)
        {
            c.Value.transform.parent.gameObject.SetActive(false);
        }

        counters.Clear();
        

    }

    public void UpdateAllCounters()
    {
        // Re-applies the show/hide rule from each counter's current text, then empties the
        // registry so later updates register afresh.
        foreach (var c in counters)
        {
            CheckCounter(c.Key, c.Value, int.Parse(c.Value.text));
        }

        counters.Clear();

    }

    public void ShowCounters(bool turn)
    {
        canvas.FindChild("CountersPanel").gameObject.SetActive(turn);
    }

    public void ShowPauseButton(bool turn)
    {
        canvas.FindChild("PauseButton").gameObject.SetActive(turn);
    }

    public void ShowResultPanel()
    {
        // Prepares the panel before the tally: the button gets its localized skip label but stays
        // hidden until FinalCountdown shows it. The three totals restart at 0, and the rewarded
        // offer stays hidden until CheckRewarded decides.
        RectTransform resultPanel = canvas.FindChild("ResultPanel").GetComponent<RectTransform>();

        Text buttonText = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("PanelButton").FindChild("Button").GetChild(0).GetComponent<Text>();
        buttonText.text = LocM2._LC2.GetLocText("skip", LocType.STATS);
        buttonText.transform.parent.gameObject.SetActive(false);

        //title panel
        Text titlePanel = resultPanel.FindChild("Panel").FindChild("Image").FindChild("TotalPanel").FindChild("Text").GetComponent<Text>();
        titlePanel.text = LocM2._LC2.GetLocText("total", LocType.STATS);

        Text coinsTotal = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("Image").FindChild("TotalPanel").FindChild("Panel").FindChild("PanelCoins").FindChild("Text").GetComponent<Text>();
        Text ballsTotal = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("Image").FindChild("TotalPanel").FindChild("Panel").FindChild("PanelBalls").FindChild("Text").GetComponent<Text>();
        Text gemsTotal = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("Image").FindChild("TotalPanel").FindChild("Panel").FindChild("PanelGems").FindChild("Text").GetComponent<Text>();

        coinsTotal.text = "0";
        ballsTotal.text = "0";
        gemsTotal.text = "0";

        canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("RewardedPanel").gameObject.SetActive(false);

        resultPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Appends one row under the scroll view content and returns its transform. spriteID indexes
    /// IconsManager's icons, and counter picks which total the row feeds. The row's value text is
    /// kept so FinalCountdown can count it down.
    /// </summary>
    public Transform AddResult(string desc, int val, int spriteID, int counter)
    {
        RectTransform scrollPanel = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("Image").FindChild("Scroll View").GetChild(0).GetChild(0).GetComponent<RectTransform>();

        var prefab = GameObject.Instantiate(resultPrefab);
        RectTransform newPrefab = prefab.GetComponent<RectTransform>();
        newPrefab.SetParent(scrollPanel, false);

        newPrefab.FindChild("Image").GetComponent<Image>().sprite = IconsManager._IM.icons[spriteID];
        newPrefab.FindChild("Desc").GetComponent<Text>().text = desc;

        Text v = newPrefab.FindChild("Val").GetComponent<Text>();
        v.text = val.ToString();

        //add to counterID
        resultCountersID.Add(counter);
        resultCounters.Add(v);

        return newPrefab.transform;

    }

    /// <summary>
    /// Counts each row into its total in the order added, waiting 0.5 s between rows unless skipped
    /// or on the last row. When done it marks the tally finished, relabels the button Ok and drains
    /// both lists. If the gem total is positive, it checks whether to offer the rewarded video.
    /// </summary>
    public IEnumerator FinalCountdown()
    {
        skip = false;

        Text coinsTotal = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("Image").FindChild("TotalPanel").FindChild("Panel").FindChild("PanelCoins").FindChild("Text").GetComponent<Text>();
        Text ballsTotal = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("Image").FindChild("TotalPanel").FindChild("Panel").FindChild("PanelBalls").FindChild("Text").GetComponent<Text>();
        Text gemsTotal = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("Image").FindChild("TotalPanel").FindChild("Panel").FindChild("PanelGems").FindChild("Text").GetComponent<Text>();

        Text buttonText = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("PanelButton").FindChild("Button").GetChild(0).GetComponent<Text>();
        buttonText.transform.parent.gameObject.SetActive(true);

        totalCoins = 0;

        for (int i = 0; i < resultCounters.Count; i++)
        {
            // Default for any ID the switch does not match.
            Text tt = coinsTotal;
            switch (resultCountersID[i])
            {
                case 0://fire/coin
                    tt = coinsTotal;
                    break;
                case 1://ball
                    tt = ballsTotal;
                    break;
                case 2://gem
                    tt = gemsTotal;
                    break;
            }

            yield return StartCoroutine(CountDown(resultCounters[i], tt));

            if ((skip == false) && (i < resultCounters.Count - 1))
            {
                yield return new WaitForSeconds(0.5f);

            }
            else
                yield return null;
        }

        // Marks the tally finished, so the next CloseResultPanel closes the panel instead of
        // skipping.
        skip = true;

        buttonText.text = "Ok";

        resultCounters.Clear();
        resultCountersID.Clear();

        // totalCoins comes from the gem total, the value ShowRewardedVideo later doubles.
        totalCoins = int.Parse(gemsTotal.text);

        if (totalCoins > 0)
            CheckRewarded();
    }

    /// <summary>
    /// Moves fromT's number into toT with a growing step. The step starts at 1, rises by 1 each
    /// time more than 0.1 s has built up, and is subtracted every frame. At 60 fps it rises about
    /// every sixth frame: from 30 the first frames read 29, 28, 27, then drops come by 2, then 3.
    /// At the end toT holds to + from, and fromT is restored to its original number and greyed out.
    /// </summary>
    IEnumerator CountDown(Text fromT,Text toT)
    {
        int from = int.Parse(fromT.text);
        int to = int.Parse(toT.text);
        int step = 1;

        int current = from;

        // The loop sound starts only when there is something to count, though UnLoop runs either
        // way.
        if (current > 0)
            SoundList._SL.LoopSound(11);

        float stepTimer = 0;

        while ((current > 0)&&(!skip))
        {
            stepTimer += Time.deltaTime;
            if (stepTimer > 0.1f)
            {
                step++;
                stepTimer = 0;
            }

            current -= step;
            // Clamps an overshooting step so toT never passes to + from.
            if (current < 0) current = 0;
            fromT.text = current.ToString();
            toT.text = (to+(from - current)).ToString();
            yield return null;
        }

        // Sets the exact final sum, which also covers a skip that stopped the loop early.
        toT.text = (to + from).ToString();

        if (skip == false)
            yield return new WaitForSeconds(0.05f);

        SoundList._SL.UnLoop();

        yield return null;

        fromT.text = from.ToString();
        fromT.color = Color.gray;
    }

    /// <summary>
    /// Works in two presses through skip. While the tally runs, a press sets skip so CountDown and
    /// FinalCountdown stop waiting, and relabels the button. Once skip is true, a press hides the
    /// panel, reports ResultOK and resets skip for the next run.
    /// </summary>
    public void CloseResultPanel()
    {
        Text buttonText = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("PanelButton").FindChild("Button").GetChild(0).GetComponent<Text>();
        if (skip == false)
        {
            skip = true;
            buttonText.text = "Ok";
        }
        else
        {
            canvas.FindChild("ResultPanel").gameObject.SetActive(false);
            GameManager._GM.ResultOK();
            skip = false;
        }        
    }

    public void ShowAboProposition(string aboText,int balls,int price)
    {
        Transform panel = canvas.FindChild("AboProposition");
        panel.GetChild(0).FindChild("Text").GetComponent<Text>().text = aboText;
        panel.GetChild(0).FindChild("BallsPanel").FindChild("Text").GetComponent<Text>().text = "x "+ balls;
        // Shows the deal's total cost: for price 3 and balls 5 the button reads 15 and the balls
        // label reads x 5.
        panel.GetChild(0).FindChild("DealButton").FindChild("Text").GetComponent<Text>().text = (price*balls).ToString();
        panel.GetChild(0).FindChild("KangoballButton").FindChild("Text").GetComponent<Text>().text = LocM2._LC2.GetLocText("kangoball!", LocType.MESSAGES);
        panel.gameObject.SetActive(true);
    }

    public void KangoballButton()
    {
        CloseAboProposition();
        GameManager._GM.KangoButton();
    }

    public void DealButton()
    {
        CloseAboProposition();
        GameManager._GM.DealButton();
    }

    public void CloseAboProposition()
    {
        canvas.FindChild("AboProposition").gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the timer and saves before leaving. On a first run whose run has ended, the tutorial
    /// panel is shown instead of loading the intro scene.
    /// </summary>
    public void ButtonHome()
    {
        GameTimer._GT.StopTimer();
        LoadSave._LS.SavePlayer(string.Empty);

        if (GameMem._GM.IsFirstRun()&&GameManager._GM.endRun)
            GetComponent<Tutorial>().ShowFirstRunPanel();
        else
            Application.LoadLevel(MySceneManager._SceneM.scenes[(int)MySceneManager.Scene.INTRO]);

    }

    public void ButtonRestart()
    {
        if (GameMem._GM.IsFirstRun() && GameManager._GM.endRun)
        {
            GetComponent<Tutorial>().ShowFirstRunPanel();
            return;
        }

        // Restart is accepted only in the Game or Results menu and while restartProcess is clear.
        // The ad is shown before Restart2 checks energy.
        if ((GameManager._GM.gameMenu == GameManager.GameMenu.Game) || (GameManager._GM.gameMenu == GameManager.GameMenu.Results))
        {
            if (!restartProcess)
            {
                AdManager._AM.ShowIt();
                Restart2();
            }
        }

    }

    private void Restart2()
    {
        // Without energy the player is sent home; otherwise the restart button's energy label is
        // refreshed before the run restarts.
        bool hasEnergy = EnergyManager2._EM2.GetEnergy();
        if (!hasEnergy)
        {
            ButtonHome();
            return;
        }

        Transform button = canvas.FindChild("TasksPanel").FindChild("ButtonsPanel").FindChild("ButtonRestart").GetComponent<Transform>();
        button.FindChild("Energy").GetChild(0).GetComponent<Text>().text = EnergyManager2._EM2.CalcCurrentEnergy().ToString();
        SoundList._SL.PlaySound(5);

        RealRestart();
    }

    /// <summary>
    /// Same steps as Restart2, but holds restartProcess through a half-second WaitForRealSeconds
    /// wait, which keeps ButtonRestart from starting another restart meanwhile.
    /// </summary>
    IEnumerator RestartProcess()
    {
        restartProcess = true;

        bool hasEnergy = EnergyManager2._EM2.GetEnergy();
        if (!hasEnergy)
        {
            ButtonHome();
            yield break;
        }

        Transform button = canvas.FindChild("TasksPanel").FindChild("ButtonsPanel").FindChild("ButtonRestart").GetComponent<Transform>();
        button.FindChild("Energy").GetChild(0).GetComponent<Text>().text = EnergyManager2._EM2.CalcCurrentEnergy().ToString();
        SoundList._SL.PlaySound(5);

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));//waitResult

        restartProcess = false;
        yield return null;

        RealRestart();
    }

    /// <summary>
    /// PauseButton toggles, so the new run resumes only if time was frozen beforehand.
    /// </summary>
    private void RealRestart()
    {
        GameManager._GM.StartRunner2();

        PauseButton();
    }

    public void ButtonResume()
    {
        PauseButton();
    }

    public void ToggleStarsPanel()
    {
        TasksPanel._TP.ToggleStarsPanel();
    }

    public void Final()
    {
        StartCoroutine(FinalRunP());
    }

    IEnumerator FinalRunP()
    {
        yield break;
    }

    public void ButtonDebug()
    {

    }

    public void FadeFromBlack()
    {
        canvas.FindChild("BlackScreen").GetComponent<uTools.uTweenAlpha>().Play(uTools.PlayDirection.Forward);
    }

    /// <summary>
    /// Shows the black screen and resets its alpha tween to its start value, ready for
    /// FadeFromBlack to play it forward.
    /// </summary>
    public void SetBlack()
    {
        Transform bs = canvas.FindChild("BlackScreen");
        bs.gameObject.SetActive(true);
        bs.GetComponent<uTools.uTweenAlpha>().SetCurrentValueToStart();
    }

    public void CheckRewarded()
    {
        // First runs never see the rewarded offer.
        if (GameMem._GM.IsFirstRun()) return;

        canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("RewardedPanel").gameObject.SetActive(AdManager._AM.IsRewarded().Count > 0);
    }

    public void GetRewardedVideo()
    {
        Debug.Log("GetRewardedButton");
        if (AdManager._AM.IsRewarded().Count > 0)
        {
            StartCoroutine(ShowRewardedVideo());
        }
    }

    /// <summary>
    /// Hides the offer first so it can't be pressed again during the ad. The stat is counted
    /// whether or not a reward follows. On a reward, totalCoins gems are granted once more and the
    /// shown total is doubled: with 40 gems counted, 40 are added and the total reads 80.
    /// </summary>
    IEnumerator ShowRewardedVideo()
    {
        canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("RewardedPanel").gameObject.SetActive(false);

        yield return StartCoroutine(AdManager._AM.ShowRewarded(false));

        StatsManager._ST.AddStats(StatsNames.TOTAL_DOUBLE_GEMS_REWARDED_VIDEO, 1);

        if (AdManager._AM.GetReward())
        {
            yield return new WaitForSeconds(0.1f);

            SoundList._SL.PlaySound(12);

            Debug.Log("REWARD PLAYER!> " + totalCoins * 2);

            StatsManager._ST.AddGems(totalCoins, StatsManager.TypeCollect.REWARDED_VIDEO);

            Text gemsTotal = canvas.FindChild("ResultPanel").FindChild("Panel").FindChild("Image").FindChild("TotalPanel").FindChild("Panel").FindChild("PanelGems").FindChild("Text").GetComponent<Text>();
            gemsTotal.text = (totalCoins * 2).ToString();
        }
        else
            Debug.Log("No REWARD");
    }

    public void StoreButton()
    {
        // Records which intro menu to open, then leaves through ButtonHome.
        GameMem._GM.initMenuState = IntroMenu.MenuState.STORE;
        ButtonHome();
    }

    public void MapButton()
    {
        GameMem._GM.initMenuState = IntroMenu.MenuState.MAP;
        ButtonHome();
    }

    public void AcceptChallenge()
    {
        KangaballChallenge._KC.AcceptChallenge();
    }
}
