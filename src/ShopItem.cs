using System.Collections.Generic;

/// <summary>
/// A shop entry saved in the MARKET list; StuffManager takes currentLevel as the value when levels
/// is above 0, and 1 otherwise.
/// </summary>
[System.Serializable]
public class ShopItem
{
	public int ID;
	public int iconID;
	public int shopSort;
	public string locName;
	public bool permanent;
	public bool bought;
	public int levels;
	public int currentLevel;
	public int price;
	public int gem;
	public List<int> prices = new List<int>();
	public List<int> gems = new List<int>();
	public List<int> requiredlevel = new List<int>();
}
