/*
 * Ship job screen raising position and job change events as int pairs, filled slot by slot through
 * SetFormatData.
 */
using System;

public interface IShipJobUI
{
    event Action<int, int> OnSetPosAct;
    event Action<int, int> OnSetJobAct;
    event Action OnShow;

    void ChangeBackground(string filename);
    void SetFormatData(int i, string icon, byte category, string iconLv, string effect, bool iconActive);
    void SetJobTitleLbl(int pos, int jobIdx);
    void SetOriginDepth(int idx);
}
