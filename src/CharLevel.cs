/// <summary>
/// Holds three serializable ints: levelCount, currentStars and starsToNext.
/// </summary>
[System.Serializable]
public class CharLevel
{
	public int levelCount;
	public int currentStars;
	public int starsToNext;
}
