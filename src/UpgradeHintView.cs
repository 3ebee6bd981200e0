/*
 * Hosts the upgrade hint window. CheckCreate instantiates the prefab under the UI Root through the
 * lazy Instance property and attaches a new UpgradeHintPresenter. When Unity then calls Start, the
 * view wires its close and OK buttons and starts the presenter's Init coroutine, which later calls
 * AddUpgradeHintBtn and sets OtherMsg. Closing runs OnExit and destroys the object. OnDestroy then
 * clears the cached instance so the next CheckCreate builds a new one.
 */
using System;
using UnityEngine;

/// <summary>
/// 加強提示View
/// </summary>
public class UpgradeHintView : MonoBehaviour, IUpgradeHintView
{
    /// <summary>
    /// 提示子體Prefab
    /// </summary>
    public GameObject HintChild;
    /// <summary>
    /// 關閉界面Button
    /// </summary>
    public GameObject CloseBtnObj = null;
    /// <summary>
    /// 關閉界面Button
    /// </summary>
    public GameObject OkBtnObj = null;
    /// <summary>
    /// 其他訊息的對話框
    /// </summary>
    public GameObject OtherMsg = null;
    /// <summary>
    /// 背景Texture
    /// </summary>
    public UITexture BgTexture = null;
    /// <summary>
    /// 按鈕排列Grid
    /// </summary>
    public UIGrid HintGrid = null;
    /// <summary>
    /// 關閉時Message
    /// </summary>
    private Action OnExit;

    /// <summary>
    /// 單例物件
    /// </summary>
    private static UpgradeHintView mInstance = null;
    /// <summary>
    /// 單例物件接口
    /// </summary>
    private static UpgradeHintView Instance
    {
        get
        {
            // lazy initialization
            if(mInstance == null)
            {
                // The prefab is instantiated on first access only. On failure the property logs,
                // returns null and leaves mInstance unset, so a later access tries again.
                GameObject ui_root = GameObject.Find("UI Root");
                GameObject prefab = Resources.Load("UI/Common/UpgradeHintView") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load UpgradeHintView prefab");
                    return null;
                }
                
                GameObject objUI = NGUITools.AddChild(ui_root, prefab);
                if (objUI == null)
                {
                    Util.LogError("could not instantiate UpgradeHintView view");
                    return null;
                }
                mInstance = objUI.GetComponent<UpgradeHintView>();
            }
            return mInstance;
        }
    }
    /// <summary>
    /// Presenter物件
    /// </summary>
    private UpgradeHintPresenter presenter = null;

    /// <summary>
    /// 是否允許跳出加強提示
    /// </summary>
    public static bool ShowUpgradeHint = true;
    public static void CheckCreate()
    {
        // A view is created only when newbie equals 99 and ShowUpgradeHint is true.
        if (DataStore.player.newbie == 99)
        {
            if (ShowUpgradeHint)
            {
                UpgradeHintView view = UpgradeHintView.Instance;
                // The presenter is assigned right after instantiation, before Unity calls Start,
                // because Start reads it.
                view.presenter = new UpgradeHintPresenter(view);
            }
        }
    }

    /// <summary>
    /// 加強提示叫用初始化
    /// </summary>
    private void Start()
    {
        UIEventListener.Get(CloseBtnObj).onClick = this.DoCloseUI;
        UIEventListener.Get(OkBtnObj).onClick = this.DoCloseUI;

        // The coroutine runs through App.startCoroutine rather than this MonoBehaviour's own
        // StartCoroutine.
        App.startCoroutine(presenter.Init());
    }

    /// <summary>
    /// 關閉UI
    /// </summary>
    /// <param name="obj">來源物件</param>
    private void DoCloseUI(GameObject obj)
    {
        this.DestroyUI();
    }

    /// <summary>
    /// 消滅物件
    /// </summary>
    public void DestroyUI()
    {
        if (OnExit != null)
        {
            OnExit();
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 根據種類與資訊增加提示按鈕
    /// </summary>
    /// <param name="kind">種類</param>
    /// <param name="info">参数info</param>
    public void AddUpgradeHintBtn(eUpgradeHintKind kind, UpgradeHintInfo info)
    {
        // Each call adds one copy of HintChild under the grid and gives it a reference back to
        // this view, plus the kind and info. Reposition then lays out the grid again so the new
        // button takes its place.
        GameObject child = NGUITools.AddChild(this.HintGrid.gameObject, this.HintChild);
        UpgradeHintChild cmp = child.GetComponent<UpgradeHintChild>();
        cmp.view = this;
        cmp.Kind = kind;
        cmp.Info = info;

        this.HintGrid.Reposition();
    }


    /// <summary>
    /// 清除物件
    /// </summary>
    private void OnDestroy()
    {
        mInstance = null;
    }

    /// <summary>
    /// 將背景更換為指定圖片
    /// </summary>
    /// <param name="filename">指定檔名</param>
    private void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }
}
