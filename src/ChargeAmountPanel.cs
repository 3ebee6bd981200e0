/// <summary>
/// Tracks charge reward state: update times, plus per-key counts of remaining and received rewards.
/// </summary>
public class ChargeAmountInfo
{
	public int remainTimes;
	public int gotTimes;
}

public class ChargeAmountData
{
	public long updateTime;
	public long lastGotPresentTime;
	public System.Collections.Generic.Dictionary<int, ChargeAmountInfo> rewards;
}
