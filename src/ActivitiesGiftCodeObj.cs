using System;
using UnityEngine;

/// <summary>
/// Gift-code page of the events screen: a code typed into GiftCode is sent by the submit button or
/// by submitting the input.
/// </summary>
public class ActivitiesGiftCodeObj : MonoBehaviour
{
    public UILabel TitleLbl;
    public UITexture BgTexture;
    public UITexture CharacterTexture;
    public UIInput GiftCode;
    public GameObject SubmitBtnObj;

    public Action CodeSubmitAct;

    void Awake()
    {
        UIEventListener.Get(SubmitBtnObj).onClick = obj => DoSubmit();
        EventDelegate.Add(GiftCode.onSubmit, DoSubmit);
    }

    public void DoSubmit()
    {
        if (CodeSubmitAct != null) CodeSubmitAct();
    }
}
