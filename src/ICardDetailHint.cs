/*
 * Declares the position and card pair and the view contract for a card detail hint. It has groups
 * for skill, friend, intro, property and sound info that are toggled by separate Set...GroupActive
 * calls, and user actions are raised as events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Each array element given to CreateCardChild pairs a position with the card shown there.
/// </summary>
public struct CardDetailHintData
{
    public int Pos;
    public CardInfo info;
}

public interface ICardDetailHint
{
    event Action OnSkill;
    event Action OnFriend;
    event Action OnIntro;
    event Action OnProperty;
    event Action OnSoundInfo;
    event Action OnExit;
    event Action OnDetailGroupInvisible;
    /// <summary>
    /// The drag event passes an int together with a list of transforms.
    /// </summary>
    event Action<int, List<Transform>> OnDragAct;
    event Action<CardInfo, int> OnPlaySound;

    void SetSoundInfoChild(CardInfo info);

    void ChangeBgTexture(Texture2D texture);

    void SetCardChild(int targetPos);

    void CreateCardChild(CardDetailHintData[] dataArray);

    void SetFriendGroupActive(bool isActive);

    void SetIntoGroupActive(bool isActive);

    void SetSkillGroupActive(bool isActive);

    void SetPropertyGroupActive(bool isActive);

    void SetSoundInfoGroupActive(bool isActive);

    void SetSoundIntroTabActive(bool isActive);

    void SetDetailGroupInvisibleBtn(bool isActive);

    void SetData(CardInfo info);

    void SetDetailDataFriendChild(CardInfo info);

    void SetDetailDataSkillChild(CardInfo info, int[] team);

    void SetDetailDataPropertyChild(CardInfo info);

    void SetDetailDataSoundInfoChild(CardInfo info);

    /// <summary>
    /// idx defaults to 0 when the caller omits it.
    /// </summary>
    void SetSkillInfo(int idx = 0);

    void SetDetailTweenTrigger(bool isShow);

    void SetRightTweenTrigger(bool isUp);

    void SetCardPicReposition(Action act);

}
