/*
 * Builds the shop catalogue on Awake and answers price, availability and purchase queries. An
 * item's ID is its index in marketList, so CreateMarket's order fixes IDs such as 11 for
 * amuletSlots in GetSlotsSize. Items with levels 0 use the flat price and gem. Levelled items are
 * priced from per-level lists at currentLevel. BuyItem checks CanBuy, debits through StatsManager
 * and raises a levelled item one step.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamesMarket : MonoBehaviour
{
	public static GamesMarket _Market;

	public List<ShopItem> marketList = new List<ShopItem>();
	public List<int> equipedList = new List<int>();
	public Sprite[] iconsList;

	void Awake()
	{
		_Market = this;
		CreateMarket();
	}

	void CreateMarket()
	{
		marketList = new List<ShopItem>();
		// The arguments are name, shop sort, level count, flat coin price, flat gem price,
		// per-level coin prices, per-level gem prices and the player level each step requires.
		AddItem("magnet", 3, 0, 1500, 0, new int[0], new int[0], new int[] { 2 });
		AddItem("parachute", 4, 0, 2000, 0, new int[0], new int[0], new int[] { 3 });
		AddItem("hearts", 1, 3, 0, 0, new int[] { 1000, 2500, 5000 }, new int[] { 0, 0, 0 }, new int[] { 1, 1, 3 });
		AddItem("aboBalls", 5, 3, 0, 0, new int[] { 800, 2000, 4000 }, new int[] { 0, 0, 0 }, new int[] { 2, 4, 6 });
		AddItem("aboMoney", 6, 3, 0, 0, new int[] { 800, 2000, 4000 }, new int[] { 0, 0, 0 }, new int[] { 2, 4, 6 });
		AddItem("bonusCoins", 7, 3, 0, 0, new int[] { 1000, 2500, 5000 }, new int[] { 0, 0, 0 }, new int[] { 3, 5, 7 });
		AddItem("ballsMagnet", 2, 3, 0, 0, new int[] { 700, 1500, 3000 }, new int[] { 0, 0, 0 }, new int[] { 1, 3, 5 });
		AddItem("doubleJump", 0, 2, 0, 0, new int[] { 2500, 6000 }, new int[] { 0, 0 }, new int[] { 1, 4 });
		AddItem("rhino", 8, 3, 0, 0, new int[] { 1200, 3000, 6000 }, new int[] { 0, 0, 0 }, new int[] { 3, 5, 7 });
		AddItem("bird", 9, 3, 0, 0, new int[] { 1200, 3000, 6000 }, new int[] { 0, 0, 0 }, new int[] { 4, 6, 8 });
		AddItem("eye", 10, 3, 0, 0, new int[] { 1000, 2500, 5000 }, new int[] { 0, 0, 0 }, new int[] { 2, 4, 6 });
		// Paid only in gems, from 5 up to 80. The required-level list is empty, so it is always
		// available.
		AddItem("amuletSlots", 11, 5, 0, 0, new int[] { 0, 0, 0, 0, 0 }, new int[] { 5, 10, 20, 40, 80 }, new int[0]);
		AddItem("raptor", 12, 3, 0, 0, new int[] { 1200, 3000, 6000 }, new int[] { 0, 0, 0 }, new int[] { 3, 5, 7 });
		AddItem("lucky", 13, 3, 0, 0, new int[] { 1500, 3500, 7000 }, new int[] { 0, 0, 0 }, new int[] { 4, 6, 8 });
	}

	void AddItem(string locName, int shopSort, int levels, int price, int gem, int[] prices, int[] gems, int[] requiredlevel)
	{
		ShopItem item = new ShopItem();
		// The ID is the count before adding, so the first item gets 0.
		item.ID = marketList.Count;
		item.iconID = item.ID;
		item.shopSort = shopSort;
		item.locName = locName;
		item.permanent = true;
		item.levels = levels;
		item.price = price;
		item.gem = gem;
		item.prices = new List<int>(prices);
		item.gems = new List<int>(gems);
		item.requiredlevel = new List<int>(requiredlevel);
		marketList.Add(item);
	}

	public ShopItem GetMarketItem(int id)
	{
		// Out of range returns null, while the other lookups index marketList directly.
		if (id < 0 || id >= marketList.Count) return null;
		return marketList[id];
	}

	public int GetSlotsSize()
	{
		// amuletSlots levels 0 to 5 give 3 to 8 slots.
		return 3 + marketList[11].currentLevel;
	}

	public bool IsItemAvaibleForPlayersLevel(int id)
	{
		ShopItem item = marketList[id];
		// The requirement is read at the item's current level. Hearts ({1, 1, 3}) at level 2 needs
		// player level 3. Past the list's end, or with an empty list, it is always available.
		if (item.requiredlevel.Count <= item.currentLevel) return true;
		return item.requiredlevel[item.currentLevel] <= LevelManager._LM.charLevel.levelCount;
	}

	public int GetCurrentPrice(int id)
	{
		ShopItem item = marketList[id];
		if (item.levels == 0) return item.price;
		// Levelled items cost 0 once maxed: hearts cost 1000 at level 0 and 0 at level 3.
		if (item.currentLevel >= item.prices.Count) return 0;
		return item.prices[item.currentLevel];
	}

	public int GetCurrentPriceGems(int id)
	{
		ShopItem item = marketList[id];
		if (item.levels == 0) return item.gem;
		if (item.currentLevel >= item.gems.Count) return 0;
		return item.gems[item.currentLevel];
	}

	public bool CanBuy(int id, int currency)
	{
		int coins = GetCurrentPrice(id);
		int gems = GetCurrentPriceGems(id);
		// A price of 0 rules that currency out, so a maxed item fails both checks. Currency 0 is
		// coins, 1 is gems, and any other value accepts either.
		bool byCoins = coins > 0 && StatsManager._ST.GetStats(StatsNames.MAIN_COINS) >= coins;
		bool byGems = gems > 0 && StatsManager._ST.GetStats(StatsNames.MAIN_GEMS) >= gems;
		switch (currency)
		{
			case 0:
				return byCoins;
			case 1:
				return byGems;
		}
		return byCoins || byGems;
	}

	public bool BuyItem(int id, int currency)
	{
		if (!CanBuy(id, currency)) return false;

		ShopItem item = marketList[id];
		// Currency 0 pays coins; any other value pays gems.
		if (currency == 0)
			StatsManager._ST.DecCoins(GetCurrentPrice(id));
		else
			StatsManager._ST.DecGems(GetCurrentPriceGems(id));

		item.bought = true;
		// Single-level items are only flagged as bought, while levelled items also step up one
		// level.
		if (item.levels > 0) item.currentLevel++;
		return true;
	}
}
