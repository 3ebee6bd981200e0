/// <summary>
/// Use count for a limited sale with its last update time.
/// </summary>
public class LimitedSaleInfo
{

	public int times;
	public long updateTime;
};
