/*
 * Builds an index of story stages from the static stage table in DataStore, grouped by tag and by
 * sort index. It uses that index and the player's saved progress to tell the quest screens which
 * tags are open, which stages of a tag are shown, which tags are fully cleared or perfect, and
 * whether their rewards can still be claimed. Progress starts from the player's last cleared tag
 * and stage number and lives in three fields. GetQuestStageTags and GetQuestStageDatas move those
 * fields forward as a side effect, so tags should be fetched before stages, and GetNewStageID
 * reflects only the last GetQuestStageDatas call. Special and activity pages read the player and
 * table data directly.
 */
using System;
using System.Collections.Generic;

public class QuestRepository : IQuestRepository
{
    /// <summary>
    /// Only tags of kind STORY get an entry, and each entry holds at least one stage, because a
    /// tag's inner map is created when its first stage is added.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> storyQuestStages = new Dictionary<int, Dictionary<int, int>>();  // stageTagID:<stageQuestIndex, stageQuestID>

    /// <summary>
    /// Tag ID and sort index of the current story progress; both start from the last cleared values
    /// and move forward in GetQuestStageTags when a tag is finished.
    /// </summary>
    private int newStageTagID;
    private int newStageSortIndex;
    /// <summary>
    /// ID of the first story stage past the current progress, found by GetQuestStageDatas; it stays
    /// 0 until that method runs for the current tag.
    /// </summary>
    private int newStageID;

    public QuestRepository()
    {
        foreach (var kvStage in DataStore.questStageData)
        {
            var stageTag = this.GetQuestStageTag(kvStage.Value.TagID);
            if(stageTag != null && stageTag.Kind == QuestStageKind.STORY)
            {
                Dictionary<int, int> subStage;
                if(!this.storyQuestStages.TryGetValue(kvStage.Value.TagID, out subStage))
                {
                    subStage = new Dictionary<int, int>();
                    this.storyQuestStages.Add(kvStage.Value.TagID, subStage);
                }
                
                // Dictionary.Add throws if two stages of one tag share a SortIndex, so sort
                // indices must be unique within each tag.
                subStage.Add(kvStage.Value.SortIndex, kvStage.Value.ID);
            }
        }

        // Progress is read from the player record only once, here; later changes to that record do
        // not reach this instance.
        this.newStageTagID = DataStore.player.LastClearTagIdx;
        this.newStageSortIndex = DataStore.player.LastClearTagNum;
    }

    /// <summary>
    /// Returns the tags shown on a page; for Story this call may also open the next tag by updating
    /// newStageTagID and newStageSortIndex.
    /// </summary>
    public IList<QuestStageTag> GetQuestStageTags(QuestPageType pageType)
    {
        IList<QuestStageTag> stages = new List<QuestStageTag>();
        
        switch (pageType)
        {
            case QuestPageType.Story:
                // Zero means no story tag has been cleared yet, so only the first tag the
                // enumeration yields is opened, and it becomes the current tag.
                if(this.newStageTagID == 0)
                {
                    foreach(var kvStage in this.storyQuestStages)
                    {
                        this.newStageTagID = kvStage.Key;
                        stages.Add(this.GetQuestStageTag(this.newStageTagID));
                        break;
                    }
                }
                else
                {
                    // Every story tag up to and including the current one is listed; tags with
                    // higher IDs stay locked.
                    foreach(var kvStage in storyQuestStages)
                    {
                        if(kvStage.Key <= newStageTagID)
                        {
                            stages.Add(GetQuestStageTag(kvStage.Key));
                        }
                    }

                    Dictionary<int, int> subStage;
                    if(this.storyQuestStages.TryGetValue(this.newStageTagID, out subStage))
                    {
                        // Equality with the stage count assumes sort indices run from 1 to n; for
                        // example, a tag of 5 stages with a last cleared number of 5 opens the
                        // next tag.
                        if(this.newStageSortIndex == subStage.Count)    // 최종 진행도라면 다음 TagID 개방.
                        {
                            foreach(var kvStage in storyQuestStages)
                            {
                                // Takes the first higher tag ID that the enumeration reaches.
                                if(kvStage.Key > newStageTagID)
                                {
                                    // Resetting to 0 marks the newly opened tag as having no
                                    // cleared stage, so a repeated call compares 0 with the stage
                                    // count and opens nothing more.
                                    this.newStageSortIndex = 0;
                                    this.newStageTagID = kvStage.Key;
                                    stages.Add(this.GetQuestStageTag(this.newStageTagID));
                                    break;
                                }
                            }
                        }
                    }
                }
                break;
            case QuestPageType.Special:
                // Special tags come from the player's own list, one for each entry, in that list's
                // order.
                for (int i = 0; i < DataStore.player.SpecialStage.Count; i++)
                {
                    stages.Add(this.GetQuestStageTag(DataStore.player.SpecialStage[i].stage));
                }
                break;
        }

        return stages;
    }

    /// <summary>
    /// Lists the stages shown for one tag; an unknown tag gives an empty list, and for the current
    /// story tag this call also sets newStageID.
    /// </summary>
    public IList<QuestStageData> GetQuestStageDatas(QuestPageType pageType, int tagID)
    {
        IList<QuestStageData> stages = new List<QuestStageData>();

        var stageTag = this.GetQuestStageTag(tagID);
        if(stageTag != null)
        {
            if (pageType == QuestPageType.Story)
            {
                Dictionary<int, int> dicStage;
                if (this.storyQuestStages.TryGetValue(tagID, out dicStage) && stageTag.Kind == QuestStageKind.STORY)
                {
                    foreach (var kvStage in dicStage)
                    {
                        stages.Add(this.GetQuestStageData(kvStage.Value));

                        // For the current tag, listing stops after the first stage beyond the
                        // cleared sort index, and that stage becomes the new one; with progress 2
                        // and entries in order 1, 2, 3, 4, stages 1 to 3 are returned and
                        // newStageID becomes the ID of stage 3. Other tags list all of their
                        // stages.
                        if (tagID == this.newStageTagID && kvStage.Key > this.newStageSortIndex)
                        {
                            this.newStageID = kvStage.Value;    // 새로운 스테이지.
                            break;
                        }
                    }
                }
            }
            else if (pageType == QuestPageType.Special)
            {
                var index = DataStore.player.SpecialStage.FindIndex(s => s.stage == tagID);
                if (index > -1)
                {
                    var specialStage = DataStore.player.SpecialStage[index];
                    // With no progress (curr 0), only the stage with SortIndex 1 is shown.
                    if (specialStage.curr == 0)
                    {
                        foreach(var kv in DataStore.questStageData) 
                        {
                            if(kv.Value.TagID == tagID && kv.Value.SortIndex == 1)
                            {
                                stages.Add(kv.Value);
                                return stages;
                            }
                        }
                    }
                    else
                    {   
                        foreach(var kv in DataStore.questStageData) 
                        {
                            // Stages are added until one with a SortIndex above curr has been
                            // added, so the next unplayed stage is included; with curr 2 and table
                            // order 1, 2, 3, 4, the result is 1, 2, 3.
                            if(kv.Value.TagID == tagID)
                            {
                                stages.Add(kv.Value);
                                if(kv.Value.SortIndex > specialStage.curr)
                                {
                                    return stages;
                                }
                            }
                        }    
                    }
                }
            }
            else
            {
                // Any other page type lists every stage of the tag in table order.
                foreach (var stage in DataStore.questStageData)
                {
                    if(tagID == stage.Value.TagID)
                    {
                        stages.Add(this.GetQuestStageData(stage.Value.ID));
                    }
                }    
            }
        }

        return stages;
    }

    public QuestStageTag GetQuestStageTag(int tagID)
    {
        return DataStore.GetQuestStageTag(tagID);
    }

    public QuestStageData GetQuestStageData(int stageID)
    {
        return DataStore.GetQuestStageData(stageID);
    }

    public int GetNewStageTagID()
    {
        return this.newStageTagID;
    }

    public int GetNewStageID()
    {
        QuestInfo info = null;
        // Returns 0 once the player has any history for the stage; while newStageID is still 0,
        // the result is 0 as well.
        if(DataStore.player.questHistory.TryGetValue(this.newStageID, out info) == false)
        {
            return this.newStageID;
        }

        return 0;
    }

    private bool IsPerfectClear(int stageTagID)
    {
        Dictionary<int, int> subStages;
        if(this.storyQuestStages.TryGetValue(stageTagID, out subStages))
        {
            foreach(var kvSubStage in subStages) // stageQuestIndex, stageQuestID
            {
                var stageID = kvSubStage.Value;
                var questInfo = DataStore.player.GetQuestInfo(stageID);
                // A missing record, a state other than CLEARED or a rank other than 3 fails the
                // whole tag; tags outside the story index never count as perfect.
                if(questInfo == null || questInfo.state != eQUEST_STATE.CLEARED || questInfo.rank != 3)
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    public IList<int> GetPerfectStageTag(QuestPageType pageType)
    {
        IList<int> stageTags = new List<int>();
        switch (pageType)
        {
            case QuestPageType.Story:
                foreach (var kvMainStage in this.storyQuestStages) // stageTagID : sortIndex, stageID
                {
                    // Only tags before the current one are checked, so the tag in progress is
                    // never reported, even if all its stages are perfect.
                    if (kvMainStage.Key < this.newStageTagID && IsPerfectClear(kvMainStage.Key))
                    {
                        stageTags.Add(kvMainStage.Key);
                    }
                }
                break;
            case QuestPageType.Special:
                for (int i = 0; i < DataStore.player.SpecialStage.Count; i++)
                {
                    var questTag = this.GetQuestStageTag(DataStore.player.SpecialStage[i].stage);
                    var isPerfect = true;
                    // The whole stage table is scanned for each special tag; a tag with no stages
                    // in the table keeps isPerfect true and is reported.
                    foreach (var kvQuest in DataStore.questStageData)
                    {
                        if (kvQuest.Value.TagID == questTag.ID)
                        {
                            var questInfo = DataStore.player.GetQuestInfo(kvQuest.Value.ID);
                            if (questInfo == null || questInfo.state != eQUEST_STATE.CLEARED || questInfo.rank != 3)
                            {
                                isPerfect = false;
                                break;
                            }
                        }
                    }
                    if (isPerfect) stageTags.Add(questTag.ID);
                }
                break;
        }

        return stageTags;
    }

    private bool IsClearStageTag(int stageTagID)
    {
        Dictionary<int, int> subStages;
        if (this.storyQuestStages.TryGetValue(stageTagID, out subStages))
        {
            foreach (var kvSubStage in subStages) // stageQuestIndex, stageQuestID
            {
                var stageID = kvSubStage.Value;
                var questInfo = DataStore.player.GetQuestInfo(stageID);
                // Same test as IsPerfectClear but without the rank check, so a clear at any rank
                // counts.
                if (questInfo == null || questInfo.state != eQUEST_STATE.CLEARED)
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    public IList<int> GetClearStageTag(QuestPageType pageType) // 클리어 (클보 제외)
    {
        IList<int> stageTags = new List<int>();
        switch (pageType)
        {
            case QuestPageType.Story:
                foreach (var kvMainStage in this.storyQuestStages) // stageTagID : sortIndex, stageID
                {
                    // As with perfect tags, only tags before the current story tag are checked.
                    if (kvMainStage.Key < this.newStageTagID && IsClearStageTag(kvMainStage.Key))
                    {
                        stageTags.Add(kvMainStage.Key);
                    }
                }
                break;
            case QuestPageType.Special:
                for (int i = 0; i < DataStore.player.SpecialStage.Count; i++)
                {
                    var questTag = this.GetQuestStageTag(DataStore.player.SpecialStage[i].stage);
                    var isClear = true;
                    // Mirrors the Special branch of GetPerfectStageTag without the rank condition.
                    foreach (var kvQuest in DataStore.questStageData)
                    {
                        if (kvQuest.Value.TagID == questTag.ID)
                        {
                            var questInfo = DataStore.player.GetQuestInfo(kvQuest.Value.ID);
                            if (questInfo == null || questInfo.state != eQUEST_STATE.CLEARED)
                            {
                                isClear = false;
                                break;
                            }
                        }
                    }
                    if (isClear) stageTags.Add(questTag.ID);
                }
                break;
        }

        return stageTags;
    }

    public bool CanGetPerfectClearReward(int stageTagID)
    {
        // True only when every stage is perfect and the tag ID is not yet in the player's list of
        // collected perfect rewards.
        return IsPerfectClear(stageTagID) && IsGetPerfectReward(stageTagID) == false;
    }

    public bool CanGetClearReward(int stageTagID) // 클리어 보상을 수령할 수 있는가.
    {
        // Needs every stage cleared and no entry for the tag among collected clear rewards; tags
        // that are not story tags always give false, because IsClearStageTag returns false for
        // them.
        return IsClearStageTag(stageTagID) && IsGetClearReward(stageTagID) == false;
    }

    public bool IsGetPerfectReward(int stageTagID)
    {
        // Collected rewards are stored as a list of tag IDs, so each lookup is a linear search.
        return DataStore.player.GotPerfectQuestClearClearPresents.FindIndex(id => id == stageTagID) > -1;
    }

    public bool IsGetClearReward(int stageTagID) // 클리어보상을 수령했는가.
    {
        return DataStore.player.GotQuestClearClearPresents.FindIndex(id => id == stageTagID) > -1;
    }

    public int GetChallengeCount(int stageID)
    {
        return DataStore.player.GetStageChallengeCount(stageID);
    }

    public IList<ActivityStageTagData> GetActivityStageTags()
    {
        IList<ActivityStageTagData> activityStageTags = new List<ActivityStageTagData>();
        // Without loaded activity tabs, the result is an empty list rather than null.
        if (DataStore.activityTabs != null && DataStore.activityTabs.ActivityStageTagTab != null)
        {
            foreach (var kv in DataStore.activityTabs.ActivityStageTagTab)
            {
                var data = kv.Value;
                // Only tags that DataStore.IsActivityStageOpen accepts are returned, in the order
                // of the tab dictionary.
                if (DataStore.IsActivityStageOpen(data))
                {
                    activityStageTags.Add(data);
                }
            }
        }

        return activityStageTags;
    }

    public ActivityStageTagData GetActivityStageTag(int stageTagID)
    {
        ActivityStageTagData data = null;
        if (DataStore.activityTabs != null && DataStore.activityTabs.ActivityStageTagTab != null)
        {
            // TryGetValue leaves data null when the ID is unknown, so callers get null both for an
            // unknown ID and when the tabs are not loaded.
            DataStore.activityTabs.ActivityStageTagTab.TryGetValue(stageTagID, out data);
        }

        return data;
    }
}

/// <summary>
/// Player progress for one special tag: stage holds the tag ID that the lookups above match, and
/// curr is the progress compared against each stage's SortIndex, where 0 shows only the first
/// stage.
/// </summary>
public class PlayerSpecialStageData
{
    public int stage;
    public int card;
    public int curr;
}
