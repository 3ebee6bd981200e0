using System;
using UnityEngine;

/// <summary>
/// Game-coin exchange page of the events screen: store coins for game coins a few times a day,
/// and a button to the store's charge page.
/// </summary>
public class ActivitiesExchangeObj : MonoBehaviour
{
    public UILabel TitleLbl;
    public UITexture BgTexture;
    public UITexture CharacterTexture;

    public GameObject ChargeBtnObj;
    public UILabel CostLbl;
    public UILabel ExchangeNumLbl;
    public UILabel DailyExchangeInfoLbl;
    public UIButton DailyExchangeBtnComp;

    public Action ChargeAct;
    public Action ExchangeAct;

    void Awake()
    {
        UIEventListener.Get(ChargeBtnObj).onClick = DoCharge;
        EventDelegate.Add(DailyExchangeBtnComp.onClick, DoExchange);
    }

    private void DoCharge(GameObject obj)
    {
        if (ChargeAct != null) ChargeAct();
    }

    public void DoExchange()
    {
        if (ExchangeAct != null) ExchangeAct();
    }
}
