/// <summary>
/// ShopInfoTab row: an item sold in the store. Listed when Shelf is 1; a DiscountPrice above 0
/// replaces Price; PurchaseAmount 0 means no purchase limit.
/// </summary>
public class ShopInfoData
{
	public int Idx;
	public int Shelf;
	public int ItemIdx;
	public int MoneyKind;
	public int Price;
	public int DiscountPrice;
	public int VIPLevel;
	public int PurchaseAmount;
}
