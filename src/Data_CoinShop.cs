/*
 * Two plain data records: one holds an item's index, ID, currency, price and amount, and the other
 * a typed entry whose Num starts at zero.
 */
using LitJson;

public class CoinShopItemInfo
{
    public int Index;
    public int ItemID;
    public CurrencyKind Currency;
    public int Price;
    public int Amount;
}

public class CoinShopData
{
    public CoinShopType Kind;
    public int Num = 0;
    public int ItemID;
    public int Amount;
    public int price;
}
