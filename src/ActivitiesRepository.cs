/*
 * Serves the activities screen: GetActivitiesKindList filters the stored sale event tabs by end
 * time and kind and sorts them by Seq, the reminder queries pass straight through to
 * RemindManager.instance, and each Send_ method fires one server request. The Send_ callbacks run
 * act only on success, and several call DataStore.player.notifyChanged before it. Apart from the
 * purchase verifier set before a month-card purchase, the class keeps no state of its own.
 */
using System.Collections.Generic;
using System;

public class ActivitiesRepository : IActivitiesRepository
{
	/// <summary>
	/// Builds a new list on each call, so callers may change it freely; tabs with EndTime 0 never
	/// expire, and others stay only while EndTime is later than the server time.
	/// </summary>
	public List<SaleEventTabData> GetActivitiesKindList()
	{
		List<SaleEventTabData> tempSaleEventTabDataList = new List<SaleEventTabData>();
        for (int i = 0; i < DataStore.saleEventTab.Count; ++i)
			//加载出所有的未过期的活动项目
            if (DataStore.saleEventTab[i].EndTime == 0 || DataStore.saleEventTab[i].EndTime > DataStore.serverTime)
			{
                if (DataStore.saleEventTab[i].Function == 11 && DataStore.saleEventTab[i].Idx != 13) //挑战副本用的福利类别，且不是累计登入天数的话
                    continue;//不加到列表中
				tempSaleEventTabDataList.Add(DataStore.saleEventTab[i]);  
			}        
		// Ascending by Seq, e.g. 3, 1, 2 becomes 1, 2, 3; List.Sort is not stable, so tabs with
		// equal Seq have no guaranteed order.
		tempSaleEventTabDataList.Sort((SaleEventTabData a, SaleEventTabData b) =>
		{
			//先对seq从低到高排序
			if (a.Seq > b.Seq) 
				return 1;
			else if(a.Seq < b.Seq)
				return -1;
			return 0;
        });

		return tempSaleEventTabDataList;
	}

    #region 与ActivitiesRemind合并
    /// <summary>
    /// Every method in this region forwards to RemindManager.instance unchanged, so their results,
    /// and how they handle unknown ids, are whatever that manager returns.
    /// </summary>
    public int GetMonthCardReminderDays(MonthCardData monthCardData)
    {
        return RemindManager.instance.GetMonthCardReminderDays(monthCardData);
    }

    public byte GetMonthCardState(MonthCardData monthCardData)
    {
        return RemindManager.instance.GetMonthCardState(monthCardData);
    }

    public int GetAccumulationDaysNum(int eventId)
    { 
        return RemindManager.instance.GetAccumulationDaysNum(eventId);
    }

    public bool CheckAccumulationDayEnough(int eventId, int days)
    { 
        return RemindManager.instance.CheckAccumulationDayEnough(eventId, days);
    }

    public bool CheckAccumulationDaysReward(int eventId, int days)
    {
        return RemindManager.instance.CheckAccumulationDaysReward(eventId, days);
    }

    public int GetChargeDailyExchangeNum()
    {
        return RemindManager.instance.GetChargeDailyExchangeNum();
    }

    public int GetMaxChargeDailyExchangeNum()
    {
        return RemindManager.instance.GetMaxChargeDailyExchangeNum();
    }

    public int GetExchangeCoinNum()
    {
        return RemindManager.instance.GetExchangeCoinNum();
    }

    public int GetLimitedSaleExchangeNum(int eventid, int id)
    {
        return RemindManager.instance.GetLimitedSaleExchangeNum(eventid, id);
    }

    public bool CheckLimitedExchangeItemEnough(LimitedSaleSubData data)
    {
        return RemindManager.instance.CheckLimitedExchangeItemEnough(data);
    }

    public bool CheckLimitedSaleResetQuota(int eventid, int id, bool isDailyReset)
    {
        return RemindManager.instance.CheckLimitedSaleResetQuota(eventid, id, isDailyReset);
    }
    
    public int GetAccumulationChargeNum(int eventid)
    {
        return RemindManager.instance.GetAccumulationChargeNum(eventid);
    }

    public bool CheckAccumulationChargeEnough(int eventid, int charge)
    {
        return RemindManager.instance.CheckAccumulationChargeEnough(eventid, charge);
    }

    public bool CheckAccumulationChargeReward(int eventid, int charge)
    {
        return RemindManager.instance.CheckAccumulationChargeReward(eventid, charge);
    }

    public int GetChargeAmountGotTimes(int eventId, int id)
    {
        return RemindManager.instance.GetChargeAmountGotTimes(eventId, id);
    }

    public int GetChargeAmountRemainTimes(int eventId, int id)
    {
        return RemindManager.instance.GetChargeAmountRemainTimes(eventId, id);
    }

    public int GetAccumulationConsumeNum(int eventId)
    {
        return RemindManager.instance.GetAccumulationConsumeNum(eventId);
    }

    public bool CheckAccumulationConsumeEnough(int eventId, int consume)
    {
        return RemindManager.instance.CheckAccumulationConsumeEnough(eventId, consume);
    }

    public bool CheckAccumulationConsumeReward(int eventId, int consume)
    {
        return RemindManager.instance.CheckAccumulationConsumeReward(eventId, consume);
    }

    public int GetAccumulationLoginNum(int eventid)
    {
        return RemindManager.instance.GetAccumulationLoginNum(eventid);
    }

    public bool CheckAccumulationLoginEnough(int eventid, int days)
    {
        return RemindManager.instance.CheckAccumulationLoginEnough(eventid, days);
    }

    public bool CheckAccumulationLoginReward(int eventid, int days)
    {
        return RemindManager.instance.CheckAccumulationLoginReward(eventid, days);
    }

    public InviteTabData[] GetInviteDataList()
    {
        return RemindManager.instance.GetInviteDataList();
    }

    public string GetMyInviteCode()
    {
        return RemindManager.instance.GetMyInviteCode();
    }

    public int GetInviteCodeNum()
    {
        return RemindManager.instance.GetInviteCodeNum();
    }

    public bool HadEnteredInviteCode()
    {
        return RemindManager.instance.HadEnteredInviteCode();
    }

    public bool CheckInviteCodeReward(int id)
    {
        return RemindManager.instance.CheckInviteCodeReward(id);
    }
    #endregion

    /// <summary>
    /// A month card is a product of the platform's store (GlobalConst's ids), paid and checked by the
    /// server as the store's charge packs are; act runs once it is paid.
    /// </summary>
    public void Send_BuyMonthCard(eMonthCardKind kind, Action act)
    {
        // Iap.verifier is a shared hook, replaced on every call so the purchase is checked through
        // ServerProxy.verifyPurchase.
        Iap.verifier = (datas, finish, callback) => ServerProxy.verifyPurchase(datas, finish, callback);
        // MC_SMALL picks the small product id and any other kind the large one; any result other
        // than Success shows a message and skips act.
        Iap.purchaseProduct(kind == eMonthCardKind.MC_SMALL ? GlobalConst.smallMonthCard : GlobalConst.largeMonthCard, (result) =>
        {
            if (result != PurchaseResult.Success)
            {
                SimpleMsgBox.ShowMsg(GlobalString.PurchaseFailed);
                return;
            }
            DataStore.player.notifyChanged();
            if (act != null)
            {
                act();
            }
        });
    }

    /// <summary>
    /// Failure reasons 1, 2 and 3 show the no-card, expired and already-claimed messages;
    /// ERR_HANDLED and other reasons show nothing here, and success does not call notifyChanged.
    /// </summary>
    public void Send_GetMonthCardGift(eMonthCardKind kind, Action act)
    {
        ServerProxy.getMonthCardGift((int)kind, (result, reason) =>
        {
            if (result == Result.SUCCESS)
            {
                if (act != null)
                {
                    act();
                }
            }
            else if (result != Result.ERR_HANDLED)
            {
                switch (reason)
                {
                    case 1:
                        CentralMsg.ShowMsg(GlobalString.Msg_MonthCard_NoCard);
                        break;
                    case 2:
                        CentralMsg.ShowMsg(GlobalString.Msg_MonthCard_Expire);
                        break;
                    case 3:
                        CentralMsg.ShowMsg(GlobalString.Msg_MonthCard_HadGot);
                        break;
                }
            }
        });
    }

    public void Send_GetAccumulationDaysReward(int eventID, int id, Action act)
    {
        // Passes eventID then id in this method's own order, and only act signals success.
        ServerProxy.getAccDaysChargePresents(eventID, id, (result) =>
        {
            if (result == Result.SUCCESS)
            {
                if (act != null)
                {
                    act();
                }
            }
        });
    }

    /// <summary>
    /// On success notifyChanged runs before act, so act sees the player already marked as changed.
    /// </summary>
    public void Send_ExchangeCoin(Action act)
    {
        ServerProxy.gameCoinExchange((result) =>
        {
            if (result == Result.SUCCESS)
            {
                DataStore.player.notifyChanged();

                if (act != null)
                {
                    act();
                }
            }
        });
    }

    public void Send_LimitedSaleExchange(int eventId, int id, Action act)
    {
        ServerProxy.buyLimitedSaleExchange(eventId, id, (result) =>
        {
            if (result == Result.SUCCESS)
            {
                DataStore.player.notifyChanged();

                if (act != null)
                {
                    act();
                }
            }
        });
    }

    public void Send_AccumulationCharge(int eventId, int charge, Action act)
    {
        // ServerProxy takes charge before eventId, the reverse of this method's parameters; the
        // same swap holds in Send_ChargeAmount, Send_AccumulationConsume and
        // Send_AccumulationLogin.
        ServerProxy.getAccChargePresents(charge, eventId, (result) =>
        {
            if (result == Result.SUCCESS)
            {
                DataStore.player.notifyChanged();
                if (act != null)
                {
                    act();
                }
            }
        });
    }

    public void Send_ChargeAmount(int eventId, int charge, Action act)
    { 
        ServerProxy.getChargeAmountPresents(charge, eventId, (result) =>
        {
            if (result == Result.SUCCESS)
            {
                DataStore.player.notifyChanged();
                if (act != null)
                {
                    act();
                } 
            }
        });
    }

    public void Send_AccumulationConsume(int eventId, int Consume, Action act)
    {
        ServerProxy.getAccConsumePresents(Consume, eventId, (result) =>
        {
            if (result == Result.SUCCESS)
            {
                DataStore.player.notifyChanged();
                if (act != null)
                {
                    act();
                }
            }
        });
    }

    /// <summary>
    /// Unlike the other accumulation rewards, success here does not call notifyChanged.
    /// </summary>
    public void Send_AccumulationLogin(int eventId, int days, Action act)
    {
        ServerProxy.getAccDailyLoginPresents(days, eventId, (result) =>
        {
            if (result == Result.SUCCESS)
            {
                if (act != null)
                {
                    act();
                }
            }
        });
    }

    public void Send_InputInviteCode(string str, Action act)
    {
        // ERR_REQUEST_FAILED shows the invite-failed message; other failures stay silent, and act
        // runs only on success.
        ServerProxy.acceptInviteCode(str, (result) =>
        {
            if (result == Result.SUCCESS)
            {
                if (act != null)
                {
                    act();
                }
            }
            else if (result == Result.ERR_REQUEST_FAILED)
            {
                CentralMsg.ShowMsg(GlobalString.Msg_InviteFailed);
            }
        });
    }

    /// <summary>
    /// Only the tab's ID is sent; a null inviteData throws before any request.
    /// </summary>
    public void Send_InviteGetReward(InviteTabData inviteData, Action act)
    {
        ServerProxy.getInviteCodePresent(inviteData.ID, (result) =>
        {
            if (result == Result.SUCCESS)
            {
                if (act != null)
                {
                    act();
                }
            }
        });
    }
}
