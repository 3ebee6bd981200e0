/*
 * Plain data records for store purchases and time-limited recommendations of sales, items, heroes
 * and teaching; only RecommendSaleInfo has behaviour, turning its long EndTime into a DateTime.
 */
using System;

public class PurchaseProductInfo
{
    public string productId;
    public int Price;
    public int NTCoin;
    public int FreeNTCoin;
    public IapProduct iapProduct;
}

public class RecommendSaleInfo
{
    public RecommendSaleType type;
    public int Id;
    public int Currency;
    public int Price;
    public long EndTime;
    public int Amount;

    /// <summary>
    /// The long is read in whatever encoding Util.longToDateTime expects; the other records keep
    /// their raw end times with no such helper.
    /// </summary>
    public System.DateTime GetEndTime()
    {
        return Util.longToDateTime(this.EndTime);
    }
}

public class RecommendItemInfo
{
    public int Item;
    public int Currency;
    public int Price;
    public long EndTime;
    public int Amount;
}

public class RecommendHeroInfo
{
    public int Card;
    public int Currency;
    public int Price;
    public long EndTime;
}

public class RecommendTeachInfo
{
    public int Exp;
    public long FinishTime;
    public int ItemAmountNeeded;
}
