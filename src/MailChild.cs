using System;
using UnityEngine;

/// <summary>
/// One row of the mail box: title, text, expiry, the attached item, and a claim button for a mail
/// with an attachment or a delete button for a mail without one.
/// </summary>
public class MailChild : MonoBehaviour
{
    public int Index;
    public UILabel TitleLbl;
    public UILabel DescLbl;
    public UILabel TimeLbl;

    public GameObject IconObj;
    public UITexture IconSp;
    public UISprite IconFrame;
    public UILabel IconNumLbl;

    public GameObject ClaimBtnObj;
    public UILabel ClaimBtnLbl;
    public GameObject DeleteBtnObj;
    public UILabel DeleteBtnLbl;

    public Action<MailChild> ClaimAct;
    public Action<MailChild> DeleteAct;

    void Awake()
    {
        UIEventListener.Get(ClaimBtnObj).onClick = obj => { if (ClaimAct != null) ClaimAct(this); };
        UIEventListener.Get(DeleteBtnObj).onClick = obj => { if (DeleteAct != null) DeleteAct(this); };
    }
}
