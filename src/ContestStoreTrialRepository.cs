/*
 * Supplies the TrialCoin store to ContestStoreView through the same contract as the PVP
 * repository. It filters coinShopTab on CST_INFI_BT_STORE and reads InfiBTCoin and the
 * InfiBTShopReset counters. RequireDataList turns each matching table row into a new
 * CoinShopItemInfo priced in TrialCoin. The buy and reset members pass requests to ServerProxy and
 * call back only on SUCCESS.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class ContestStoreTrialRepository : IContestStoreRepository
{
    private List<CoinShopItemInfo> DataList;
    private CoinShopType ShopType = CoinShopType.CST_INFI_BT_STORE;


    public CurrencyKind getShopCoinType()
    {
        return CurrencyKind.TrialCoin;
    }

    public void RequireDataList(Action callback)
    {
        // Each call discards the previous list and rebuilds it in the table's enumeration order,
        // then invokes the callback synchronously.
        DataList = new List<CoinShopItemInfo>();

        foreach (var kv in DataStore.coinShopTab)
        {
            if (kv.Value.Kind == ShopType)
            {
                // 註:每次進來都重新進行取值
                CoinShopItemInfo info = new CoinShopItemInfo();
                info.Index = kv.Key;
                info.ItemID = kv.Value.ItemID;
                info.Currency = CurrencyKind.TrialCoin;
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

    /// <summary>
    /// Gives an empty list instead of null if called before RequireDataList.
    /// </summary>
    public List<CoinShopItemInfo> GetDataList()
    {
        if (DataList == null)
        {
            DataList = new List<CoinShopItemInfo>();
        }
        return DataList;
    }

    public string GetCoinTextureString()
    {
        return "Item_10504009";
    }

    public int GetCoinCount()
    {
        return (int)DataStore.player.InfiBTCoin;
    }

    public int GetResetCoin()
    {
        int sequence = 1;
        // Only the day of year is compared. Example: a last reset on an earlier day leaves
        // sequence at 1, so row 1's InfiniteReset is the price, and an unknown row falls back to
        // GetRecoverDataMax.
        if (DataStore.player.RecoverTimes.InfiBTShopReset.LastUse == Util.longToDateTime(DataStore.serverTime).DayOfYear)
        {
            sequence = DataStore.player.RecoverTimes.InfiBTShopReset.Times;
        }
        RecoverData ecvRow = DataStore.GetRecoverData(sequence);

        if (ecvRow == null)
        {
            ecvRow = DataStore.GetRecoverDataMax();
        }
        return ecvRow.InfiniteReset;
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
        // The view refreshes only when the server answers SUCCESS; any other result skips the
        // callback.
        ServerProxy.resetCoinShopBuyTimes(ShopType, delegate (Result result)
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
        return GlobalString.Text_NotEnoughInfiBTCoin;
    }
}
