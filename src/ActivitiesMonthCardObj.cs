using System;
using UnityEngine;

/// <summary>
/// Month-card page of the events screen: the small card (1) and the big card (2), each with its
/// daily store coins, buy button, cost or bought text, days left and detail button.
/// </summary>
public class ActivitiesMonthCardObj : MonoBehaviour
{
    public UILabel TitleLbl;
    public UITexture BgTexture;

    public UILabel DailyGetNumLbl1;
    public UIButton BuyBtn1Comp;
    public UILabel BuyCostLbl1;
    public UILabel ReminderDays1;
    public GameObject DetailBtn1Obj;

    public UILabel DailyGetNumLbl2;
    public UIButton BuyBtn2Comp;
    public UILabel BuyCostLbl2;
    public UILabel ReminderDays2;
    public GameObject DetailBtn2Obj;

    public Action BuyCostAct1;
    public Action BuyCostAct2;
    public Action DetailBtnAct1;
    public Action DetailBtnAct2;

    void Awake()
    {
        EventDelegate.Add(BuyBtn1Comp.onClick, DoBuy1);
        EventDelegate.Add(BuyBtn2Comp.onClick, DoBuy2);
        UIEventListener.Get(DetailBtn1Obj).onClick = DoDetail1;
        UIEventListener.Get(DetailBtn2Obj).onClick = DoDetail2;
    }

    public void DoBuy1()
    {
        if (BuyCostAct1 != null) BuyCostAct1();
    }

    public void DoBuy2()
    {
        if (BuyCostAct2 != null) BuyCostAct2();
    }

    private void DoDetail1(GameObject obj)
    {
        if (DetailBtnAct1 != null) DetailBtnAct1();
    }

    private void DoDetail2(GameObject obj)
    {
        if (DetailBtnAct2 != null) DetailBtnAct2();
    }
}
