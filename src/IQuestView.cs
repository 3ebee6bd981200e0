/*
 * Quest screen contract that raises tab, quest, tag, activity, reward, back, show and new-tag
 * events. It is driven through stage tag, quest and activity lists, reward buttons and clear
 * markers. Hide and show methods take an optional onHotweenComplete callback, which lets callers
 * run the next step after a transition.
 */
using System;
using System.Collections.Generic;

public interface IQuestView
{
    event Action<QuestPageType> OnChangeTab;
    event Action<int> OnPickQuest;
    event Action<int> OnPickQuestTag;
    event Action OnBack;
    event Action OnShow;
    event Action OnGetClearReward;
    event Action OnGetPerfectClearReward;
    event Action<int> OnPickActivityStageTag;
    event Action OnEnterNewStageTag;

    void AddStageTags(IList<QuestStageTag> stageTags);
    void AddActivityStageTags(IList<ActivityStageTagData> stageTags);
    void AddActivityStages(IList<QuestStageData> stageDatas, string stageBanner);
    void ClearActivityStage();
    void ClearStageTags();
    // 把Tag都隱藏掉
    void HideStageTags(Action onHotweenComplete = null);
    // 把Tag都顯示出來
    void ShowStageTags(Action onHotweenComplete = null);

    /// <summary>
    /// Quests are added per QuestPageType, so one list call covers one page.
    /// </summary>
    void AddQuests(QuestPageType kind, IList<QuestStageData> quests);
    void ClearQuests();
    // 把stage都隱藏掉
    void HideQuests(Action onHotweenComplete = null);
    // 把stage都顯示出來
    void ShowQuests(Action onHotweenComplete = null);
    void ChangeBackground(string filename);
    void SetBackground(string filename);
    void SetTitle(string title);
    void ShowUIRoot(Action onHotweenComplete = null);
    void HideUIRoot(Action onHotweenComplete = null);
    void Close();
    void HideBackTitle();
    void SetActivePageBtn(QuestPageType pageType);
    void ShowPages(bool b);
    /// <summary>
    /// These take IDs of the same kind as IQuestRepository.GetNewStageTagID and GetNewStageID
    /// return.
    /// </summary>
    void SetNewStageTag(int tagID);
    void SetNewStage(int stageID);
    /// <summary>
    /// These take IList&lt;int&gt; stage tag IDs, the same type IQuestRepository.GetPerfectStageTag
    /// and GetClearStageTag return.
    /// </summary>
    void SetPerfectStageTag(IList<int> perfectStageTags);
    void SetClearStageTag(IList<int> stageTags);
    void ShowGetRewardBtn(bool b);
    void SetGetClear(bool b);
    void SetGetPerfectClear(bool b);
    void ShowActivityStage(bool b);
    /// <summary>
    /// Slides the activity content by a SlideKind, with an optional completion callback.
    /// </summary>
    void TweenActivityContent(SlideKind kind, Action onComplete = null);
    void PagesEnable(bool b);
    void SetFromBg();
    void RunNewbie();
}
