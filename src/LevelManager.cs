/*
 * Owns the character level record and resets it to level 1 with no stars on Awake.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
	public static LevelManager _LM;

	public CharLevel charLevel = new CharLevel();

	void Awake()
	{
		_LM = this;
		SetNewLevel(1);
	}

	public void SetNewLevel(int level)
	{
		charLevel.levelCount = level;
		charLevel.currentStars = 0;
		// Level 1 needs 3 stars; level 10 and above need 12.
		charLevel.starsToNext = Mathf.Min(level + 2, 12);
	}
}
