/*
 * Drives the home screen. Create puts the HomeUI prefab under "UI Root" and keeps the instance in
 * a static field, so the static SetUIActive and RunNewbie can reach it. Awake wires the quest and
 * mission buttons and builds a View around the preload coroutine, which loads the Main music and
 * team role icons and then schedules the newbie check. Start fills the six role slots, shows a
 * random partner line and starts the cloud and compass tweens. The chosen ship is kept locally in
 * newActiveShip and is sent to the server only when a ship is clicked or the screen is destroyed.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class HomeUIController : MonoBehaviour
{
	public GameObject backGround;
	public GameObject clouds;
	public RoleItem[] myRoleItems;
	public GameObject questBtn;
	public ShipRoot myShipRoot;
	public UILabel partnerTalkContent;
	public GameObject talkBG;
	public UITexture talkRoleImg;
	public UISprite talkRoleFrame;

	// north arrow
	public GameObject northArrow;

	// mission
	public GameObject missionBtn;
	public GameObject missionRemind;

	Quaternion boatOriginalRot;
	/// <summary>
	/// Holds the card IDs of team members whose data has a HomeNPCTalkIdx above zero, and
	/// PartnerTalk picks its speaker from this list.
	/// </summary>
	List<int> talkRoleIds = new List<int>();
	/// <summary>
	/// Holds the ship picked on this screen. It starts at 1 until InitAfterPreLoad copies
	/// DataStore.player.ActiveShip, and it differs from the server's ActiveShip until takeShip is
	/// sent.
	/// </summary>
	int newActiveShip = 1;

	IView view;
	Holoville.HOTween.Tweener cloudTweener;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; RunNewbie passes it to the newbie guide.
	/// </summary>
	private static NewbieObject _newbieObject = null;
	/// <summary>
	/// Set by Create and cleared in OnDestroy, so SetUIActive does nothing once the screen is gone.
	/// </summary>
	private static HomeUIController homeUIController = null;
	AudioClip bgm;

	public static GameObject Create()
	{
		GameObject uiRoot = GameObject.Find("UI Root");
		// Each failure path logs an error and returns null, so callers must check the result.
		if (uiRoot == null) {
			Util.LogError("UI Root not found.");
			return null;
		}

		GameObject prefab = Resources.Load("UI/Home/HomeUI") as GameObject;
		if (prefab == null) {
			Util.LogError("could not HomeUI prefab");
			return null;
		}

		GameObject obj = NGUITools.AddChild(uiRoot, prefab);
		if (obj == null) {
			Util.LogError("could not instantiate HomeUI view");
			return null;
		}
		homeUIController = obj.GetComponent<HomeUIController>();
		// An inactive instance does not run Awake or Start until it is activated, so it is
		// switched on here.
		if (!homeUIController.gameObject.activeSelf)
			homeUIController.gameObject.SetActive(true);
		return homeUIController.gameObject;
	}

	void Awake()
	{
		UIEventListener.Get(questBtn).onClick = OnClickQuestBtn;
		UIEventListener.Get(missionBtn).onClick = OnClickMissionBtn;
		// Calling preload() only creates the enumerator, and its body does not run until something
		// advances it.
		view = new View(gameObject, string.Empty, null, preload());
		view.OnShow += OnShow;

		_newbieObject = gameObject.GetComponent<NewbieObject>();
		// Index 1, the Team button the "Tap Team" steps point at, is the Main scene's, which the prefab cannot hold.
		_newbieObject.SetObj(1, MainUI.instance.FuncBtns[(int)MainFuncKind.Team]);

		// mission remind
		checkMissionRemind();
	}

	int oldTotalFightingPoint = 0;
	IEnumerator preload()
	{
		string bgmStr = "Main";
		// When App.CheckMusic reports "Main" as true, the whole block is skipped: no icons are
		// preloaded and PlayBgm is not called from here.
		if (App.CheckMusic(bgmStr) == false) {
			CallbackGroup group = new CallbackGroup();
			// The load callback stores the clip in bgm, and PlayBgm reads it later.
			group.add<string, AudioClip>(AssetLoader.loadMusic, "Main", (playbgm) => bgm = playbgm);

			// team picture
			for (int i = 0; i < DataStore.player.Team.Length; i++) {
				int serial = DataStore.player.Team[i];
				// Team slots holding 0 or less are treated as empty and skipped.
				if (serial > 0) {
					CardInfo cardInfo = DataStore.player.GetCardInfo(serial);
					if (cardInfo == null)
						continue;
					if (ResourceMgr.NeedPreloadIconTexture(ResourceMgr.IconKind.IK_CHARACTER, cardInfo.data.RoleTextureName)) {
						string roleIconPath = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_CHARACTER, cardInfo.data.RoleTextureName);
						// The result callback returns the texture without storing it in this
						// class.
						group.add<string, string, Texture2D>(AssetLoader.loadTexture, roleIconPath, cardInfo.data.RoleTextureName, (texture) => texture);
					}
				}
			}

			// wait group complete
			var wait = AssetLoader.waitGroupComplete(group);

			// Yields every step of the group wait from inside this coroutine, so execution reaches
			// PlayBgm only after the group finishes.
			while (wait.MoveNext()) {
				yield return wait.Current;
			}
			PlayBgm();
		}

		// set newbie
		App.runAtNextFrame(SetNewbie);
	}

	void PlayBgm()
	{
		// Music plays only once it has loaded and App.ChangingUI is false, and OnShow calls this
		// again for a later attempt.
		if (null != bgm&& !App.ChangingUI)
			App.playMusic(bgm);
	}

	void InitAfterPreLoad()
	{
		myShipRoot.onShipClickedCallBack = OnShipClicked;
		myShipRoot.onChangeShipCallBack = OnChangeShip;
		if (myShipRoot.LoadMyShipDatas() <= 0 || talkRoleIds.Count <= 0)
			talkBG.SetActive(false);
		newActiveShip = DataStore.player.ActiveShip;
	}

	void Start()
	{
		InitAfterPreLoad();
		InitRoles();
		PartnerTalk();

		// Loops(-1) repeats without end, moving the clouds toward x = -5075 over 150 seconds on
		// each pass.
		Holoville.HOTween.TweenParms tweenParms = new Holoville.HOTween.TweenParms().Loops(-1).
			Prop("localPosition", new Vector3(-5075, 0, 0));
		cloudTweener = Holoville.HOTween.HOTween.To(clouds.transform, 150, tweenParms);

		TurnNorthArrow();
	}

	void OnDestroy()
	{
		homeUIController = null;
		_newbieObject = null;
		if (cloudTweener != null) {
			cloudTweener.Kill();
			cloudTweener = null;
		}

		PlayerInfo playerInfo = DataStore.player;
		// Nothing is sent to the server once the player is logged out.
		if (!DataStore.isLoggedIn)
			return;

		// A pending ship choice is committed on exit unless the newbie value is 18; the server
		// result is ignored.
		if (playerInfo.ActiveShip != newActiveShip) {
			if(DataStore.player.newbie == 18) {
				return;
			}
			ServerProxy.takeShip(newActiveShip, (result) => {
			});
		}
	}

	void TurnNorthArrow()
	{
		// Both arguments are int, so the int overload is used and the delay is a whole number from
		// 0 to 3 seconds.
		float randomDelay = UnityEngine.Random.Range(0, 4);
		float randomRotation = UnityEngine.Random.Range(-60f, 60);
		// Uses the quaternion's z component, which lies between -1 and 1, as the start. With z = 0
		// and a target of 40, the duration is 40 × 0.1 = 4 seconds.
		float speedFactor = Mathf.Abs(northArrow.transform.rotation.z - randomRotation) * 0.1f;
		Holoville.HOTween.TweenParms tweenParms = new Holoville.HOTween.TweenParms()
			.Delay(randomDelay)
			.Prop("rotation", new Vector3(0, 0, randomRotation))
			.Ease(Holoville.HOTween.EaseType.EaseInOutElastic)
			.OnComplete(TurnNorthArrow);
		Holoville.HOTween.HOTween.To(northArrow.transform, speedFactor, tweenParms);
	}

	void OnShow()
	{
		InitBackground();
		SetNewbie();
		gameObject.SetActive(true);
		view.ShowSmallBtn(true);
		// Clearing the flag makes the next OnChangeShip call skip the battle-power popup and then
		// set the flag again.
		showFightingPointChange = false;
		myShipRoot.ShowCurrentBoardShip();
		PlayBgm();
		checkMissionRemind();
	}

	void checkMissionRemind()
	{
		// The red dot is hidden first and shown again only if the refreshed data still reports an
		// open mission.
		NGUITools.SetActive(missionRemind, false);
		UpdateManager.instance.UpdateEverydayMission(() => {
			if (RemindManager.instance.CheckEverydayMissionRemind())
				NGUITools.SetActive(missionRemind, true);
		});
	}

	void SetNewbie()
	{
		// Skipped when the newbie value is 99. RunNewbie has no such check.
		if (DataStore.player.newbie != 99)
		{
			NewbieView.RunAndCheckNewbie (NewbieUIKind.HomeUI, _newbieObject, false, false);
		}
	}

	public static void SetUIActive(bool isActive)
	{
		if (homeUIController) {
			homeUIController.gameObject.SetActive(isActive);
		}
	}

	public static void RunNewbie()
	{
		NewbieView.RunAndCheckNewbie(NewbieUIKind.HomeUI, _newbieObject, false, false);
	}

	void InitRoles()
	{
		talkRoleIds.Clear();
		// Assumes Team and myRoleItems both have at least six entries.
		for (uint i = 0; i < 6; i++)
		{
			if (DataStore.player.Team[i] != 0)
			{
				CardInfo ci = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
				if (ci != null)
				{
					RoleItem.RoleItemData riData = new RoleItem.RoleItemData();
					riData.myCardInfo = ci;
					riData.myPos = (int)i;
					myRoleItems [i].SetData(riData, OnClickRole);
					if (ci.data.HomeNPCTalkIdx > 0)
						talkRoleIds.Add(ci.ID);
				}
				else
				{
					Debug.Log ("cardInfo is null, serial=" + DataStore.player.Team[i]);
					myRoleItems [i].SetData (null, null);
				}
			}
			else
			{
				myRoleItems [i].SetData(null, null);
			}
		}
	}

	void OnClickRole(RoleItem.RoleItemData data)
	{
		view.ShowSmallBtn(false);

		// myPos is the team slot index that InitRoles assigned.
		CardDetail.CreateHomeDetail(data.myPos);
	}

	void OnClickQuestBtn(GameObject obj)
	{
		App.playSound(AudioBox.instance.AdventureSound);
		view.ShowSmallBtn(false);
		// The home screen hides itself before the quest view is created.
		gameObject.SetActive(false);
		GameObject questViewGO = QuestView.Create();
		QuestView questView = questViewGO.GetComponent<QuestView>();
		if(questView) {
			questView.ResetPresenter();
		}
	}

	void OnShipClicked(ShipData data)
	{
		// Ship clicks are ignored while the newbie value is 18, and ships with ID 0 are ignored
		// too.
		if(DataStore.player.newbie == 18) {
			return;
		}

		if (data.ID == 0)
			return;
		
		App.playSound(AudioBox.instance.Btn03Sound);

		PlayerInfo player = DataStore.player;
		// Commits the pending choice first and opens the detail only in the server callback, so
		// ShipUI opens after the server has answered.
		if (player.ActiveShip != newActiveShip) {
			ServerProxy.takeShip(newActiveShip, (result) => {
				ShowShipDetail();
			});
		}
		else
		{
			ShowShipDetail();
		}
	}

	void ShowShipDetail()
	{
		view.ShowSmallBtn(false);
		gameObject.SetActive(false);
		ShipUI.CreateShowData(true);
	}

	bool showFightingPointChange = true;
	void OnChangeShip(ShipData data)
	{
		// Shows the predicted battle-power change from the picked ship to data's ship. Reselecting
		// the same ship, or a call made while the flag is cleared, skips the popup and sets the
		// flag again.
		if (showFightingPointChange && data.ID != newActiveShip)
		{
			PlayerInfo player = DataStore.player;
			ShipInfo nowShipInfo = player.GetShip(newActiveShip);
			ShipInfo changeShipInfo = player.GetShip(data.ID);
			int changeFightingPoint = CardDataController.SimulateTotalFightingPointChangeForShipValues(nowShipInfo,changeShipInfo);
			BattlePowerValueUI.ShowMsg(changeFightingPoint);
		}
		else
		{
			showFightingPointChange = true;
		}
		// The choice stays local until takeShip is called.
		newActiveShip = data.ID;

		PartnerTalk();
	}

	void PartnerTalk()
	{
		if (talkRoleIds.Count == 0)
			return;

		// The int Range excludes its upper bound, so with 3 talkers it picks index 0, 1 or 2.
		int randIndex = UnityEngine.Random.Range(0, talkRoleIds.Count);
		int cardDataId = talkRoleIds[randIndex];
		CardData cardData = DataStore.GetCardData(cardDataId);
		if (cardData == null)
		{
			Debug.Log("Can't find talk role's data, id=" + cardDataId);
			return;
		}
		HomeNPCTalkData hntData = DataStore.GetHomeNPCTalkData(cardData.HomeNPCTalkIdx);
		if (hntData == null)
		{
			Debug.Log("Can't find HomeNPCTalkData, id=" + cardData.HomeNPCTalkIdx);
			return;
		}
		int randTalkIndex = UnityEngine.Random.Range(0, hntData.NPCTalkIds.Length);
		NpcTalkData ntData = DataStore.GetNPCTalkData(hntData.NPCTalkIds[randTalkIndex]);
		if (ntData == null)
		{
			Debug.Log("Can't find NpcTalkData, id=" + hntData.NPCTalkIds[randTalkIndex]);
			return;
		}
		talkBG.SetActive(true);
		partnerTalkContent.text = ntData.TalkData;
		talkRoleImg.mainTexture = null;
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, cardData.RoleTextureName, talkRoleImg);
		CardDataController.SetFrame(eFrameSpKind.card,cardData.Rank, talkRoleFrame);
		App.stopCoroutine(HideTalkBubble());
		App.startCoroutine(HideTalkBubble());
	}

	IEnumerator HideTalkBubble()
	{
		// Runs on App and can outlive this screen, so the Unity null check covers a destroyed
		// talkBG.
		yield return new WaitForSeconds(3);
		if (talkBG != null)
			talkBG.SetActive(false);
	}

	void InitBackground()
	{
		UITexture ut = MainUI.instance.Background.GetComponent<UITexture>();
		// Skips the load when the shared background already shows "BG_for_UI".
		if (ut && ut.mainTexture.name != "BG_for_UI") {
			AssetLoader.loadUiBackground("BG_for_UI", texture => {
				// The load finishes later, so ut is checked again because Unity reports it as null
				// once it is destroyed.
				if(ut)
					ut.mainTexture = texture;
			});
		}
	}

	#region mission
	void OnClickMissionBtn(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn03Sound);
		// show mission view
		EverydayMissionView.create();
		// Also hides the small buttons through MainUI while the mission view is open.
		MainUI.ShowSmallBtn(false);
	}
	#endregion

}
