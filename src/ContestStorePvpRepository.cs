/*
 * Supplies the PVP coin store to ContestStoreView. RequireDataList builds the item list from the
 * DataStore.coinShopTab rows of the PVP store type. The other members report the coin balance and
 * the reset price, and send buy and reset requests to the server. Their callbacks run only after a
 * SUCCESS result, so a failed buy or reset leaves the view unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class ContestStorePvpRepository:IContestStoreRepository
{
    private List<CoinShopItemInfo> DataList;
    private CoinShopType ShopType = CoinShopType.CST_PVP_STORE;
    
    public CurrencyKind getShopCoinType()
    {
        return CurrencyKind.PvpCoin;
    }

    public void RequireDataList(Action callback)
    {
        // The list is rebuilt from scratch on each call, in the table's enumeration order. The
        // callback runs synchronously before the method returns.
        DataList = new List<CoinShopItemInfo>();
        foreach (var kv in DataStore.coinShopTab)
        {
            if(kv.Value.Kind == ShopType)
            {
                // 註:每次進來都重新進行取值
                CoinShopItemInfo info = new CoinShopItemInfo();
                info.Index = kv.Key;
                info.ItemID = kv.Value.ItemID;
                info.Currency = CurrencyKind.PvpCoin;
                info.Price = kv.Value.price;
                info.Amount = kv.Value.Amount;                
                DataList.Add(info);
            }
        }     

        if (callback != null)
        {
            callback();
        }
    }

    public List<CoinShopItemInfo> GetDataList()
    {
        // Returns an empty list rather than null when RequireDataList has not run yet.
        if (DataList == null)
        {
            DataList = new List<CoinShopItemInfo>();
        }
        return DataList;
    }

    public string GetCoinTextureString()
    {
        return "Item_10504006";
    }

    public int GetCoinCount()
    {
        return (int)DataStore.player.PVPCoin;
    }

    public int GetResetCoin()
    {
        int sequence = 1;
        // Today's reset count chooses the recover row. If the last reset was on another day, row 1
        // is used, and a missing row falls back to the maximum row. Example: LastUse equals today
        // and Times is 3, so row 3's PvpReset is the price.
        if (DataStore.player.RecoverTimes.PVPShopReset.LastUse == Util.longToDateTime(DataStore.serverTime).DayOfYear)
        {
            sequence = DataStore.player.RecoverTimes.PVPShopReset.Times;
        }
        RecoverData ecvRow = DataStore.GetRecoverData(sequence);
        if (ecvRow == null)
        {
            ecvRow = DataStore.GetRecoverDataMax();
        }
        return ecvRow.PvpReset;
    }

    public void BuyItem(int Idx, CoinShopItemInfo data, Action callback)
    {
        ServerProxy.buyCoinShopItem(data.Index, delegate (Result result)
        {
            if (result == Result.SUCCESS)
            {
                if (callback != null)
                {
                    callback();
                }
            }       
        });
    }

    public void ResetItem(Action callback)
    {
        // ShopType tells the server which store's buy counts to clear.
        ServerProxy.resetCoinShopBuyTimes(ShopType, delegate(Result result)
        {
            if (result == Result.SUCCESS)
            {
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public string NoEnoughCoinString()
    {
        return GlobalString.Text_NotEnoughPvpCoin;
    }
}
