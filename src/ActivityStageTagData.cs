using System.Collections.Generic;

/// <summary>
/// Opening rule of an activity stage tag. Kind 1 is open from StartTime to EndTime, kind 2 on the
/// weekdays in Day (Sunday 0).
/// </summary>
public class ActivityStageTagData
{
	public int Kind;
	public long StartTime;
	public long EndTime;
	public List<int> Day;
	public string StageBanner;
}
