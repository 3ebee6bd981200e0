/*
 * Two role positions, FRONT at 0 and BACK at 1; POS_MAX is their count.
 */
namespace MapPlayCommonDefine
{
	public enum eROLE_POS
	{
		FRONT,
		BACK,
		POS_MAX
	}
}
