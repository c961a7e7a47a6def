/// <summary>
/// An enum with one value, DUMMY.
/// </summary>
public enum FlyObjType
{
	DUMMY
}
