/*
 * Data contract for the card detail screen: card lookups by index, team and equipment data, battle
 * power values, a PvP flag and a team change request that reports back through an Action.
 */
using System;
using System.Collections.Generic;

public interface ICardDetailRepository
{
    List<CardInfo> GetHintAllCardInfo();

    int[] GetTeam();

    List<CardInfo> SetCardListData(int posIdx);

    CardInfo GetCardInfo(int index);

    ItemInfo[] GetEquipsInfo(CardInfo card);

    string GetPlayerName();

    int GetSingleBattlePower(int index);

    int GetTotalBattlePower();

    void Send_ChangeTeam(int pos, int serial, Action act);

    bool isPvpCardInfo();
    bool CheckFriendshipRemind(CardInfo info, int friendshipIdx);
}
