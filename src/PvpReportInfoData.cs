/// <summary>
/// A PVP report ("reportList"): the account that started the fight and when, both sides' names and
/// whether the starter won.
/// </summary>
public class PvpReportInfoData
{
	public string master;
	public long createTime;
	public string masterName;
	public string targetName;
	public bool win;
}
