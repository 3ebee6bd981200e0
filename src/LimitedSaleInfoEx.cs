/// <summary>
/// Limited sale use count and update time, keyed by a sale index.
/// </summary>
public class LimitedSaleInfoEx
{
	
	public int Idx;
	public int times;
	public long updateTime;
};
