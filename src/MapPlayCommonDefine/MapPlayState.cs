namespace MapPlayCommonDefine
{
	/// <summary>
	/// Map play state.
	/// </summary>
	public enum MapPlayState
	{
		None,
		Play
	}
}
