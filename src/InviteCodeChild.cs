/*
 * Holds one invite row's widgets and its InviteTabData; DoBtn passes that data to BtnAct when a
 * handler is assigned.
 */
using UnityEngine;
using System;

public class InviteCodeChild : MonoBehaviour
{
    public InviteTabData inviteData;
    public int ID;

    public UISprite BgFrameSp;
    public UILabel BtnLbl;

    public UILabel NameLbl;
    public UILabel IconName;
    public UILabel IconNum;

    public UITexture IconSp;
    public UISprite FrameSp;
    public UIButton BtnComp;

    public int ItemID;
    public GameObject IconObj;

    public Action<InviteTabData> BtnAct;

    public void DoBtn()
    {
        if (BtnAct != null) BtnAct(inviteData);
    }
}
