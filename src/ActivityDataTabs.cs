using System.Collections.Generic;

/// <summary>
/// Activity tables sent by /home as "ActivityDataTabs"; the list tables are keyed by event index.
/// </summary>
public class ActivityDataTabs
{
	public Dictionary<int, ActivityStageTagData> ActivityStageTagTab { get; set; }
	public Dictionary<int, AccumulationDaysChargeSubData[]> AccumulationDaysChargeTab { get; set; }
	public GameCoinExchangeTabData GameCoinExchangeTab { get; set; }
	public Dictionary<int, LimitedSaleSubData[]> LimitedSaleTab { get; set; }
	public Dictionary<int, AccumulationChargeSubData[]> AccumulationChargeTab { get; set; }
	public Dictionary<int, ChargeAmountSubData[]> ChargeAmountTab { get; set; }
	public Dictionary<int, ConsumeSubData[]> ConsumeTab { get; set; }
	public Dictionary<int, AccumulationLoginSubData[]> AccumulationLoginTab { get; set; }
	public InviteTabData[] InviteTab { get; set; }
}
