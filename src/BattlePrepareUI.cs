/*
 * Drives the battle preparation screen: the leader and mercenary portraits, their leader skills,
 * and the usable item list. Awake hooks up the buttons and a View and raises the static
 * IsInBattlePrepare flag, which OnDestroy clears. Each OnShow reloads all data before sliding in,
 * then runs the newbie guide check. The mercenary and item buttons slide the panel out and then
 * create MercenaryUI or BattleItemUI. Go to battle may play the stage's start story first and then
 * asks the server to enter the stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class BattlePrepareUI : MonoBehaviour 
{
	/// <summary>
	/// Static, so other code can check it without a reference; it is true from any instance's Awake
	/// until its OnDestroy.
	/// </summary>
	public static bool IsInBattlePrepare = false;

	public ItemUIController itemUIController;
	public CharacterUIController characterUIController;

	public GameObject goToBattleBtn;
	public GameObject mercenaryBtn;
	public GameObject mercenarySkillBtn;
	public GameObject ItemBtn;

	public UILabel LeaderSkillNameLabel;
	public UILabel LeaderSkillInfoLabel;
	public UILabel MercenarySkillNameLabel;
	public UILabel MercenarySkillInfoLabel;
	public UILabel itemNameLabel;
	public UILabel itemInfoLabel;

	public GameObject LeaderPosObj;
	public GameObject MercenaryPosObj;

	/// <summary>
	/// Filled by LoadDatas from PlayDataMgr; index 0 is used as the leader for the portrait and
	/// leader skill.
	/// </summary>
	private RoleData[] playerRoleDatas;
	private GameObject characterItemPrefab;
	/// <summary>
	/// Created on the first SetRolePic call and reused on later loads, so reshowing does not add
	/// another portrait.
	/// </summary>
	private GameObject LeaderPic;
	private GameObject MercenaryPic;

	private View myView;


	private NewbieObject _newbieObject;
	private bool bRoleSlide = false;
	private bool bSkillSlide= false;
	private bool bItemSlide = false;
	private static Action ask = null;
	private static Action asl = null;

	void Awake()
	{
		_newbieObject = gameObject.GetComponent<NewbieObject>();
		itemUIController.OnItemClicked += OnSelItem;
		UIEventListener.Get(goToBattleBtn).onClick = OnGoToBattle;
		UIEventListener.Get(mercenaryBtn).onClick = OnMercenary;
		// Both mercenary buttons share one handler.
		UIEventListener.Get(mercenarySkillBtn).onClick = OnMercenary;
		UIEventListener.Get(ItemBtn).onClick = OnItemBtn;

		myView = new View(gameObject, GlobalString.Text_BattlePrepare);
		myView.OnBack += OnBack;
		myView.OnShow += OnShow;
		
		IsInBattlePrepare = true;
	}
	// Use this for initialization
	void Start () 
	{
		// The panel starts 1280 above its rest position so OnShow's tween slides it down into
		// view.
		this.transform.localPosition = new Vector3(0f, 1280f, 0f);

		OnShow ();
	}

	private void OnShow()
	{
		// Data is reloaded on every show so changes made in the mercenary or item screens appear
		// when returning.
		LoadDatas();
		TweenParms parms = new TweenParms().Prop("localPosition", Vector3.zero).
			Ease(EaseType.EaseOutBack).
			OnComplete(()=>{
			NewbieView.RunAndCheckNewbie(NewbieUIKind.BattlePrepair, _newbieObject, false, false );
		});
		HOTween.To(transform, 0.5f, parms);
	}
	
	private void OnBack()
	{
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0f, 1280f, 0f)).
			Ease(EaseType.EaseOutBack).
			OnComplete(()=>{
			myView.Close();
		});
		HOTween.To(transform, 0.5f, parms);
	}
	
	private void OnDestroy()
	{
		IsInBattlePrepare = false;
	}
	
	public static void CreateShowData()
	{
		GameObject ui = GameObject.Find("UI Root");
		GameObject uiPrefab = Resources.Load("UI/Mercenary/BattlePrepareUI") as GameObject;
		if (uiPrefab == null)
		{
			Util.LogError("could not load BattlePrepareUI prefab");
			return;
		}
		
		GameObject obj = NGUITools.AddChild(ui, uiPrefab);
		if (obj == null)
		{
			Util.LogError("could not instantiate BattlePrepareUI");
			return;
		}
		
		// The new panel is placed off screen here and then tweened to zero, with the guide check
		// run once the tween ends.
		obj.transform.localPosition = new Vector3(0f, 1280f, 0f);
		
		TweenParms parms = new TweenParms().Prop("localPosition", Vector3.zero).
				Ease(EaseType.EaseOutBack).
				OnComplete(()=>{
			BattlePrepareUI controller = obj.GetComponent<BattlePrepareUI>();
			if (controller != null)
			{
			}
			NewbieView.RunAndCheckNewbie(NewbieUIKind.BattlePrepair, controller._newbieObject, false, false );
		});
		HOTween.To(obj.transform, 0.5f, parms);
	}

	void OnGoToBattle(GameObject obj)
	{
		App.playSound(AudioBox.instance.AdventureSound);
		
		MercenaryData mercenaryData = PlayDataMgr.Instance.GetCurrentMercenaryData();
		// "0" is sent as the mercenary ID when no mercenary is currently chosen.
		string mercenaryID = "0";
		if (mercenaryData != null)
			mercenaryID = mercenaryData.accountID;

		// Runs only on SUCCESS: it clears the cached mercenary list, stores the enter data, drops
		// this stage from the explore reminders and saves them, then enters the map. Any other
		// result does nothing here.
		Action playstage = () => {
			ServerProxy.enterStage (MapPlayCommonDefine.StaticDatas.questStageData.ID, mercenaryID, (result, enterStageData) => {
					if (result == Result.SUCCESS) {
							MapPlayCommonDefine.StaticDatas.mercenaryDatas.Clear ();
							PlayDataMgr.Instance.SetEnterStageData (enterStageData);
							//remove remind explore
							if (DataStore.player.RemindExplore.Contains (MapPlayCommonDefine.StaticDatas.questStageData.ID)) {
									DataStore.player.RemindExplore.Remove (MapPlayCommonDefine.StaticDatas.questStageData.ID);
									DataStore.player.saveExploreRemind ();
							}
							MapPlayController.enterMap (null);
					}
			});
		};
		// A story plays only for a stage not yet cleared and with StartStory above zero. The stage
		// request is passed as the story's callback, so it starts after the story.
		MapPlayCommonDefine.StaticDatas.playStory = !DataStore.player.HadClearedStage (MapPlayCommonDefine.StaticDatas.questStageData.ID);
		if (MapPlayCommonDefine.StaticDatas.playStory && MapPlayCommonDefine.StaticDatas.questStageData.StartStory > 0) {
				StoryView.PlayStory (MapPlayCommonDefine.StaticDatas.questStageData.StartStory, playstage, false);
		} else {
				playstage ();
		}
	}

	/// <summary>
	/// Slides out like OnBack but does not close the view, so this panel stays alive while the next
	/// screen is open.
	/// </summary>
	private void HideUIEffect(Action completeAct)
	{
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0f, 1280f, 0f)).
				Ease(EaseType.EaseOutBack).
				OnComplete(()=>{
			if(null != completeAct) completeAct();
		});
		HOTween.To(transform, 0.5f, parms);
	}

	void OnMercenary(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		HideUIEffect (() => {
			MercenaryUI.CreateShowData();
		});
	}

	void OnSelItem(BattlePlayCommonDefine.UseItemData data)
	{
		// Name and explanation come from ItemData looked up by the tab data's ID.
		ItemData itemdata = DataStore.GetItemData (data.itemInfoTabData.ID);
		itemNameLabel.text = itemdata.Name;
		itemInfoLabel.text = itemdata.Explain;
	}


	void OnItemBtn(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		
		HideUIEffect (() => {
			BattleItemUI.Create();
		});
	}

	void ClearItemInfo()
	{
		itemNameLabel.text = string.Empty;
		itemInfoLabel.text = string.Empty;
	}
	
	private void LoadDatas()
	{
		// Role data must be loaded before GetBattlePrepareData is read.
		PlayDataMgr.Instance.LoadPlayerRoleDatas();
		playerRoleDatas = PlayDataMgr.Instance.GetBattlePrepareData();
		
		PlayDataMgr.Instance.LoadPlayerItems();

		characterUIController.LoadRoleDatas(playerRoleDatas, CharacterItemObjController.eHPBarStyle.DO_NOT_SHOW);

		SetRolePic (LeaderPosObj, ref LeaderPic, playerRoleDatas [0]);

		SkillTableData data = DataStore.GetSkillTableData (playerRoleDatas [0].m_CardInfo.data.LeaderSkill); 
		LeaderSkillNameLabel.text = data.Name;
		// An intro with a "{0}" placeholder is filled with the skill intensity at argument 1. For
		// example, "Attack +{0}%" with intensity 20 shows "Attack +20%"; otherwise the intro is
		// shown as is.
		if (data.Intro.Contains ("{0}")) {
			LeaderSkillInfoLabel.text = string.Format (data.Intro, playerRoleDatas[0].m_CardInfo.GetSkillIntensity(data, 1));
		} else
			LeaderSkillInfoLabel.text = data.Intro;

		// A hired mercenary is appended to the character list after the player's roles; without
		// one, its skill labels are blanked.
		RoleData mercenaryData = PlayDataMgr.Instance.GetMercenaryRoleData();
		if (mercenaryData != null)
		{
			characterUIController.AddCharacter(mercenaryData, CharacterItemObjController.eHPBarStyle.DO_NOT_SHOW);

			SetRolePic (MercenaryPosObj, ref MercenaryPic, mercenaryData);

			data = DataStore.GetSkillTableData (mercenaryData.m_CardInfo.data.LeaderSkill); 
			MercenarySkillNameLabel.text = data.Name;
			if (data.Intro.Contains ("{0}")) {
				MercenarySkillInfoLabel.text = string.Format (data.Intro, mercenaryData.m_CardInfo.GetSkillIntensity(data, 1));
			} else
				MercenarySkillInfoLabel.text = data.Intro;
		}
		else
		{
			MercenarySkillNameLabel.text = string.Empty;
			MercenarySkillInfoLabel.text = string.Empty;
		}

		itemUIController.LoadAllItems ();
		// When no item can be selected, the name is blanked and a no-usable-item message is shown.
		if (!itemUIController.SelFirstOne ()) {
			itemNameLabel.text = string.Empty;
			itemInfoLabel.text = GlobalString.Msg_NoUseableItem;
		}

		characterUIController.myGrid.repositionNow = true;
		itemUIController.itemGrid.repositionNow = true;
	}

	/// <summary>
	/// Obj is passed by ref so the first call stores the new child in the caller's field; later
	/// calls only update its data.
	/// </summary>
	private void SetRolePic(GameObject parent, ref GameObject Obj, RoleData data)
	{
		if(null == characterItemPrefab) 
			characterItemPrefab = Resources.Load <GameObject>("UI/Common/CharacterItemObj");

		if (Obj == null)
		Obj = NGUITools.AddChild(parent, characterItemPrefab);

		var controller = Obj.GetComponent<CharacterItemObjController>();
		controller.SetData(data, CharacterItemObjController.eHPBarStyle.DO_NOT_SHOW);
	}

}
