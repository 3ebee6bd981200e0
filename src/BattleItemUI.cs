/*
 * Builds a panel under "UI Root" that lists the player's items usable in battle. Create
 * instantiates the prefab, and Awake ties a View's show and back events to this component. Start
 * fills the grid from the player's item store and slides the panel down from y 1280 to zero. Back
 * slides it up again and only then closes the view.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class BattleItemUI : MonoBehaviour 
{
	private GameObject ItemPrefab;
	public UIGrid itemGrid;

	private IView view;

	public static void Create()
	{
			GameObject ui = GameObject.Find("UI Root");
			GameObject uiPrefab = Resources.Load("UI/Mercenary/BattleItemUI") as GameObject;
			if (uiPrefab == null)
			{
				Util.LogError("could not load BattleItemUI prefab");
				return;
			}

			var obj = NGUITools.AddChild(ui, uiPrefab);
			if (obj == null)
			{
				Util.LogError("could not instantiate BattleItemUI");
				return;
			}
	}

	void Awake()
	{
		// View is created in Awake so its OnShow and OnBack events are wired before Start calls
		// OnShow directly.
		view = new View(gameObject, GlobalString.Button_ItemBackpack);
		view.OnShow += OnShow;
		view.OnBack += OnBack;
	}
	// Use this for initialization
	void Start () {
		_LoadData ();

		transform.localPosition = new Vector3(0f, 1280f, 0f);

		OnShow ();
	}

	private void OnShow()
	{
		TweenParms parms = new TweenParms().Prop("localPosition", Vector3.zero).
			Ease(EaseType.EaseOutBack).
			OnComplete(()=>{
			// Reposition is requested again after the slide finishes so the grid lays out at the
			// panel's resting position.
			itemGrid.repositionNow = true;
		});
		HOTween.To(gameObject.transform, 0.5f, parms);
	}
	
	private void OnBack()
	{
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0f, 1280f, 0f)).
			Ease(EaseType.EaseOutBack).
				OnComplete(()=>{
			view.Close();
		});
		HOTween.To(transform, 0.5f, parms);

	}

	private void LoadData()
	{
		List<BattlePlayCommonDefine.UseItemData> itemData = PlayDataMgr.Instance.playerItems;

		for (int i=0; i<itemData.Count; ++i)
		{
			BattlePlayCommonDefine.UseItemData data = itemData[i];
			AddItemData(data);
		}
		
		itemGrid.repositionNow = true;
	}
	
	private void _LoadData()
	{
		// Only items whose ItemData has Category 0 and whose tab data has BFAmount above zero are
		// kept. For example, a held item with Num 3 that passes both checks becomes one entry with
		// canUseNum 3.
		foreach (KeyValuePair<int , ItemInfo> pair in DataStore.player.Items)
		{
			ItemInfo place = pair.Value;
			
			int ItemID = place.ID;
			int ItemNum = place.Num;
			
			BattlePlayCommonDefine.UseItemData battleItemData = null;
			ItemData itemdata = DataStore.GetItemData (ItemID);
			if (itemdata != null && itemdata.Category == 0) {
					ItemInfoTabData itemInfoTabData = DataStore.GetItemInfoTabData (ItemID);
					if (itemInfoTabData != null && itemInfoTabData.BFAmount > 0) {
							battleItemData = new BattlePlayCommonDefine.UseItemData ();
							battleItemData.itemInfoTabData = itemInfoTabData;
							battleItemData.canUseNum = ItemNum;
							AddItemData (battleItemData);
					}
			}
		}
		
		// Set once after the loop so the grid lays out all added children together.
		itemGrid.repositionNow = true;
	}

	void AddItemData(BattlePlayCommonDefine.UseItemData data)
	{
		// The prefab is loaded on the first call and cached in the field, and each call adds
		// exactly one child to the grid.
		if(null == ItemPrefab) 
			ItemPrefab = Resources.Load<GameObject>("UI/Mercenary/BattleItemObj");
		
		GameObject ItemObj = NGUITools.AddChild(itemGrid.gameObject, ItemPrefab);
		BattleItemObj mItem = ItemObj.GetComponent<BattleItemObj>();
		mItem.SetItemData(data);

		
	}
}
