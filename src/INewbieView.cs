/*
 * Tutorial overlay with three Run overloads: one tied to a battle step style, one that focuses a
 * Transform with a teaching and finger style, and one plain message. Run("text") resolves to the
 * third, the only one needing just a string.
 */
using System;
using UnityEngine;

public interface INewbieView
{
    void SetQuestStageWheelObj(bool isActive);
    void SetBattleSceneObj(bool isActive);
    void Run(string msg, BattleStepStyle battleStyle, NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top, NewbieTeachingHead head = NewbieTeachingHead.Head01);

    void Run(string msg,
             Transform t,
             NewbieTeachingStyle style,
             bool clickNext = false,
             Action clickAction = null,
             Action onUnfocused = null,
             NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top,
             NewbieTeachingHead head = NewbieTeachingHead.Head01,
             NewbieFingerStyle finger = NewbieFingerStyle.Top
             );

    /// <summary>
    /// Here head comes before posDialog, the reverse of the other overloads, so positional
    /// arguments must follow this order.
    /// </summary>
    void Run(string msg,
             bool clickNext = false,
             Action clickAction = null,
             NewbieTeachingHead head = NewbieTeachingHead.Head01,
             NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top
             );
}
