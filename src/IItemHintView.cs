/*
 * Item hint panel with intro, friendship and collect tabs whose focus is set together through
 * SetTabLbl. Callers toggle each group, reset its scroll view and fill base, equipment and source
 * data. OnSetFriendshipData hands out one friendship row GameObject with its int index so a
 * handler can fill it.
 */
using System;
using UnityEngine;

public interface IItemHintView
{
    event Action<ItemHintTabKind> OnChangeTab;
    event Action<GameObject, int> OnSetFriendshipData;

    void ChangeBackground(string filename);
    void DestroyUI();
    void SetBaseData(ItemInfo info);
    void SetCategory(string str);
    void SetEquipmentData(ItemInfo info);
    void CreateFriendshipChild(int minIndex);
    void CreateSourceChild(BetterList<sItemHintData> list);
    void SetSourceGroupActive(bool isActive);   
    void SetFriendshipGroupActive(bool isActive);   
    void SetIntroGroupActive(bool isActive);   
    void ResetResourceGroupScrollView();
    void ResetTextGroupScrollView();
    void ResetFriendshipGroupScrollView();
    void SetTextGroupLbl(string str);
    void SetTabLbl(bool IntroTabFocus, bool FriendshipTabFocus, bool CollectTabFocus);
    void SetEquipmentGroupActive(bool isActive);   
}
