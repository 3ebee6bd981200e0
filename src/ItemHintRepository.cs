/*
 * Answers the presenter's checks: whether the player's level is high enough, whether a story stage
 * is reached, and which cards share an equipment friendship group and which of them the player
 * owns. Story progress is computed lazily on the first CheckCanEnterStage call. That call groups
 * story stages by tag, reads the player's last cleared tag and number, and advances one step to
 * find the newest enterable stage. The result is cached for the life of the instance, so progress
 * made after that first call is not reflected.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemHintRepository : IItemHintRepository
{
    /// <summary>
    /// Maps each story tag ID to a map from SortIndex to stage ID.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> storyQuestStages = new Dictionary<int, Dictionary<int, int>>();
    /// <summary>
    /// Together with newStageSortIndex, this holds the newest enterable story position.
    /// </summary>
    private int newStageTagID = 0;
    private int newStageSortIndex = 0;
    private bool isInit = false;

    private QuestStageTag GetQuestStageTag(int tagID)
    {
        return DataStore.GetQuestStageTag(tagID);
    }

    /// <summary>
    /// 初始新遊戲關卡資訊
    /// </summary>
    private void InitNewStoryStageData()
    {
        if (isInit)
            return;

        isInit = true;

        storyQuestStages.Clear();
        foreach (KeyValuePair<int, QuestStageData> item in DataStore.questStageData)
        {
            QuestStageTag tag = GetQuestStageTag(item.Value.TagID);

            if (null != tag && tag.Kind == QuestPageType.Story)
            {
                Dictionary<int, int> stageTemp;
                if (!storyQuestStages.TryGetValue(item.Value.TagID, out stageTemp))
                {
                    stageTemp = new Dictionary<int, int>();
                    storyQuestStages.Add(item.Value.TagID, stageTemp);
                }

                // Dictionary.Add throws if two stages in one tag share a SortIndex.
                stageTemp.Add(item.Value.SortIndex, item.Value.ID);
            }
        }

        newStageTagID = DataStore.player.LastClearTagIdx;
        newStageSortIndex = DataStore.player.LastClearTagNum;

        SetStoryQuestStageTags();
    }

    /// <summary>
    /// 檢查角色等級可否進入關卡
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public bool CheckPlayerLvCanEnterStage(int lv)
    {
        return DataStore.player.Level >= lv;
    }

    /// <summary>
    /// 檢查原有關卡可否進入
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="tagNum"></param>
    /// <returns></returns>
    public bool CheckCanEnterStage(int tag, int tagNum)
    {
        InitNewStoryStageData();

        // For example, if the newest position is tag 3 at index 2, then (2, 9) and (3, 2) return
        // true, and (3, 3) returns false.
        if (newStageTagID > tag || (newStageTagID == tag && newStageSortIndex >= tagNum))
            return true;

        return false;
    }

    /// <summary>
    /// 設定故事的關卡資訊
    /// </summary>
    private void SetStoryQuestStageTags()
    {
        // Tag 0 means nothing has been cleared, so the first tag key the dictionary enumerates is
        // used and the sort index is left as read.
        if (newStageTagID == 0)
        {
            foreach (KeyValuePair<int, Dictionary<int, int>> item in storyQuestStages)
            {
                newStageTagID = item.Key;
                break;
            }
        }
        else
        {
            Dictionary<int, int> stageTemp;
            if (storyQuestStages.TryGetValue(newStageTagID, out stageTemp))
            {
                // If the last clear was the tag's final stage, the next position is index 1 of the
                // first enumerated tag with a higher key; if none exists, the position is
                // unchanged. Otherwise the index advances by one. For example, if tag 3 has 5
                // stages, clearing 3 gives 4, and clearing 5 moves to the next tag at 1.
                if (newStageSortIndex == stageTemp.Count)
                {
                    foreach (KeyValuePair<int, Dictionary<int, int>> item in storyQuestStages)
                    {
                        if (item.Key > newStageTagID)
                        {
                            newStageSortIndex = 1;
                            newStageTagID = item.Key;
                            break;
                        }
                    }
                }
                else
                    ++newStageSortIndex;
            }
        }
    }

    /// <summary>
    /// 獲取緣分的角色
    /// </summary>
    /// <param name="friendshipGroup"></param>
    /// <returns></returns>
    public BetterList<sEqFriendshipData> GetEqFriendshipInfo(int friendshipGroup)
    {
        // Card IDs with no card data are skipped. The method returns null rather than an empty
        // list when the group is unknown or no card resolves.
        BetterList<sEqFriendshipData> result = new BetterList<sEqFriendshipData>();

        int[] friendshipData = DataStore.GetEqFriendshipData(friendshipGroup);

        if (null == friendshipData)
            return null;


        for (int i = 0; i < friendshipData.Length; i++)
        {
            CardData cardData = DataStore.GetCardData(friendshipData[i]);

            if (null == cardData)
                continue;
            
            sEqFriendshipData tempData = new sEqFriendshipData();
            tempData.CardData = cardData;
            tempData.isOwn =  CheckIsOwnCard(friendshipData[i]);

            result.Add(tempData);
        }

        if (result.size == 0)
            return null;

        return result;
    }

    /// <summary>
    /// 檢查是否已擁有此卡片
    /// </summary>
    /// <param name="cardID"></param>
    /// <returns></returns>
    private bool CheckIsOwnCard(int cardID)
    {
        // This is a linear scan that compares each owned card's ID value; the dictionary key is
        // not used.
        foreach (KeyValuePair<int, CardInfo> item in DataStore.player.Cards)
        {
            if (cardID == item.Value.ID)
                return true;
        }

        return false;
    }
}
