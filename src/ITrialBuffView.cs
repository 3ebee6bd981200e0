/*
 * Buff selection screen that lists buffs by ID, shows crystals and raises OnSelectBuff.
 */
using System.Collections.Generic;
using System;

public interface ITrialBuffView
{
    event Action<int> OnSelectBuff;
    void SetCrystalCount(int count);
    void ShowMessage(string s);
    void Close();

    void AddDatas(Dictionary<int, TrialBuffData> datas);
}
