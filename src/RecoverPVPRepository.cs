/*
 * Arena entry repository for the recover dialog, built the same way as the other resource
 * repositories. It reads the player's PVP record, prices a purchase by its place among today's
 * purchases in the recover table's PVP column, and raises OnSendSuccess only when buyPVPTimes
 * reports success.
 */
using System;
using UnityEngine;

public class RecoverPVPRepository : IRecoverDialogRepository
{
    public event Action OnSendSuccess;

    public string GetChargeCountStr()
    {
        return GlobalString.PvpChargeHint;
    }

    public string GetChargeCountOverStr()
    {
        return GlobalString.OutOfPvpChargeCount;
    }

    public int GetChargeCount()
    {
        // A record from an earlier server day means no purchases yet today, so the maximum is
        // returned instead of the stored count.
        if(DataStore.player.RecoverTimes.PVP.LastUse == Util.longToDateTime(DataStore.serverTime).DayOfYear)
        {
            return DataStore.player.RecoverTimes.PVP.Times; 
        }
        return GetChargeCountMax(); 
    }

    public string GetRecoverValueStr()
    {
        return GlobalString.RecoverEnergy;
    }

    public int GetRecoverValue()
    {
        return DataStore.GetConstantTabData(63); 
    }

    public int GetCost()
    {
        // Maximum 4 with 4 left gives 1, the first purchase; with 0 left it gives 5, and the
        // table's max row is used if no row 5 exists.
        int needChargeCount = GetChargeCountMax() - GetChargeCount() + 1; 
        var recover = DataStore.GetRecoverData(needChargeCount);
        if(recover == null)
        {
            recover = DataStore.GetRecoverDataMax();
        }
        return recover.PVP;
    }

    public void SendOK()
    {
        // A failed result raises nothing, so the dialog stays open.
        ServerProxy.buyPVPTimes((result) =>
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
        // Cost 80 with 50 coin gives 30, shown in the message.
        int needCoin = GetCost() - (int)DataStore.player.StoreCoin;
         
        return string.Format(GlobalString.RecoverBuyMsg, GlobalString.Text_Contest + GlobalString.Text_Count, needCoin);
    }

    public string GetNoChargeCountMsg()
    {
        return string.Format(GlobalString.RecoverBuyVipMsg, GlobalString.Text_Contest);
    }

    public bool HasOpenVip()
    {
        return DataStore.OpenVIP;
    }

    /// <summary>
    /// VIP count for the Contest function, looked up with constant 31 and the current or non-VIP
    /// level.
    /// </summary>
    private int GetChargeCountMax()
    {
        eVIPFunc func = eVIPFunc.Contest;
        int vipLV = 0;
        if (DataStore.OpenVIP)
        {
            vipLV = (int)DataStore.player.VIPLv;
        }
        else
        {
            vipLV = DataStore.GetNoVIPLv;
        }

        return DataStore.GetVIPFuncNum(DataStore.GetConstantTabData(31), (int)func, vipLV);
    }
}
