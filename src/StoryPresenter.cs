/*
 * Drives a story from a clickable view, and each OnClickView call takes the next StoryData off a
 * list. The view is asked to set the background, character and text, and to trigger the line's
 * event once the text is shown. A nonzero story ID loads a fresh list from the repository, zero
 * continues the current list, and an empty or missing list closes the view. The last character
 * shown on each side is kept so the entry tween plays only when the speaker changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryPresenter : MonoBehaviour 
{
	/// <summary>
	/// The assigned component must implement IStoryView; otherwise view stays null and no click
	/// handler is attached.
	/// </summary>
	public MonoBehaviour GameObjectView;
	
	private IStoryView view;
	private IStoryRepository repository;
	private IList<StoryData> datas;
	private int time;
	/// <summary>
	/// Starting at -1 makes the first speaker on either side count as new, so the entry tween
	/// plays.
	/// </summary>
	private int characterLeftID = -1;
	private int characterRightID = -1;
	private void Awake()
	{
		repository = new StoryRepository(); // create concrete repository instance

		if(GameObjectView is IStoryView)
		{
			view = GameObjectView as IStoryView;
			view.OnClickView += PlayStory;
		}
	}
	
	void PlayStory(int storyID = 0)
	{

		// Stopping the countdown first keeps a pending timeout from advancing the story a second
		// time after this click.
		StopCountDown();
		var playSingleStory = new System.Action<bool, StoryData>(
			(playTween,storyData)=>
			{
				view.SetBackground(storyData);
				view.SetCharacter(storyData);
				view.PlayStory(storyData.Side, storyData.StoryText, playTween, ()=> view.TriggerStoryEvent(GetStoryEvent(storyData.EventKind), storyData));
			});
		
		// An ID of 0 keeps the list already loaded, which is how clicks step through a story.
		if(storyID != 0) datas = repository.GetStoryData(storyID);
		if(datas != null && datas.Count > 0)
		{
			var currentStory = datas[0];
			// Lines are consumed from the front, so the next call with 0 shows the following line.
			datas.RemoveAt(0);
			
			// A line without a character hides both slots and resets both side IDs to 0, so the
			// next real speaker enters with a tween again.
			if(currentStory.CharacterID == 0)
			{
				characterLeftID = 0;
				characterRightID = 0;
				
				// hide character
				view.HideCharacter();
				
				// for story without character
				view.SetBackground(currentStory);
				view.PlayStory(currentStory.Side, currentStory.StoryText, false, ()=> view.TriggerStoryEvent(GetStoryEvent(currentStory.EventKind), currentStory));
			}
			else if(currentStory.Side == CharacterSide.Left)
			{
				// If the left side last showed character 5 and this line is also 5, playTween is
				// false and the character stays in place.
				playSingleStory(currentStory.CharacterID != characterLeftID, currentStory);
				characterLeftID = currentStory.CharacterID;
			}
			else
			{
				playSingleStory(currentStory.CharacterID != characterRightID, currentStory);
				characterRightID = currentStory.CharacterID;
			}
		}
		else
		{
			view.Close();
		}
	}
	
	void OnDestroy()
	{
		view.OnClickView -= PlayStory;
	}
	
	void ResetTime()
	{
		time = 3;
	}
	
	void StartCountDown()
	{
		ResetTime();
		view.ShowCountDown(true);
		// The coroutine is started by name so StopCountDown can stop it by the same name.
		this.StartCoroutine("CountDown");
	}
	
	void StopCountDown()
	{
		view.ShowCountDown(false);
		this.StopCoroutine("CountDown");
	}
	
	System.Collections.IEnumerator CountDown()
	{
		while(time > 0)
		{
			view.SetCountDownTime(time);
			
			yield return new WaitForSeconds(1f);

			// if nothing has changed, click the screen to play the next story
			if(--time <= 0) 
			{
				PlayStory();
			}
		}
	}
	
	IStoryEvent GetStoryEvent(StoryEventKind kind)
	{
		switch(kind)
		{ 
			case StoryEventKind.Display:
				return new DisplayStoryEvent();
			case StoryEventKind.Shake:
				return new ShakeStoryEvent();
			default:
				return null;
		}
	}
}
