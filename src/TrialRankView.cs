/*
 * Ranking panel. Create requests the ranking list and, on success, instantiates the panel and
 * binds it to a TrialRankPresenter with a TrialRankRepository built from the reply. The view
 * raises OnTab when a level tab is chosen and OnLastDayRanking from the toggle button. It rebuilds
 * its rows in SetDatas. Start selects LevelA, which starts the first load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TrialRankView : MonoBehaviour ,ITrialRankView{
	public GameObject LastDayRankBtn;
	public GameObject RankPrefab;
	public UIGrid grid;
	public UIScrollView ScrollView;
	public List<TrialRankButton> Tabs;
	public event Action<TrialRankKind> OnTab;
	public event Action<string,string, int[]> OnViewMember;
	public event Action OnLastDayRanking;
	/// <summary>
	/// Holds the rows created by SetDatas so ClearRankData can destroy them before the next list is
	/// shown.
	/// </summary>
	IList<GameObject> rankObjects = new List<GameObject>();
	public static void Create()
	{
		ServerProxy.getInfiniteBattleRankingList (
			(Result result, object data)=>{
			if (result == Result.SUCCESS) {
				GameObject ui = GameObject.Find ("UI Root");
				if (ui == null) {
					Util.LogError (ui + " not found.");
					return;
				}
				
				GameObject prefab = Resources.Load ("UI/Trial/TrialRankPanel") as GameObject;
				if (prefab == null) {
					Util.LogError ("could not load TrialRankPanel prefab");
					return; 
				}
				
				GameObject targetObj = NGUITools.AddChild (ui, prefab) as GameObject;
				if (targetObj == null) {
					Util.LogError ("could not instantiate TrialRankPanel");
					return;
				}
				ITrialRankView view = targetObj.GetComponent (typeof(ITrialRankView))as ITrialRankView;
				TrialRankPresenter presenter = new TrialRankPresenter(view, new TrialRankRepository(data));
			} 
			else if(result != Result.ERR_HANDLED)
			{
				SimpleMsgBox.ShowMsg(result);
			}
		});
	}
	void Awake()
	{
		UIEventListener.Get(LastDayRankBtn).onClick += OnClickLastRankBtn;

		// Each tab in the inspector list forwards its kind to SelectRankTab.
		for(int i =0; i < Tabs.Count; i++)
		{
			Tabs[i].OnClick+=SelectRankTab;
		}
		new View (this.gameObject, GlobalString.TrialRank);
	}
	void SelectRankTab(TrialRankKind kind)
	{
		App.playSound (AudioBox.instance.Btn04Sound);
		for(int i =0; i < Tabs.Count; i++)
		{
			// Only the tab whose RankKind matches the chosen kind is highlighted.
			Tabs[i].SetSelect(kind == Tabs[i].RankKind);
			if(OnTab!=null)
			{
				OnTab(kind);
			}
		}
	}
	void Start () {
		// By the time Start runs, Create has already built the presenter, so this selection
		// reaches its OnTab handler.
		SelectRankTab (TrialRankKind.LevelA);
  		if( NewbieView.IsFinishNewbieTrial() == false ) {      
            NewbieView.RunAndCheckNewbie( NewbieUIKind.TrialPanelUI , null);
        }	
	}
	
	public void SetDatas(TrialRankKind kind, IList<TrialRankData> datas)
	{
		// Old rows are always cleared first, so a null list leaves the grid empty.
		ClearRankData();
		if(datas == null)
			return;
		for(int i =0; i < datas.Count; i++)
		{
			GameObject obj = NGUITools.AddChild(grid.gameObject, RankPrefab);
			TrialRankObject rankObj = obj.GetComponent<TrialRankObject>();
			rankObj.SetData(kind, datas[i]);
			rankObjects.Add(obj);
			// Each row's click plays a sound and is passed on through this view's own
			// OnViewMember.
			rankObj.OnViewMember+=(string id, string playerName, int[] fightingPoint)=>{
				App.playSound (AudioBox.instance.Btn04Sound);
				if(OnViewMember !=null)
				{
					OnViewMember(id, playerName, fightingPoint);
				}
			};
		}

		// The grid repositions on its next update, and the scroll view is reset one frame later,
		// after the new rows are in place.
		grid.repositionNow = true;
		App.runAtNextFrame(  () => {
			ScrollView.ResetPosition();});
		
	}
	void ClearRankData()
	{
		for(int i =0; i < rankObjects.Count; i++)
		{
			GameObject.Destroy(rankObjects[i]);
		}
		rankObjects.Clear();
	}
	void OnClickLastRankBtn(GameObject g)
	{
		App.playSound (AudioBox.instance.Btn04Sound);
		if(OnLastDayRanking!=null)
		{
			OnLastDayRanking();
		}
	}
	public void SetRankBtn(string s)
	{
		// Needs a UILabel somewhere among the button's children.
		LastDayRankBtn.GetComponentInChildren<UILabel> ().text = s;
	}
}
