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
		foreach (StuffEffects se in myItemsList)
		{
			if (se.id == item.ID) return;
		}
		StuffEffects stuff = new StuffEffects();
		stuff.id = item.ID;
		myItemsList.Add(stuff);
	}
}
