/*
 * Mail list screen: OnRenewChild and OnSetData let handlers fill each row GameObject, while
 * RenewAllChild and CreateChild rebuild rows from MailInfo lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IMailBoxView
{
    event Action OnClaimAllClick;
    event Func<GameObject, bool>OnRenewChild;
    event Action<GameObject, int>OnSetData;

    void ChangeBackground(string filename);
    void SetTitle(string title);
    void RenewAllChild(List<MailInfo> mails);
    void CreateChild(List<MailInfo> mails);
    void SetClaimAllBtnEnable(bool isEnable);

}
