using System;
using UnityEngine;

/// <summary>
/// Invite-code page of the events screen: the player's own code, the number of friends who entered
/// it, the reward rows, and a sub panel for entering a friend's code. RenewAct redraws the row that
/// opened the sub panel.
/// </summary>
public class ActivitiesInviteCodeObj : MonoBehaviour
{
    public UILabel TitleLbl;
    public UITexture BgTexture;
    public UITexture UpperBgTexture;
    public UILabel InviteCodeLbl;
    public UILabel InviteInfoLbl;

    public UIGrid GridComp;
    public UIScrollView ScrollViewComp;
    public UIDragScrollView DragScrollViewComp;

    public GameObject SubUIObj;
    public UIInput CodeInput;
    public GameObject CodeOkBtnObj;
    public GameObject CodeCancelBtnObj;

    public Action<string> CodeOkAct;
    public Action CodeCancelAct;

    private InviteTabData renewData;
    private InviteCodeChild renewChild;
    private Action<InviteTabData, InviteCodeChild> renewAct;

    void Awake()
    {
        UIEventListener.Get(CodeOkBtnObj).onClick = DoCodeOk;
        UIEventListener.Get(CodeCancelBtnObj).onClick = DoCodeCancel;
    }

    public void SetSubUIActive(bool active)
    {
        CodeInput.value = string.Empty;
        NGUITools.SetActive(SubUIObj, active);
    }

    public void SetRenewAct(InviteTabData data, InviteCodeChild child, Action<InviteTabData, InviteCodeChild> act)
    {
        renewData = data;
        renewChild = child;
        renewAct = act;
    }

    public void RenewAct()
    {
        if (renewAct != null) renewAct(renewData, renewChild);
    }

    private void DoCodeOk(GameObject obj)
    {
        if (CodeOkAct != null) CodeOkAct(CodeInput.value);
    }

    private void DoCodeCancel(GameObject obj)
    {
        if (CodeCancelAct != null) CodeCancelAct();
    }
}
