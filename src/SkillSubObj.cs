using UnityEngine;
using System;

/// <summary>
/// One skill icon of the card detail popup's skill tab: a skill not learned yet is greyed and shows
/// its learning condition; a tap reports the row index so the popup can show that skill's text.
/// </summary>
public class SkillSubObj : MonoBehaviour
{
    public UITexture SkillIconTexture;
    public UISprite SkillIconFrameSp;
    public UISprite SkillPropertySp;
    public UILabel ConditionLbl;
    public GameObject BlackMaskObj;
    public GameObject FlashObj;

    private int mIdx;
    private Action<int> mClickAct;

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = DoClick;
    }

    public void SetData(int idx, bool learned, string condition, SkillTableData data, Action<int> clickAct)
    {
        mIdx = idx;
        mClickAct = clickAct;

        if (data != null)
        {
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_SKILL, data.Icon, SkillIconTexture);
            SkillIconFrameSp.color = CardDataController.GetSkillPropertyColor(data.Property);
            CardDataController.SetSkillPropertySp(data.Property, SkillPropertySp);
        }

        // A learned skill shows no condition; one still to learn is greyed with its condition.
        BlackMaskObj.SetActive(!learned);
        ConditionLbl.text = learned ? string.Empty : condition;
    }

    public void SetFlashActive(bool isFlash)
    {
        FlashObj.SetActive(isFlash);
    }

    void DoClick(GameObject obj)
    {
        if (mClickAct != null)
        {
            mClickAct(mIdx);
        }
    }
}
