/*
 * Item list whose OnSetDetailInfo handler fills a GiftListChild for an index and returns a bool;
 * paging goes through SetMinIndex, GetNeedReset and RenewAll.
 */
using System;
using System.Collections.Generic;

public interface IGiftList
{
    event Func<GiftListChild, int, bool> OnSetDetailInfo;
    void SetActive(bool isActive);
    void ChangeBackground(string filename);
    void CreateData(List<ItemInfo> list);
    void SetMinIndex(int count);
    bool GetNeedReset(int count);
    void RenewAll(bool isRest);
}
