/*
 * Per-stage repository for buying more attempts at one quest stage. The stage id given at
 * construction selects both the player's quest record and the stage data, whose Price field is the
 * daily maximum. Unlike the other repositories it counts down from purchases made rather than
 * storing a remaining count, and it never reports VIP as open.
 */
using System;
using UnityEngine;

public class RecoverQuestCntRepository : IRecoverDialogRepository
{
    public int StageID;
    public RecoverQuestCntRepository(int stageid)
    {
        StageID = stageid;
    }

    public event Action OnSendSuccess;

    public string GetChargeCountStr()
    {
        return GlobalString.QuestCntChargeHint;
    }

    public string GetChargeCountOverStr()
    {
        return GlobalString.OutOfQuestCntCharge;
    }

    public int GetChargeCount()
    {
        QuestInfo stageinfo = DataStore.player.GetQuestInfo(StageID); 
        // Compares full calendar dates, year included, of the last buy time and the server time.
        if (Util.longToDateTime(stageinfo.lastBuyTime).Date == Util.longToDateTime(DataStore.serverTime).Date)
        {
            // Price 3 with 1 purchase today leaves 2.
            return GetChargeCountMax() - stageinfo.buyTimes; 
        }
        return GetChargeCountMax();
    }

    public string GetRecoverValueStr()
    {
        return GlobalString.RecoverCount;
    }

    public int GetRecoverValue()
    {
        return DataStore.GetConstantTabData(65);
    }

    public int GetCost()
    {
        // Here the result equals buyTimes + 1, so one purchase today prices the second row.
        int needChargeCount = GetChargeCountMax() - GetChargeCount() + 1;
        var recover = DataStore.GetRecoverData(needChargeCount);
        if (recover == null)
        {
            recover = DataStore.GetRecoverDataMax();
        }
        return recover.Stage;
    }

    public void SendOK()
    {
        ServerProxy.buyQuestRemainTimes(StageID, (result) =>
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
        int needCoin = GetCost() - (int)DataStore.player.StoreCoin;
        return string.Format(GlobalString.RecoverBuyMsg, GlobalString.Text_Stage + GlobalString.Text_Count, needCoin);
    }

    public string GetNoChargeCountMsg()
    {
        return string.Format(GlobalString.RecoverBuyVipMsg, GlobalString.Text_Stage);
    } 

    public bool HasOpenVip()
    {
        // Always false, so running out of charges never opens the store prompt.
        return false;
    }

    private int GetChargeCountMax()
    {
        var stageData = DataStore.GetQuestStageData(StageID);  
        // The stage's Price field serves as the daily purchase maximum.
        return stageData.Price;
    }
}
