/// <summary>
/// All four failure codes are negative, -1 to -4; 0 and positive values have no member.
/// </summary>
public enum PvpRequestFailedReasons
{
	RESETTING_DATAS = -1,
	NEED_TO_REFRESH_RANKING_TAB = -2,
	PLAYER_LV_NOT_ENOUGH = -3,
	REMAIN_TIME_NOT_ENOUGH = -4
}
