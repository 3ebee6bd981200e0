/*
 * Drives the quest screen by turning view events into page, tag and stage changes, using a
 * repository for its data. The constructor routes each view event to a handler. The Init coroutine
 * preloads every background before setting the title, the page button and the page background.
 * InitFinish then reopens the last page through ReturnLastPage. The static pageType and
 * LastStageTagId outlive any one presenter, so a new presenter reopens where the last one stopped
 * until Reset clears them. The displayType and CanChangePage fields decide what Back, OnShowView
 * and ChangePage do during the show and hide callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestPresenter
{
    private IQuestRepository repository;
    private IQuestView mView;

    /// <summary>
    /// Static, so the page is shared by every presenter and kept after the screen closes; Reset
    /// sets it back to Story.
    /// </summary>
    public static QuestPageType pageType = QuestPageType.Story;

    /// <summary>
    /// StageTag while the tag list is shown and StageData once a tag is picked; Back, OnShowView
    /// and ChangePage branch on it.
    /// </summary>
    private DisplayType displayType = DisplayType.StageTag;
    /// <summary>
    /// Set only by PickQuestTag, and read by both reward panels.
    /// </summary>
    private int stageTagID;
    private QuestStageTag questStageTag;

    public QuestPresenter(IQuestView view) : this(view, new QuestRepository())
    {
    }
    /// <summary>
    /// PickQuestTag sets this false and the ShowQuests callback sets it true again, so ChangePage
    /// ignores tab presses while the quest list is loading.
    /// </summary>
    private bool CanChangePage = true;

    public QuestPresenter(IQuestView view, IQuestRepository repository)
    {
        mView                       = view;
        mView.OnGetClearReward      += GetClearReward;
        mView.OnGetPerfectClearReward += GetPerfectClearReward;
        mView.OnChangeTab           += ChangePage;
        mView.OnPickQuestTag        += PickQuestTag;
        mView.OnPickQuest           += PickQuest;
        mView.OnBack += Back;
        mView.OnShow += OnShowView;
        mView.OnPickActivityStageTag += OnPickActivityStageTag; 
        mView.OnEnterNewStageTag    += EnterNewStageTag;

        this.repository = repository;
    }

    /// <summary>
    /// A value of -1 means no tag has been remembered. PickQuestTag and OnPickActivityStageTag set
    /// it, and ReturnLastPage reads it to reopen that tag.
    /// </summary>
    public static int LastStageTagId = -1;

    public IEnumerator Init()
    {
        LoadingTransition.ShowLoadingIcon(true);

        CallbackGroup group = new CallbackGroup();
        // Each callback returns the loaded texture unchanged. The group only has to finish loading
        // these three fixed background keys, which SetBackground uses.
        group.add<string, Texture2D>(AssetLoader.loadStageBackground, "UI_BG_ACTIVITY", t =>
        {
            return t;
        });

        group.add<string, Texture2D>(AssetLoader.loadStageBackground, "UI_BG_ADVENTURE", t =>
        {
            return t;
        });

        group.add<string, Texture2D>(AssetLoader.loadStageBackground, "UI_BG_story", t =>
        {
            return t;
        });

        // Only the tags of the current static pageType get their BGImage preloaded; activity
        // banners are added below whatever the page.
        var tags = repository.GetQuestStageTags(pageType);

        foreach (var stageTag in tags)
        {
            group.add<string, Texture2D>(AssetLoader.loadStageBackground, stageTag.BGImage, t =>
            {
                return t;
            });
        }

        var actStageTags = repository.GetActivityStageTags();
        foreach (var stageTag in actStageTags)
        {
            group.add<string, Texture2D>(AssetLoader.loadUiBackground, stageTag.StageBanner, t =>
            {
                return t;
            });
        }


        // The wait enumerator is stepped by hand and each value is yielded, so the caller's
        // coroutine resumes until every load in the group completes.
        var wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }

        // Waits one more frame before the loading icon is hidden and the view is filled.
        yield return null;
        LoadingTransition.ShowLoadingIcon(false);

        mView.SetTitle(GlobalString.QuestList);
        mView.SetActivePageBtn(pageType);
        SetBackground(pageType);
    }

    public void InitFinish()
    {
        // For Activity the UI root is not shown here, because ReturnLastPage goes through
        // ChangePage, which hides it.
        if (pageType != QuestPageType.Activity)
        {
            mView.ShowUIRoot(null);
            ReturnLastPage();
        }
        else
        {
            ReturnLastPage();
        }
    }

    private void GetClearReward()
    {
        // Opens the panel for the tag last picked by PickQuestTag, and marks the clear reward as
        // taken once the panel reports completion.
        ClearRewardView.CreateClearPanel(
            stageTagID,
            () =>
            {
                mView.SetGetClear(true);

            });
    }

    private void GetPerfectClearReward()
    {
        ClearRewardView.CreatePerfectClearPanel(
            stageTagID,
            () =>
            {
                mView.SetGetPerfectClear(true);
            });
    }

    /// <summary>
    /// Rebuilds the tag list only when the last tag in the list is non-null, calling onComplete
    /// after the show animation and RunNewbie. An empty list calls onComplete at once. A null last
    /// entry shows nothing and never calls onComplete.
    /// </summary>
    private void ChangeStageTag(Action onComplete = null)
    {

        IList<QuestStageTag> questStageTags = repository.GetQuestStageTags(pageType);

        if (questStageTags.Count > 0)
        {
            QuestStageTag questStageTag = questStageTags[questStageTags.Count - 1];

            if (questStageTag != null)
            {
                mView.ClearStageTags();
                mView.AddStageTags(questStageTags);
                mView.SetNewStageTag(repository.GetNewStageTagID());
                mView.ShowStageTags(() =>
                {
                    mView.RunNewbie();
                    if (onComplete != null) onComplete();
                });
            }
        }
        else
        {
            if (onComplete != null) onComplete();
        }

        // These run on every path, so clear and perfect markers are refreshed and the reward
        // button is hidden even when the tag list is empty.
        mView.SetClearStageTag(repository.GetClearStageTag(pageType));
        mView.SetPerfectStageTag(repository.GetPerfectStageTag(pageType));
        mView.ShowGetRewardBtn(false);
    }

    private void ChangePage(QuestPageType page)
    {
        if (CanChangePage == false) return;

        pageType = page;
        // Page buttons stay disabled until the slide-in or the rebuilt tag list finishes, which
        // stops a second tab change from starting mid-transition.
        mView.PagesEnable(false);
        switch (pageType)
        {
            case QuestPageType.Activity:
                {
                    mView.HideQuests(null);
                    mView.HideStageTags(null);

                    mView.HideUIRoot(null);
                    mView.ClearActivityStage();
                    mView.AddActivityStageTags(repository.GetActivityStageTags());
                    mView.TweenActivityContent(SlideKind.In, () =>
                    {
                        mView.PagesEnable(true);
                    });
                    mView.ShowActivityStage(true);
                }
                break;
            case QuestPageType.Special:
            case QuestPageType.Story:
                {
                    mView.ShowActivityStage(false);
                    mView.ShowUIRoot(null);

                    // For example, after a tag is picked the quest list is showing, so that list
                    // is hidden before the tags are rebuilt; otherwise the tag list itself is
                    // hidden first.
                    if (displayType == DisplayType.StageData)
                    {
                        mView.HideQuests(() =>
                            {
                                ChangeStageTag(() =>
                                {
                                    mView.PagesEnable(true);
                                });
                            });

                    }
                    else
                    {
                        mView.HideStageTags(() =>
                            {
                                ChangeStageTag(() =>
                                {
                                    mView.PagesEnable(true);
                                });
                            });
                    }
                }
                break;
        }

        // This runs right after the animations start, so the branch above still saw the earlier
        // display state.
        displayType = DisplayType.StageTag;

        mView.SetTitle(GlobalString.QuestList);
        mView.SetActivePageBtn(pageType);
        mView.ShowGetRewardBtn(false);

        SetBackground(page);
    }

    private void PickQuestTag(int stageTagID)
    {
        // These are set before the checks below, so they stay changed even when the method returns
        // early.
        this.stageTagID = stageTagID;
        displayType = DisplayType.StageData;

        questStageTag = repository.GetQuestStageTag(stageTagID);
         

        if (questStageTag == null) return;

        // This is checked before the level test, so a 999 tag shows its own message instead of a
        // level requirement.
        if (questStageTag.StageLevel == 999)
        {
            CentralMsg.ShowMsg(GlobalString.Text_StageLock, null);
            return;
        }

        // For example, a level 10 player picking a tag with StageLevel 15 hears the error sound
        // and gets a message carrying 15.
        if (DataStore.player.Level < questStageTag.StageLevel)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(string.Format(GlobalString.Text_LevelNeedsToBe, questStageTag.StageLevel), null);
            return;
        }

        PlayDataMgr.Instance.ClearDatas();
        CanChangePage = false;
        LastStageTagId = stageTagID;

        mView.ChangeBackground(questStageTag.BGImage);
        mView.SetTitle(questStageTag.Name);
        // The quest list is replaced only after the tags finish hiding, and tab changes unlock
        // only when the quests are fully shown.
        mView.HideStageTags(() =>
        {
            mView.ClearQuests();
            mView.AddQuests(pageType, repository.GetQuestStageDatas(pageType, stageTagID));
            mView.SetNewStage(repository.GetNewStageID());
            mView.ShowQuests(() =>
            {
                mView.RunNewbie();
                CanChangePage = true;
            });
        });

        // Only Story and Special show the reward button, with the taken state of both rewards read
        // for this tag.
        if (pageType == QuestPageType.Story || pageType == QuestPageType.Special)
        {
            mView.ShowGetRewardBtn(true);
            mView.SetGetClear(repository.IsGetClearReward(stageTagID));
            mView.SetGetPerfectClear(repository.IsGetPerfectReward(stageTagID));
        }
        else
        {
            mView.ShowGetRewardBtn(false);
        }
    }

    /// <summary>
    /// Opens a stage only if it exists, has challenges left and the player can pay its Cost. For
    /// example, SP 5 against a Cost of 8 opens the SP recovery dialog. The detail view is created
    /// only after the UI root has finished hiding.
    /// </summary>
    public void PickQuest(int stageID)
    {
        var stage = repository.GetQuestStageData(stageID);
        if (null == stage)
        {
            return;
        }

        // 도전이 남았는지
        if (repository.GetChallengeCount(stageID) <= 0)
        {
            //횟수 충전
            RecoverDialogView.CreateRecoverQuestCnt(stageID);
            return;
        }

        // 스태미나가 부족
        if (stage != null && DataStore.player.SP < stage.Cost)
        {
            RecoverDialogView.CreateRecoerSp();
            return;
        }

        mView.ShowPages(false);
        mView.HideBackTitle();
        mView.HideQuests(null);
        mView.ShowActivityStage(false);
        mView.HideUIRoot(() =>
        {
            QuestStageDetailView.Create(stageID);
        });

    }

    /// <summary>
    /// Goes back one level: from a tag's stages to the tag list, or from the tag list to closing
    /// the view.
    /// </summary>
    private void Back()
    {
        if (pageType == QuestPageType.Activity)
        {
            if (displayType == DisplayType.StageData)
            {
                displayType = DisplayType.StageTag;
                // Activity content slides out, is refilled with tags, then slides back in; the
                // title changes at once.
                mView.TweenActivityContent(SlideKind.Out, () =>
                {
                    mView.ClearActivityStage();
                    mView.AddActivityStageTags(repository.GetActivityStageTags());
                    mView.TweenActivityContent(SlideKind.In);
                });

                mView.SetTitle(GlobalString.QuestList);
            }
            else
            {
                mView.SetFromBg();
                mView.Close();
            }
        }
        else
        {
            if (displayType == DisplayType.StageData)
            {
                // Display state switches only after the quests hide. The page background is
                // restored because PickQuestTag replaced it with the tag's image.
                mView.HideQuests(() =>
                {
                    displayType = DisplayType.StageTag;
                    mView.ShowStageTags();
                    SetBackground(pageType);
                });
                mView.SetTitle(GlobalString.QuestList);
                mView.ShowGetRewardBtn(false);
            }
            else
            {
                mView.SetFromBg();
                mView.Close();
            }
        }
    }

    private void SetBackground(QuestPageType pageType)
    {
        // Uses the same keys Init preloads; Story and any other page value fall to the story
        // background.
        string background = "";
        switch (pageType)
        {
            case QuestPageType.Activity: background = "UI_BG_ACTIVITY"; break;
            case QuestPageType.Special: background = "UI_BG_ADVENTURE"; break;
            default: background = "UI_BG_story"; break;
        }
        mView.SetBackground(background);
    }

    /// <summary>
    /// Shows again whatever the current page and display state describe, without rebuilding any
    /// lists.
    /// </summary>
    private void OnShowView()
    {
        mView.ShowPages(true);


        if (pageType == QuestPageType.Activity)
        {
            mView.ShowActivityStage(true);
        }
        else
        {
            mView.ShowUIRoot();

            if (displayType == DisplayType.StageTag)
                mView.ShowStageTags();
            else
                mView.ShowQuests();
        }
    }

    /// <summary>
    /// Unlike PickQuestTag, this does not check StageLevel 999, does not store stageTagID and does
    /// not lock page changes. It fills the content with the tag's stages and its activity banner.
    /// </summary>
    private void OnPickActivityStageTag(int stageTagID)
    {
        questStageTag = repository.GetQuestStageTag(stageTagID);

        if (questStageTag == null) return;

        if (DataStore.player.Level < questStageTag.StageLevel)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(string.Format(GlobalString.Text_LevelNeedsToBe, questStageTag.StageLevel), null);
            return;
        }

        App.playSound(AudioBox.instance.Btn04Sound);
        displayType = DisplayType.StageData;
        LastStageTagId = stageTagID;

        mView.TweenActivityContent(SlideKind.Out, () =>
        {
            mView.ClearActivityStage();
            mView.AddActivityStages(repository.GetQuestStageDatas(pageType, stageTagID), repository.GetActivityStageTag(stageTagID).StageBanner);
            mView.TweenActivityContent(SlideKind.In);
        });


        // The title comes from DataStore rather than the repository and is left unchanged if no
        // tag is found there.
        QuestStageTag stageTag = DataStore.GetQuestStageTag(stageTagID);
        if (stageTag != null)
        {
            mView.SetTitle(stageTag.Name);
        }
    }

    private void EnterNewStageTag()
    {
        // Only an ID above 0 counts as a new tag; the tag list is hidden before PickQuestTag opens
        // it.
        int tagID = repository.GetNewStageTagID();
        if (tagID > 0)
        {
            mView.HideStageTags(() =>
            {
                PickQuestTag(tagID);
            });
        }
    }

    /// <summary>
    /// Rebuilds the current page and reopens the remembered tag.
    /// </summary>
    private void ReturnLastPage()
    {
        QuestView.Instance.SetPageScrollView(pageType);
        switch (pageType)
        {
            case QuestPageType.Story:
                ChangeStageTag();
                // Story reopens a tag only if one was remembered.
                if (LastStageTagId>0)
                {
                    var tags = repository.GetQuestStageTags(pageType);
                    // Starts from the player's LastClearTagIdx and takes the ID of the last tag in
                    // the list instead. For example, with the last tag 7 and LastClearTagIdx 5,
                    // tag 7 opens; if LastClearTagIdx is 7, LastStageTagId opens.
                    int reStoryTagIdx = DataStore.player.LastClearTagIdx; 
                    if (tags.Count > 0)
                    {
                        var questStageTag = tags[tags.Count - 1];
                        if (questStageTag != null)
                            reStoryTagIdx = questStageTag.ID;
                    }

                    if(reStoryTagIdx != DataStore.player.LastClearTagIdx)
                        PickQuestTag(reStoryTagIdx);
                    else
                        PickQuestTag(LastStageTagId);
                }
               
                break;
            case QuestPageType.Activity:
                // ChangePage sets up the activity content first, then the remembered tag's stages
                // are loaded into it.
                ChangePage(pageType);
                ChangeStageTag();
                OnPickActivityStageTag(LastStageTagId);
                break;
            case QuestPageType.Special:
                ChangeStageTag();
                PickQuestTag(LastStageTagId);
                break;
        }

    }

    /// <summary>
    /// Clears only the static state, so the next presenter starts on Story with no remembered tag.
    /// </summary>
    public void Reset()
    {
        pageType = QuestPageType.Story;
        LastStageTagId = -1;
    }
}
