/*
 * Popup reminding the player to buy a month card, with a short message panel and a detail panel.
 * Create builds or reuses the single instance, makes a MonthCardRemindBuyPresenter for the given
 * kind and points the three events at its handlers. The presenter fills the labels and switches
 * panels through the public setters. The left button shows the details, the right button buys and
 * then destroys the popup, and the close buttons hide the details or destroy the popup.
 */
using System;
using UnityEngine;

public class MonthCardRemindBuyUI : MonoBehaviour, IMonthCardRemindBuyUI
{
    public GameObject SimpleMsgObj;
    public GameObject DetailInfoObj;

    public UILabel DetailInfoLbl;
    public UILabel SimpleMsgLbl;
    
    public GameObject SimpleLBtnObj;
    public UILabel SimpleLBtnLbl;

    public GameObject SimpleRBtnObj;
    public UILabel SimpleRBtnLbl;

    public GameObject CloseSimpleBtnObj;
    public GameObject CloseDetailInfoBtnObj;

    private static MonthCardRemindBuyUI mInstance;

    private static MonthCardRemindBuyUI Instance
    {
        get
        {
            if (mInstance == null)
            {
                var rootObj = GameObject.Find("UI Root");
                var prefab = Resources.Load("UI/Activities/MonthCardRemindBuyUI") as GameObject;

                if (prefab == null)
                {
                    Util.LogError("could not load MonthCardRemindBuyUI prefab");
                    return null;
                }

                var uiGo = NGUITools.AddChild(rootObj, prefab);

                if (uiGo == null)
                {
                    Util.LogError("could not instantiate MonthCardRemindBuyUI view");
                    return null;
                }

                mInstance = uiGo.GetComponent<MonthCardRemindBuyUI>();
            }

            return mInstance;
        }
    }
    
    public event Action OnShowDetailInfo;
    public event Action OnCloseDetailInfo;
    public event Action OnBuyMonthCard;
    
    private void Start()
    {
        UIEventListener.Get(SimpleLBtnObj).onClick = DoShowDetailInfo;
        UIEventListener.Get(SimpleRBtnObj).onClick = DoBuyMonthCard;
        
        UIEventListener.Get(CloseDetailInfoBtnObj).onClick = DoCloseDetailInfo;
        UIEventListener.Get(CloseSimpleBtnObj).onClick = DoCloseSimpleMsg;
    }

    private void OnDestroy()
    {
        mInstance = null;
    }

    public static void Create(eMonthCardKind kind)
    {
        var ui = Instance;
        var presenter = new MonthCardRemindBuyPresenter(ui, kind);
        // Assignment rather than += replaces handlers left from an earlier Create on the same
        // instance.
        ui.OnShowDetailInfo = presenter.OnShowDetailInfo;
        ui.OnCloseDetailInfo = presenter.OnCloseDetailInfo;
        ui.OnBuyMonthCard = presenter.OnBuyMonthCard;
    }

    public void SetDetailInfoLabel(string str)
    {
        DetailInfoLbl.text = str;
    }

    public void SetSimpleMsgLabel(string str)
    {
        SimpleMsgLbl.text = str;
    }
    
    public void SetSimpleRBtnLable(string str)
    {
        SimpleRBtnLbl.text = str;
    }
    
    /// <summary>
    /// The two panels are exclusive: true shows the details and hides the short message.
    /// </summary>
    public void SetDetailGroupActive(bool isActive)
    {
        SimpleMsgObj.SetActive(!isActive);
        DetailInfoObj.SetActive(isActive);
    }

    private void DoShowDetailInfo(GameObject obj)
    {
        if (OnShowDetailInfo != null)
        {
            OnShowDetailInfo();
        }
    }

    private void DoCloseDetailInfo(GameObject obj)
    {
        if (OnCloseDetailInfo != null)
        {
            OnCloseDetailInfo();
        }
    }

    private void DoBuyMonthCard(GameObject obj)
    {
        if (OnBuyMonthCard != null)
        {
            OnBuyMonthCard();
        }

        // The popup is destroyed after the buy request even when no handler is attached.
        DestroyUI();
    }

    public void DestroyUI()
    {
        Destroy(gameObject);
    }

    private void DoCloseSimpleMsg(GameObject obj)
    {
        // Closing the short message destroys the popup without raising any event.
        DestroyUI();
    }
}
