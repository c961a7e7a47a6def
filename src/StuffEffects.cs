[System.Serializable]
public class StuffEffects
{
	public int id;
	public bool active;
}
