namespace MapPlayCommonDefine
{
	/// <summary>
	/// Clockwise map directions. MD_MAX is a count.
	/// </summary>
	public enum eMAP_DIR_DEFINE
	{
		MD_UP,
		MD_RIGHT,
		MD_DOWN,
		MD_LEFT,
		MD_MAX,
		MD_BOTTOM = MD_UP	// the lowest direction, where loops over all four stop
	}
}
