/// <summary>
/// Exit bits of a map block, one per side: bit (int)eMAP_DIR_DEFINE, so UP 1, RIGHT 2, DOWN 4,
/// LEFT 8.
/// </summary>
public enum ConnectionTag
{
	UP = 1,
	RIGHT = 2,
	DOWN = 4,
	LEFT = 8
}
