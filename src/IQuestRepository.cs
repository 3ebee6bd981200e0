/*
 * Quest data keyed by page type, stage tag ID and stage ID: tags, stages, newest tag and stage,
 * clear and perfect-clear tag lists, reward eligibility and claimed state, challenge counts and
 * activity tags.
 */
using System.Collections.Generic;

public interface IQuestRepository
{
    IList<QuestStageTag> GetQuestStageTags(QuestPageType pageType);
    IList<QuestStageData> GetQuestStageDatas(QuestPageType pageType, int stageTagID);
    QuestStageTag GetQuestStageTag(int tagID);
    QuestStageData GetQuestStageData(int stageID);
    int GetNewStageTagID();
    int GetNewStageID();
    IList<int> GetPerfectStageTag(QuestPageType pageType);
    IList<int> GetClearStageTag(QuestPageType pageType);
    bool CanGetPerfectClearReward(int stageTagID);
    bool CanGetClearReward(int stageTagID);
    bool IsGetPerfectReward(int stageTagID);
    bool IsGetClearReward(int stageTagID);
    int GetChallengeCount(int stageID);
    IList<ActivityStageTagData> GetActivityStageTags();
    ActivityStageTagData GetActivityStageTag(int stageTagID);
}
