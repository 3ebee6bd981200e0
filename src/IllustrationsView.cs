/*
 * Builds the card book screen and hands its logic to IllustrationsPresenter, serving as both the
 * book view and the reward-page view. CreateIllustrationView instantiates the prefab and attaches
 * a presenter, whose constructor subscribes to this view's events. Start then wires the buttons
 * and builds the View wrapper around presenter.Init(), so the presenter must exist before Start
 * runs. Clicks raise OnTabChange, OnRewardPointUI and OnGetReward. The presenter answers through
 * ShowSubChild, CreateChild and the label and remind setters, and both grids are rebuilt from
 * scratch on every refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The card book (UI/Illustrations/IllustrationsView): one tab per card rank with every card of
/// that rank, seen, owned or unknown, the points the owned cards give, and the reward page
/// (RewardRoot) listing the point rewards to claim.
/// </summary>
public class IllustrationsView : MonoBehaviour, IIllustrationsView, IIllustrationsRewardView
{
    public event Action OnShow;
    public event Action<int> OnTabChange;
    public event Action OnRewardPointUI;
    public event Action<uint, Action> OnGetReward;

    public UITexture BgTexture;
    /// <summary>
    /// Tab i shows rank i + 1.
    /// </summary>
    public GameObject[] TabBtnObj;
    public GameObject[] TabSelectObj;
    public UIScrollView IconScrollView;
    public UIGrid IconGrid;
    public GameObject IconChildObj;
    public UILabel CurPointLbl;
    public GameObject RewardBtnObj;
    public GameObject RewardRemindObj;

    public GameObject RewardRoot;
    public GameObject RewardCloseBtnObj;
    public UIScrollView RewardScrollView;
    public UIGrid RewardGrid;
    public GameObject RewardChildObj;
    public UILabel RewardPointLbl;

    private IView view;
    private IllustrationsPresenter presenter;
    private List<GameObject> mIconChild = new List<GameObject>();
    private List<GameObject> mRewardChild = new List<GameObject>();

    public static void CreateIllustrationView()
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject prefab = Resources.Load("UI/Illustrations/IllustrationsView") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load IllustrationsView prefab");
            return;
        }
        IllustrationsView ui = NGUITools.AddChild(uiRoot, prefab).GetComponent<IllustrationsView>();
        // The same component is passed as both views. Creating the presenter here, before Start,
        // matters because Start reads presenter.
        ui.presenter = new IllustrationsPresenter(ui, ui);
    }

    void Start()
    {
        for (int i = 0; i < TabBtnObj.Length; i++)
        {
            // Copied into a per-iteration local so each closure keeps its own rank: tab 0 raises
            // 1, tab 2 raises 3.
            int rank = i + 1;
            UIEventListener.Get(TabBtnObj[i]).onClick = (go) => {
                App.playSound(AudioBox.instance.Btn02Sound);
                Util.trigger(OnTabChange, rank);
            };
        }
        UIEventListener.Get(RewardBtnObj).onClick = (go) => {
            App.playSound(AudioBox.instance.Btn01Sound);
            Util.trigger(OnRewardPointUI);
        };
        UIEventListener.Get(RewardCloseBtnObj).onClick = (go) => {
            App.playSound(AudioBox.instance.BackBtnSound);
            HideUIRoot();
        };
        RewardRoot.SetActive(false);

        // Calling presenter.Init() only creates the enumerator. Its body, which waits for the
        // background and the card book and then shows the current tab, runs only as it is
        // iterated.
        view = new View(gameObject, GlobalString.Button_Dictionary, null, presenter.Init());
        view.OnShow += DoShow;
        // Back closes the reward page first, then the book.
        view.OnBack += () => {
            if (RewardRoot.activeSelf)
                HideUIRoot();
            else
                view.Close();
        };
    }

    void DoShow()
    {
        // The book is reactivated before OnShow is raised, on which the presenter refreshes the
        // current tab.
        gameObject.SetActive(true);
        Util.trigger(OnShow);
    }

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void SetTitle(string title)
    {
        view.ShowBackTitle(title);
    }

    public void HideBackTitle()
    {
        view.HideBackTitle();
    }

    public void SetUIActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetTabInfo(int rank)
    {
        for (int i = 0; i < TabSelectObj.Length; i++)
        {
            // Ranks are 1-based: with rank 2 only TabSelectObj[1] is active.
            TabSelectObj[i].SetActive(i + 1 == rank);
        }
    }

    public void ShowSubChild(BetterList<IllustrationData> data)
    {
        // The previous rank's icons are destroyed and the list cleared before rebuilding, so a tab
        // change leaves no stale cards.
        foreach (GameObject obj in mIconChild)
        {
            NGUITools.Destroy(obj);
        }
        mIconChild.Clear();
        for (int i = 0; i < data.size; i++)
        {
            GameObject obj = NGUITools.AddChild(IconGrid.gameObject, IconChildObj);
            // Zero-padded names keep name order equal to data order past nine rows: "010" sorts
            // after "009", where "10" would sort before "9".
            obj.name = i.ToString("d3");
            obj.SetActive(true);
            obj.GetComponent<IllustrationIconChild>().SetData(data[i].kind, data[i].cardData);
            mIconChild.Add(obj);
        }
        IconGrid.Reposition();
        IconScrollView.ResetPosition();
    }

    public void SetCurPointLbl(string str)
    {
        CurPointLbl.text = str;
        // Both labels get the same text, so the book and the reward page show the same point
        // total.
        RewardPointLbl.text = str;
    }

    public void CheckUpdateRemind()
    {
        NGUITools.SetActive(RewardRemindObj, RemindManager.instance.CheckIllustrationsRemind());
    }

    public void ShowUIRoot(Action onHotweenComplete = null)
    {
        RewardRoot.SetActive(true);
        // The callback runs at once, since nothing is animated.
        Util.trigger(onHotweenComplete);
    }

    public void HideUIRoot(Action onHotweenComplete = null)
    {
        RewardRoot.SetActive(false);
        // Closing the reward page puts the book's title back in the back bar.
        view.ShowBackTitle(GlobalString.Button_Dictionary);
        Util.trigger(onHotweenComplete);
    }

    /// <summary>
    /// One row per reward: claimed rows show the greyed claimed text, rows not reached yet a
    /// disabled claim button.
    /// </summary>
    public void CreateChild(BetterList<IllustrationRewardData> list)
    {
        foreach (GameObject obj in mRewardChild)
        {
            NGUITools.Destroy(obj);
        }
        mRewardChild.Clear();
        for (int i = 0; i < list.size; i++)
        {
            IllustrationRewardData data = list[i];
            GameObject obj = NGUITools.AddChild(RewardGrid.gameObject, RewardChildObj);
            obj.name = i.ToString("d3");
            obj.SetActive(true);
            mRewardChild.Add(obj);

            IllustrationsRewardChild child = obj.GetComponent<IllustrationsRewardChild>();
            child.Point = data.tabData.Point;
            child.PointLbl.text = string.Format(GlobalString.Text_Point, data.tabData.Point);
            child.NumLbl.text = data.tabData.Amount.ToString();
            if (data.itemData != null)
            {
                child.ItemName.text = data.itemData.Name;
                ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, data.itemData.Icon, child.IconSp);
            }
            // Three states: HadGot shows the greyed claimed text, Enough an enabled claim button,
            // and any other state the claim text on a disabled button.
            child.BtnLbl.text = data.state == IllustrationRewardState.HadGot ? GlobalString.Text_GotRewardWithGreyColor : GlobalString.Text_GetReward;
            Util.enableButton(child.BtnComp.gameObject, data.state == IllustrationRewardState.Enough);
            // BtnAct forwards the point it receives to OnGetReward, with CheckUpdateRemind as the
            // follow-up. The presenter runs that follow-up only when the server answers OK.
            child.BtnAct = (point) => Util.trigger(OnGetReward, point, () => CheckUpdateRemind());
            UIEventListener.Get(child.BtnComp.gameObject).onClick = (go) => child.DoBtn();
        }
        // Reposition lays out the new rows and ResetPosition returns the scroll view to its start.
        RewardGrid.Reposition();
        RewardScrollView.ResetPosition();
    }
}
