/*
 * Drives the store panel: it builds one button per market item, shows the selected item's icon,
 * localized texts, prices and buy button, runs the buy confirmation, and lets bought items be
 * dragged onto amulet slots. Start builds the buttons, then shows item 7. After that, ItemButton,
 * ReLang, ShowActiveSlotItem and purchases all redraw through ShowItemDescription, which records
 * currentID for TakeMe, DragIcon and SetItemToSlot. A drag starts in CheckForDragItemButton, which
 * enables this component so Update can measure the pointer travel and choose between scrolling and
 * spawning a drag icon. Item 11 is excluded from dragging and icon animation, and its panel ends
 * with only a gem price.
 */
using UnityEngine;
using uTools;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Store : MonoBehaviour
{
    /// <summary>
    /// Singleton reference assigned in Awake; StoreItemButton reaches the store through it.
    /// </summary>
    public static Store _S;
#pragma warning disable 0649
    public GameObject itemButtonPrefab;
    public Camera uiCam;
    /// <summary>
    /// Index 0 is used for bought items and index 1 for unbought ones, on both the detail image and
    /// the list buttons; item 11's detail image always gets index 0.
    /// </summary>
    public Material[] iconsMats;
#pragma warning restore 0649

    /// <summary>
    /// Set by CheckForDragItemButton when a bought item's button is pressed, and cleared by Update
    /// on release or once the travel has been judged.
    /// </summary>
    private bool drag = false;
    /// <summary>
    /// Item whose button started the drag; Update shows it before spawning the icon.
    /// </summary>
    private int dragID = 0;
    /// <summary>
    /// Screen position at the press, compared against the current pointer to get the travel vector.
    /// </summary>
    private Vector2 initDragPos;
    /// <summary>
    /// Disabled while an icon drag is under way so the list doesn't move with it, and re-enabled on
    /// release, on a sideways move or by ForceOff.
    /// </summary>
    public ScrollRect scroll;

    /// <summary>
    /// When set, Update keeps judging the gesture and measures travel to forceMousePos instead of
    /// Input.mousePosition.
    /// </summary>
    public bool forceDrag = false;
    public Vector2 forceMousePos;

    // Use this for initialization
    private void Awake()
    {
        _S = this; 
    }
    void Start()
    {
        SetupItems();
        ShowItemDescription(7);
    }

    private void SetupItems()
    {
        // Walks a fixed child chain under ItemsScroll down to the scroll content, so a change in
        // that hierarchy breaks this lookup.
        RectTransform content = IntroMenu._IM.storePanel.FindChild("ItemsScroll").GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>();

        // Sort slots 0 to 15 are scanned in order, so buttons appear by shopSort and, within one
        // slot, in marketList order; an item whose shopSort lies outside 0..15 gets no button.
        for (int i = 0; i < 16; i++)
        {
            foreach (ShopItem item in GamesMarket._Market.marketList)
            {
                if (item.shopSort == i)
                {
                    GameObject itemButton = Instantiate(itemButtonPrefab);
                    // The name carries the sort slot, not the item ID, so items sharing a shopSort
                    // also share a name.
                    itemButton.name = "shop_item_" + i.ToString();
                    itemButton.GetComponent<StoreItemButton>().mainID = item.ID;
                    itemButton.GetComponent<Image>().sprite = GamesMarket._Market.iconsList[item.iconID];
                    // Passing false keeps the prefab's local transform values under the content
                    // rather than preserving its world position.
                    itemButton.GetComponent<RectTransform>().SetParent(content.transform, false);
                }
            }
        }

        // Applies the bought or unbought materials and starts the scale tweens on the newly made
        // buttons.
        EnableScrollAnimation();
    }

    /// <summary>
    /// ID of the item on the detail panel; TakeMe, DragIcon, SetItemToSlot, UpdateItem and ReLang
    /// all act on it.
    /// </summary>
    private int currentID = 0;
    public void ItemButton(int id)
    {
        Debug.Log("ItemButton " + id);
        ShowItemDescription(id);
    }

    /// <summary>
    /// Redraws the whole detail panel. Each call first hides both prices, shows the buy button and
    /// stops the icon tween, then turns pieces back on from the item's state, so the result never
    /// depends on what was shown before.
    /// </summary>
    private void ShowItemDescription(int id)
    {
        currentID = id;
        ShopItem item = GamesMarket._Market.GetMarketItem(id);

        RectTransform itemDescr = IntroMenu._IM.storePanel.FindChild("ItemAndAmulet").FindChild("Item").GetComponent<RectTransform>();
        Image itemImage = itemDescr.FindChild("TopPanel").FindChild("ItemImage").GetComponent<Image>();

        itemImage.sprite = GamesMarket._Market.iconsList[item.iconID];
        itemDescr.FindChild("TopPanel").FindChild("TitlePanel").FindChild("Title").GetComponent<Text>().text = LocM2._LC2.GetLocText(item.locName, LocType.ITEMS);

        Text priceCoinText = itemDescr.FindChild("TopPanel").FindChild("TitlePanel").FindChild("CoinPricePanel").FindChild("Text").GetComponent<Text>();
        Text priceGemText = itemDescr.FindChild("TopPanel").FindChild("TitlePanel").FindChild("GemPricePanel").FindChild("Text").GetComponent<Text>();

        Text descrText = itemDescr.FindChild("DescriptionPanel").FindChild("Panel").FindChild("Text").GetComponent<Text>();
        Text reqText = itemDescr.FindChild("ButtonsPanel").FindChild("ReqPanel").FindChild("ReqText").GetComponent<Text>();


        RectTransform buyBtn = itemDescr.FindChild("ButtonsPanel").FindChild("BuyButton").GetComponent<RectTransform>();
        RectTransform gemPanel = itemDescr.FindChild("TopPanel").FindChild("TitlePanel").FindChild("GemPricePanel").FindChild("GemImage").GetComponent<RectTransform>();
        RectTransform coinPanel = itemDescr.FindChild("TopPanel").FindChild("TitlePanel").FindChild("CoinPricePanel").FindChild("CoinImage").GetComponent<RectTransform>();

        descrText.text = LocM2._LC2.GetLocText(item.locName, LocType.ITEMS_DESC);

        coinPanel.parent.gameObject.SetActive(false);
        gemPanel.parent.gameObject.SetActive(false);

        buyBtn.GetChild(0).GetComponent<Text>().text = LocM2._LC2.GetLocText("buy", LocType.STATS);

        SetButton(buyBtn, true);
        itemImage.GetComponent<uTweenScale>().enabled = false;

        bool bought = item.bought;

        bool levelable = false;
        if (item.levels > 0)
        {
            levelable = true;
        }

        // Levelable items other than 11 append one localized line per level: with levels 3 the
        // keys are locName_1, locName_2 and locName_3. A line containing "error" is skipped, the
        // text "zero" adds nothing, and the line for currentLevel is wrapped in a color tag.
        if (levelable && item.ID != 11)
        {
            for (int i = 0; i < item.levels; i++)
            {
                string loc = LocM2._LC2.GetLocText(item.locName + "_" + (i + 1), LocType.ITEMS_LEVEL_DESC);
                if (!loc.Contains("error"))
                {
                    if (i + 1 == item.currentLevel)
                    {
                        loc = "<color=#E8009EFF>" + loc + "</color>";
                    }

                    if (loc != "zero") descrText.text += "\n" + loc;
                }
            }
        }

        if (item.ID != 11)
        {
            itemImage.material = bought ? iconsMats[0] : iconsMats[1];
        }
        else
        {
            itemImage.material = iconsMats[0];
        }


        // Only permanent items can turn a price on here; for any other item both price panels stay
        // hidden from the reset above.
        if (item.permanent)
        {
            // Bought or levelable: a bought item animates, a bought single-level item loses its
            // buy button, and a levelable item is priced at its next level.
            if ((bought) || (levelable))
            {
                if (bought)
                {
                    itemImage.GetComponent<uTweenScale>().enabled = true;
                }

                if (!levelable)
                {
                    SetButton(buyBtn, false);
                    gemPanel.parent.gameObject.SetActive(false);
                    coinPanel.parent.gameObject.SetActive(false);
                }


                if (levelable)
                {
                    // currentLevel indexes the price lists directly. With levels 3 and
                    // currentLevel 1 the coin price is prices[1] and the button reads "improve";
                    // once currentLevel reaches levels, the button is hidden.
                    if (item.currentLevel < item.levels)
                    {
                        // Count checks keep a short prices or gems list from throwing, and a
                        // missing entry leaves that price hidden.
                        if (item.prices.Count > item.currentLevel)
                        {
                            SetActivePrice(priceCoinText, true, item.prices[item.currentLevel]);
                            if (item.gems.Count > item.currentLevel)
                                SetActivePrice(priceGemText, true, item.gems[item.currentLevel]);
                        }
                        // The gem price is set only when an entry exists and is non-zero, and for
                        // items other than 11 only when the market reports the player's level
                        // allows the item.
                        if (item.gems.Count <= item.currentLevel || item.gems.Count == 0 || item.gems[item.currentLevel] == 0)
                        {
                        }
                        else
                        {
                            if (item.ID != 11)
                            {
                                //and if we have an enough level
                                if (GamesMarket._Market.IsItemAvaibleForPlayersLevel(item.ID))
                                {
                                    SetActivePrice(priceGemText, true, item.gems[item.currentLevel]);
                                }
                            }
                            else
                            {
                                SetActivePrice(priceGemText, true, item.gems[item.currentLevel]);
                            }


                        }

                        if (item.currentLevel > 0)
                        {
                            buyBtn.GetChild(0).GetComponent<Text>().text = LocM2._LC2.GetLocText("improve", LocType.STATS);
                        }
                    }
                    else
                    {
                        SetButton(buyBtn, false);
                    }
                }

            }
            else //if we've got none
            {
                // Neither bought nor levelable: show the base coin and gem costs; SetActivePrice
                // hides either one that is 0.
                SetActivePrice(priceCoinText, true, item.price);
                SetActivePrice(priceGemText, true, item.gem);
            }
        }



        // Cleared on every redraw so a requirement text from the previous item doesn't linger.
        reqText.text = string.Empty;
        //show required level
        if (!LevelRequired(id))
        {
            // An unmet level requirement overrides everything above: the button and both prices
            // are hidden, and the level needed for the current level index is shown in bold.
            SetButton(buyBtn, false);
            SetActivePrice(priceCoinText, false, 0);
            SetActivePrice(priceGemText, false, 0);
            reqText.text = LocM2._LC2.GetLocText("reqLevel", LocType.STATS) + " <b>" + item.requiredlevel[item.currentLevel] + "</b>";
        }



        // Final currency filter: items other than 11 never show a gem price and item 11 never
        // shows a coin price, whatever the branches above set.
        if (item.ID != 11)
        {
            SetActivePrice(priceGemText, false, 0);
        }
        else
        {
            SetActivePrice(priceCoinText, false, 0);

        }


    }

    /// <summary>
    /// Compares requiredlevel at the item's currentLevel with the character level, and a list too
    /// short for that index counts as met. With requiredlevel {1, 5, 10}, currentLevel 1 and
    /// character level 4, the check 5 &lt;= 4 fails, so it returns false.
    /// </summary>
    private bool LevelRequired(int id)
    {
        bool reached = false;
        ShopItem item = GamesMarket._Market.marketList[id];

        if (item.requiredlevel.Count > item.currentLevel)
        {
            if (item.requiredlevel[item.currentLevel] <= LevelManager._LM.charLevel.levelCount)
            {
                reached = true;
            }
        }
        else
        {
            reached = true;
        }
        return reached;
    }


    /// <summary>
    /// Called on press. Only a bought item other than 11 starts a drag; anything else returns
    /// before the component is enabled. Enabling is what lets Update run and measure the travel.
    /// </summary>
    public void CheckForDragItemButton()
    {
        int id = 0;
        GameObject go = EventSystem.current.currentSelectedGameObject;
        StoreItemButton storeBtn = go.GetComponent<StoreItemButton>();

        if (storeBtn == null) return;

        id = storeBtn.mainID;
        if (id == 11) return;
        if (!GamesMarket._Market.GetMarketItem(id).bought) return;

        enabled = true;
        drag = true;
        initDragPos = Input.mousePosition;
        dragID = id;

    }

    /// <summary>
    /// Clears both normal and forced drag state, stops Update and hands scrolling back to the list.
    /// </summary>
    public void ForceOff()
    {
        drag = false;
        enabled = false;
        scroll.enabled = true;
        forceDrag = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Releasing Fire1 ends the gesture and stops Update by disabling this component.
        if (Input.GetButtonUp("Fire1"))
        {
            drag = false;
            enabled = false;
            scroll.enabled = true;
        }
        else if ((drag)||(forceDrag))
        {
            // Travel vector from the press point; forceMousePos replaces the live pointer when
            // forceDrag is set.
            Vector2 finalPos = initDragPos - (Vector2)Input.mousePosition;
            if (forceDrag)
            {
                finalPos = initDragPos - forceMousePos;
            }

            Debug.Log(finalPos.magnitude);


            // Under 50 pixels of travel nothing is decided yet, so the check repeats next frame.
            if (finalPos.magnitude < 50f) return;

            // The dot with up is the cosine from vertical, so |dot| >= 0.45 (within about 63
            // degrees of vertical) spawns the icon. Pressing at (100,100) and moving to (100,40)
            // gives (0,60) and dot 1, which drags the icon. Moving to (40,100) gives (60,0) and
            // dot 0, which leaves the move to the scroll.
            float dot = Vector2.Dot(finalPos.normalized, Vector2.up);

            Debug.Log("DRAG_DOT>" + dot.ToString("F4"));
            if (Mathf.Abs(dot) >= 0.45f)
            {
                // The panel switches to the dragged item first, because DragIcon reads currentID
                // and the panel image's sprite.
                ShowItemDescription(dragID);
                DragIcon();
                drag = false;
                scroll.enabled = false;
            }
            else
            {
                scroll.enabled = true;
            }

                  drag = false;
        }

    }

    /// <summary>
    /// Redraws the current item so its texts are fetched again in the active language.
    /// </summary>
    public void ReLang()
    {
        ShowItemDescription(currentID);
    }


    /// <summary>
    /// A value of 0 always hides the price panel, whatever turn says. Otherwise the parent panel
    /// follows turn and the text shows the value, so the override calls with (false, 0) simply hide
    /// it.
    /// </summary>
    private void SetActivePrice(Text t, bool turn, int v)
    {
        if (v == 0)
        {
            t.transform.parent.gameObject.SetActive(false);
            return;
        }

        t.transform.parent.gameObject.SetActive(turn);
        t.text = v.ToString();
    }

    private void SetButton(RectTransform b, bool turn)
    {
        b.gameObject.SetActive(turn);
    }

    /// <summary>
    /// True while BuyItem waits for or handles the confirmation dialog.
    /// </summary>
    public bool dialogProcess = false;
    /// <summary>
    /// -1 means no answer yet; SetAnswer stores the dialog's choice, which BuyItem polls.
    /// </summary>
    int answer = 0;


    /// <summary>
    /// If the market's CanBuy check with argument 3 fails, the coins screen opens instead of the
    /// dialog.
    /// </summary>
    public void TakeMe()
    {
        if (!GamesMarket._Market.CanBuy(currentID, 3))
        {
            IntroMenu._IM.CoinsButton();
            Debug.Log("Open Shop Extra!");
            return;
        }
        StartCoroutine(BuyItem(currentID));
    }

    /// <summary>
    /// Opens the confirm dialog with both current prices and this transform, then yields every
    /// fixed update until answer turns non-negative. Answer 1 buys through market mode 0 and answer
    /// 2 through mode 1; any other answer only resets the state.
    /// </summary>
    IEnumerator BuyItem(int mainID)
    {
        dialogProcess = true;
        answer = -1;
        ShopItem item = GamesMarket._Market.marketList[mainID];

        Dialog2._D.SetDialogPrice(
            LocM2._LC2.GetLocText("wouldLikeBuy", LocType.STATS) + " " + LocM2._LC2.GetLocText(item.locName, LocType.ITEMS) + "?",
            transform,
            2,
            GamesMarket._Market.GetCurrentPrice(mainID),
            GamesMarket._Market.GetCurrentPriceGems(mainID),
            item
            );

       

        while (answer < 0)
        {
            yield return new WaitForFixedUpdate();
        }
        Debug.Log("ANSWER> " + answer);
        if (answer == 1)
        {
            bool success = GamesMarket._Market.BuyItem(mainID, 0);
            // A refused purchase resets the dialog state and switches the menu to the INNAP state
            // without granting anything.
            if (!success)
            {
                answer = -1;
                dialogProcess = false;
                IntroMenu._IM.ToggleState(IntroMenu.MenuState.INNAP);
                yield break;
            }
            // After a successful buy, the item is added to the player's stuff, the amulet slots
            // rebuild for item 11, and then the panel, cash, sound and button animations refresh.
            StuffManager._SM.AddStuffFromShop(GamesMarket._Market.marketList[mainID]);
            if (mainID == 11)
            {
                Amulet._A.RebuildSlots();
            }
            UpdateItem();
            IntroMenu._IM.UpdateCash();
            PlayBuySound();
            EnableScrollAnimation();
        }

        if (answer == 2)
        {
            bool success = GamesMarket._Market.BuyItem(mainID, 1);
            if (!success)
            {
                answer = -1;
                dialogProcess = false;
                IntroMenu._IM.ToggleState(IntroMenu.MenuState.INNAP);
                yield break;
            }
            StuffManager._SM.AddStuffFromShop(GamesMarket._Market.marketList[mainID]);
            if (mainID == 11)
            {
                Amulet._A.RebuildSlots();
            }
            UpdateItem();
            IntroMenu._IM.UpdateCash();
            PlayBuySound();
            EnableScrollAnimation();
        }

        answer = -1;
        dialogProcess = false;
    }

    void UpdateItem()
    {
        ShowItemDescription(currentID);
    }

    /// <summary>
    /// Writing 0 or more ends BuyItem's wait loop, and 1 or 2 selects a purchase mode.
    /// </summary>
    void SetAnswer(int a)
    {
        answer = a;
    }

    void PlayBuySound()
    {
        SoundList._SL.PlaySound(0);
    }

    public GameObject uiDragIconPrefab;
    public RectTransform canvas;
    /// <summary>
    /// Spawns a drag icon for the current item only if it is bought, isn't item 11 and no drag icon
    /// exists yet. The icon spans ±0.137 in anchor space around AmuletDragIcon's pointer position:
    /// at (0.5, 0.5) the anchors run from 0.363 to 0.637. Parenting with false keeps those anchors
    /// relative to the canvas, and the icon is then handed to AmuletDragIcon.
    /// </summary>
    public void DragIcon()
    {
        ShopItem item = GamesMarket._Market.GetMarketItem(currentID);

        if (!item.bought) return;
        if (item.ID == 11) return;

        if (AmuletDragIcon._AD.currentDraggIcon != null) return;

        RectTransform itemDescr = IntroMenu._IM.storePanel.FindChild("ItemAndAmulet").FindChild("Item").GetComponent<RectTransform>();
        Image itemImage = itemDescr.FindChild("TopPanel").FindChild("ItemImage").GetComponent<Image>();

        GameObject dragGO = Instantiate(uiDragIconPrefab);
        Image drager = dragGO.GetComponent<Image>();

        drager.rectTransform.position = Input.mousePosition;
        drager.sprite = itemImage.sprite;
        Vector2 v = AmuletDragIcon._AD.GetMousePos();

        float scale = 0.137f;
        drager.rectTransform.anchorMin = new Vector2((v.x - scale), (v.y - scale));
        drager.rectTransform.anchorMax = new Vector2((v.x + scale), (v.y + scale));

        drager.rectTransform.SetParent(canvas, false);

        AmuletDragIcon._AD.SetDragIcon(drager.rectTransform);
    }

    /// <summary>
    /// Places the current item's icon through Amulet and records the item ID at the returned slot;
    /// a result of -1 plays sound 3 and changes nothing. If the item already sat in another slot,
    /// that slot is cleared to -1: equipped at 2 and dropped on 0 gives equipedList[0] = ID and
    /// equipedList[2] = -1.
    /// </summary>
    public void SetItemToSlot()
    {
        ShopItem item = GamesMarket._Market.GetMarketItem(currentID);

        int wasThere = GetSameIconsOnAmulet(item.ID);

        int slot = Amulet._A.PlaceSpriteToSlot(GamesMarket._Market.iconsList[item.iconID]);

        if (slot > -1)
        {
            GamesMarket._Market.equipedList[slot] = item.ID;
        }
        else
        {
            SoundList._SL.PlaySound(3);
            return;
        }


        if (wasThere > -1)
        {

            if (slot == wasThere) return;
            Amulet._A.UnsetSprite(wasThere);
            GamesMarket._Market.equipedList[wasThere] = -1;
        }

    }

    /// <summary>
    /// Returns the index of the first slot holding itemID, or -1.
    /// </summary>
    private int GetSameIconsOnAmulet(int itemID)
    {
        int slot = 0;

        foreach (int i in GamesMarket._Market.equipedList)
        {
            if (i == itemID)
            {
                return slot;
            }
            slot++;
        }
        return -1;
    }

    /// <summary>
    /// -1 marks an empty slot and leaves the panel unchanged.
    /// </summary>
    public void ShowActiveSlotItem(int itemID)
    {
        if (itemID == -1) return;
        ShowItemDescription(itemID);
    }

    /// <summary>
    /// Resets each button's tween start to its current scale before enabling the tween. Bought
    /// items other than 11 get the bought material and the tween; unbought ones get the other
    /// material.
    /// </summary>
    private void EnableScrollAnimation()
    {
        StoreItemButton[] itemButtons = scroll.GetComponentsInChildren<StoreItemButton>();

        foreach (StoreItemButton b in itemButtons)
        {
            ShopItem item = GamesMarket._Market.GetMarketItem(b.mainID);

            b.GetComponent<uTweenScale>().SetStartToCurrentValue();
            if (item.ID != 11)
                b.GetComponent<Image>().material = item.bought ? iconsMats[0] : iconsMats[1];

            if ((item.bought)&&(item.ID != 11))
            {
                b.GetComponent<uTweenScale>().enabled =true;
            }
        }
    }
}
