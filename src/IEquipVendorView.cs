/*
 * Vendor screen contract that raises item-info, two-int buy, reset and reset-time events, and
 * shows item lists, messages and reset-item counts.
 */
using System;
using System.Collections.Generic;

public interface IEquipVendorView
{
    event Action<int> OnItemInfo;
    event Action<int, int> OnBuyItem;
    event Action OnUseResetItem;
    event Action OnResetItemTime;

    bool CanUpdateItem { get; set; }
    void SetEquipVendorItems(IList<EquipVendorItemType> items);
    void ShowMessage(string s);
    void UpdateResetItemCount(int count);
}
