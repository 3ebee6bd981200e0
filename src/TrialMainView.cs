/*
 * Entry panel of the trial tower. It shows remaining tries, today's top floor, the player's rank
 * and the stage grade, and its buttons open the rule, stage select, rank and shop panels. Awake
 * wires the buttons and starts a View with a preload routine that loads and plays the background
 * music. Start refreshes the labels and asks the server for the player's rank; when an extra
 * reward item is pending, it also opens the reward panel, which OnDestroy removes.
 * UpdateChallengeCount sets the static StageLv that stage selection and TrialEndView read.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TrialMainView : MonoBehaviour {

	public GameObject RuleBtn;
	public GameObject StartTrialBtn;
	public GameObject RankBtn;
	public GameObject ShopBtn;
	public UILabel ChallengeCount;
	public UILabel AddEffectCount;
	public UILabel DailyFloor;
	public UILabel NowRank;
	public UILabel StageLevel;
	GameObject TrialRewardObj;
	NewbieObject _newbieObject;
	public enum TrialLevelKind
	{
		Lv_A =1,
		Lv_B,
		Lv_C,
		Lv_D,
	}
	/// <summary>
	/// Static so the value outlives the panel; it stays 0 until UpdateChallengeCount finds a
	/// matching reward entry.
	/// </summary>
	public static int StageLv = 0;
	public static void Create()
	{
		GameObject ui = GameObject.Find ("UI Root");
		if (ui == null) {
			Util.LogError (ui + " not found.");
			return;
		}
		
		GameObject prefab = Resources.Load ("UI/Trial/TrialMainPanel") as GameObject;
		if (prefab == null) {
			Util.LogError ("could not load TrialMainPanel prefab");
			return; 
		}
		
		GameObject targetObj = NGUITools.AddChild (ui, prefab) as GameObject;
		if (targetObj == null) {
			Util.LogError ("could not instantiate TrialMainPanel");
			return;
		}
	}

	/// <summary>
	/// Compares the level against constant table entries 71, 72 and 73 in turn, and each bound is
	/// exclusive. If those held 10, 20 and 30, a level of 15 gives Lv_B, and a level of 30 or more
	/// gives Lv_D.
	/// </summary>
	public static TrialLevelKind GetTrialLevel(int StageLv)
	{
		TrialLevelKind Rank;
		if(StageLv < DataStore.GetConstantTabData(71))
		{
			Rank = TrialLevelKind.Lv_A;
		}
		else if(StageLv < DataStore.GetConstantTabData(72))
		{
			Rank = TrialLevelKind.Lv_B;
		}
		else if(StageLv < DataStore.GetConstantTabData(73))
		{
			Rank = TrialLevelKind.Lv_C;
		}
		else 
		{
			Rank = TrialLevelKind.Lv_D;
		}
		return Rank;
	}
	void Awake()
	{
		_newbieObject = this.gameObject.GetComponent<NewbieObject>();
		UIEventListener.Get (RuleBtn).onClick += ClickRuleBtn;
		UIEventListener.Get (StartTrialBtn).onClick += ClickStartTrialBtn;
		UIEventListener.Get (RankBtn).onClick += ClickRankBtn;
		UIEventListener.Get (ShopBtn).onClick += ClickShopBtn;
		IEnumerator e = preload ();
		new View (this.gameObject, GlobalString.TrialTower,null, e);
		DataStore.player.onChanged += UpdateChallengeCount;
	}
	
	/// <summary>
	/// Skips loading when App.CheckMusic accepts the track name. Otherwise it requests the clip and
	/// yields one frame at a time until the callback sets musicLoaded, then plays the clip.
	/// </summary>
	IEnumerator preload()
	{
		AudioClip bgm=null;
		bool musicLoaded = false;
		string bgmStr = "Unlimited Stage";
		if (App.CheckMusic (bgmStr)) { 
			yield break;
		}
		AssetLoader.loadMusic(bgmStr,(AudioClip clip) =>
		{
           bgm = clip;
           musicLoaded = true;
  		});
		while(!musicLoaded){yield return null;}
		App.playMusic(bgm);
	}	
	void OnDestroy()
	{
		DataStore.player.onChanged -= UpdateChallengeCount;
		if(TrialRewardObj != null)
		{
			Destroy(TrialRewardObj);
		}
	}
	void Start()
	{
		UpdateChallengeCount ();
		// The reply arrives asynchronously; only a successful reply that carries selfRank updates
		// the rank label.
		ServerProxy.getMyRank (
		(Result result, object data)=>{
			if(result ==Result.SUCCESS)
			{
				object obj = null;
				var dic = data as Dictionary<string,object>;
				if(dic.TryGetValue("selfRank",out obj))
				{
					SetRank(Convert.ToInt32(obj));
				}
			}
		});
		// The reward object is kept in a field so OnDestroy can destroy it together with this
		// panel.
		if(DataStore.player.InfiniteBattleExtraReward.item > 0)
		{
			TrialRewardObj = TrialRewardView.Create();
		}
	}
	void RunNewbie()
	{
		if( NewbieView.IsFinishNewbieTrial() == false ) {			
			NewbieView.SetNewbieChapter(27);
			NewbieView.RunAndCheckNewbie( NewbieUIKind.TrialPanelUI , _newbieObject );
		}
	}
	void OnEnable()
	{
		App.runAtNextFrame (RunNewbie);
	}
	void UpdateChallengeCount()
	{
		ChallengeCount.text = string.Format (GlobalString.PvpDailyCount,DataStore.player.InfiniteBattleRemainContines);
		// StageLv becomes the key of the first pvpDailyRankReward entry, in enumeration order,
		// that CheckPrestigeRewardData accepts. If no entry is accepted, the previous value stays.
		foreach(var rankReward in DataStore.pvpDailyRankReward)
		{
			if(PvpRewardInfo.CheckPrestigeRewardData(rankReward.Value))
			{
				StageLv = rankReward.Key;
				break;
			}
		}
		string StageString = string.Empty;
		// GetTrialLevel returns only these four grades, so StageString is always set.
		switch(GetTrialLevel(StageLv))
		{
		case TrialLevelKind.Lv_A:
			StageString = GlobalString.TrialLevelA;
			break;
		case TrialLevelKind.Lv_B:
			StageString = GlobalString.TrialLevelB;
			break;
		case TrialLevelKind.Lv_C:
			StageString = GlobalString.TrialLevelC;
			break;
		case TrialLevelKind.Lv_D:
			StageString = GlobalString.TrialLevelD;
			break;
		}
		StageLevel.text = string.Format(GlobalString.DailyTrial,StageString);
		DailyFloor.text = string.Format (GlobalString.TrialTodayFloor, DataStore.player.InfiniteBattleTopFloor);
	}

	void ClickRuleBtn(GameObject g)
	{
		TrialRuleView.Create ();
	}
	
	void ClickStartTrialBtn(GameObject g)
	{
		App.playSound (AudioBox.instance.AdventureSound);
		// With no tries left, a message is shown instead of opening stage selection.
		if(DataStore.player.InfiniteBattleRemainContines > 0)
		{
			TrialSelectView.Create(StageLv);
		}
		else
		{
			CentralMsg.ShowMsg(GlobalString.OutOfChallengeCount);
		}
	}

	void ClickRankBtn(GameObject g)
	{
		App.playSound (AudioBox.instance.Btn02Sound);
		TrialRankView.Create ();
	}
	void ClickShopBtn(GameObject g)
	{
		App.playSound (AudioBox.instance.Btn02Sound);
		ContestStoreView.CreateTrialStoreView ();
	}
	void SetRank(int rank)
	{
		// A rank of 999 clears the label instead of showing a number.
		if(rank != 999)
		{
			NowRank.text = string.Format(GlobalString.TrialNowRank,rank);
		}
		else
		{
			NowRank.text = string.Empty;
		}
	}
}
