/*
 * Gift box screen as a single NGUI view instance, loaded from a Resources prefab under "UI Root"
 * on first access. CreateGiftBox attaches a GiftBoxPresenter and routes tab presses to it. Start
 * then builds the shared View from presenter.Init(), so the presenter has to be set before Unity
 * calls Start. The presenter fills either tab through CreateLoginRewardPage or
 * CreateLevelRewardPage. Both restart a single coroutine that removes the old rows, creates
 * GiftRewardChild rows in batches of four and hands each row to a caller callback for setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftBoxView : MonoBehaviour,IGiftBoxView
{

    //Inspector attach
    public UITexture BgTexture;
    public UIScrollView ScrollViewComp;
    public UIGrid GridComp;
    public UILabel TabLoginGiftLbl;
    public UILabel TabLvUpGiftLbl;

    public GameObject RemindLogin;
    public GameObject RemindLvUp;

    public GameObject ListChildObj;

    private IView view;

    private GiftBoxPresenter presenter;
    public event Action<GiftBoxTabKind> OnChangeTab;

    /// <summary>
    /// Cleared in OnDestroy, so the next Instance access loads and instantiates the prefab again.
    /// </summary>
    private static GiftBoxView mInstance;
    /// <summary>
    /// Rows currently in the grid, kept so DestroyChild can remove them before a rebuild.
    /// </summary>
    List<GiftRewardChild> mChildGroup = new List<GiftRewardChild>();
    /// <summary>
    /// Handle of the running list build, so a new build can stop the old one first.
    /// </summary>
    Coroutine mCreateRoutine;

    // Use this for initialization
    void Start()
    {

        TabLoginGiftLbl.text = GlobalString.Text_LoginReward;
        TabLvUpGiftLbl.text = GlobalString.Text_LevelReward;
                
        // presenter is assigned by CreateGiftBox right after instantiation, which runs before
        // Start; without it this line throws.
        view = new View(gameObject, string.Empty, null, presenter.Init());
        view.ShowSmallBtn(false);

    }

	void OnDestroy()
	{
		mInstance = null;
	}

    /// <summary>
    /// Lazily finds "UI Root", adds the prefab as its child and caches the component; logs and
    /// returns null if loading or instantiation fails.
    /// </summary>
    static GiftBoxView Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject uiRoot = GameObject.Find("UI Root");
                var prefab = Resources.Load("UI/GiftBox/GiftBoxView") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load GiftBoxView prefab");
                    return null;
                }

                var go = NGUITools.AddChild(uiRoot, prefab);
                if (go == null)
                {
                    Util.LogError("could not instantiate GiftBoxView view");
                    return null;
                }                
                mInstance = go.GetComponent<GiftBoxView>();
            }            
            return mInstance;
        }
    }

    public static void CreateGiftBox()
    {
        GiftBoxView view = Instance;
        view.presenter = new GiftBoxPresenter(view);
        view.OnChangeTab += view.presenter.OnChangeTab;
    }
    /// <summary>
    /// 　背景画像変更
    /// </summary>
    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }
    public void SetTitle(string title)
    {
        // The new title is shown only from the completion callback of hiding the old one, so the
        // two never overlap.
        view.HideBackTitle(() => view.ShowBackTitle(title));
    }

    void DestroyChild()
    {
        if (mChildGroup.Count == 0) return;
        // Walks backwards so RemoveAt never shifts entries not yet visited; entries whose object
        // is already gone are skipped and stay in the list.
        for (int i = mChildGroup.Count - 1; i >= 0; i--)
        {
            if(mChildGroup[i].gameObject==null)continue;

            Destroy(mChildGroup[i].gameObject);
            mChildGroup.RemoveAt(i);
        }
        ScrollViewComp.ResetPosition();
        
    }
    //-------------------------------------------------
    /// <summary>
    /// データリストを生成する
    /// </summary>
    //-------------------------------------------------
    public void CreateLoginRewardPage(List<DailyLoginRewardTabData> list,Action<int,DailyLoginRewardTabData, GiftRewardChild> act)
    {
        CardDataController.SetTabLbl(TabLoginGiftLbl, true);
        CardDataController.SetTabLbl(TabLvUpGiftLbl, false);
        CreateDataList(list, act);
    }

    public void CreateLevelRewardPage(List<LevelRewardTabData> list, Action<int,LevelRewardTabData, GiftRewardChild> act)
    {
        CardDataController.SetTabLbl(TabLoginGiftLbl, false);
        CardDataController.SetTabLbl(TabLvUpGiftLbl, true);
        CreateDataList(list, act);
    }

    /// <summary>
    /// データリストを生成する
    /// </summary>
    void CreateDataList<T>(List<T> list,Action<int,T, GiftRewardChild> act)
    {
        // Stopping the previous build keeps rows from two lists from mixing when tabs are switched
        // quickly.
        if (mCreateRoutine != null) StopCoroutine(mCreateRoutine);
        mCreateRoutine = StartCoroutine(ResureDataCreate(list, act));
    }
    /// <summary>
    /// データリストを生成する
    /// </summary>
    IEnumerator ResureDataCreate<T>(List<T> list, Action<int, T, GiftRewardChild> act)
    {

        LoadingTransition.ShowLoadingIcon(true);
        DestroyChild();
        // Destroy takes effect only at the end of the frame, so this short wait keeps the old rows
        // out of the grid layout that follows.
        yield return new WaitForSeconds(.005f);

        // The scroll view stays hidden while rows are added in batches and is shown again once all
        // of them exist.
        ScrollViewComp.gameObject.SetActive(false);
        if (GridComp != null && ListChildObj != null)
        {
            int loadCount = 0;
            for (int i = 0; i < list.Count; i++ )
            {
                // Pauses after every four rows: rows 0–3 are created, then at i = 4 the grid is
                // laid out and the routine waits 0.1 s before continuing.
                if (loadCount > 3)
                {
                    loadCount = 0;
                    GridComp.Reposition();
                    ScrollViewComp.ResetPosition();
                    yield return new WaitForSeconds(.1f);
                }
                var obj = NGUITools.AddChild(GridComp.gameObject, ListChildObj);
                // The row object is named after its list index.
                obj.name = i.ToString();
                GiftRewardChild child = obj.GetComponent<GiftRewardChild>();
                // Lets dragging a row scroll the list.
                UIDragScrollView dragScrollView = obj.AddComponent<UIDragScrollView>();
                dragScrollView.scrollView = ScrollViewComp;

                //初期化とイベント付け
                if (act != null) act(i, list[i], child);

                // Rows are tracked only after the callback has set them up.
                mChildGroup.Add(child);
                loadCount++;
            }
            ScrollViewComp.gameObject.SetActive(true);
            GridComp.Reposition();
        }
        // These run even when the grid or row template is missing, so the loading icon is still
        // hidden.
        ScrollViewComp.ResetPosition();
        LoadingTransition.ShowLoadingIcon(false);
    }
    //-------------------------------------------------
    //-------------------------------------------------
    public void DoTabLoginReward()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        // Plays the button sound, then raises OnChangeTab; with no subscriber only the sound
        // plays.
        if (OnChangeTab != null) OnChangeTab(GiftBoxTabKind.LoginReward);

    }
    //-------------------------------------------------
    //-------------------------------------------------
    public void DoTabLevelReward()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnChangeTab != null) OnChangeTab(GiftBoxTabKind.LevelReward);
    }

    //---------------------------
    //---------------------------
    public void ShowRemindLogin(bool bShow)
    {
        // NGUITools.SetActive toggles the reminder badge and its children together.
        NGUITools.SetActive(RemindLogin, bShow);
    }
    //---------------------------
    //---------------------------
    public void ShowRemindLvLp(bool bShow)
    {
        NGUITools.SetActive(RemindLvUp, bShow);
    }

}
