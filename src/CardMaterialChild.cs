/*
 * Drives one selectable card row in a material list. SetData fills the icon, name, rank, level and
 * exp labels from a card and records its serial and exp, and clicking the check mark toggles
 * selection. Every selection change, including the initial state applied by SetData, is reported
 * through the select callback with serial, selected flag and exp, so the caller can keep a running
 * selection.
 */
using System;
using UnityEngine;

public class CardMaterialChild : MonoBehaviour 
{
    public UILabel FriendshipInfoLbl;

    public UIButton BtnComp;
    public GameObject BtnObj;
    public UILabel BtnLbl;
    public UILabel NameLbl;
    public UILabel LvLbl;
    public UILabel InfoLbl;
    public StarGroup RankGroup;
    public UITexture IconSp;
    public UISprite IconFrameSp;
    public UILabel IconLv;
    public GameObject HintObj;
    public GameObject CheckObj;
    public UILabel CheckLbl;
    public UISprite CheckSp;
    public UILabel FriendshipLbl;
    public UILabel BattlePowerLbl;

    public int dataIndex;
    public int mSerial;
    public int mCardExp;
    public Action<int> mBtnAct;
    public Action mExitAct;
    public Action<int,bool,int> mSelectAct;
    public bool mIsSelect;
    /// <summary>
    /// Asked only when selecting an unselected row; returning false blocks the selection.
    /// </summary>
    public Func<bool> mCheckCanSelect;

    void Awake()
    {
        FriendshipLbl.gameObject.SetActive(false);
        BattlePowerLbl.text = string.Empty;
        UIEventListener.Get(CheckObj).onClick = ChangeToggle;
        UIEventListener.Get(HintObj).onClick = DoCardHint;
    }

    /// <summary>
    /// Hides the action button and applies isSelect through SetSelect, so selectact is called once
    /// here before any click.
    /// </summary>
    public void SetData(CardInfo info, int exp, string checkText, bool isSelect, Action<int,bool,int> selectact, Func<bool> checkCanSelect)
    {
        mSerial = info.Serial;
        mCardExp = exp;
        BtnObj.SetActive(false);
        CheckLbl.text = checkText;
        mSelectAct = selectact;
        mCheckCanSelect = checkCanSelect;

        SetSelect(isSelect);
        
        CardDataController.SetCardNameLabel(info, NameLbl, null);
        RankGroup.SetCardRankSp(info.data);
        LvLbl.text = info.Lv.ToString();
        IconLv.text = string.Format("+{0}", info.RankValue);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName, IconSp);
        CardDataController.SetFrame(eFrameSpKind.card, info.data.Rank, IconFrameSp);
        InfoLbl.text = string.Format("Exp {0}",mCardExp);
    }

    public void RenewData(string btnText,bool btnEnable)
    {
        Util.enableButton(BtnComp.gameObject, btnEnable);
        BtnLbl.text = btnText;
    }

    /// <summary>
    /// Deselecting is always allowed; a new selection is refused when the check callback returns
    /// false. The sound follows the new state.
    /// </summary>
    void ChangeToggle(GameObject obj)
    {
        if (mCheckCanSelect != null
            && !mIsSelect
            && !mCheckCanSelect())
        {
            Util.Log("Cannot select anymore");
            return;
        }
        SetSelect(!mIsSelect);
        if (mIsSelect)
        {
            App.playSound(AudioBox.instance.Check01Sound);
        }
        else
        {
            App.playSound(AudioBox.instance.Erase01Sound);
        }
    }

    void SetSelect(bool isSelect)
    {
        mIsSelect = isSelect;
        if (mSelectAct != null)
        {
            mSelectAct(mSerial, mIsSelect, mCardExp);
        }
        CheckSp.gameObject.SetActive(mIsSelect);
    }

    /// <summary>
    /// Reports the serial to the button callback first, then runs the exit callback.
    /// </summary>
    public void DoBtn()
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        if (mBtnAct != null)
        {
            mBtnAct(mSerial);
        }

        if (mExitAct != null)
        {
            mExitAct();
        }
    }

    void DoCardHint(GameObject obj)
    {
        CardDataController.ShowCardHint(mSerial,null);
    }
}
