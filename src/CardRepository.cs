/*
 * Builds card lists from DataStore.player for the refine and skill-level-up screens and wraps two
 * ServerProxy requests. Both list methods add clones of the player's cards and sort the result
 * before returning it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardRepository : ICardRepository
{

    public CardRepository() { }

    /// <summary>
    /// A card qualifies if it is a same-ID copy other than the target, not in the team, with
    /// RankValue at most the target's; or if its ID equals the rank's material ID, with no other
    /// condition. The list is empty if the target or Team is missing.
    /// </summary>
    public List<CardInfo> GetRefineMaterial(int serial, int materialSerial)
    {
        List<CardInfo> list = new List<CardInfo>();

        CardInfo SelectCard = DataStore.player.GetCardInfo(serial);
        if (SelectCard == null || DataStore.player.Team == null)
            return list;
        int ChengZhangMoID = DataStore.GetCardMaterialData(SelectCard.data.Rank);
        foreach (KeyValuePair<int, CardInfo> pair in DataStore.player.Cards)
        {
            CardInfo info = pair.Value;
            if ((info.ID == SelectCard.ID
                && info.Serial != serial
                && DataStore.player.IsTeamMember(info.Serial) == false
                && info.RankValue <= SelectCard.RankValue)
                || info.ID == ChengZhangMoID)
            {
                list.Add(info.clone());
            }
        }

        list.Sort(CardDataController.SortCardWorst);

        return list;
    }

    /// <summary>
    /// Skips cards whose Job is ExpMaterial and IDs found in cardMaterialTab, and keeps one card
    /// per ID, the one with the highest Lv. For example, Lv 8 seen and then Lv 5 keeps Lv 8; Lv 5
    /// and then Lv 8 replaces it; equal levels keep the first.
    /// </summary>
    public List<CardInfo> GetSkillLvUpCardData()
    {
        List<CardInfo> CardList = new List<CardInfo>();

        foreach (KeyValuePair<int, CardInfo> pair in DataStore.player.Cards)
        {
            if (pair.Value.data.Job == (int)eCardJob.ExpMaterial)
                continue;

            if (DataStore.cardMaterialTab.ContainsValue(pair.Value.ID))
                continue;

            int index = CardList.FindIndex((CardInfo t) => t.ID == pair.Value.ID);
            if (index > -1)
            {
                if (CardList[index].Lv < pair.Value.Lv)
                    CardList.RemoveAt(index);
                else
                    continue;
            }

            CardList.Add(pair.Value.clone());
        }

        CardList.Sort(CardDataController.SortCardBest);

        return CardList;
    }

    /// <summary>
    /// On success it notifies player data listeners and then calls act; on failure no callback
    /// runs.
    /// </summary>
    public void SendSkillLvUp(int cardserial, int idx, Action act)
    {
        ServerProxy.skillLvUp(cardserial, idx, (result) =>
        {
            if (result == Result.SUCCEED)
            {
                DataStore.player.notifyChanged();
                if (act != null)
                    act();
            }
        });
    }

    public int GetRefineCost(CardInfo info)
    {
        return DataStore.GetCardRefineCost(info.data.Rank, info.RankValue);
    }

    /// <summary>
    /// act receives the server-reported cost only on success.
    /// </summary>
    public void SetCardRefineServerProxy(int serial, Action<int> act)
    {
        ServerProxy.cardRankUp(serial, (result, cost) =>
        {
            if (result == Result.SUCCEED && act != null) act(cost);
        });
    }
}
