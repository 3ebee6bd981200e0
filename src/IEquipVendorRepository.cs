/*
 * Equipment vendor data that lists items, buys one by index plus item ID, reports money per
 * currency and resets stock through items or coin.
 */
using System;
using System.Collections.Generic;

public interface IEquipVendorRepository
{
    event Action OnBuyItemSuccess;
    event Action OnResetItems;
    IList<EquipVendorItemType> GetEquipVendorItems();
    void BuyItem(int index, int itemID);
    EquipVendorItemType GetEquipVendorItem(int index, int itemID);
    int GetMoney(CurrencyKind currency);
    void UseResetItem();
    void UseCoinResetItem();
    int GetResetItemCount();
    void ResetItems();
}
