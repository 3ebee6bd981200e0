/*
 * Shows a scrollable list of cards, each row with an action button, as a single instance built
 * from a prefab under the UI root. A caller fills it through CreateShowData or
 * CreateDetailShowData, which create a presenter and store the callbacks and button texts. Start
 * reads that presenter, so one of these setup calls has to come before Start runs. Start hands the
 * presenter's preload coroutine to a View. Once the background has loaded, preload calls
 * ChangeBackground, SetFriendShipData and CreateChild on this object. Seven pooled row objects are
 * reused by the wrap content, and RenewChild fills each one from the card at its index.
 */
#define ENABLE_LOG
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CardList : MonoBehaviour, ICardList
{
	/// <summary>
	/// Picks the mode. In cardList mode SetFriendShipData gathers data and SetData adds the
	/// friendship lines to rows; in cardRefine mode neither happens.
	/// </summary>
	private enum eUIKind
	{
		cardList = 0x1,
		cardRefine = 0x2

	}

	public UITexture BgTexture;
	public UIScrollView ScrollViewComp;
	public UIWrapContent WrapContentComp;
	public GameObject ListChildObj;
	private eUIKind eCurUIKind = eUIKind.cardList;
	private Action<int> mBtnAct;
	private Action mExitAct;

	/// <summary>
	/// Called per row with the card's serial: true gives disabletext on a disabled button, false
	/// gives enabletext on an enabled one.
	/// </summary>
	private Func<int, bool> func;
	private string disabletext;
	private string enabletext;
	/// <summary>
	/// Maps a friendship condition value to the coloured name of the team card that first listed
	/// it; SetData looks up each row's FriendshipIdx here.
	/// </summary>
	private Dictionary<int, string> teamDataList = new Dictionary<int, string>();

	/// <summary>
	/// Must lie from 0 to Team.Length - 1 for SetFriendShipData to fill anything.
	/// </summary>
	private int parameter;
	/// <summary>
	/// The seven pooled row objects that CreateChild creates and the wrap recycles.
	/// </summary>
	private BetterList<GameObject> ChildObjList = new BetterList<GameObject>();
	private List<CardInfo> list = new List<CardInfo>();
	
	private CardListPresenter presenter;

	private NewbieObject _newbieObject;

	void Start()
	{
		_newbieObject = gameObject.GetComponent<NewbieObject>();
		// minIndex is set to 1 - Count, so the wrap counts realIndex down from 0 as the list
		// scrolls. Its absolute value is therefore the list position: with 10 cards minIndex is
		// -9, and realIndex -4 shows the fifth card.
		WrapContentComp.onInitializeItem = (obj, wrapIndex, realIndex) =>
		{
			realIndex = Math.Abs(realIndex);
			RenewChild(obj, realIndex);
		};

		IEnumerator coroutine = presenter.preload();
		View view = new View(gameObject, GlobalString.CardList, null, coroutine);
	}

	// Static singleton property
	private static CardList mInstance = null;
	/// <summary>
	/// Instantiates the prefab under the UI Root object on first use and caches its component.
	/// Returns null if the prefab can't be loaded or instantiated. OnDestroy clears the cache, so
	/// the next call builds a new instance.
	/// </summary>
	static CardList Instance
	{
		get
		{
			// Instance required for the first time, we look for it
			if (mInstance == null)
			{
				GameObject goUiRoot = GameObject.Find("UI Root");
				GameObject objTemplate = Resources.Load("UI/Card/CardList") as GameObject;
				if (!objTemplate)
				{
					Util.LogError("could not load CardList prefab");
					return null;
				}
				GameObject goChild = NGUITools.AddChild(goUiRoot, (GameObject)objTemplate);
				if (!goChild)
				{
					Util.LogError("could not instantiate CardList view");
					return null;
				}
				mInstance = goChild.GetComponent<CardList>();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Sets up cardRefine mode. parameter is left as it was, and no friendship data is gathered in
	/// this mode.
	/// </summary>
	public static void CreateShowData(List<CardInfo> datalist, Action<int> btnAct, Action exitAct, Func<int, bool> func, string disabletext, string enabletext)
	{
		CardList obj = CardList.Instance;
		obj.presenter = new CardListPresenter(obj, datalist);
		obj.mBtnAct = btnAct;
		obj.mExitAct = exitAct;
		obj.func = func;
		obj.disabletext = disabletext;
		obj.enabletext = enabletext;
		obj.eCurUIKind = eUIKind.cardRefine;
	}

	/// <summary>
	/// Sets up cardList mode and stores parameter, which SetFriendShipData range-checks.
	/// </summary>
	public static void CreateDetailShowData(List<CardInfo> datalist, Action<int> btnAct, Action exitAct, bool showBelowBtn, int parameter, Func<int, bool> func, string disabletext, string enabletext)
	{
		CardList obj = CardList.Instance;
		
		obj.presenter = new CardListPresenter(obj, datalist);
		obj.mBtnAct = btnAct;
		obj.mExitAct = exitAct;
		obj.func = func;
		obj.disabletext = disabletext;
		obj.enabletext = enabletext;
		obj.eCurUIKind = eUIKind.cardList;
		obj.parameter = parameter;
	}

    private void OnDestroy()
    {
        mInstance = null;
    }

	#region interface ICardList

	//	Other UI Functions.
	public void ChangeBackground(string filename)
	{
		BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
	}
	
	/// <summary>
	/// Rebuilds teamDataList from each team slot holding a serial above 0. For every friendship
	/// entry whose Condition is 1, its ConditionVal maps to that team card's coloured,
	/// name-replaced name. If a value repeats, the first team card's name stays. Cards without
	/// friendship data are skipped, and outside cardList mode the table stays empty.
	/// </summary>
	public void SetFriendShipData() {
		teamDataList.Clear();
		if ((eCurUIKind == eUIKind.cardList) && (parameter > -1) && (parameter < DataStore.player.Team.Length)) {
			for (int i=0;i<DataStore.player.Team.Length;i++) {
				if (DataStore.player.Team[i]>0 ) {
					CardInfo cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[i]); 
					if (cardInfo != null) {
						if ((cardInfo.friendshipData==null) || (cardInfo.friendshipData.Data==null)) {
							continue;
						}
						for (int j = 0; j < cardInfo.friendshipData.Data.Length; j++) {
							if (cardInfo.friendshipData.Data[j].Condition == 1) {
								if (!teamDataList.ContainsKey(cardInfo.friendshipData.Data[j].ConditionVal)) {
									teamDataList.Add(cardInfo.friendshipData.Data[j].ConditionVal, CardDataController.GetNameColor(cardInfo.data.Rank, CardDataController.GetCardNameReplace(cardInfo.data, cardInfo.data.Name, null)));
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// With 3 cards, rows 3 to 6 are hidden and the wrap is disabled because every card fits. With
	/// 20 cards, all seven rows are filled from cards 0 to 6, and the wrap refills them as the view
	/// scrolls.
	/// </summary>
	public void CreateChild(List<CardInfo> list)
	{
		ScrollViewComp.ResetPosition();
		WrapContentComp.minIndex = (1 - list.Count);
		for (int i = 0; i < 7; i++){
			GameObject obj = NGUITools.AddChild(WrapContentComp.gameObject, ListChildObj);
			obj.name = i.ToString();
			ChildObjList.Add(obj);
			// The fourth row's button becomes the tutorial target when a NewbieObject is present.
			if (i == 3 && _newbieObject) {
				CardMaterialChild c = obj.GetComponent<CardMaterialChild>();
				 _newbieObject.SetObj(0,c.BtnObj.gameObject);
			}
			this.list = list;
		}
		
		ScrollViewComp.ResetPosition();
		// The rows are named "0" to "6", single digits, so alphabetical order equals index order.
		WrapContentComp.SortAlphabetically();
		
		if (list.Count <= ChildObjList.size)
			WrapContentComp.enabled = false;
		
		for (int i = 0; i < ChildObjList.size; i++) {
			if (i >= list.Count){
				ChildObjList[i].SetActive(false);
			}else{
				RenewChild(ChildObjList[i], i);
			}
		}

		// Deferred one frame so the rows built above are in place before the tutorial check looks
		// for its target.
		App.runAtNextFrame(()=>{
			NewbieView.RunAndCheckNewbie(NewbieUIKind.CardList, _newbieObject);
		});
	}

	/// <summary>
	/// Called both by CreateChild and by the wrap callback. Stores realIndex on the row, then
	/// chooses the button text and state through func.
	/// </summary>
	public void RenewChild(GameObject obj, int realIndex)
	{
		CardMaterialChild listchild = obj.GetComponent<CardMaterialChild>();
		listchild.dataIndex = realIndex;
		// The wrap hands every row an index, also the rows past a short list; those are hidden, as
		// CreateChild hides them.
		if (realIndex >= list.Count) {
			obj.SetActive(false);
			return;
		}
		if (func(this.list[realIndex].Serial)){
			SetData(listchild, list[realIndex], disabletext, false, mBtnAct, mExitAct);
		}else{
			SetData(listchild, list[realIndex], enabletext, true, mBtnAct, mExitAct);
		}
	}

	#endregion

	// SetList
	private void SetData(CardMaterialChild listchild, CardInfo info, string btnText, bool btnEnable, Action<int> btnact, Action exitact)
	{
		listchild.mSerial = info.Serial;
		listchild.CheckObj.SetActive(false);
		Util.enableButton(listchild.BtnComp.gameObject, btnEnable);
		listchild.BtnLbl.text = btnText;
		listchild.mBtnAct = btnact;
		listchild.mExitAct = exitact;
		CardDataController.SetCardNameLabel(info,listchild.NameLbl,null);
		listchild.RankGroup.SetCardRankSp(info.data);
		listchild.LvLbl.text = info.Lv.ToString();
		listchild.IconLv.text = string.Format("+{0}", info.RankValue);
		listchild.BattlePowerLbl.text = string.Format(GlobalString.Text_BattlePowerValueChange, info.FightingPoint);
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName, listchild.IconSp);
		CardDataController.SetFrame(eFrameSpKind.card, info.data.Rank, listchild.IconFrameSp);
		listchild.InfoLbl.text = string.Empty;


		if (eCurUIKind == eUIKind.cardList) {
			if (teamDataList.ContainsKey(info.data.FriendshipIdx)) {
				listchild.FriendshipInfoLbl.text = string.Format(GlobalString.Text_TeamMemberFriendshipInfo, teamDataList[info.data.FriendshipIdx]);
				listchild.FriendshipLbl.text = GlobalString.EquipmentRemind_ListFriendship;
				listchild.FriendshipLbl.gameObject.SetActive(true);
			} else {
				listchild.FriendshipInfoLbl.text = string.Empty; 
				listchild.FriendshipLbl.gameObject.SetActive(false);
			}
		}

	}
}

/// <summary>
/// Holds the view and the card data until preload runs.
/// </summary>
public class CardListPresenter
{
	private ICardList view;
	private List<CardInfo> datalist;
	
	public CardListPresenter(ICardList view, List<CardInfo> datalist)
	{
		this.view = view;
		this.datalist = datalist;
	}
	
	/// <summary>
	/// Polls once per frame until the background load reports done. Then it asks the view to apply
	/// the cached background, gather friendship data and build its rows. This order lets rows read
	/// teamDataList.
	/// </summary>
	public IEnumerator preload()
	{
		bool backgroundLoaded = false;
		
		AssetLoader.loadUiBackground("UI_bg_player", (Texture2D texture) => {
			backgroundLoaded = true;
		});
		
		// Wait until all resources are loaded
		while (!backgroundLoaded) {
			yield return null;
		}
		
		view.ChangeBackground("UI_bg_player");
		view.SetFriendShipData();
		view.CreateChild(datalist);
	}
}
