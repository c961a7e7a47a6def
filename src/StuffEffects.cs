/// <summary>
/// An owned item effect keyed by shop item ID; its value counts only while the item is equipped.
/// </summary>
[System.Serializable]
public class StuffEffects
{
	public int id;
	public string name;
	public int value;
	public bool active;
}
