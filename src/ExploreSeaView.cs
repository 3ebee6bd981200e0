/*
 * Runs the sea explore screen. The explore button masks input and, if explore AP remains, asks the
 * server for one explore round. The reply's exp, coin, item, stage and success level decide which
 * animator trigger plays and which popup opens afterwards. Closing that popup checks for a
 * level-up against the level saved before the call. EndExploreResult then starts the next round
 * when auto explore is on, or lifts the mask. LateUpdate keeps the AP and recovery time labels
 * current.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ExploreSeaView : MonoBehaviour
{
	private const string Event_Normal				= "Event_Normal";
	private const string Event_Item					= "Event_Item";
	private const string Event_Island				= "Event_Island";
	
	public UIWidget ExploreBtnObj;
	public UISprite AllExploreToggleObj;
	public UISprite ToggleObj;
	public UILabel ExploreApLabel;
	public UILabel ExploreTimeLabel;
	/// <summary>
	/// Shown while an explore round is in progress to block further taps. Each path that ends a
	/// round hides it again.
	/// </summary>
	public UIWidget MaskObj;

	public Animator ExploreAnimator;

	/// <summary>
	/// When true, each finished round starts the next one while explore AP remains.
	/// </summary>
	private bool bAllExploreToggle = false;

	/// <summary>
	/// Level and MaxSP captured before each server call, then compared afterwards to detect a
	/// level-up.
	/// </summary>
	private uint OldLv;
	private uint OldAp;

	private IView view = null;
	private NewbieObject _newbieObject;

	public static GameObject Create()
	{
		GameObject parent = GameObject.Find("UI Root");
		if( parent == null )
		{
			Util.LogError("UI Root not found.");
			return null;
		}
		GameObject prefab = Resources.Load("UI/Explore/ExploreSeaPanel") as GameObject;
		if( prefab == null )
		{
			Util.LogError("could not load ExploreSeaPanel prefab");
			return null;
		}
		return NGUITools.AddChild(parent, prefab);
	}

	private void Awake()
	{
		NGUITools.SetActive(MaskObj.cachedGameObject, false);

		UIEventListener.Get(ExploreBtnObj.cachedGameObject).onClick += OnExploreBtn;
		UIEventListener.Get(AllExploreToggleObj.cachedGameObject).onClick += OnAllExploreToggle;

		SetAllExploreToggle(false);

		// With VIP enabled, the toggle button is shown only if the player's VIP level grants
		// one-button explore. Otherwise it is shown only if the non-VIP level has that
		// function.
		if(DataStore.OpenVIP)
		{
			if(DataStore.HasVIPFunction(DataStore.player.VIPLv, DataStore.VipFuncType.oneButtonExplore))
			{
				NGUITools.SetActive(AllExploreToggleObj.cachedGameObject, true);
			}
		}
		else
		{
			if(DataStore.HasVIPFunction(DataStore.GetNoVIPLv, DataStore.VipFuncType.oneButtonExplore))
			{
				NGUITools.SetActive(AllExploreToggleObj.cachedGameObject, true);
			}
		}

		view = new View(gameObject, GlobalString.Explore, null, preload());
		_newbieObject = gameObject.GetComponent<NewbieObject>();
	}

	/// <summary>
	/// Waits until the background callback fires, then starts the newbie guide one frame later.
	/// </summary>
	private IEnumerator preload()
	{
		bool backgroundLoaded = false;

		AssetLoader.loadUiBackground("UI_bg_player", (texture) => {
			backgroundLoaded = true;
		});

		while( !backgroundLoaded )
		{
			yield return null;
		}

		App.runAtNextFrame(SetNewbie);
	}

	private void SetNewbie()
	{
		NewbieView.RunAndCheckNewbie(NewbieUIKind.ExploreUI, _newbieObject, false, false);
	}
	
	long lastApRefillSeconds = -1;
	private void LateUpdate()
	{
		ExploreApLabel.text = string.Format( GlobalString.EexploreAp,
		                                    DataStore.player.ExploreAP,
		                                    DataStore.player.MaxEP );

		long epRefillSeconds = DataStore.player.epRefillSeconds;
		// Only the time label waits for a change; the AP label above is rewritten every frame.
		if( lastApRefillSeconds != epRefillSeconds )
		{
			lastApRefillSeconds = epRefillSeconds;
			if( epRefillSeconds < 0 )
			{
				ExploreTimeLabel.text = string.Format( GlobalString.EexploreApRecoverTime, 0, 0 );
			}
			else
			{
				// Seconds left in the current recovery interval. For example, with an interval of
				// 600 and 725 seconds left, remain is 125 and the label shows 2 and 5.
				long remain = epRefillSeconds % DataStore.serverConfig.ExploreApRecoverTime;
				ExploreTimeLabel.text = string.Format( GlobalString.EexploreApRecoverTime, remain / 60, remain % 60 );
			}
		}
	}

	private void OnExploreBtn( GameObject btnObj )
	{
		Util.Log("OnExploreBtn");

		NGUITools.SetActive(MaskObj.cachedGameObject, true);

		// Without AP, the recovery dialog opens instead and the mask comes off at once.
		if( DataStore.player.ExploreAP > 0 )
		{
			App.playSound(AudioBox.instance.Explore01Sound);
			StartExplore();
		}
		else
		{
			RecoverDialogView.CreateRecoerExplore();
			NGUITools.SetActive(MaskObj.cachedGameObject, false);
		}
	}

	private void StartExplore()
	{
		UpdateManager.instance.isUpdateEverydayMission = true;
		Util.Log("[Function] StartExplore");
		OldLv = DataStore.player.Level;
		OldAp = DataStore.player.MaxSP;

		// Only Result.NONE shows a result. On any other result the mask comes off.
		ServerProxy.explore((result, data) =>
		{
			if ( result == Result.NONE )
			{
				Util.Log("Explore Result ok");
				var body = data as Dictionary<string, object>;

				object field;
				int exp = 0;
				int gold = 0;
				List<ExploreItem> itemInfo = null;
				int questId = -1;
				ExploreResultKind successLv = ExploreResultKind.Regular;

				// Missing keys keep their defaults: no exp, no coin, no item, quest -1 and a
				// Regular result.
				if(body.TryGetValue("Exp", out field))
				{
					Util.Log("Has Exp");
					exp = System.Convert.ToInt32(field);
				}

				if (body.TryGetValue("GameCoin", out field))
				{
					Util.Log("Has GameCoin");
					gold = System.Convert.ToInt32(field);
				}

				if (body.TryGetValue("Item", out field))
				{
					Util.Log("Has Item");

					List<object> list1 = field as List<object>;

					itemInfo = Util.toObjectArray<List<ExploreItem>>(list1) as List<ExploreItem>;
				}

				if (body.TryGetValue("Stage", out field))
				{
					questId = System.Convert.ToInt32(field);
					// A newly found stage id is added to the reminder list and saved once; a
					// repeat is skipped.
					if( ! DataStore.player.RemindExplore.Contains(questId) )
					{
						DataStore.player.RemindExplore.Add(questId);
						DataStore.player.saveExploreRemind();
					}
				}
				
				if (body.TryGetValue("successLv", out field))
				{
					// Enum.Parse accepts the value's text as either a member name or a number.
					successLv = (ExploreResultKind)(int)System.Enum.Parse(typeof(ExploreResultKind), field.ToString());
				}
				
				ExploreExpCoin ec = new ExploreExpCoin();
				ec.Exp = exp;
				ec.Coin = gold;

				ExploreItem expItem = null;
				if( itemInfo != null )
				{
					expItem = itemInfo[0];
				}

				ShowExploreResult(successLv, ec, expItem, questId);
			}
			else if (MaskObj != null)
			{
				NGUITools.SetActive(MaskObj.cachedGameObject, false);
			}
		});
	}

	/// <summary>
	/// Starts the next round when auto explore is on and AP is left; otherwise ends the round by
	/// hiding the mask.
	/// </summary>
	private void EndExploreResult()
	{
		if (bAllExploreToggle && DataStore.player.ExploreAP > 0)
		{
			App.playSound(AudioBox.instance.Explore01Sound);
			StartExplore();
		}
		else
		if (MaskObj != null)
		{
			NGUITools.SetActive(MaskObj.cachedGameObject, false);
		}
	}

	/// <summary>
	/// An item takes priority over a quest, and a quest over the plain result. Each path plays its
	/// animation, then opens its popup, whose OK leads to the level check.
	/// </summary>
	private void ShowExploreResult(ExploreResultKind kind, ExploreExpCoin ec, ExploreItem itemInfo, int questID)
	{
		float AutoEndTime = 0.5f;

		// Refreshes player data first. It then either shows the level-up panel, whose OK goes on
		// to EndExploreResult and which switches auto explore off, or goes on directly.
		Action ExploreResultLvCheck = () =>
		{
			{
				DataStore.player.notifyChanged();		// 레벨 업 판단하려면 갱신먼전 시켜주자
				
				uint lv = DataStore.player.Level;
				uint ap = DataStore.player.MaxSP;
				
				if(OldLv < lv)
				{
					LevelUpUI l = LevelUpUI.Create();
					if (l)
					{
						l.ShowLevelUp(OldLv, lv, OldAp, ap);
						l.OnOk = EndExploreResult;
						if (bAllExploreToggle)
							SetAllExploreToggle(false);
					}
				}
				else
				{
					EndExploreResult();
				}				
			}
		};

		if(itemInfo != null)
		{
			EffectExploreFindSomething(Event_Item, () =>
			{
				App.playSound(AudioBox.instance.Award04Sound);

				ExploreItemView ev = ExploreItemView.Create(ec, itemInfo.item, itemInfo.amount, () =>
				{
					ExploreResultLvCheck();
				}, bAllExploreToggle, (bool isToggle) =>
				{
					bAllExploreToggle = isToggle;
					SetAllExploreToggle(isToggle);
				});
				// In auto mode this popup closes by itself after its fade; the plain result popup
				// always closes by itself.
				if (bAllExploreToggle)
					ev.SetAutoEnd(AutoEndTime);
			});
		}
		else if (questID > 0)
		{
			EffectExploreFindSomething(Event_Island, () =>
		    {
				App.playSound(AudioBox.instance.Award04Sound);
				ExploreQuestView ev = ExploreQuestView.Create(ec, questID, () =>
			                {
					ExploreResultLvCheck();
				}, () =>
				{
					App.playSound(AudioBox.instance.AdventureSound);
					QuestStageDetailView.Create(questID);
					// Going to the stage hides this screen, so only the mask comes off here and no
					// auto explore starts on a hidden screen.
					if (MaskObj != null)
						NGUITools.SetActive(MaskObj.cachedGameObject, false);
					gameObject.SetActive(false);
				});
				if (bAllExploreToggle)
					ev.SetAutoEnd(AutoEndTime);
				});
		}
		else
		{
			EffectExploreFindSomething(Event_Normal, () => 
           	{
				App.playSound(AudioBox.instance.Award04Sound);
				ExploreResultView.Create(kind, ec, () =>
				{
					ExploreResultLvCheck();
				});
           	});

		}
	}

	void EffectExploreFindSomething(string EventStr, Action callback)
	{
		StartCoroutine(ExploreAni(EventStr, callback));
	}

	IEnumerator ExploreAni(string EventStr, Action callback)
	{
		Animator ani = ExploreAnimator;

		ani.SetTrigger(EventStr);

		// Gives the animator a frame to act on the trigger, so the loop below does not stop on the
		// state it was in before the trigger.
		yield return new WaitForEndOfFrame();

		// Polls each frame until layer 0 is in Idle and not blending, which marks the end of the
		// find animation.
		while (true)
		{
			AnimatorStateInfo info = ani.GetCurrentAnimatorStateInfo(0);
			if ((ani.IsInTransition(0) == false) && info.IsName("Idle"))
				break;

			yield return null;
		}

		if (callback != null)
			callback();
	}

	private void OnAllExploreToggle(GameObject obj)
	{
		SetAllExploreToggle(!bAllExploreToggle);

		if (bAllExploreToggle)
			App.playSound(AudioBox.instance.Check01Sound);
		else
			App.playSound(AudioBox.instance.Erase01Sound);
	}

	/// <summary>
	/// ToggleObj is the check mark, shown only while auto explore is on.
	/// </summary>
	private void SetAllExploreToggle(bool bSet)
	{
		bAllExploreToggle = bSet;
		
		if (bSet)
		{
			NGUITools.SetActive(ToggleObj.cachedGameObject, true);
		}
		else
		{
			NGUITools.SetActive(ToggleObj.cachedGameObject, false);
		}
	}
}
