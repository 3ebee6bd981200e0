/*
 * Defines the data side of an activities screen. Query methods return tab lists, counts and bool
 * checks, mostly keyed by an event id plus either an entry id or a threshold. Each Send_ method
 * issues a request and takes an Action callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public interface IActivitiesRepository
{
    List<SaleEventTabData> GetActivitiesKindList();

    int GetMonthCardReminderDays(MonthCardData monthCardData);

    byte GetMonthCardState(MonthCardData monthCardData);

    /// <summary>
    /// Each accumulation group (days, charge, consume, login) follows the same trio: a Get...Num
    /// count for the event, a Check...Enough test against a threshold and a Check...Reward test for
    /// that same threshold, with a matching Send_ call.
    /// </summary>
    int GetAccumulationDaysNum(int eventId);

    bool CheckAccumulationDayEnough(int eventId, int days);

    bool CheckAccumulationDaysReward(int eventId, int days);

    int GetChargeDailyExchangeNum();

    int GetMaxChargeDailyExchangeNum();

    int GetExchangeCoinNum();
    int GetLimitedSaleExchangeNum(int eventid, int id);

    bool CheckLimitedExchangeItemEnough(LimitedSaleSubData data);

    /// <summary>
    /// isDailyReset picks which reset rule the quota check applies for this event and entry.
    /// </summary>
    bool CheckLimitedSaleResetQuota(int eventid, int id, bool isDailyReset);

    int GetAccumulationChargeNum(int eventid);

    bool CheckAccumulationChargeEnough(int eventid, int charge);

    bool CheckAccumulationChargeReward(int eventid, int charge);

    /// <summary>
    /// The got and remain counts are both keyed by the same event id and entry id pair.
    /// </summary>
    int GetChargeAmountGotTimes(int eventId, int id);

    int GetChargeAmountRemainTimes(int eventId, int id);

    int GetAccumulationConsumeNum(int eventId);

    bool CheckAccumulationConsumeEnough(int eventid, int consume);

    bool CheckAccumulationConsumeReward(int eventId, int consume);

    int GetAccumulationLoginNum(int eventid);

    bool CheckAccumulationLoginEnough(int eventid, int days);

    bool CheckAccumulationLoginReward(int eventid, int days);

    /// <summary>
    /// Returns an array, unlike the List returned by GetActivitiesKindList.
    /// </summary>
    InviteTabData[] GetInviteDataList();

    string GetMyInviteCode();

    int GetInviteCodeNum();

    bool HadEnteredInviteCode();
    bool CheckInviteCodeReward(int id);

    void Send_BuyMonthCard(eMonthCardKind kind, Action act);

    void Send_GetMonthCardGift(eMonthCardKind kind, Action act);

    void Send_GetAccumulationDaysReward(int eventID, int id, Action act);

    void Send_ExchangeCoin(Action act);

    void Send_LimitedSaleExchange(int eventId, int id, Action act);

    /// <summary>
    /// Unlike the consume and login sends, this one takes the charge threshold rather than an entry
    /// id, matching the parameter of CheckAccumulationChargeReward.
    /// </summary>
    void Send_AccumulationCharge(int eventId, int charge, Action act);

    void Send_ChargeAmount(int eventId, int id, Action act);

    void Send_AccumulationConsume(int eventId, int id, Action act);

    void Send_AccumulationLogin(int eventId, int id, Action act);

    void Send_InputInviteCode(string str, Action act);

    /// <summary>
    /// Takes the whole InviteTabData entry rather than an id, unlike CheckInviteCodeReward.
    /// </summary>
    void Send_InviteGetReward(InviteTabData inviteData, Action act);
}
