/*
 * Declares the announcement kinds and tab kinds and the view contract for an announcement screen.
 * The view raises OnBack and OnBtn, toggles its list and detail groups, and builds one child per
 * announcement through the caller's Action.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public enum AnnouncementKind
{
    Notification = 0,
    Activity = 1,
    Update = 2,
    Importance = 3,
    Maintainance = 4,
}

/// <summary>
/// Numbering starts at 1, unlike AnnouncementKind, which starts at 0.
/// </summary>
public enum AnnouncementTabKind
{
    Normal = 1,
    Old = 2,
    Detail = 3,
}


public interface IAnnouncementView
{
	event Action OnBack;

	event Action OnBtn;

    void Close();

	void ChangeBackground(string filename);

    void ChangeBackgroudForward(string filename);

    void SetListGroupActive(bool active);

    void SetDetailGroupActive(bool active);

    void SetDetailData(AnnouncementInfo data, AnnouncementChild child);

    void CreateChildList(List<AnnouncementInfo> list, Action<AnnouncementInfo, AnnouncementChild> act);

    void SetBtnLbl(string str);
}
