/*
 * Shows the sweep result panel. Create instantiates it under the UI root and fills it from an
 * ExitStageAckData with experience, coins, item rewards and levelled-up cards, each cell popping
 * in by tween. The sweep button checks the daily count and stamina, asks the server to clear the
 * stage again and refills the same panel from the reply.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
public class SweepRewardView : MonoBehaviour {

	public GameObject ItemPrefab;
	public UIGrid rewardGrid;
	public UIGrid cardGrid;
	public UILabel Exp;
	public UILabel Coin;


	public GameObject CloseBtn;
	public GameObject SweepBtn;

	private int stageID;

	private List<GameObject> rewardObjs = new List<GameObject>();
	private List<GameObject> cardObjs = new List<GameObject>();

	private IView view;

	/// <summary>
	/// Each failing step logs and returns without a panel; the third argument is passed on as the
	/// value BattlePowerValueUI shows after the card tweens.
	/// </summary>
	public static void Create(int stageID, ExitStageAckData ackData, int addBattlePowerValue)
	{

		GameObject root = GameObject.Find("UI Root");
		if(root == null)
		{
			Util.LogError("UI Root not found.");
			return;
		}

		GameObject prefab = Resources.Load("UI/Quest/SweepRewardPanel") as GameObject;
		if(prefab == null)
			
		{
			Util.LogError("could not load SweepRewardPanel prefab");
			return;
		}

		GameObject obj = NGUITools.AddChild(root, prefab);
		if(obj == null)
		{
			Util.LogError("could not instantiate SweepRewardPanel view");
			return;
		}

		SweepRewardView view = obj.GetComponent<SweepRewardView>();
		view.SetData(stageID, ackData, addBattlePowerValue);
	}

	// Use this for initialization
	void Awake () {

		UIEventListener.Get(SweepBtn).onClick += new UIEventListener.VoidDelegate(Sweep);
		UIEventListener.Get(CloseBtn).onClick += new UIEventListener.VoidDelegate(Close);
		view = new View(this.gameObject);
	}
	
	void Start () {
	
	}

	void Close(GameObject g)
	{
		view.Close();
	}
	public void SetData(int stageID, ExitStageAckData ackData, int oldBattleValue)
	{
		this.stageID = stageID;

		Exp.text = ackData.realRewards.exp.ToString();
		Coin.text = ackData.realRewards.coins.ToString();
		SetRewards(ackData.items);
		SetCards(ackData.levelUpCards, oldBattleValue);


	}

	void SetRewards(List<ItemGroup> rewardItems)
	{
		// Old cells are destroyed first so that a second sweep replaces the list instead of
		// appending to it.
		for(int i=0; i<rewardObjs.Count; ++i)
		{
			NGUITools.Destroy(rewardObjs[i]);
		}
		rewardObjs.Clear();

		for(int i=0; i<rewardItems.Count; ++i)
		{
			GameObject obj = NGUITools.AddChild(rewardGrid.gameObject, this.ItemPrefab);
			// Only reward cells get a click handler, and OnItemClick reads the ItemID that
			// SetRewardData stores.
			UIEventListener.Get(obj).onClick += new UIEventListener.VoidDelegate(OnItemClick);
			obj.SetActive(false);
			SweepRewardItem item = obj.GetComponent<SweepRewardItem>();
			item.SetRewardData(rewardItems[i]);
			rewardObjs.Add(obj);
		}

		rewardGrid.repositionNow = true;

		for(int i=0; i<rewardObjs.Count; ++i)
		{
			// Each cell starts hidden at double size and shrinks to normal over 0.17 s after a
			// delay of i*0.17 s, so cells appear one after another; the third starts at 0.34 s.
			rewardObjs[i].transform.localScale = Vector3.one*2;
			// The cell is copied into o because the for-loop variable i is shared by all closures,
			// and OnStart must activate its own cell.
			GameObject o = rewardObjs[i];
			TweenParms parms = new TweenParms()
				.Delay(i*0.17f)
					.Ease(EaseType.Linear)
					.Prop("localScale", Vector3.one)
					.OnStart(delegate(){
				o.SetActive(true);
			});
			HOTween.To(rewardObjs[i].transform, 0.17f, parms);
		}
	}

	void SetCards(List<LevelUpCardData> levelUpCards, int oldBattleValue)
	{
		for(int i=0; i<cardObjs.Count; ++i)
		{
			NGUITools.Destroy(cardObjs[i]);
		}
		cardObjs.Clear();

		for(int i=0; i<levelUpCards.Count; ++i)
		{
			GameObject obj = NGUITools.AddChild(cardGrid.gameObject, this.ItemPrefab);
			obj.SetActive(false);
			SweepRewardItem item = obj.GetComponent<SweepRewardItem>();
			item.SetCardData(levelUpCards[i]);
			cardObjs.Add(obj);
		}

		cardGrid.repositionNow = true;
		for(int i=0; i<cardObjs.Count; ++i)
		{
			cardObjs[i].transform.localScale = Vector3.one*2;
			GameObject o = cardObjs[i];
			TweenParms parms = new TweenParms()
				.Delay(i*0.17f)
					.Ease(EaseType.Linear)
					.Prop("localScale", Vector3.one)
					.OnStart(delegate(){
				o.SetActive(true);
			});
			//最後一個Item,戰力增加
			if (i == cardObjs.Count - 1) 
			{
				// Only the last card's tween shows the battle-power message, so with no
				// levelled-up cards it is never shown.
				parms.OnComplete(delegate()
				{
					BattlePowerValueUI.ShowMsg(oldBattleValue);
				});
			}
			HOTween.To(cardObjs[i].transform, 0.17f, parms);
		}

	}
	void Sweep(GameObject g)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		if(!CanSweep())
			return;

		
		// Level, max stamina and fighting points are read before the request and again in the
		// callback to find what the sweep changed.
		uint OldLv = DataStore.player.Level;
		uint OldAp = DataStore.player.MaxSP;
		int oldBattleValue = DataStore.player.TotalFightingPoint;
		ServerProxy.clearQuestInstantly(stageID, delegate(Result result, object data) {
			if (Result.SUCCESS == result)
			{
				bool isShowRecommendSale = true;
				object obj;
				Dictionary<string, object> objDic = data as Dictionary<string, object>;
				if(objDic.TryGetValue( "exitStageAckData", out obj)) {
					int newBattleValue = DataStore.player.TotalFightingPoint ;
					// The panel receives the gain, not the old total: 1200 before and 1250 after
					// passes 50.
					newBattleValue -= oldBattleValue;
					this.SetData(stageID,
					             Util.convertObject<ExitStageAckData>(obj, null), newBattleValue);
					uint newLv = DataStore.player.Level;
					uint newAp = DataStore.player.MaxSP;
					if (newLv > OldLv)
					{
						// A level-up shows LevelUpUI ten depth units above this panel instead of
						// the recommended-sale prompt.
						isShowRecommendSale = false;
						LevelUpUI ui = LevelUpUI.Create();
						if(ui)
						{
							ui.ShowLevelUp(OldLv, newLv, OldAp, newAp);
							ui.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 10;
						}
						DataStore.player.notifyChanged();
					}
				}
				if(isShowRecommendSale)
					PlayDataMgr.Instance.rquireRecommendSale(()=>{
						MainUI.instance.ShowActivitiesRecommendSale();
					});
			}
			else if(result == Result.ERR_HANDLED)
			{
			}
			else
			{
				// Any result other than SUCCESS and ERR_HANDLED goes to a message box, while
				// ERR_HANDLED stays silent here.
				SimpleMsgBox.ShowMsg(result);
			}
			

		});
	}

	private bool CanSweep()
	{
		QuestStageData stage = DataStore.GetQuestStageData(stageID);
		
		// A stage with a daily limit and no challenges left opens the count-recovery dialog, and a
		// cost above current SP opens the stamina dialog. Either way CanSweep returns false, so
		// Sweep sends no request.
		if (stage.DailyCount > 0 && DataStore.player.GetStageChallengeCount(stageID) <=0 )
		{
			RecoverDialogView.CreateRecoverQuestCnt(stageID);
			return false;
		}
		
		if (stage.Cost > 0 && DataStore.player.SP < stage.Cost)
		{
			RecoverDialogView.CreateRecoerSp();
			return false;
		}
		
		return true;
	}

	void OnItemClick(GameObject g)
	{
		SweepRewardItem item = g.GetComponent<SweepRewardItem>();
		if(item != null)
		{
			ItemHintView.CreateShowDataByID(item.ItemID, 1);
		}
	}

}
