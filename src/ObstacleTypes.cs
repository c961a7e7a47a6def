/// <summary>
/// The four obstacle kinds, numbered 0 to 3 in declaration order.
/// </summary>
public enum ObstacleTypes
{
	CLEAR,
	HOLES,
	STONES,
	ENEMIES
}
