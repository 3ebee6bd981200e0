namespace MapPlayCommonDefine
{
	/// <summary>
	/// Map play state.
	/// </summary>
	public enum MapPlayState
	{
		None,
		Play,
		Start,	// entered afresh: the map starts at its start block
		Normal = Start
	}
}
