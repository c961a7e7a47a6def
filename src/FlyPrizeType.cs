/// <summary>
/// Seven values, BALL (0) to GEM (6); FlyPrize's RANDOM relies on BALL, POTS and RHINO being 0 to
/// 2.
/// </summary>
public enum FlyPrizeType
{
	BALL,
	POTS,
	RHINO,
	RANDOM,
	ENEMY,
	BIRD,
	GEM
}
