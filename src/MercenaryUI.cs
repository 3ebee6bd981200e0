/*
 * Shows a list of mercenaries the player can hire for the coming stage. CreateShowData places the
 * panel at y 1280; Start wires the sort button and creates a View with the preload routine.
 * Preload waits for the background texture and one more frame, then requests allies from the
 * server. On success it builds one item per entry in the static mercenary list, applies sort 0 and
 * slides the panel in. Hiring stores the mercenary's role data and slides the panel out, closing
 * the view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class MercenaryUI : MonoBehaviour 
{
	public GameObject SortingBtn;
	public UILabel SortingLbl;
	public UIGrid myGrid;

	private UnityEngine.GameObject mercenaryItemPrefab;

	public UIScrollView mercenaryScrollView;

	public UITexture BgTexture;
	

	private View myView;
	private NewbieObject _newbieObject;
	/// <summary>
	/// Holds the same data objects the items show; sorting reorders this list and items are matched
	/// to it by reference.
	/// </summary>
	private List<MercenaryData> SortDataList = new List<MercenaryData>();
	// Use this for initialization
	void Start () 
	{
		if(!_newbieObject)
			_newbieObject = gameObject.GetComponent<NewbieObject>();
		UIEventListener.Get(SortingBtn).onClick = OnSorting;
		myView = new View(gameObject, GlobalString.Text_ChoiceMercenaryTitle, null, preload());
		myView.OnShow += OnShow;
		myView.OnBack += OnBack;
	}
	/// <summary>
	/// The flag is set by the loader callback, and the loop yields each frame until then. The extra
	/// yield gives one more frame before the list is requested.
	/// </summary>
	private IEnumerator preload()
	{
		bool backgrooundLoaded = false;
		AssetLoader.loadUiBackground("catalog_BG", (Texture2D texture) => {
			BgTexture.mainTexture = texture;
			backgrooundLoaded = true;
		});
		
		while (!backgrooundLoaded)
		{
			yield return null;
		}
		
		yield return null;

		LoadMercenaryDatas();
	}
	
	private void OnShow()
	{
		TweenUI(null);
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


	
	public static void CreateShowData()
	{
		GameObject ui = GameObject.Find("UI Root");
		GameObject uiPrefab = Resources.Load("UI/Mercenary/MercenaryUI") as GameObject;
		if (uiPrefab == null)
		{
			Util.LogError("could not load MercenaryUI prefab");
			return;
		}
		
		GameObject obj = NGUITools.AddChild(ui, uiPrefab);
		if (obj == null)
		{
			Util.LogError("could not instantiate MercenaryUI");
			return;
		}
		
		obj.transform.localPosition = new Vector3(0f, 1280f, 0f);
	}


	public void LoadMercenaryDatas()
	{
		if(mercenaryItemPrefab==null)
			mercenaryItemPrefab = Resources.Load<GameObject>("UI/Mercenary/MercenaryItem");
		
		ServerProxy.getAllies((Result result) => {
			if (result == Result.SUCCESS)
			{
				SetGuideNewbieTarget();
				OnSortingSelect(0);
				
				TweenUI(()=>{
							mercenaryScrollView.ResetPosition();
							// The handler clears itself on its first call, so it runs at most
							// once.
							myGrid.onReposition = () =>{
								myGrid.onReposition=null;
							};
							myGrid.repositionNow = true;
				});
			}
		});
		
	}

	private void TweenUI(Action act = null)
	{
		TweenParms parms = new TweenParms().Prop("localPosition", Vector3.zero).
				Ease(EaseType.EaseOutBack).
				OnComplete(()=>{
			if(null != act) act();
		});
		HOTween.To(gameObject.transform, 0.5f, parms);
	}
	
	private void SetGuideNewbieTarget()
	{
		// Cleared first so a repeated load does not keep old entries in the sort list.
		SortDataList.Clear();
		for(int i = 0;i < MapPlayCommonDefine.StaticDatas.mercenaryDatas.Count ; ++i)
		{
				// The first entry is passed true as the flag.
				AddMercenaryItem(MapPlayCommonDefine.StaticDatas.mercenaryDatas[i], i == 0);
		}
	}
	
	
	private void AddMercenaryItem(MercenaryData data, bool IsNewbieTarget = false)
	{
		GameObject MercenaryObj = NGUITools.AddChild(myGrid.gameObject, mercenaryItemPrefab);
		MercenaryItem mItem = MercenaryObj.GetComponent<MercenaryItem>();
		// Every item reports hiring through this component's OnHire.
		mItem.OnHireMercenary += OnHire;

		mItem.SetData(data);

		SortDataList.Add(data);
	}

	private void OnHire(MercenaryData data)
	{
		App.playSound(AudioBox.instance.Btn04Sound);

		PlayDataMgr.Instance.CreateMercenaryRoleData(data);

		// OnBack slides the panel out and closes the view once the tween ends.
		OnBack ();
	}
	
	void OnSorting(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		
		SortOptionUI controller = SortOptionUI.CreateShowData(this.gameObject);
		// The option panel is created as a child of this panel, and each type change reruns
		// OnSortingSelect.
		controller.onSortTypeChanged += OnSortingSelect;
	}
	
	void OnSortingSelect(int selectIdx)
	{
		// The index is cast to the sort enum. An index that matches no case leaves the order and
		// label unchanged, but the items are still relisted below.
		switch ((SortOptionUI.eSortDataType)selectIdx)
		{
			case SortOptionUI.eSortDataType.SDT_LAST_ONLINE_TIME:
			{
				SortDataList.Sort(new BattlePlayCommonDefine.MercenaryLastOnlineTimeComparer());
				SortingLbl.text = GlobalString.Text_LastOnlineTime;
				break;
			}
			case SortOptionUI.eSortDataType.SDT_LEVEL:
			{
				SortDataList.Sort(new BattlePlayCommonDefine.MercenaryLevelComparer());
				SortingLbl.text = GlobalString.Button_Level;
				break;
			}
			case SortOptionUI.eSortDataType.SDT_HP:
			{
				SortDataList.Sort(new BattlePlayCommonDefine.MercenaryHPComparer());
				SortingLbl.text = GlobalString.Text_EffectHP;
				break;
			}
			case SortOptionUI.eSortDataType.SDT_STR:
			{
				SortDataList.Sort(new BattlePlayCommonDefine.MercenarySTRComparer());
				SortingLbl.text = GlobalString.Text_EffectStr;
				break;
			}
			case SortOptionUI.eSortDataType.SDT_INT:
			{
				SortDataList.Sort(new BattlePlayCommonDefine.MercenaryINTComparer());
				SortingLbl.text = GlobalString.Text_EffectInt;
				break;
			}
			case SortOptionUI.eSortDataType.SDT_AGI:
			{
				SortDataList.Sort(new BattlePlayCommonDefine.MercenaryAGIComparer());
				SortingLbl.text = GlobalString.Text_EffectSP14;
				break;
			}
		}
		
		MercenaryItem[] mercenaryItems = myGrid.gameObject.GetComponentsInChildren<MercenaryItem>();
		foreach (MercenaryItem item in mercenaryItems)
		{
			// All items are hidden and renamed first; only items whose data appears in the sorted
			// list are shown again.
			item.name = "none";
			NGUITools.SetActive(item.gameObject, false);
		}
		
		for (int i=0; i<SortDataList.Count; ++i)
		{
			foreach (MercenaryItem item in mercenaryItems)
			{
				if (item.mercenaryData == SortDataList[i])
				{
					// Each shown item is named after its sorted position, e.g. the third entry
					// becomes "2".
					item.name = i.ToString();
					NGUITools.SetActive(item.gameObject, true);
					break;
				}
			}
		}
		
		myGrid.Reposition();
	}

}
