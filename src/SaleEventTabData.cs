/*
 * Record for a sale event tab whose properties can only be set inside the class. Its two methods
 * convert the raw long start and end times to DateTime.
 */
using System;

public class SaleEventTabData
{
	public int Idx { get; private set; }
	public int Seq { get; private set; }
	public string Name { get; private set; }
	public string Icon { get; private set; }
	public int Function { get; private set; }
	public int EventIdx { get; private set; }
	/// <summary>
	/// Raw long timestamps, converted by GetStartTime and GetEndTime through Util.longToDateTime.
	/// </summary>
	public long StartTime { get; private set; }
	public long EndTime { get; private set; }
	public string Text { get; private set; }
	public string BG { get; private set; }
	
	// 開始
	public DateTime GetStartTime()
	{
		return Util.longToDateTime(StartTime);
	}
	
	// 結束
	public DateTime GetEndTime()
	{
		return Util.longToDateTime(EndTime);
	}
}
