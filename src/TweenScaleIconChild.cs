using System;
using UnityEngine;

/// <summary>
/// One icon of a strip of icons (the events screen's upper strip): a click reports its ID through
/// SelectAct, and the selected icon flashes and scales up with its tween.
/// </summary>
public class TweenScaleIconChild : MonoBehaviour
{
    public int ID;
    public UITexture IconSp;
    public UILabel IconLbl;
    public GameObject RemindObj;
    public GameObject FlashObj;
    public TweenScale TweenScaleComp;

    public Action<int> SelectAct;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = DoSelect;
    }

    private void DoSelect(GameObject obj)
    {
        if (SelectAct != null) SelectAct(ID);
    }

    public void SetFlashActive(bool active)
    {
        NGUITools.SetActive(FlashObj, active);
        if (active) TweenScaleComp.PlayForward();
        else TweenScaleComp.PlayReverse();
    }
}
