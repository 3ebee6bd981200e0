/// <summary>
/// A PVP report ("reportList"): the account that started the fight and when.
/// </summary>
public class PvpReportInfoData
{
	public string master;
	public long createTime;
}
