/*
 * View contract for a card detail screen, with an upper strip of card children and a lower area,
 * both addressed by position index. User actions surface as events. Two of them are Func events,
 * through which the view asks its subscriber for friendship remind state and friendship text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public interface ICardDetail
{
    event Action OnShow;
    event Action<int> OnDragAct;
    event Action<int> OnUpperSetPosIdx;
    event Action<CardInfo> OnCardHint;
    event Action OnFinishSelect;
    event Action OnLevelUp;
    event Action OnBreak;
    event Action OnSource;
    event Action OnFriendshipPoint;
    event Action<int> OnEquipmentHint;
    event Action<int> OnSelectEquip;
    event Action OnGift;
    event Action OnChangeCard;

    /// <summary>
    /// A Func event returns the value of its last subscribed handler, so only one subscriber's
    /// answer reaches the view.
    /// </summary>
    event Func<CardInfo, int, bool> CheckFriendshipRemind;
    event Func<CardInfo, FriendshipData, int, string> CheckGotFriendshipData;

    void ChangeBackground(string filename);

    void SetUIActive(bool isShow);
    
    void Close();

    void SetNewbie();

    void CreateChildObj(List<CardInfo> cards, bool showDetailHint = true, Action act = null, bool isPvpCardInfo = false);

    void SelectUpperChild(int idx);

    void SetUpperChildFriendshipRemind(int curPosIdx);

    void BelowCenterOnChild(int pos);

    void SetBelowTexturePic(int pos, CardInfo curCardInfo);

    void SetBelowDetailInfo(int pos, CardInfo curCardInfo, string playerName = null);

    void SetSingleBattlePower(string str);

    void SetTotalBattleValueLbl(string str);

    /// <summary>
    /// isPvpCardInfo is passed alongside the card so the child can be filled the same way for
    /// either kind of card info.
    /// </summary>
    void ResetUpperChildData(int pos, CardInfo info, bool isPvpCardInfo);

    void SetUpperChildData(int pos, TweenScaleIconChild listchild, CardInfo info, bool isPvpCardInfo);

    void SetLeadPageActive(CardInfo info);

    void SetFriendshipData(CardInfo info);

    void SetEquipmentIconData(CardInfo info, ItemInfo[] equips);

    void SetBreakRemind(CardInfo info, bool isPvpCardInfo);

}
