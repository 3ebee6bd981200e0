/*
 * Shows the story panel and implements the view side of the presenter. The static PlayStory
 * preloads every background, effect and sprite a story needs and creates the panel under "UI Root"
 * if none exists. It then raises OnClickView with the story ID, and clicks on the panel raise it
 * with 0 to advance. Two character slots are moved to front or back by speaker, and two background
 * objects are cross-faded. Close runs the end callback and destroys the panel unless asked to keep
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// Story view.
/// </summary>
public class StoryView : MonoBehaviour, IStoryView
{
	/// <summary>
	/// The argument is a story ID to load, or 0 to continue the current story.
	/// </summary>
	public event Action<int> OnClickView;
	public StoryCharacter CharacterLeft;
	public StoryCharacter CharacterRight;
	public GameObject[] Backgrounds;
	
	public GameObject BgMask;
	public GameObject StoryTextBg;
	public UITexture IconSprite;
	public UILabel StoryLabel;
	public UILabel ContinueLabel;
	
	/// <summary>
	/// Holds the live panel so later static PlayStory calls reuse it rather than creating another.
	/// </summary>
	private static StoryView instance = null;
	private Action onStoryEnd;
	private CharacterSide characterSide;
	private bool isNotDestory;
	/// <summary>
	/// Either 0 or 1, the index into Backgrounds of the background currently shown.
	/// </summary>
	private int bgIndex;
	
	/// <summary>
	/// Set when a story with lines starts and cleared by Close or by a story with no lines.
	/// </summary>
	public static bool IsPlaying = false;

	#region MonoBehaviour Methods
	
	void Awake()
	{
	    // The click handler sits on the panel's own object, so a click anywhere on it advances the
	    // story.
	    UIEventListener.Get(gameObject).onClick = onClickView;
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	#endregion
	
	#region Public Methods

	public static void PlayStory(int storyID, Action onStoryEnd = null, bool isNotDestorySet = false)
	{
		var datas = DataStore.getStoryData(storyID);
		// if no story, skip it
		if(datas == null || datas.Count == 0)
		{
			IsPlaying = false;
			if(onStoryEnd != null)
				onStoryEnd();
			return ;
		}

		IsPlaying = true;
		
		LoadingTransition.ShowLoadingIcon(true);
		App.startCoroutine(loadStory(datas, () =>
		{
			if(instance == null)
			{
			    GameObject uiRoot = GameObject.Find("UI Root");
			    if (uiRoot == null)
			    {
			        Util.LogError(uiRoot + " not found.");
			        return;
			    }

				var gameObj = Resources.Load("UI/Story/StoryPanel") as GameObject;
			    if (gameObj == null)
			    {
			        Util.LogError("could not load StoryPanel prefab");
			        return;
			    }

				GameObject go = NGUITools.AddChild(uiRoot, gameObj);

				if (go == null)
				{
					Util.LogError("could not instantiate StoryPanel");
					return ;
				}
				instance = go.GetComponent<StoryView>();
			}
			
			// This lets the presenter load the list for storyID and show its first line.
			instance.OnStoryEvent(storyID);
			instance.onStoryEnd = onStoryEnd;
			instance.isNotDestory = isNotDestorySet;
			LoadingTransition.ShowLoadingIcon(false);
		}));
	}
	
	static System.Collections.IEnumerator loadStory(List<StoryData> datas, Action callback)
	{
		var cg = new CallbackGroup();
		// Each line queues at most one background, preferring battle, then stage, then UI, the
		// same order SetBackground uses, so its cached lookup finds the loaded texture.
		foreach(var data in datas)
		{
			if(!string.IsNullOrEmpty(data.BgBattle))
			{
				cg.add<string, Texture2D>(AssetLoader.loadStoryBackground, data.BgBattle, t => t);
			}
			else if(!string.IsNullOrEmpty(data.BgStage))
			{
				cg.add<string, Texture2D>(AssetLoader.loadStageBackground, data.BgStage, t => t);
			}
			else if(!string.IsNullOrEmpty(data.BgUI))
			{
				cg.add<string, Texture2D>(AssetLoader.loadUiBackground, data.BgUI, t => t);
			}
			
			// for tween effect object
			if(!string.IsNullOrEmpty(data.Effect))
			{
				cg.add<string, GameObject>(AssetLoader.loadEffect, data.Effect, obj => obj);
			}
				
			// load character sprite
			if(!string.IsNullOrEmpty(data.TextureName))
			{
				// Reading TextureName resolves the speaker's card and caches the name on the data.
				cg.add<string, string, Sprite>(AssetLoader.loadCutinSprite, data.TextureName, data.SpriteName, s => s);
			}
				
			// load emotion sprite
			if(data.Emotion > 0)
			{
				cg.add<string, string, Sprite>(AssetLoader.loadCutinSprite, data.EmotionTextureName, data.EmotionSpriteName, s => s);
			}
		}

		// The callback runs only after every queued load has finished.
		yield return AssetLoader.waitGroupComplete(cg);
		Util.trigger(callback);
	}
		
	void OnStoryEvent(int id = 0)
	{
		if(OnClickView != null) 
			OnClickView(id);
	}
	
	#endregion
	
	#region Private Methods & Events
	
    void onClickView(GameObject g)
	{
		// Passing 0 makes the presenter continue the current story.
		OnStoryEvent();
	}
	
	void SendToBack(StoryCharacter sc)
	{
		// The inactive speaker is drawn grayed under the active one, with order 7 against 8.
		sc.SortingOrder = 7;
		sc.SetColor(Color.gray);
	}
	
	void BringToFront(StoryCharacter sc)
	{
		sc.SortingOrder = 8;
		sc.SetColor(Color.white);
	}
		
	#endregion
	
	#region IStoryView implementation
	
	public void PlayStory(CharacterSide side, string storyText, bool playTween = true, Action callback = null)
	{
		// The literal token \MainName is replaced with the player's name.
		storyText = storyText.Replace(@"\MainName", DataStore.player.Name);
		// The box is emptied while the character enters, and the full text is set in the
		// completion callback before the caller's callback runs.
		SetStoryText(string.Empty, playTween);
		IconSprite.gameObject.SetActive(false);
		var completeCallBack = new Action(()=>
		{
			SetStoryText(storyText, playTween);
			if(callback != null) callback();
		});
		characterSide = side;
		switch(side)
		{
			case CharacterSide.Left:
				SendToBack(CharacterRight);
				BringToFront(CharacterLeft);
				if(playTween)
				{
					// The left slot is called with -1280 and -190, and the right slot uses the
					// mirrored values 1280 and 190.
					CharacterLeft.Play(-1280, -190, completeCallBack);
				}
				else
				{
					completeCallBack();
				}
				break;
			case CharacterSide.Right:
				SendToBack(CharacterLeft);
				BringToFront(CharacterRight);
				if(playTween)
				{
					CharacterRight.Play(1280, 190, completeCallBack);
				}
				else
				{
					completeCallBack();
				}
				break;
			// A line with no side changes neither slot and shows its text at once.
			case CharacterSide.None:
				completeCallBack();
				break;
		}
	}
	
	public void HideCharacter()
	{
		// Each slot passes its current x with the same outer value, -1280 or 1280, that its entry
		// call uses.
		CharacterLeft.Play(CharacterLeft.transform.localPosition.x, -1280, null);
		CharacterRight.Play(CharacterRight.transform.localPosition.x, 1280, null);
	}
	
	public void SetStoryText(string s, bool playTween = true)
	{
		StoryLabel.text = s;
		// The text background is hidden whenever the text is empty, including during an entry
		// tween.
		StoryTextBg.SetActive(!string.IsNullOrEmpty(s));
	}
	
	public void SetCharacter(StoryData storyData)
	{
		// A speaker whose name cannot be resolved leaves that side's slot hidden.
		var isReady = !string.IsNullOrEmpty(storyData.CharacterName);
		if(storyData.Side == CharacterSide.Left)
		{
			CharacterLeft.gameObject.SetActive(isReady);
			if(isReady) CharacterLeft.SetCharacter(storyData);
		}
		else
		{
			CharacterRight.gameObject.SetActive(isReady);
			if(isReady) CharacterRight.SetCharacter(storyData);
		}
		
	}
	
	public void Close()
	{
		IsPlaying = false;
		if(onStoryEnd != null) onStoryEnd();
		if(!isNotDestory)
			UnityEngine.Object.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Each call flips between 0 and 1.
	/// </summary>
	int GetBgIndex()
	{
		if(bgIndex == 0)
			bgIndex = 1;
		else
			bgIndex = 0;
			
		return bgIndex;
	}
	
	public void SetBackground(StoryData storyData)
	{
		Texture2D bgTexture;
		bool isBattleType = false;
		
		if(!string.IsNullOrEmpty(storyData.BgBattle))
		{
			bgTexture = AssetLoader.getCachedStoryBackground(storyData.BgBattle);
			isBattleType = true;
		}
		else if(!string.IsNullOrEmpty(storyData.BgStage))
		{
			bgTexture = AssetLoader.getCachedStageBackground(storyData.BgStage);
		}
		else if(!string.IsNullOrEmpty(storyData.BgUI))
		{
			bgTexture = AssetLoader.getCachedUiBackground(storyData.BgUI);
		}
		else return;
		
		// The new texture goes on the background not currently shown, which fades in over 0.5
		// seconds while the old one fades out.
		var prevIndex = bgIndex;
		var newIndex = GetBgIndex();
		var tex = Backgrounds[newIndex].GetComponent<UITexture>();			
		tex.mainTexture = bgTexture;
		tex.MakePixelPerfect();
		if(isBattleType)
		{
			// Battle textures are scaled to a height of 1280; a 1136×640 texture gives ratio 2 and
			// becomes 2272×1280, while other kinds are set to 720×1280.
			var ratio = 1280/tex.localSize.y;
			tex.width = (int)(tex.width * ratio);
			tex.height = (int)(tex.height * ratio);
		}
		else
		{
			tex.width = 720;
			tex.height = 1280;
		}
		
		TweenAlpha.Begin(Backgrounds[newIndex], 0.5f, 1f);
		TweenAlpha.Begin(Backgrounds[prevIndex], 0.5f, 0f);
	}
	
	public void SetCountDownTime(int t)
	{
		// With t = 3 the label reads the continue prompt followed by "...3".
		ContinueLabel.text = string.Format("{0}...{1}", GlobalString.PressToContinue, t);
	}
	
	public void ShowCountDown(bool b)
	{
		ContinueLabel.gameObject.SetActive(b);
	}
	
	public void TriggerStoryEvent(IStoryEvent storyEvent, StoryData data)
	{
		if(data != null)
		{
			var eventTarget = GetEventTarget(data);
			if(eventTarget != null)
			{
				if(data.EventTarget == StoryEventTarget.Item)
				{
					// The item icon fades in from alpha 0 over one second while sliding up from
					// 200 units below its place.
					IconSprite.alpha = 0;
					TweenAlpha.Begin(IconSprite.gameObject, 1f, 1);
					var tparm = new TweenParms()
								.Prop("localPosition", new Vector3(	IconSprite.transform.localPosition.x, 
																	IconSprite.transform.localPosition.y - 200, 
																	IconSprite.transform.localPosition.z));
					HOTween.From(IconSprite.transform, 1f, tparm);
				}
				// A Character target uses the side stored by the last PlayStory call.
				storyEvent.Play(eventTarget);
			}
		}
	}
	
	GameObject GetEventTarget(StoryData data)
	{
		switch(data.EventTarget)
		{
			case StoryEventTarget.Character:
				return characterSide == CharacterSide.Left ? 
						CharacterLeft.Character.gameObject : CharacterRight.Character.gameObject;
			
			case StoryEventTarget.Background:
				// This is the background currently shown.
				return Backgrounds[bgIndex];
			
			case StoryEventTarget.Item:
				return GetItemObject(data.ItemID);
			
			case StoryEventTarget.Effect:
				return GetEffectObject(data.Effect);
			
			default:
				return null;
		}
	}
	
	GameObject GetItemObject(int itemID)
	{
		// The icon is shown here, and PlayStory hides it again when the next line starts.
		IconSprite.gameObject.SetActive(true);
		
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemID, IconSprite);

		return IconSprite.gameObject;
	}
	
	GameObject GetEffectObject(string effectName)
	{
		var obj = AssetLoader.getCachedEffect(effectName);
		if(obj != null)
		{
			// A new copy is created on each call, parented to the panel with its own scale kept.
			// It is drawn on the "Effect" sorting layer and plays the animator state named after
			// the effect.
			var effect = UnityEngine.Object.Instantiate(obj) as GameObject;	
			var scale = new Vector3(effect.transform.localScale.x, effect.transform.localScale.y, effect.transform.localScale.z);
			effect.transform.parent = this.gameObject.transform;
			effect.transform.localScale = scale;
			effect.transform.localPosition = Vector3.one;
			
			effect.layer = obj.layer;
			
			var rend = effect.GetComponent<SpriteRenderer>();
			rend.sortingLayerName = "Effect";
			
			var ani = effect.GetComponent<Animator>();
			ani.Play(effectName);
			
			return effect;
		}
		return null;
	}
	
	#endregion
}
