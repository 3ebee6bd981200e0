/*
 * Stamina repository for the recover dialog; CreateRecoerSp pairs it with its own prefab.
 * Remaining charges come from the player's AP record for today's server day, the maximum from the
 * VIP Power function, the price from the recover table's SP column, and buySP drives the purchase.
 */
using System;

public class RecoverSpRepository : IRecoverDialogRepository
{
    public event Action OnSendSuccess;

    public string GetChargeCountStr()
    {
        return GlobalString.Text_EnChargeHint;
    }

    public string GetChargeCountOverStr()
    {
        return GlobalString.OutOfEnChargeCount;
    }

    public int GetChargeCount()
    {
        // Same day-of-year test as the other daily resources; a stale record restores the full
        // maximum.
        if (DataStore.player.RecoverTimes.AP.LastUse == Util.longToDateTime(DataStore.serverTime).DayOfYear)
        {
            return DataStore.player.RecoverTimes.AP.Times;
        }
        return GetChargeCountMax();
    }       

    public string GetRecoverValueStr()
    {
        return GlobalString.RecoverEnergy;
    }

    public int GetRecoverValue()
    {
        return DataStore.GetConstantTabData(62);
    }

    public int GetCost()
    {
        // Maximum 6 with 2 left gives 5, the fifth purchase today.
        int needChargeCount = GetChargeCountMax() - GetChargeCount() + 1;
        var recover = DataStore.GetRecoverData(needChargeCount);
        if (recover == null)
        {
            recover = DataStore.GetRecoverDataMax();
        }
        // Beyond the table's last row every purchase costs the max row's SP price.
        return recover.SP;
    }

    public void SendOK()
    {
        ServerProxy.buySP((result) =>
        {
            if(result == Result.SUCCESS)
            {
                if(OnSendSuccess != null)
                {
                    OnSendSuccess();
                }
            }
        });
    }

    public string GetNoCoinMsg()
    {
        int needCoin = GetCost() - (int)DataStore.player.StoreCoin;

        // Unlike other resources, the label is Text_SP alone without Text_Count.
        return string.Format(GlobalString.RecoverBuyMsg, GlobalString.Text_SP, needCoin);
    }

    public string GetNoChargeCountMsg()
    {
        return string.Format(GlobalString.RecoverBuyVipMsg, GlobalString.Text_SP);
    }

    public bool HasOpenVip()
    {
        return DataStore.OpenVIP;
    }

    /// <summary>
    /// Maximum stamina purchases per day for the Power function, via constant 46.
    /// </summary>
    private int GetChargeCountMax()
    { 
        eVIPFunc func = eVIPFunc.Power;
        int vipLV = 0;
        if (DataStore.OpenVIP)
        {
            vipLV = (int)DataStore.player.VIPLv;
        }
        else
        {
            vipLV = DataStore.GetNoVIPLv;
        }

        return DataStore.GetVIPFuncNum(DataStore.GetConstantTabData(46), (int)func, vipLV);
    }
}
