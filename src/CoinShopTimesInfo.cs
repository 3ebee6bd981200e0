/// <summary>
/// Plain data holder pairing a purchase count with its last reset day.
/// </summary>
public class CoinShopTimesInfo {
    public int BuyTimes;		//已重整購買該貨幣來源的次數
    public int LastBuyDay;		//最近一次購買重置;
}
