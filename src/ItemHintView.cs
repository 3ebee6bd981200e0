/*
 * Shows an item's or equipment's details as a single popup, created on first use, with intro-text,
 * friendship and source tabs. The static entry points build an ItemInfo and hand it to Create.
 * Create pairs the view with a new ItemHintPresenter and subscribes that presenter to the view's
 * tab and friendship-row events. Start then sets the tab captions, hooks the close button and runs
 * the presenter's Init as a coroutine. Public setters fill labels, switch groups and build list
 * rows. Closing runs the exit callback and destroys the object. OnDestroy then clears the cached
 * instance, so the next Create instantiates a fresh popup.
 */
using UnityEngine;
using System;

public class ItemHintView : MonoBehaviour , IItemHintView
{
	public event Action<ItemHintTabKind>			OnChangeTab;
	public event Action<GameObject, int>			OnSetFriendshipData;
	private const int								MAX_FIRENDSHIP_CHILD_NUM = 4;
	/// <summary>
	/// The cached popup is returned by Instance until OnDestroy resets it to null.
	/// </summary>
	private static ItemHintView						mInstance						= null;
	// UI
	public GameObject								CloseBtnObj						= null;
	public UITexture								BgTexture						= null;
	public UILabel									NameLbl							= null;
	public StarGroup								IconRankGroup					= null;
	public UITexture								IconSp							= null;
	public UISprite									IconBgSp						= null;
	public UISprite									FrameSp							= null;
	public UILabel									IconLvLbl						= null;
	public UILabel									CategoryLbl						= null;
	public UIGrid									TabGridComp						= null;
	public GameObject								IntroTabObj						= null;
	public GameObject								FriendshipTabObj				= null;
	public GameObject								CollectTabObj					= null;
	public UILabel									IntroTabLbl						= null;
	public UILabel									FriendshipTabLbl				= null;
	public UILabel									CollectTabLbl					= null;
	public UISprite[]								RankValueSp						= null;
	public UILabel									EffectLbl						= null;
	public UILabel									LimitLvLbl						= null;
	public UIScrollView								ScrollView						= null;
	public UILabel									TextGroupLbl					= null;
	public UISprite									EffectSprite					= null;
	public GameObject								EquipGroup						= null;
	public UIScrollView								FriendshipScrollViewComp		= null;
	public UIWrapContent							FriendshipWrapContentComp		= null;
	public UIScrollView								SourceScrollViewComp			= null;
	public UIGrid									SourceGridComp					= null;
	public GameObject								TextGroup						= null;
	public GameObject								SourceGroup						= null;
	public GameObject								FriendshipGroup					= null;
	public GameObject								EqFriendshipChildObj			= null;
	public GameObject								SourceChildObj					= null;
	// Variables
	private System.Action							OnExit							= null;
	private ItemHintPresenter						presenter						= null;
	private bool									IsInBattle						= false;

	/// <summary>
	/// Icon and frame sizes in pixels, applied only when the equipment group is hidden.
	/// </summary>
	private int ItemFrameWidth = 106;
	private int ItemPicWidth = 96;

	// instance
	//
	private static ItemHintView	Instance
	{
		get				
		{
			// On first access the prefab is loaded from Resources and added under "UI Root".
			// Either failure is logged and null is returned without caching anything.
			if(mInstance == null)
			{
				var	root				= GameObject.Find("UI Root");
				var original			= Resources.Load( "UI/Common/ItemHintView" ) as GameObject;
				if(original == null)
				{
					Util.LogError( "could not load ItemHintView prefab" );
					return	null;
				}
				
				var inst				= NGUITools.AddChild( root , original );
				if(inst == null)
				{
					Util.LogError( "could not instantiate ItemHintView view" ); 
					return	null;
				}
				
				mInstance				= inst.GetComponent<ItemHintView>();
			}
			
			return	mInstance;
		}
		
	}

	// Methods
	//
	void Start()
	{
		IntroTabLbl.text				= GlobalString.Text_Explain;
		FriendshipTabLbl.text			= GlobalString.Friendship;
		CollectTabLbl.text				= GlobalString.FragmentSource;
		UIEventListener.Get(CloseBtnObj).onClick		= DoCloseUI;
		// Create assigns presenter right after instantiation, before Unity calls Start, so
		// presenter is set when Init starts.
		App.startCoroutine(presenter.Init());
	}

	private void DoCloseUI(GameObject obj)
	{
		DestroyUI();
	}

	public void DestroyUI()
	{
		if(OnExit != null)
		{
			// The exit callback runs before the object is destroyed, so it can still reach the
			// view.
			OnExit();
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	void OnDestroy()
	{
		mInstance						= null;
	}

	public void ChangeBackground(string filename)
	{
		//UIBackgroundでメインテクスチャを保持しているのは書き込み不可のテクスチャなので
		//書き込み可能なテクスチャを新しくキャッシュして表示する
		BgTexture.mainTexture 			= AssetLoader.getCachedUiBackground(filename);
	}


	/// <summary>
	/// インベントリで使う用
	/// </summary>
	public static void CreateShowData( int serial )
	{
		Create(DataStore.player.GetItemInfo(serial));
	}

	/// <summary>
	/// アイテム情報を表示するViewを生成し、レベル、ランク関連以外の情報を登録
	/// </summary>
	public static void CreateShowDataByID(int id, ushort lv = 1, byte rankvalue = 0, Action ExitAct = null, bool isInBattle = false)
	{
		// The info carries only the ID, level and rank value; with the defaults, the level is 1
		// and the rank value is 0.
		var info						= new ItemInfo();
		info.ID							= id;
		var subdata						= new SubItemData();
		subdata.Level					= lv;
		subdata.RankValue				= rankvalue;
		info.SubData					= subdata;

		Create(info, ExitAct, isInBattle);
	}

	/// <summary>
	/// アイテム情報を表示するViewを生成し、コールバック登録
	/// </summary>
	static void Create( ItemInfo info , Action ExitAct = null, bool isInBattle = false)
	{
		// If the popup is already open, the same view is reused, and the new presenter's handlers
		// and the exit action are added to its events with +=.
		var	view						= Instance;
		view.presenter					= new ItemHintPresenter(view, info);
		view.OnChangeTab				+= view.presenter.ChangeTab;
		view.OnSetFriendshipData		+= view.presenter.OnSetFriendshipData;
		view.OnExit						+= ExitAct;
		view.IsInBattle					= isInBattle;
	}

	public void SetIntroGroupActive( bool isActive )
	{
		// With isActive true, only the intro text group is visible. With false, it is hidden and
		// the other two groups are shown.
		FriendshipGroup.SetActive		(!isActive);
		SourceGroup.SetActive			(!isActive);
		TextGroup.SetActive				(isActive);
	}
	
	public void SetFriendshipGroupActive( bool isActive )
	{
		FriendshipGroup.SetActive		(isActive);
		SourceGroup.SetActive			(!isActive);
		TextGroup.SetActive				(!isActive);
	}

	public void SetSourceGroupActive(bool isActive)
	{
		FriendshipGroup.SetActive		(!isActive);
		SourceGroup.SetActive			(isActive);
		TextGroup.SetActive				(!isActive);
	}

	public void CreateFriendshipChild(int minIndex)
	{
		// UIWrapContent passes negative real indexes when the range runs below zero, so Math.Abs
		// maps them to row numbers; a real index of -3 becomes row 3.
		FriendshipWrapContentComp.onInitializeItem			= (GameObject obj, int wrapIndex, int realIndex) =>
		{
			realIndex										= Math.Abs(realIndex);
			if(OnSetFriendshipData != null)
			{
				OnSetFriendshipData(obj, realIndex);	
			}
		}; 

		// When minIndex is under 4, the range is fixed to -3..0, covering four slots, and dragging
		// is disabled if the content fits. Otherwise a value of 10 gives -9, so real indexes 0 to
		// -9 cover ten rows.
		if ( minIndex < MAX_FIRENDSHIP_CHILD_NUM )
		{
			FriendshipWrapContentComp.minIndex							= -(MAX_FIRENDSHIP_CHILD_NUM - 1);
			FriendshipScrollViewComp.disableDragIfFits					= true;
		}
		else
		{
			FriendshipWrapContentComp.minIndex							= 1 - minIndex;
		}

		FriendshipScrollViewComp.ResetPosition();
		for ( int i = 0; i < MAX_FIRENDSHIP_CHILD_NUM; i ++ )
		{
			// Four children are reused by the wrap content. Each is named by its slot and filled
			// directly once. Single-digit names make the alphabetical sort match slot order.
			GameObject childObj											= NGUITools.AddChild(FriendshipWrapContentComp.gameObject, EqFriendshipChildObj);
			childObj.name												= i.ToString();
			if(OnSetFriendshipData != null)
			{
				OnSetFriendshipData(childObj, i);
			}
		}
		FriendshipWrapContentComp.SortAlphabetically();
		// The scroll view is reset again so its bounds include the newly added children.
		FriendshipScrollViewComp.ResetPosition();
	}

	public void CreateSourceChild(BetterList<sItemHintData> list)
	{
		SourceScrollViewComp.ResetPosition();
		for(int i = 0; i < list.size; i++)
		{
			GameObject childObj											= NGUITools.AddChild(SourceGridComp.gameObject, SourceChildObj);
			childObj.name												= i.ToString();
			ItemHintSourceObj script									= childObj.GetComponent<ItemHintSourceObj>();
			script.NameLbl.text											= list[i].NameStr;
			script.BtnAct												= list[i].Act;

			// In battle every source button is disabled whatever BtnEnable says. Visibility
			// follows BtnActive independently of this.
			if(IsInBattle)
			{
				Util.enableButton(script.BtnComp.gameObject, false);
			}
			else
			{
				Util.enableButton(script.BtnComp.gameObject, list[i].BtnEnable);
			}
			script.BtnComp.gameObject.SetActive				(list[i].BtnActive);
		}
		// The grid is laid out before the reset so the scroll bounds are measured on the final
		// positions.
		SourceGridComp.Reposition();
		SourceScrollViewComp.ResetPosition();
	}


	/// <summary>
	/// アイコンなので、更新せずに生成しても大丈夫
	/// </summary>
	public void SetBaseData(ItemInfo info)
	{
		if(info == null)
		{
			return;
		}
		CardDataController.SetItemTextureWithFrame(info.itemData, IconSp, FrameSp, NameLbl);
	}

	public void SetCategory(string str)
	{
		CategoryLbl.text					= str;
	}

	/// <summary>
	/// 装備に関わる情報を開示する。強化でも使う
	/// </summary>
	public void SetEquipmentData(ItemInfo info)
	{
		// For a plain item the equipment labels, frame and rank sprites are left untouched.
		if(info == null || info.equipmentData == null)
		{
			return;
		}
		//装備限界レベル
		CardDataController.SetEquipLimitLvInfo(info, LimitLvLbl);
		//装備ランク
		IconLvLbl.text						= string.Format ("+{0}", info.SubData.RankValue);
		CardDataController.SetFrame(eFrameSpKind.item, info.equipmentData.BaseRank, FrameSp);
		IconRankGroup.SetEquipRankSp(info.equipmentData);
		EffectLbl.text						= CardDataController.GetEffectValueStr (info.equipmentData, info.SubData.Level, info.SubData.RankValue);
		// Unity's object check is false when EffectSprite is unassigned, so the sprite is optional
		// in the prefab.
		if(EffectSprite)
		{
			ResourceMgr.SetSkillAgainstSp (info.equipmentData.EffectKind, EffectSprite);
		}
		byte rankValueStr					= CardDataController.RankValueLimit (info.equipmentData);
		CardDataController.SetRankValueSp (rankValueStr, info.SubData.RankValue, RankValueSp, false);
	}

	/// <summary>
	/// ボタンイベント
	/// </summary>
	public void DoTabIntro()
	{
		App.playSound( AudioBox.instance.Btn02Sound );
		// The check covers the case where no presenter has subscribed, for example if a tab is
		// clicked before Create.
		if(OnChangeTab != null)
		{
			OnChangeTab(ItemHintTabKind.Intro);
		}
	}

	/// <summary>
	/// ボタンイベント
	/// </summary>
	public void DoTabFriendship()
	{
		App.playSound( AudioBox.instance.Btn02Sound );
		if(OnChangeTab != null)
		{
			OnChangeTab(ItemHintTabKind.Friendship);
		}
	}

	/// <summary>
	/// ボタンイベント
	/// </summary>
	public void DoTabFragmentStage()
	{
		App.playSound( AudioBox.instance.Btn02Sound );
		if(OnChangeTab != null)
		{
			OnChangeTab(ItemHintTabKind.FragmentStage);
		}
	}

	public void ResetTextGroupScrollView()
	{
		ScrollView.ResetPosition();
	}

	public void ResetResourceGroupScrollView()
	{
		SourceScrollViewComp.ResetPosition();
	}

	public void ResetFriendshipGroupScrollView()
	{
		FriendshipScrollViewComp.ResetPosition();
	}

	public void SetTextGroupLbl(string str)
	{
		TextGroupLbl.text				= str;
	}

	public void SetTabLbl(bool IntroTabFocus, bool FriendshipTabFocus, bool CollectTabFocus)
	{
		CardDataController.SetTabLbl	(IntroTabLbl, IntroTabFocus);
		CardDataController.SetTabLbl	(FriendshipTabLbl, FriendshipTabFocus);
		CardDataController.SetTabLbl	(CollectTabLbl, CollectTabFocus);

	}

	public void SetEquipmentGroupActive(bool isActive)
	{
		EquipGroup.SetActive			(isActive);
		FriendshipTabObj.SetActive		(isActive);	
		// repositionNow makes the tab grid lay out again, closing the gap left by the hidden
		// friendship tab.
		TabGridComp.repositionNow		= true;
		if(!isActive)
		{
			//アイテムだった場合、サイズを調整する
			IconSp.SetDimensions		(ItemPicWidth, ItemPicWidth);
			IconBgSp.SetDimensions		(ItemPicWidth, ItemPicWidth);
			FrameSp.SetDimensions		(ItemFrameWidth, ItemFrameWidth);
		}
	}
}
