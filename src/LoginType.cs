/// <summary>
/// Guest is an alias of Fast, and both are 0; Facebook is 1.
/// </summary>
public enum LoginType
{
	Fast,
	Facebook,
	Guest = Fast
}
