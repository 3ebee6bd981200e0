/// <summary>
/// Game-wide sizes.
/// </summary>
public static class Global
{
	/// <summary>
	/// Role slots on one side of a battle: 0 to 2 the front line, 3 to 5 the back line.
	/// </summary>
	public const int Max_Squad_Size_AWar = 6;
}
