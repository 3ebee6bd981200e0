/*
 * Opens over one of two presenters, picked by a static flag that Create or CreateExploreQuestView
 * sets just before the shared Build; Awake reads that flag and hands the presenter's init
 * coroutine, wrapped in preload, to View. Tag, stage and activity rows are all clones of one
 * hidden template, cleared by deactivating and then destroying them, and the row queries skip
 * inactive children. Parts fade through a single helper that records the last requested
 * visibility, so a fade-out that finishes late cannot hide a part shown again meanwhile. The main
 * screen's background name is kept at open so SetFromBg can restore it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Quest screen: page tabs (story, special, activity), the stage tags of a page, the stages of a
/// tag, and the clear and perfect-clear reward buttons. Create builds it over QuestPresenter;
/// CreateExploreQuestView builds the same panel over MystQuestPresenter for the myst quests found
/// by exploring. Rows are StageTagObjects, for tags and for stages alike.
/// </summary>
public class QuestView : MonoBehaviour, IQuestView
{
    public GameObject PagesRoot;
    public GameObject StoryBtn;
    public GameObject SpecialBtn;
    public GameObject ActivityBtn;

    public GameObject UIRoot;
    public UIScrollView TagScrollView;
    public UIGrid TagGrid;
    public UIScrollView QuestScrollView;
    public UIGrid QuestGrid;
    /// <summary>
    /// The template is deactivated in Awake, so AddRow activates each clone it makes.
    /// </summary>
    public StageTagObject RowPrefab;

    public GameObject RewardBtnsRoot;
    public UISprite ClearRewardBtn;
    public UISprite PerfectClearRewardBtn;
    public GameObject NewStageTagBtn;

    public GameObject ActivityRoot;
    public UIScrollView ActivityScrollView;
    public UIGrid ActivityGrid;
    public UITexture ActivityBanner;

    public event Action<QuestPageType> OnChangeTab;
    public event Action<int> OnPickQuest;
    public event Action<int> OnPickQuestTag;
    public event Action OnBack;
    public event Action OnShow;
    public event Action OnGetClearReward;
    public event Action OnGetPerfectClearReward;
    public event Action<int> OnPickActivityStageTag;
    public event Action OnEnterNewStageTag;

    /// <summary>
    /// Shared by the part fades, the activity slide and the background fade-in.
    /// </summary>
    private const float TweenTime = 0.3f;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only by the same instance.
    /// </summary>
    private static QuestView mInstance;
    /// <summary>
    /// Static because Awake reads it, so it has to be set before Build instantiates the prefab; it
    /// keeps its value until the next Create call.
    /// </summary>
    private static bool createExplore;

    private IView view;
    private QuestPresenter presenter;
    private MystQuestPresenter mystPresenter;
    /// <summary>
    /// Slot 0 gets the new stage tag's row and slot 1 gets the new stage's row, as tutorial
    /// targets.
    /// </summary>
    private NewbieObject _newbieObject;
    /// <summary>
    /// Stays empty when the main background is not a Texture2D, and SetFromBg then does nothing.
    /// </summary>
    private string FromBgName = string.Empty;
    /// <summary>
    /// Read only by ClickPage.
    /// </summary>
    private bool pagesEnabled = true;
    /// <summary>
    /// The last visibility asked of each faded part, read when its tween completes.
    /// </summary>
    private Dictionary<GameObject, bool> shown = new Dictionary<GameObject, bool>();

    public static QuestView Instance
    {
        get { return mInstance; }
    }

    public static GameObject Create()
    {
        createExplore = false;
        return Build();
    }

    public static GameObject CreateExploreQuestView()
    {
        createExplore = true;
        return Build();
    }

    private static GameObject Build()
    {
        // A missing UI Root or prefab is logged and gives null, with nothing built.
        GameObject parent = GameObject.Find("UI Root");
        if (parent == null)
        {
            Util.LogError("UI Root not found.");
            return null;
        }
        GameObject prefab = Resources.Load("UI/Quest/QuestPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load QuestPanel prefab");
            return null;
        }
        return NGUITools.AddChild(parent, prefab);
    }

    void Awake()
    {
        mInstance = this;
        _newbieObject = gameObject.GetComponent<NewbieObject>();

        // Assigning with = replaces any earlier click handler on these buttons.
        UIEventListener.Get(StoryBtn).onClick = g => ClickPage(QuestPageType.Story);
        UIEventListener.Get(SpecialBtn).onClick = g => ClickPage(QuestPageType.Special);
        UIEventListener.Get(ActivityBtn).onClick = g => ClickPage(QuestPageType.Activity);
        UIEventListener.Get(ClearRewardBtn.gameObject).onClick = g => OnGetClearReward.trigger();
        UIEventListener.Get(PerfectClearRewardBtn.gameObject).onClick = g => OnGetPerfectClearReward.trigger();
        UIEventListener.Get(NewStageTagBtn).onClick = g => OnEnterNewStageTag.trigger();

        // Each row is a clone of this template, which itself stays hidden.
        RowPrefab.gameObject.SetActive(false);
        // The new-stage-tag button is left out of the explore view.
        NewStageTagBtn.SetActive(!createExplore);
        ShowActivityStage(false);
        ShowGetRewardBtn(false);

        // Read before any ChangeBackground call replaces the texture, so SetFromBg can go back to
        // it.
        Texture2D bg = MainUI.instance.Background.GetComponent<UITexture>().mainTexture as Texture2D;
        if (bg != null)
            FromBgName = bg.name;

        // Only the regular view sets presenter; the explore view leaves it null, so preload skips
        // InitFinish and ResetPresenter does nothing there.
        IEnumerator init;
        if (createExplore)
        {
            mystPresenter = new MystQuestPresenter(this, new MystQuestRepository());
            init = mystPresenter.Init();
        }
        else
        {
            presenter = new QuestPresenter(this, new QuestRepository());
            init = presenter.Init();
        }
        view = new View(gameObject, GlobalString.QuestList, null, preload(init));
        view.OnShow += () => OnShow.trigger();
        view.OnBack += () => OnBack.trigger();
    }

    void OnDestroy()
    {
        // A newer instance that has already registered is left in place.
        if (mInstance == this)
            mInstance = null;
    }

    /// <summary>
    /// A frame passes first, so that a caller can still ResetPresenter or set the page. The page
    /// that opens clears App.ChangingUI, which MainUI.ChangeToQuestPage left set.
    /// </summary>
    private IEnumerator preload(IEnumerator init)
    {
        yield return null;
        yield return init;
        // Runs only once the presenter's init coroutine has finished.
        if (presenter != null)
            presenter.InitFinish();
        // Cleared only after init, so the flag stays set for the whole load.
        App.ChangingUI = false;
    }

    public void ResetPresenter()
    {
        if (presenter != null)
            presenter.Reset();
    }

    public void SetPageScrollView(QuestPageType pageType)
    {
        // Only the list the page shows is scrolled back to its start.
        if (pageType == QuestPageType.Activity)
            ActivityScrollView.ResetPosition();
        else
            TagScrollView.ResetPosition();
    }

    void ClickPage(QuestPageType page)
    {
        // While pages are disabled a click is dropped, with no sound and no event.
        if (!pagesEnabled)
            return;
        App.playSound(AudioBox.instance.Btn01Sound);
        OnChangeTab.trigger(page);
    }

    #region rows

    StageTagObject AddRow(UIGrid grid, int id, string name, Action<int> onClick)
    {
        GameObject go = NGUITools.AddChild(grid.gameObject, RowPrefab.gameObject);
        go.SetActive(true);
        go.name = id.ToString();
        StageTagObject row = go.GetComponent<StageTagObject>();
        row.ID = id;
        row.NameLabel.text = name;
        // Reads row.ID when the click happens, not the id the row was made with.
        UIEventListener.Get(go).onClick = g => onClick.trigger(row.ID);
        return row;
    }

    static void ClearRows(UIGrid grid)
    {
        // Destroy takes effect at the end of the frame, so deactivating first lets Rows skip these
        // children if the grid is filled again in the same frame.
        foreach (Transform child in grid.transform)
        {
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }
    }

    static IEnumerable<StageTagObject> Rows(UIGrid grid)
    {
        foreach (Transform child in grid.transform)
        {
            StageTagObject row = child.GetComponent<StageTagObject>();
            // Children without a StageTagObject, and rows being cleared, are skipped.
            if (row != null && child.gameObject.activeSelf)
                yield return row;
        }
    }

    public void AddStageTags(IList<QuestStageTag> stageTags)
    {
        foreach (var tag in stageTags)
        {
            // Null tags are skipped and add no row.
            if (tag == null)
                continue;
            AddRow(TagGrid, tag.ID, tag.Name, id => OnPickQuestTag.trigger(id)).SetData(tag);
        }
        TagGrid.repositionNow = true;
    }

    public void ClearStageTags()
    {
        ClearRows(TagGrid);
    }

    public void AddActivityStageTags(IList<ActivityStageTagData> stageTags)
    {
        ActivityBanner.gameObject.SetActive(false);
        foreach (var data in stageTags)
        {
            // Finds the table key whose value equals this data; the last match wins, and tagID
            // stays 0 when none matches.
            int tagID = 0;
            foreach (var kv in DataStore.activityTabs.ActivityStageTagTab)
            {
                if (kv.Value == data)
                    tagID = kv.Key;
            }
            QuestStageTag tag = DataStore.GetQuestStageTag(tagID);
            // Entries with no stage tag add no row.
            if (tag == null)
                continue;
            StageTagObject row = AddRow(ActivityGrid, tagID, tag.Name, id => OnPickActivityStageTag.trigger(id));
            row.SetData(tag);
            // The first UITexture under the row, if any, shows the tag's own banner.
            UITexture banner = row.GetComponentInChildren<UITexture>();
            if (banner != null)
                banner.mainTexture = AssetLoader.getCachedUiBackground(data.StageBanner);
        }
        ActivityGrid.repositionNow = true;
    }

    public void AddActivityStages(IList<QuestStageData> stageDatas, string stageBanner)
    {
        // The shared banner shows above the stage list and is hidden again on the tag list.
        ActivityBanner.gameObject.SetActive(true);
        ActivityBanner.mainTexture = AssetLoader.getCachedUiBackground(stageBanner);
        foreach (var stage in stageDatas)
            AddStageRow(ActivityGrid, QuestPageType.Activity, stage);
        ActivityGrid.repositionNow = true;
    }

    public void ClearActivityStage()
    {
        ClearRows(ActivityGrid);
    }

    /// <summary>
    /// A stage row shows the stage's cost, and its runs left today but for a stage found by
    /// exploring, where a tag row shows its level; the clear flag for a cleared stage and the
    /// perfect flag for a cleared stage of rank 3.
    /// </summary>
    void AddStageRow(UIGrid grid, QuestPageType kind, QuestStageData stage)
    {
        StageTagObject row = AddRow(grid, stage.ID, stage.Name, id => OnPickQuest.trigger(id));
        row.LevelLabel.text = string.Format(GlobalString.QuestStageAP, stage.Cost);
        // For example, a regular stage reads as the cost text, two spaces, then the runs-left
        // text; an explore stage shows only the cost.
        if (kind != QuestPageType.Explore)
            row.LevelLabel.text += "  " + string.Format(GlobalString.QuestStageChallengeCount, DataStore.player.GetStageChallengeCount(stage.ID));
        row.LevelLabel.color = row.LevelColor;
        row.SetNewStageSprite(false);
        QuestInfo info = DataStore.player.GetQuestInfo(stage.ID);
        // No quest info means the stage was never played, so neither flag is set.
        bool cleared = info != null && info.state == eQUEST_STATE.CLEARED;
        row.SetClearActive(cleared);
        // A perfect mark needs both a clear and rank 3.
        row.SetPerfectActive(cleared && info.rank == 3);
    }

    public void AddQuests(QuestPageType kind, IList<QuestStageData> quests)
    {
        foreach (var stage in quests)
        {
            if (stage != null)
                AddStageRow(QuestGrid, kind, stage);
        }
        QuestGrid.repositionNow = true;
    }

    public void ClearQuests()
    {
        ClearRows(QuestGrid);
    }

    public void SetNewStageTag(int tagID)
    {
        // Every row's new mark is reset and only the matching row gets it; if none matches, the
        // tutorial target is left as it was.
        foreach (var row in Rows(TagGrid))
        {
            row.SetNewStageSprite(row.ID == tagID);
            if (row.ID == tagID)
                _newbieObject.SetObj(0, row.gameObject);
        }
    }

    public void SetNewStage(int stageID)
    {
        foreach (var row in Rows(QuestGrid))
        {
            // Same as SetNewStageTag, for stage rows and tutorial slot 1.
            row.SetNewStageSprite(row.ID == stageID);
            if (row.ID == stageID)
                _newbieObject.SetObj(1, row.gameObject);
        }
    }

    public void SetPerfectStageTag(IList<int> perfectStageTags)
    {
        // Rows not in the list lose their perfect mark.
        foreach (var row in Rows(TagGrid))
            row.SetPerfectActive(perfectStageTags.Contains(row.ID));
    }

    public void SetClearStageTag(IList<int> stageTags)
    {
        foreach (var row in Rows(TagGrid))
            row.SetClearActive(stageTags.Contains(row.ID));
    }

    #endregion

    #region show and hide

    /// <summary>
    /// Fades a part in or out over TweenTime and calls back at the end; a part that is hidden is
    /// also deactivated.
    /// </summary>
    void Fade(GameObject part, bool show, Action onComplete)
    {
        // Recorded before the tween starts, so its completion compares against the latest request.
        shown[part] = show;
        if (show)
            part.SetActive(true);
        // Tweens the alpha of the part's UIRect, from whatever value it has now.
        HOTween.To(part.GetComponent<UIRect>(), TweenTime, new TweenParms().Prop("alpha", show ? 1f : 0f).OnComplete(() =>
        {
            // A later Show of the same part wins over this Hide.
            if (part != null && !shown[part])
                part.SetActive(false);
            // The callback runs whether or not the part ends up deactivated.
            onComplete.trigger();
        }));
    }

    public void HideStageTags(Action onHotweenComplete = null)
    {
        Fade(TagScrollView.gameObject, false, onHotweenComplete);
    }

    public void ShowStageTags(Action onHotweenComplete = null)
    {
        Fade(TagScrollView.gameObject, true, onHotweenComplete);
    }

    public void HideQuests(Action onHotweenComplete = null)
    {
        Fade(QuestScrollView.gameObject, false, onHotweenComplete);
    }

    public void ShowQuests(Action onHotweenComplete = null)
    {
        Fade(QuestScrollView.gameObject, true, onHotweenComplete);
    }

    public void ShowUIRoot(Action onHotweenComplete = null)
    {
        Fade(UIRoot, true, onHotweenComplete);
    }

    public void HideUIRoot(Action onHotweenComplete = null)
    {
        Fade(UIRoot, false, onHotweenComplete);
    }

    public void ShowActivityStage(bool b)
    {
        ActivityRoot.SetActive(b);
    }

    /// <summary>
    /// Slides the activity list in from the right or out to the left.
    /// </summary>
    public void TweenActivityContent(SlideKind kind, Action onComplete = null)
    {
        Transform content = ActivityScrollView.transform;
        // Sliding in first jumps to x 720, then tweens to 0; sliding out tweens from the current x
        // to -720; y and z are kept.
        if (kind == SlideKind.In)
            content.localPosition = new Vector3(720f, content.localPosition.y, content.localPosition.z);
        float x = kind == SlideKind.In ? 0f : -720f;
        HOTween.To(content, TweenTime, new TweenParms()
            .Prop("localPosition", new Vector3(x, content.localPosition.y, content.localPosition.z))
            .OnComplete(() => onComplete.trigger()));
    }

    public void ShowPages(bool b)
    {
        PagesRoot.SetActive(b);
    }

    public void PagesEnable(bool b)
    {
        pagesEnabled = b;
    }

    public void SetActivePageBtn(QuestPageType pageType)
    {
        SetPageSprite(StoryBtn, pageType == QuestPageType.Story);
        SetPageSprite(SpecialBtn, pageType == QuestPageType.Special);
        SetPageSprite(ActivityBtn, pageType == QuestPageType.Activity);
    }

    static void SetPageSprite(GameObject btn, bool on)
    {
        UISprite sprite = btn.GetComponent<UISprite>();
        // Buttons without a UISprite keep their look.
        if (sprite != null)
            sprite.spriteName = on ? "btn_tab_on" : "btn_tab_off";
    }

    public void ShowGetRewardBtn(bool b)
    {
        RewardBtnsRoot.SetActive(b);
    }

    public void SetGetClear(bool b)
    {
        // The got sprite marks a reward already taken.
        ClearRewardBtn.spriteName = b ? "icon_clear_reward_got" : "icon_clear_reward";
    }

    public void SetGetPerfectClear(bool b)
    {
        PerfectClearRewardBtn.spriteName = b ? "icon_perfect_reward_got" : "icon_perfect_reward";
    }

    #endregion

    #region background and title

    public void ChangeBackground(string filename)
    {
        // ChangeBackground fades the texture in; SetBackground swaps it at once.
        SetMainBackground(AssetLoader.getCachedStageBackground(filename), filename, true);
    }

    public void SetBackground(string filename)
    {
        SetMainBackground(AssetLoader.getCachedStageBackground(filename), filename, false);
    }

    /// <summary>
    /// A background not in the cache yet is loaded first.
    /// </summary>
    void SetMainBackground(Texture2D texture, string filename, bool fade)
    {
        UITexture ut = MainUI.instance.Background.GetComponent<UITexture>();
        // A texture not in the cache is loaded and applied when it arrives, without the fade even
        // if one was asked for; the check on ut skips it if the background is gone by then.
        if (texture == null)
        {
            AssetLoader.loadStageBackground(filename, t => { if (ut) ut.mainTexture = t; });
            return;
        }
        ut.mainTexture = texture;
        if (fade)
        {
            // Starts from fully transparent so the new texture fades in.
            ut.alpha = 0f;
            TweenAlpha.Begin(ut.gameObject, TweenTime, 1f);
        }
    }

    /// <summary>
    /// Puts back the main screen's background that was showing when this screen opened.
    /// </summary>
    public void SetFromBg()
    {
        // Nothing was recorded at open, so the current background stays.
        if (FromBgName == string.Empty)
            return;
        // Loaded by name each time, and set when the load calls back.
        AssetLoader.loadUiBackground(FromBgName, (texture) =>
        {
            UITexture ut = MainUI.instance.Background.GetComponent<UITexture>();
            ut.mainTexture = texture;
        });
    }

    public void SetTitle(string title)
    {
        view.ShowBackTitle(title);
    }

    public void HideBackTitle()
    {
        view.HideBackTitle();
    }

    public void Close()
    {
        view.Close();
    }

    public void RunNewbie()
    {
        // Uses the NewbieObject fetched in Awake, whose slots the new-row methods fill.
        NewbieView.RunAndCheckNewbie(NewbieUIKind.QuestView, _newbieObject, false, false);
    }

    #endregion
}
