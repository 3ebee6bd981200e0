/*
 * Recovery dialog whose OnOKAct handler returns a bool; it shows cost, charge count, recover value
 * and a go-to-store message.
 */
using System;

public interface IRecoerDialogView 
{
    event Func<bool> OnOKAct;
    event Action OnShowAct;

    void SetCost(int num);
    void SetChargeCount(string str);
    void SetRecoverValue(string str);
    void ShowMsg_GoToStore(string str);
    void CloseView();
    void SetOKBtnEnable(bool isEnable);
}
