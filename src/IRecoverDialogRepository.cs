/*
 * Recovery data: charge count and recover value as both strings and ints, cost, VIP state, failure
 * messages, and a send request with an OnSendSuccess event.
 */
using System;

public interface IRecoverDialogRepository
{
    event Action OnSendSuccess;
    string GetChargeCountStr();
    string GetChargeCountOverStr();
    int GetChargeCount();
    string GetRecoverValueStr();
    int GetRecoverValue();
    int GetCost();
    void SendOK();
    string GetNoCoinMsg();
    string GetNoChargeCountMsg();

    bool HasOpenVip();
}
