/// <summary>
/// Invalid is an alias of None at 0; Up to Left run from 1 to 4.
/// </summary>
public enum ShortCutDirection
{
	None,
	Up,
	Right,
	Down,
	Left,
	Invalid = None
}
