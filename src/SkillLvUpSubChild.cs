/*
 * Holds the widgets of one skill row and reports its Index upward: a click on the level-up button
 * calls BtnAct with Index, and state changes from the tooltip trigger call HintAct with Index and
 * that state.
 */
using UnityEngine;
using System;

public class SkillLvUpSubChild : MonoBehaviour
{
    /// <summary>
    /// Set by the owner; it is the only value passed back to tell which row fired.
    /// </summary>
    public int Index;
    public UILabel SkillLvLbl;          //1級
    public UILabel SkillNameLbl;        //斬刑(級別0的時候會吃SkillLbl表)
    public UILabel SkillExplainLbl;     //技能說明
    public UISprite SkillIconFrameSp;   //技能ICON框
    public UISprite SkillIconPropertySp;    //技能ICON屬性
    public UITexture SkillIconTexture;
    public UILabel CostNumLbl;          //覺醒道具需要NUM
    public UILabel LvUpBtnLbl;          //覺醒道具跟TID對應的名稱
    public GameObject LvUpBtnObj;       //覺醒按鈕 = 覺醒道具
    public UISprite BlackSp;            //按鈕背黑色
    public UILabel MPCostLbl;       //左側MP消耗數字
    public GameObject HintObj;
    public SkillLvUpHintObj LvHintTriggerObj;   //Tooltip

    public Action<int> BtnAct;
    public Action<int,bool> HintAct;

    void Start()
    {
        UIEventListener.Get(LvUpBtnObj).onClick = DoBtn;
        LvHintTriggerObj.TooltipAct = DoHint;
    }

    void DoBtn(GameObject obj)
    {
        if(BtnAct != null)
        {
            BtnAct(Index);
        }
    }

    void DoHint(bool state)
    {
        if(HintAct != null)
        {
            HintAct(Index,state);
        }
    }
}
