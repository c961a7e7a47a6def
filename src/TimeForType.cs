/// <summary>
/// Three timed kinds: BIRD, RHINO and PARACHUTE, numbered 0 to 2.
/// </summary>
public enum TimeForType
{
	BIRD,
	RHINO,
	PARACHUTE
}
