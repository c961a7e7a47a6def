/// <summary>
/// Status values NONE, INIT and FAILED, numbered 0 to 2.
/// </summary>
public enum ServisStatus
{
	NONE,
	INIT,
	FAILED
}
