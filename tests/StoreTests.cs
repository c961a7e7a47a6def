/*
 * Drives the shop through scripted HostRun sessions and checks the printed output: buying and
 * upgrading items, equipping by drag, the first-shop walkthrough, level and money gates, and
 * gem-only amulet slots. Each test starts from a new save folder. A second Run on the same folder
 * sees what the first one saved, so the first run must end in a state that can be saved. Shop
 * holds the shared setup: the first-run option, 5000 coins, and opening the store.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Path prefix of the item detail panel, shared by the text and find commands below.
    /// </summary>
    const string Item = "Store/ItemAndAmulet/Item/";
    /// <summary>
    /// Screen points over equip slots 0 and 1, as the assertions show: releasing at Slot1 ends with
    /// the item at index 1.
    /// </summary>
    const string Slot0 = "mouse 960 360", Slot1 = "mouse 825 438";
    static readonly string[] Shop = { "call GameMem.SetOptSaves FIRSTRUN 1", "call StatsManager.AddCoins 5000 INNAP", "call IntroMenu.ToggleState STORE" };

    [Fact]
    public void ABoughtItemCostsItsPriceAndStaysImprovableAfterARestart()
    {
        var save = HostRun.NewSaveFolder();
        // The first session buys item 2 and confirms the dialog. It waits two frames before
        // reading coins. It then returns to INIT so the second session starts outside the store.
        var first = HostRun.Run(save, Shop[0], Shop[1], Shop[2], "call Store.ItemButton 2", "call Store.TakeMe", "text Dialog/DialogPanel/Text",
            "call Dialog2.Yes", "frames 2", "call StatsManager.GetStats MAIN_COINS", "call IntroMenu.ToggleState INIT");
        // Only Shop[2] is repeated here, because coins and the purchase come from the save, not
        // from new setup commands.
        var second = HostRun.Run(save, Shop[2], "call Store.ItemButton 2", "text " + Item + "ButtonsPanel/BuyButton/Text",
            "text " + Item + "TopPanel/TitlePanel/CoinPricePanel/Text", "call Store.TakeMe", "call Dialog2.Yes", "frames 2",
            "call StatsManager.GetStats MAIN_COINS", "print GamesMarket.marketList.2.currentLevel");

        Assert.Contains("Dialog/DialogPanel/Text = Would you like to buy Hearts?", first);
        // 5000 - 4000 = 1000 is the first price of Hearts.
        Assert.Contains("GetStats -> 4000", first);
        Assert.Contains("BuyButton/Text = Upgrade", second);
        Assert.Contains("CoinPricePanel/Text = 2500", second);
        // The upgrade costs the 2500 shown, so 4000 - 2500 = 1500 is left. Level 2 confirms the
        // upgrade was recorded.
        Assert.Contains("GetStats -> 1500", second);
        Assert.Contains("currentLevel = 2", second);
    }

    [Fact]
    public void AnItemDraggedOntoTheAmuletStaysEquippedAfterARestart()
    {
        var save = HostRun.NewSaveFolder();
        // The tap at 825 282 comes before any purchase. While item 2 is being selected, Fire1
        // stays held after the press, so the third equipedList print sees the slots empty. The
        // release over Slot1 then drops the item there.
        var first = HostRun.Run(save, Shop[0], Shop[1], Shop[2],
            "call Store.ItemButton 9", "mouse 825 282", "tap Fire1", "frames 2", "print GamesMarket.equipedList",
            "call Store.ItemButton 7", "call Store.TakeMe", "call Dialog2.Yes", "frames 2",
            Slot0, "press Fire1", "call Store.DragIcon", "release Fire1", "frames 1", "print GamesMarket.equipedList",
            "call StuffManager.GetValue doubleJump", "call Store.ItemButton 2", "press Fire1", "frames 1",
            "text " + Item + "TopPanel/TitlePanel/Title", "frames 1", "print GamesMarket.equipedList", Slot1, "release Fire1", "frames 1",
            "call IntroMenu.ToggleState INIT");
        var second = HostRun.Run(save, "print GamesMarket.equipedList");

        // A plain tap on a slot equips nothing; the dragged item fills slot 0 and leaves it when picked up again.
        Assert.Equal(new[] { "[-1, -1, -1]", "[7, -1, -1]", "[-1, -1, -1]" }, Regex.Matches(first, "equipedList = (.*)").Select(m => m.Groups[1].Value.Trim()));
        // GetValue reads 1 only after item 7 is equipped in slot 0.
        Assert.Contains("GetValue -> 1", first);
        Assert.Contains("Title = Double Jump", first);
        Assert.Contains("equipedList = [-1, 7, -1]", second);
    }

    [Fact]
    public void TheFirstShopWalkthroughBuysAndEquipsItsItemAndClearsTheFlag()
    {
        // Coins go in under TUTORIAL and no store is opened. Reloading the intro scene with the
        // flag set starts the walkthrough, and thirty seconds lets it finish on its own.
        var output = HostRun.Run(HostRun.NewSaveFolder(), Shop[0], "call StatsManager.AddCoins 3000 TUTORIAL", "set GameMem.tutorFirstShop true",
            "scene untro", "seconds 4", "call TutorFirstShop.OkButton", "seconds 30", "print GameMem.tutorFirstShop",
            "print GamesMarket.equipedList", "call StatsManager.GetStats MAIN_COINS", "print IntroMenu.menuState");

        Assert.Contains("GameMem.tutorFirstShop = False", output);
        Assert.Contains("equipedList = [7, -1, -1]", output);
        // 3000 - 500 = 2500 is spent by the walkthrough.
        Assert.Contains("GetStats -> 500", output);
        Assert.Contains("IntroMenu.menuState = INIT", output);
    }

    [Fact]
    public void ARequiredLevelHidesTheBuyButtonAndWithoutMoneyTheCoinShopOpens()
    {
        // No coins are added here, so TakeMe on item 7 cannot be paid for. Clearing the gem prices
        // of item 2 must happen before it is reselected.
        var output = HostRun.Run(HostRun.NewSaveFolder(), Shop[0], Shop[2], "call Store.ItemButton 3", "text " + Item + "ButtonsPanel/ReqPanel/ReqText",
            "find " + Item + "ButtonsPanel", "call Store.ItemButton 7", "call Store.TakeMe", "print IntroMenu.menuState",
            "call GamesMarket.marketList.2.gems.Clear", "call Store.ItemButton 3", "call Store.ItemButton 2", "text " + Item + "ButtonsPanel/ReqPanel/ReqText");

        Assert.Contains("ReqText = Required level <b>2</b>", output);
        // "find" lists the subtree with active states; BuyButton is hidden while the level
        // requirement shows.
        Assert.Contains("BuyButton (inactive)", output);
        Assert.Contains("IntroMenu.menuState = INNAP", output);
        // An improvable item without gem prices still shows in full.
        Assert.Contains("ReqText = \n", output);
    }

    [Fact]
    public void AmuletSlotsAreBoughtWithGemsOnlyAndAddASlot()
    {
        // CanBuy 11 0 is asked before the dialog, with 5000 coins on hand, and still answers
        // False.
        var output = HostRun.Run(HostRun.NewSaveFolder(), Shop[0], Shop[1], Shop[2], "call StatsManager.AddGems 5 INNAP", "call GamesMarket.CanBuy 11 0",
            "call Store.ItemButton 11", "call Store.TakeMe", "find Dialog/DialogPanel", "call Dialog2.YesGems", "frames 2",
            "call StatsManager.GetStats MAIN_GEMS", "call GamesMarket.GetCurrentPriceGems 11", "print GamesMarket.equipedList");

        Assert.Contains("CanBuy -> False", output);
        Assert.Contains("CoinsButton (inactive)", output);
        Assert.Contains("GemsButton (active)", output);
        // All 5 gems are spent, so the first slot costs 5 and the next is quoted at 10.
        Assert.Contains("GetStats -> 0", output);
        Assert.Contains("GetCurrentPriceGems -> 10", output);
        // The list grows from three entries to four, and the new slot starts empty.
        Assert.Contains("equipedList = [-1, -1, -1, -1]", output);
    }
}
