namespace MapPlayCommonDefine
{
	/// <summary>
	/// Line of a map enemy, as PlayDataMgr.FindLinePos reads it: 0 the front half, 1 the back half.
	/// </summary>
	public enum enemyLineMode
	{
		MAP_PLAY_ENEMY_LINE_MODE_FRONT,
		MAP_PLAY_ENEMY_LINE_MODE_BACK
	}
}
