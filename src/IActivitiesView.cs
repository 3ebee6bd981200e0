/*
 * Declares the activity kinds and the view contract for an activities screen. Its Create methods
 * build one child per list entry and pass each entry, together with its created GameObject, to the
 * caller's Action.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public enum ActivitiesKind
{
    /// <summary>
    /// NULL (0) is the enum's default value and names no activity.
    /// </summary>
    NULL = 0,
    MonthCard = 1,
    AccumulationChargeDays = 2,
    GameCoinExchange = 3,
    LimitedSale = 4,
    AccumulationCharge = 5,
    ChargeAmount = 6,
    Consume = 7,
    InviteCode = 8,
    AccumulationLogin = 9,
    AddEnergy = 10,
    GiftCode = 11,
}

public interface IActivitiesView
{
    void SetUIActive(bool active);

    void SetTitle(string title);

    void SetCenterOnChild();
    
    void CreateChild(List<SaleEventTabData> list, Action<SaleEventTabData, GameObject, ActivitiesBelowData> act);

    void CreateRewardSubChild<T>(T[] list, ActivitiesListObj parentObj, Action<T, GameObject> action);

    void CreateSaleSubChild<T>(T[] list, ActivitiesListObj parentObj, Action<T, GameObject> action);

    void CreateInviteCodeSubChild<T>(T[] list, ActivitiesInviteCodeObj parentObj, Action<T, GameObject> action);

    /// <summary>
    /// isCenter defaults to true when the caller omits it.
    /// </summary>
    void SetPosIdx(int id, bool isCenter = true);

    void DoOpenDetailIntro(string info);
}
