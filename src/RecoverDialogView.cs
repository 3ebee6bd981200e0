/*
 * NGUI component that implements the recover dialog view. Each static Create method finds the
 * active "UI Root", loads its prefab from Resources, instantiates it as a child and keeps the
 * component in the static instance, then builds a presenter with the matching repository; a failed
 * step logs an error and returns with no presenter. Awake wires the buttons and wraps the
 * GameObject in a View whose OnShow raises OnShowAct, and OnDestroy clears the static state so the
 * next Create builds anew.
 */
using System;
using UnityEngine;

/// <summary>
/// Shared dialog view; one static instance is reused by every Create method until the object is
/// destroyed, except that the stamina one replaces another resource's dialog.
/// </summary>
public class RecoverDialogView : MonoBehaviour, IRecoerDialogView
{
    public GameObject OKBtnObj;
    public GameObject CloseBtnObj;

    public UILabel CostLbl;
    public UILabel ChargeCountLbl;
    public UILabel RecoverCountLbl;

    /// <summary>
    /// Cleared in OnDestroy; instanceIsSp is true only while the current instance came from the Sp
    /// prefab.
    /// </summary>
    private static RecoverDialogView instance;
    private static bool instanceIsSp;

    /// <summary>
    /// Created in Awake; closing, show notifications and ViewManager removal all go through this
    /// wrapper.
    /// </summary>
    private IView view;

    /// <summary>
    /// With several subscribers, invoking this Func returns the last handler's result.
    /// </summary>
    public event Func<bool> OnOKAct;
    public event System.Action OnShowAct;

    public static void CreateRecoerExplore()
    {
        if (instance == null)
        {
            // GameObject.Find only finds active objects, so an inactive root also ends the call.
            var uiGO = GameObject.Find("UI Root");
            if (uiGO == null)
            {
                Util.LogError("UI Root not found.");
                return;
            }

            var prefab = Resources.Load("UI/Common/RecoverDialogExplore") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load RecoverDialogExplore prefab");
                return;
            }

            // Instantiation runs Awake before GetComponent returns, so buttons and the view
            // wrapper exist before any presenter subscribes.
            var go = NGUITools.AddChild(uiGO, prefab);
            if (go == null)
            {
                Util.LogError("could not instantiate RecoverDialogExplore");
                return;
            }
             
            // The prefab of the first Create call stays in use, so a later call for another
            // resource (except stamina) reuses that same view with a new repository.
            instance = go.GetComponent<RecoverDialogView>();
        }
        // The presenter is not stored; it stays alive through the handlers it added to the view
        // and repository events.
        RecoverDialogPresenter presenter = new RecoverDialogPresenter(instance, new RecoverExploreRepository());
         
    }
    public static void CreateRecoerSp()
    {
        // A dialog built by another Create call is unregistered and destroyed at once so the Sp
        // prefab can load in this same call; DestroyImmediate runs OnDestroy now, which already
        // resets both statics.
        if (instance != null && !instanceIsSp)
        {
            ViewManager.instance.RemoveView(instance.view);
            DestroyImmediate(instance.gameObject);
            instance = null;
        }
        if (instance == null)
        {
            var uiGO = GameObject.Find("UI Root");
            if (uiGO == null)
            {
                Util.LogError("UI Root not found.");
                return;
            }

            var prefab = Resources.Load("UI/Common/RecoverDialogSp") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load RecoverDialogSp prefab");
                return;
            }

            var go = NGUITools.AddChild(uiGO, prefab);
            if (go == null)
            {
                Util.LogError("could not instantiate RecoverDialogSp");
                return;
            }

            instance = go.GetComponent<RecoverDialogView>();
            // Only this method sets the flag, so other Create calls keep reusing an existing Sp
            // instance.
            instanceIsSp = true;
        }

        RecoverDialogPresenter presenter = new RecoverDialogPresenter(instance, new RecoverSpRepository());
    }
    public static void CreateRecoerPVP()
    {
        if (instance == null)
        {
            var uiGO = GameObject.Find("UI Root");
            if (uiGO == null)
            {
                Util.LogError("UI Root not found.");
                return;
            }

            var prefab = Resources.Load("UI/Common/RecoverDialogPVP") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load RecoverDialogPVP prefab");
                return;
            }

            var go = NGUITools.AddChild(uiGO, prefab);
            if (go == null)
            {
                Util.LogError("could not instantiate RecoverDialogPVP");
                return;
            }

            instance = go.GetComponent<RecoverDialogView>();
        }
        RecoverDialogPresenter presenter = new RecoverDialogPresenter(instance, new RecoverPVPRepository());
    }

    /// <summary>
    /// The stage id goes only to the repository; a reused instance from another prefab still shows
    /// this stage's data.
    /// </summary>
    public static void CreateRecoverQuestCnt(int StageId)
    {
        if (instance == null)
        {
            var uiGO = GameObject.Find("UI Root");
            if (uiGO == null)
            {
                Util.LogError("UI Root not found.");
                return;
            }

            var prefab = Resources.Load("UI/Common/RecoverDialogQuestCnt") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load RecoverDialogQuestCnt prefab");
                return;
            }

            var go = NGUITools.AddChild(uiGO, prefab);
            if (go == null)
            {
                Util.LogError("could not instantiate RecoverDialogQuestCnt");
                return;
            }

            instance = go.GetComponent<RecoverDialogView>();
        }
        RecoverDialogPresenter presenter = new RecoverDialogPresenter(instance, new RecoverQuestCntRepository(StageId));
    }

    public static void CreateSkillPoint()
    {
        if (instance == null)
        {
            var uiGO = GameObject.Find("UI Root");
            if (uiGO == null)
            {
                Util.LogError("UI Root not found.");
                return;
            }

            var prefab = Resources.Load("UI/Common/RecoverDialogSkillPoint") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load RecoverDialogSkillPoint prefab");
                return;
            }

            var go = NGUITools.AddChild(uiGO, prefab);
            if (go == null)
            {
                Util.LogError("could not instantiate RecoverDialogSkillPoint");
                return;
            }

            instance = go.GetComponent<RecoverDialogView>();
        }
        RecoverDialogPresenter presenter = new RecoverDialogPresenter(instance, new RecoverSkillPointRepository());
    }

    void Awake()
    {
        // Assignment replaces any earlier click handler on these buttons.
        UIEventListener.Get(OKBtnObj).onClick = OnOKClick;
        UIEventListener.Get(CloseBtnObj).onClick = OnCloseClick;

        view = new View(gameObject);
        view.OnShow += OnShow;
    }

    void OnDestroy()
    {
        instance = null;
        instanceIsSp = false;
    }

    private void OnShow()
    {
        if(OnShowAct != null)
        {
            OnShowAct();
        }
    }

    private void OnOKClick(GameObject obj)
    {
        // With no subscriber, or when the presenter refuses, the error sound plays.
        if (OnOKAct != null && OnOKAct())
        {
            App.playSound(AudioBox.instance.Take01Sound);
        }
        else
        {
            App.playSound(AudioBox.instance.Error01Sound);
        }
    }

    /// <summary>
    /// Plays the close sound, then closes through the same wrapper call CloseView uses after a
    /// successful purchase.
    /// </summary>
    private void OnCloseClick(GameObject obj)
    {
        App.playSound(AudioBox.instance.Close01Sound);
        view.Close();
    }
     
    public void SetCost(int num)
    {
        CostLbl.text = num.ToString();
    }

    public void SetChargeCount(string str)
    {
        ChargeCountLbl.text = str;
    }

    public void SetRecoverValue(string str)
    {
        RecoverCountLbl.text = str;
    }

    public void ShowMsg_GoToStore(string str)
    {
        string yesStr = GlobalString.Button_GoNow;
        // Confirming opens the store charge page; cancelling does nothing.
        SimpleMsgBox.ShowMsg(str, () => { StoreView.CreateChargePage(); },null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, yesStr);
    }

    public void CloseView()
    {
        view.Close();
    }

    /// <summary>
    /// Called with false whenever no charges remain.
    /// </summary>
    public void SetOKBtnEnable(bool isEnable)
    {
        Util.enableButton(OKBtnObj, isEnable);
    }
}
