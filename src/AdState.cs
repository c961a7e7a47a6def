/// <summary>
/// An enum of six values, NONE through COMPLETE, numbered 0 to 5.
/// </summary>
public enum AdState
{
	NONE,
	FAILED,
	CANCEL,
	CLOSED,
	CLICKED,
	COMPLETE
}
