/// <summary>
/// Option keys, numbered 0 and 1 in declaration order.
/// </summary>
public enum OptTypes
{
	FIRSTRUN,
	IE
}
