/// <summary>
/// Kinds of collectible map object; WorldParse reads object lines by these exact names.
/// </summary>
public enum MapObjectType
{
	ROCKET_PART
}
