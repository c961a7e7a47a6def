/*
 * Drives the in-app store panel: its buttons pass product ids to Purchaser._P, which starts the
 * store purchase and then calls InnapProcess to show a blocking wait panel. Purchaser's callbacks
 * set innapState to COMPLETE or FAIL, and the BuyProcess coroutine polls that state each frame
 * before hiding the panel. UpdateCash refreshes the coin, gem and star labels and hides the energy
 * item once it is owned. SetupStore runs in Awake and reads localized prices, so Purchaser._P and
 * its store controller must already be set by then.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;


public class InnapMenu : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake; Purchaser checks it for null before reporting results or refreshing
    /// labels.
    /// </summary>
    public static InnapMenu _IM;
    public RectTransform topPanel;
    public bool open = false;
    public Text coinsText;
    public Text gemsText;
    public Text starsText;

    internal enum InnapState { NONE, WAIT, COMPLETE, FAIL }
    /// <summary>
    /// Shared with Purchaser: WAIT while a purchase is pending, set to COMPLETE or FAIL by its
    /// callbacks, and back to NONE by BuyProcess.
    /// </summary>
    internal InnapState innapState = InnapState.NONE;


    void Awake() {
        _IM = this;
        SetupStore();
    }

    void OnEnable() {
        open = true;
        if (topPanel != null) {
            topPanel.gameObject.SetActive(true);
            UpdateCash();
        }
    }
    void OnDisable() {
        open = false;
        if (topPanel != null) {
            topPanel.gameObject.SetActive(false);
        }
    }

    public void EnergyInfinite() {
        Debug.Log("Energy Infinite Button");
        Purchaser._P.BuyProductMyID(Purchaser.energyinfinite);
    }
    public void Gems10() {
        Debug.Log("Gems 10 Button");
        Purchaser._P.BuyProductMyID(Purchaser.gems10);
    }
    public void Coins5000() {
        Debug.Log("Coins5000 Button");
        Purchaser._P.BuyProductMyID(Purchaser.coins5000);
    }
    public void RestoreButton() {
        Debug.Log("Restore Button");
        Purchaser._P.RestorePurchases();
    }
    public void CloseButton() {
        Debug.Log("Close Button");
        gameObject.SetActive(false);

        if (topPanel != null)
            topPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// When coinsText is unassigned, IntroMenu._IM refreshes its own labels instead; the store list
    /// is rechecked in either case. Only coinsText is tested, so gemsText and starsText must be
    /// assigned whenever it is.
    /// </summary>
    public void UpdateCash() {
        if (coinsText != null) {
            UpdateCoinsText();
            UpdateGemsText();
            UpdateStarsText();
        }
        else if (IntroMenu._IM != null) {
            IntroMenu._IM.UpdateCash();
        }

        CheckAlreadyBought();
    }
    void UpdateCoinsText() {
        coinsText.text = StatsManager._ST.GetStats(StatsNames.MAIN_COINS).ToString();
    }
    void UpdateGemsText() {
        gemsText.text = StatsManager._ST.GetStats(StatsNames.MAIN_GEMS).ToString();
    }
    void UpdateStarsText() {
        // Formats as level then progress, e.g. level 4 with 12 of 30 stars shows "4 (12/30)".
        starsText.text = LevelManager._LM.charLevel.levelCount + " (" + LevelManager._LM.charLevel.currentStars + "/" + LevelManager._LM.charLevel.starsToNext + ")";
    }
    /// <summary>
    /// The child paths must match the prefab hierarchy, because FindChild returns null for a
    /// missing path and the next call would then throw.
    /// </summary>
    void SetupStore() {
        var panel = GetComponent<RectTransform>();
        var scrollPanel = panel.FindChild("Scroll View/Viewport/Panel").GetComponent<RectTransform>();


        scrollPanel.FindChild("Energy/Panel/Text (1)").GetComponent<Text>().text = Purchaser._P.GetTextPrice(Purchaser.energyinfinite);
        

        scrollPanel.FindChild("10Gems/Panel/Text (1)").GetComponent<Text>().text = Purchaser._P.GetTextPrice(Purchaser.gems10);

        scrollPanel.FindChild("5000Coins/Panel/Text (1)").GetComponent<Text>().text = Purchaser._P.GetTextPrice(Purchaser.coins5000);

        UpdateCash();
    }
    void CheckAlreadyBought() {
        var panel = GetComponent<RectTransform>();
        var scrollPanel = panel.FindChild("Scroll View/Viewport/Panel").GetComponent<RectTransform>();

        // Hides the Energy entry once the IE option holds 2201, the value
        // Purchaser.ProcessPurchase stores after the energyinfinite purchase.
        scrollPanel.FindChild("Energy").gameObject.SetActive(!(GameMem._GM.GetOptSaves(OptTypes.IE) == 2201));
    }

    public void ReLang() {
        var loc = gameObject.GetComponentsInChildren<LocMe>();
        for (var i = 0; i < loc.Length; i++) {
            loc[i].LocIt();
        }
    }

    /// <summary>
    /// The guard keeps a second tap from starting a parallel wait while one is active.
    /// </summary>
    public void InnapProcess() {
        if (innapState == InnapState.NONE) {
            StartCoroutine(BuyProcess());
        }
    }

    private IEnumerator BuyProcess() {
        innapState = InnapState.WAIT;

        // The block panel is a sibling under the same parent; its first child holds the message
        // text.
        var blockPanel = transform.parent.FindChild("InnapBlockPanel");
        blockPanel.GetChild(0).GetComponent<Text>().text = LocM2._LC2.GetLocText("pleaseWait", LocType.STATS) + "!";
        blockPanel.gameObject.SetActive(true);


        // Polls once per frame; if neither Purchaser callback arrives, the panel stays up.
        while (innapState == InnapState.WAIT) {
            yield return null;
        }

        // On failure the message changes and the panel stays until Fire1 is pressed.
        if (innapState == InnapState.FAIL) {
            blockPanel.GetChild(0).GetComponent<Text>().text = LocM2._LC2.GetLocText("checkInternet", LocType.STATS) + "!";
            while (!Input.GetButtonDown("Fire1")) {
                yield return null;
            }
        }

        if (innapState == InnapState.COMPLETE) {
            
        }

        blockPanel.gameObject.SetActive(false);
        // Returning to NONE lets InnapProcess start a new wait.
        innapState = InnapState.NONE;
    }
}
