/*
 * Story playback view that sets background, character and text from StoryData, plays lines per
 * side with an optional callback, and raises OnClickView with an int.
 */
using System;

public interface IStoryView 
{
    event Action<int> OnClickView;

    void SetBackground(StoryData storyData);
    void SetStoryText(string s, bool playTween = true);
    void SetCharacter(StoryData storyData);
    void PlayStory(CharacterSide side, string storyText, bool tween = true, Action callback = null);
    void SetCountDownTime(int t);
    void ShowCountDown(bool b);
    void Close();
    void TriggerStoryEvent(IStoryEvent storyEvent, StoryData data);
    void HideCharacter();
}
