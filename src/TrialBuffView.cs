/*
 * Shows the player's crystal count and current HP, STR, INT and AGI buff percentages, lists
 * buyable buffs, and passes a chosen buff ID to whoever subscribes to OnSelectBuff. Create
 * instantiates the panel under the UI root and hands it, through the ITrialBuffView interface, to
 * a new TrialBuffPresenter. The labels refresh whenever DataStore.player raises onChanged. Awake
 * adds that handler and OnDestroy removes it, so a destroyed panel is not called back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class TrialBuffView : MonoBehaviour ,ITrialBuffView{
	public UIGrid grid;
	public GameObject BuffPrefab;
	public GameObject CloseBtn;
	public UILabel CrystalLabel;
	public UILabel HpLabel;
	public UILabel StrLabel;
	public UILabel IntLabel;
	public UILabel AgiLabel;
	/// <summary>
	/// Raised by BuyBuff with the ID of the buff whose buy button was pressed; nothing happens when
	/// there are no subscribers.
	/// </summary>
	public event Action<int> OnSelectBuff;
	IView view;
	#region
	public static void Create()
	{		
		GameObject ui = GameObject.Find ("UI Root");
		if (ui == null) {
			Util.LogError (ui + " not found.");
			return;
		}
		
		GameObject prefab = Resources.Load ("UI/Trial/TrialBuffPanel") as GameObject;
		if (prefab == null) {
			Util.LogError ("could not load TrialBuffPanel prefab");
			return; 
		}

		GameObject targetObj = NGUITools.AddChild (ui, prefab) as GameObject;
		if (targetObj == null) {
			Util.LogError ("could not instantiate TrialBuffPanel");
			return;
		}
		ITrialBuffView view = targetObj.GetComponent (typeof(ITrialBuffView))as ITrialBuffView;
		TrialBuffPresenter presenter = new TrialBuffPresenter (view);
	}
	#endregion
	
	void Awake()
	{
		UIEventListener.Get (CloseBtn).onClick += OnClose;
		// OnClose and Close both shut the panel through this wrapper.
		view = new View(this.gameObject, string.Empty);
		DataStore.player.onChanged += UpdateData;
		// Called once here so the labels are filled before any change event arrives.
		UpdateData ();
	}
	void OnDestroy()
	{
		DataStore.player.onChanged -= UpdateData;
	}

	void UpdateData()
	{
		SetCrystalCount (DataStore.player.Crystal);
		// Each stat is shown as a signed percentage; an HP effect of 5 reads +5%.
		HpLabel.text = string.Format ("+{0}%",DataStore.player.InfiniteBattleBuffEffect.HP);
		StrLabel.text = string.Format ("+{0}%",DataStore.player.InfiniteBattleBuffEffect.STR);
		IntLabel.text = string.Format ("+{0}%",DataStore.player.InfiniteBattleBuffEffect.INT);
		AgiLabel.text = string.Format ("+{0}%",DataStore.player.InfiniteBattleBuffEffect.AGI);
	}
	
	void Start()
	{
		SetCrystalCount (DataStore.player.Crystal);
  		if( NewbieView.IsFinishNewbieTrial() == false ) {      
            NewbieView.RunAndCheckNewbie( NewbieUIKind.TrialPanelUI , null);
        }		
	}
	
	void OnClose(GameObject g)
	{
		App.playSound(AudioBox.instance.Close01Sound);
		view.Close();
	}
	public void SetCrystalCount(int count)
	{
		// Two-step format: the count is first placed in the EffectCrystial pattern, and that text
		// is then placed in the CrystialCount pattern.
		string CoinCount = string.Format(GlobalString.EffectCrystial,count);
		CrystalLabel.text = string.Format(GlobalString.CrystialCount,CoinCount);
	}
	
	/// <summary>
	/// Creates one buff row under the grid for each dictionary entry and subscribes BuyBuff to each
	/// row. Keys are ignored and only the values reach the rows. Rows already in the grid are kept,
	/// so a second call adds more rows. Reposition lays out the rows once all of them are added.
	/// </summary>
	public void AddDatas(Dictionary<int, TrialBuffData> datas)
	{
		foreach(var data in datas)
		{
			GameObject obj = NGUITools.AddChild(grid.gameObject,BuffPrefab);
			TrialBuffObject buffObj = obj.GetComponent<TrialBuffObject>();
			buffObj.SetData(data.Value);
			buffObj.OnBuyBuff+=BuyBuff;
		}
		grid.Reposition();
	}
	public void ShowMessage(string s)
	{
		CentralMsg.ShowMsg(s);
	}
	
	void BuyBuff(int buffID)
	{
		if(OnSelectBuff!=null)
		{
			OnSelectBuff(buffID);
		}
	}
	public void Close()
	{
		view.Close();
	}
}
