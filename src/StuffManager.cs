/*
 * Keeps one effect per bought shop item and reports values only for equipped ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class StuffManager : MonoBehaviour
{
	public static StuffManager _SM;

	public List<StuffEffects> myItemsList = new List<StuffEffects>();

	void Awake()
	{
		_SM = this;
	}

	public void AddStuffFromShop(ShopItem item)
	{
		StuffEffects stuff = myItemsList.Find(se => se.id == item.ID);
		if (stuff == null)
		{
			stuff = new StuffEffects();
			stuff.id = item.ID;
			stuff.name = item.locName;
			myItemsList.Add(stuff);
		}
		// A levelled item gives its current level, e.g. 2; other items give 1.
		stuff.value = item.levels > 0 ? item.currentLevel : 1;
	}

	public int GetValue(string name)
	{
		foreach (StuffEffects se in myItemsList)
		{
			if (se.name == name && GamesMarket._Market.equipedList.Contains(se.id)) return se.value;
		}
		return 0;
	}
}
