/*
 * Guide overlay that shows guide event data, can lock the view and forwards scene-event callbacks.
 */
using System;

public interface IGuideView
{
    event Action<Action> OnSceneEvent;
    void Show(bool b, GuideEventData data);
    void LockView();
}
