/*
 * Gift box screen with a tab-change event; each page builder takes a per-entry callback receiving
 * the index, that entry's data and its GiftRewardChild, plus two reminder toggles.
 */
using System;
using System.Collections.Generic;

public interface IGiftBoxView
{
    event Action<GiftBoxTabKind> OnChangeTab;

    void ChangeBackground(string filename);
    void SetTitle(string title);
    void CreateLoginRewardPage(List<DailyLoginRewardTabData> list, Action<int, DailyLoginRewardTabData, GiftRewardChild> act);
    void CreateLevelRewardPage(List<LevelRewardTabData> list, Action<int, LevelRewardTabData, GiftRewardChild> act);
    void ShowRemindLogin(bool bShow);
    void ShowRemindLvLp(bool bShow);
}
