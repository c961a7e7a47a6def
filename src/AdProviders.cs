/// <summary>
/// An enum of four values, MAIN, UAD, CHARTBOOST and ANY, numbered 0 to 3.
/// </summary>
public enum AdProviders
{
	MAIN,
	UAD,
	CHARTBOOST,
	ANY
}
