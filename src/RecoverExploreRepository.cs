/*
 * Explore energy repository for the recover dialog. Remaining daily charges come from the player's
 * EP record and reset to a VIP-dependent maximum on a new server day; the price follows the
 * ordinal of today's purchase in the recover table, and SendOK calls the server and raises
 * OnSendSuccess only on success.
 */
using System;

public class RecoverExploreRepository : IRecoverDialogRepository
{
    public event Action OnSendSuccess;

    public string GetChargeCountStr()
    {
        return GlobalString.ExploreApChargeCount;
    }

    public string GetChargeCountOverStr()
    {
        return GlobalString.OutOfExploreChargeCount;
    }

    public int GetChargeCount()
    {
        // If the record was last used on today's server day of year, its Times is the remaining
        // count; otherwise the full maximum is available.
        if (DataStore.player.RecoverTimes.EP.LastUse == Util.longToDateTime(DataStore.serverTime).DayOfYear)
        {
            return DataStore.player.RecoverTimes.EP.Times;
        }
        return GetChargeCountMax();
    }

    public string GetRecoverValueStr()
    {
        return GlobalString.RecoverEnergy;
    }

    public int GetRecoverValue()
    { 
        return DataStore.GetConstantTabData(64);
    } 

    public int GetCost()
    {
        // Maximum 5 with 3 left gives 3, so the third purchase today is priced; a missing row
        // falls back to the highest one.
        int needChargeCount = GetChargeCountMax() - GetChargeCount() + 1;
        var recover = DataStore.GetRecoverData(needChargeCount);
        if (recover == null)
        {
            recover = DataStore.GetRecoverDataMax();
        }
        return recover.EP;
    }

    public void SendOK()
    {
        ServerProxy.buyExploreTimes((result) =>
        {
            if (result == Result.SUCCESS)
            {
                if (OnSendSuccess != null)
                {
                    OnSendSuccess();
                }
            }
        });
    }

    public string GetNoCoinMsg()
    {
        // The shortfall in coin; positive when the presenter calls it, since it does so only when
        // the cost exceeds StoreCoin.
        int needCoin = GetCost() - (int)DataStore.player.StoreCoin;

        return string.Format(GlobalString.RecoverBuyMsg, GlobalString.Text_Explore + GlobalString.Text_Count, needCoin);
    }

    public string GetNoChargeCountMsg()
    {
        return string.Format(GlobalString.RecoverBuyVipMsg, GlobalString.Text_Explore);
    }

    public bool HasOpenVip()
    {
        return DataStore.OpenVIP;
    }

    /// <summary>
    /// Uses the player's VIP level when VIP is open, otherwise the non-VIP level, for the Explore
    /// function under constant 47.
    /// </summary>
    private int GetChargeCountMax()
    {
        eVIPFunc func = eVIPFunc.Explore;
        int vipLV = 0;
        if (DataStore.OpenVIP)
        {
            vipLV = (int)DataStore.player.VIPLv;
        }
        else
        {
            vipLV = DataStore.GetNoVIPLv;
        }

        return DataStore.GetVIPFuncNum(DataStore.GetConstantTabData(47), (int)func, vipLV);
    }
}
