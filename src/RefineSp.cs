/*
 * Runs a single refine panel shared by cards and equipment, created on first demand under "UI
 * Root" and forgotten again in OnDestroy. CreateShowData builds a card or equipment presenter and
 * stores the presenter's Init coroutine and refine callback on the view. Start later hands that
 * coroutine to View and routes the refine button through DoRefineSp to the stored callback.
 * SetCardData and SetEquipmentData each fill a current-versus-next comparison, the material slots
 * (red counts when short), the cost label and the arrows, which animate only when every listed
 * material suffices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RefineSp : MonoBehaviour, IRefineSp {
	public GameObject CurEquip;
	public UILabel CurLvLimit;
	public StarGroup CurRankGroup;
	public UITexture CurIconSp;
	public UISprite CurFrameSp;
	public UILabel CurName;
	public UILabel CurRankValue;
	public GameObject ResEquip;
	public UILabel ResLvLimit;
	public StarGroup ResRankGroup;
	public UITexture ResIconSp;
	public UISprite ResFrameSp;
	public UILabel ResName;
	public UILabel ResRankValue;
	public IconSet[] MaterialObj;
	public GameObject RefineSpObj;
	public UILabel RefinSpBtnLbl;
	public UILabel CostLbl;
	public UISpriteAnimation[] ArrowAniSp;
	public UISprite[] ArrowSp;
	public UISprite ArrowBgSp;
	public UISprite IconBtnPic;

	public UISprite IconBgL;
	public UISprite IconBgR;

	public UITexture BgTexture;

	/// <summary>
	/// Coroutine from the presenter's Init; Start passes it to View, so it has to be assigned
	/// before Start runs, as CreateShowData does right after instantiation.
	/// </summary>
	IEnumerator OnPreloadAct;
	/// <summary>
	/// Cached panel instance; cleared in OnDestroy so the next Instance access loads and
	/// instantiates the prefab again.
	/// </summary>
	private static RefineSp mInstance;
	private IView view;

	private NewbieObject _newbieObject;

	/// <summary>
	/// Raised by DoRefineSp; CreateShowData assigns it with "=", replacing any handler stored by an
	/// earlier call.
	/// </summary>
	public event Action OnRefineSpAct;

	// Use this for initialization
	void Start () {
		UIEventListener.Get (RefineSpObj).onClick = DoRefineSp;
		_newbieObject = gameObject.GetComponent<NewbieObject>();
		view = new View (gameObject, string.Empty, null, OnPreloadAct);
	}

	private void OnDestroy(){
		mInstance = null;
	}

	/// <summary>
	/// Lazily loads the prefab and adds it as a child of "UI Root"; returns null, after logging,
	/// when either the load or the instantiation fails.
	/// </summary>
	private static RefineSp Instance {
		get { 
			if(mInstance == null){
				GameObject uiRoot = GameObject.Find("UI Root");
				var go = Resources.Load("UI/Card/RefineSp") as GameObject;
				if(go == null){
					Util.LogError("could not load refineSp prefab");
					return null;
				}
				GameObject cp = NGUITools.AddChild(uiRoot, go);
				if(cp == null){
					Util.LogError("could not instantiate refineSp view");
					return null;
				}
				mInstance = cp.GetComponent<RefineSp>();
			}

			return mInstance;
		}
	}

	/// <summary>
	/// The presenter type depends on iscard; both receive the serial and the refine action and
	/// supply the preload coroutine and refine handler stored on the view.
	/// </summary>
	public static void CreateShowData(int serial, bool iscard, bool btnEnable, Action<int> refinespact, Action exitact){
		var view = Instance;
		if(iscard) {
			var pre = new CardRefineSpPresenter(view, serial, refinespact);
			view.OnPreloadAct = pre.Init ();
			view.OnRefineSpAct = pre.OnRefineSpAct;
		}
		else{   
			var pre = new EquipmentRefineSpPresenter(view, serial, refinespact);   
			view.OnPreloadAct = pre.Init();
			view.OnRefineSpAct = pre.OnRefineSpAct;
         }
	}

	/// <summary>
	/// Only toggles an existing panel and never creates one, so it is a no-op before CreateShowData
	/// or after destruction.
	/// </summary>
	public static void SetUIActive(bool isShow){
		if(mInstance == null)
			return;

		mInstance.gameObject.SetActive (isShow);
	}

	public void SetNewbie(NewbieUIKind kind){
		NewbieView.RunAndCheckNewbie (kind, _newbieObject);
	}

	public void SetTitle(string title){
		view.ShowBackTitle (title);
	}

	public void ChangeBackground(string filename){
		BgTexture.mainTexture = AssetLoader.getCachedUiBackground (filename);
	}

	private void SetArrow(bool isFlash){
		ArrowBgSp.gameObject.SetActive (isFlash);
		StartCoroutine (SetArrowAni (isFlash));
	}

	/// <summary>
	/// When flashing, each arrow switches to its lit sprite and its animation starts 0.1 s after
	/// the previous one, so three arrows start at 0.1, 0.2 and 0.3 s. When not flashing, every
	/// arrow goes dark in the same frame. ArrowAniSp must be at least as long as ArrowSp.
	/// </summary>
	private IEnumerator SetArrowAni(bool isFlash){
		for(int i = 0; i < ArrowSp.Length; i++){
			ArrowAniSp [i].enabled = false;
			if (isFlash) {
				ArrowSp [i].spriteName = "arrows_on";
				yield return new WaitForSeconds (0.1f);
				ArrowAniSp [i].enabled = true;
			} else {
				ArrowSp [i].spriteName = "arrows_off";
				continue;
			}
		}
	}

	public void SetIconBg(string spName){
		IconBgL.spriteName = spName;
		IconBgR.spriteName = spName;
	}

	public void SetIconBtnPic(bool IsActive){
		IconBtnPic.gameObject.SetActive (IsActive);
	}

	public void SetRefineSpBtnLbl(string str){
		RefinSpBtnLbl.text = str;
	}

	/// <summary>
	/// The result side is filled only when RankUpNextID is non-zero; otherwise the Res widgets keep
	/// whatever they showed before. The cost is shown red when it exceeds the player's coins, for
	/// example a cost of 5000 against 3000 coins.
	/// </summary>
	public void SetEquipmentData(ItemInfo CurInfo){
		UIEventListener.Get (CurEquip).onClick = delegate(GameObject obj) {
			ItemHintView.CreateShowDataByID(CurInfo.ID, CurInfo.SubData.Level, CurInfo.SubData.RankValue, null, false);
		};
		CardDataController.SetEquipLimitLvInfo(CurInfo, CurLvLimit);  
		CurRankGroup.SetEquipRankSp(CurInfo.equipmentData);
		CardDataController.SetItemNameLabel(CurInfo, CurName);
		CurRankValue.text = string.Format("+{0}", CurInfo.SubData.RankValue);
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, CurInfo.itemData.Icon, CurIconSp);
		CardDataController.SetFrame(eFrameSpKind.item, CurInfo.equipmentData.BaseRank, CurFrameSp);
		if (CurInfo.equipmentData.RankUpNextID != 0) {
			// The preview keeps the current level but shows rank value 0, so its label reads "+0".
			ItemInfo resInfo = new ItemInfo ();
			resInfo.ID = CurInfo.equipmentData.RankUpNextID;
			SubItemData subData = new SubItemData ();
			subData.Level = CurInfo.SubData.Level;
			subData.RankValue = 0;
			resInfo.SubData = subData;
			UIEventListener.Get (ResEquip).onClick = delegate(GameObject obj) {
				ItemHintView.CreateShowDataByID(resInfo.ID, resInfo.SubData.Level, resInfo.SubData.RankValue, null, false);
			};
			CardDataController.SetEquipLimitLvInfo(resInfo, ResLvLimit);  
			ResRankGroup.SetEquipRankSp(resInfo.equipmentData);
			CardDataController.SetItemNameLabel(resInfo, ResName);
			ResRankValue.text = string.Format("+{0}", resInfo.SubData.RankValue);
			ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, resInfo.itemData.Icon, ResIconSp);
			CardDataController.SetFrame(eFrameSpKind.item, resInfo.equipmentData.BaseRank, ResFrameSp);
		}
		SetArrow (CheckEnoughShowData (CurInfo));
		int playerGold = DataStore.GetEquipRefineCost (CurInfo.equipmentData.BaseRank, 9);
		if(playerGold > (long)DataStore.player.GameCoin){
			CostLbl.text = string.Format("[ff0000]{0}[-]", playerGold);
		}else{
			CostLbl.text = playerGold.ToString();
		}
	}

	/// <summary>
	/// A null RankUpProp empties every slot and reports a shortage. A slot past the end of the
	/// array, or one with ID 0, is emptied but does not count as a shortage. Otherwise the slot
	/// shows "have/need", and with 3 owned against 5 needed it shows a red "3/5" and the method
	/// returns false.
	/// </summary>
	private bool CheckEnoughShowData(ItemInfo CurInfo){
		bool IsEnough = true;
		for (int i = 0; i < MaterialObj.Length; i++) {
			if (CurInfo.equipmentData.RankUpProp == null){
				MaterialObj [i].SetEmptyData (eFrameSpKind.item);
				IsEnough = false;
			} else if (i >= CurInfo.equipmentData.RankUpProp.Length || CurInfo.equipmentData.RankUpProp[i].ID == 0) {
				MaterialObj [i].SetEmptyData (eFrameSpKind.item);
			} else {
				// Copied to a local so each click handler captures its own item ID rather than the
				// shared loop index.
				int hintID = CurInfo.equipmentData.RankUpProp[i].ID;
				UIEventListener.Get(MaterialObj[i].gameObject).onClick = delegate(GameObject obj) {
					ItemHintView.CreateShowDataByID(hintID, 1, 0, null, false);
				};
				ItemData daItem = DataStore.GetItemData(CurInfo.equipmentData.RankUpProp[i].ID);
				string materialName = CardDataController.GetNameColor((byte)daItem.Rare, daItem.Name);
				int playerItemNum = DataStore.player.GetItemNum(CurInfo.equipmentData.RankUpProp[i].ID);
				if(playerItemNum < CurInfo.equipmentData.RankUpProp[i].Num){
					IsEnough = false;
					MaterialObj [i].SetData(daItem.Icon, materialName, string.Format("[ff0000]{0}/{1}[-]", playerItemNum, CurInfo.equipmentData.RankUpProp[i].Num), (byte)daItem.Rare, ResourceMgr.IconKind.IK_PROP, false);
				}else{
					MaterialObj [i].SetData(daItem.Icon, materialName, string.Format("{0}/{1}",playerItemNum, CurInfo.equipmentData.RankUpProp[i].Num), (byte)daItem.Rare, ResourceMgr.IconKind.IK_PROP, false);
				}
			}
		}

		return IsEnough;
	}

	/// <summary>
	/// Mirrors SetEquipmentData for cards. The cost here is written before the result side. The
	/// arrow state comes from SetCardPropInfo at the end.
	/// </summary>
	public void SetCardData(CardInfo CurInfo){
		UIEventListener.Get (CurEquip).onClick = delegate(GameObject obj) {
			CardDataController.ShowCardHint(CurInfo.Serial);
		};
		CardDataController.SetCardLimitLvInfo(CurInfo, CurLvLimit);  
		CurRankGroup.SetCardRankSp(CurInfo.data);
		CardDataController.SetCardNameLabel(CurInfo, CurName);
		CurRankValue.text = string.Format("+{0}", CurInfo.RankValue);
		int playerGold = DataStore.GetCardRefineCost (CurInfo.data.Rank, 9);
		if(playerGold > (long)DataStore.player.GameCoin){
			CostLbl.text = string.Format("[ff0000]{0}[-]", playerGold);
		}else{
			CostLbl.text = playerGold.ToString();
		}
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, CurInfo.data.RoleTextureName, CurIconSp);
		CardDataController.SetFrame (eFrameSpKind.card, CurInfo.data.Rank, CurFrameSp);
		if (CurInfo.data.RankUpIdx != 0) {
			// The next-rank preview copies level and equipment from the current card. Its hint
			// shows a one-element list starting at index 0.
			CardInfo resInfo = new CardInfo ();
			resInfo.ID = CurInfo.data.RankUpIdx;
			resInfo.Lv = CurInfo.Lv;
			resInfo.Equipment = CurInfo.Equipment;
			List<CardInfo> hintData = new List<CardInfo>();
			hintData.Add(resInfo);
			UIEventListener.Get (ResEquip).onClick = delegate(GameObject obj) {
				CardDetailHint.CreateShowData (hintData, DataStore.player.Team, 0, null, null);
			};
			CardDataController.SetCardLimitLvInfo(resInfo, ResLvLimit);  
			ResRankGroup.SetCardRankSp(resInfo.data);
			CardDataController.SetCardNameLabel(resInfo, ResName);
			ResRankValue.text = string.Format("+{0}", resInfo.RankValue);
			ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, resInfo.data.RoleTextureName, ResIconSp);
			CardDataController.SetFrame (
				eFrameSpKind.card, resInfo.data.Rank, ResFrameSp);
		}
		SetCardPropInfo (CurInfo);
	}

	/// <summary>
	/// Applies the same slot rules as CheckEnoughShowData, but to the material table looked up by
	/// the card's RankUpItem, and sets the arrows itself.
	/// </summary>
	private void SetCardPropInfo(CardInfo CurInfo){
		CardRefinePropData cardProp = DataStore.GetCardReinfeProp (CurInfo.data.RankUpItem);
		bool IsEnough = true;
		for (int i = 0; i < MaterialObj.Length; i++) {
			if (cardProp == null){
				MaterialObj [i].SetEmptyData (eFrameSpKind.item);
				IsEnough = false;
			} else if (i >= cardProp.Prop.Length || cardProp.Prop[i].ID == 0) {
				MaterialObj[i].SetEmptyData(eFrameSpKind.item);
			} else {
				int hintID = cardProp.Prop[i].ID;
				UIEventListener.Get(MaterialObj[i].gameObject).onClick = delegate(GameObject obj) {
					ItemHintView.CreateShowDataByID(hintID, 1, 0, null, false);
				};
				ItemData daItem = DataStore.GetItemData(cardProp.Prop[i].ID);
				string materialName = CardDataController.GetNameColor((byte)daItem.Rare, daItem.Name);
				int playerItemNum = DataStore.player.GetItemNum(cardProp.Prop[i].ID);
				if(playerItemNum < cardProp.Prop[i].Num){
					IsEnough = false;
					MaterialObj[i].SetData(daItem.Icon, materialName, string.Format("[ff0000]{0}/{1}[-]", playerItemNum, cardProp.Prop[i].Num), (byte)daItem.Rare, ResourceMgr.IconKind.IK_PROP, false);
				}else{
					MaterialObj[i].SetData(daItem.Icon, materialName, string.Format("{0}/{1}",playerItemNum, cardProp.Prop[i].Num), (byte)daItem.Rare, ResourceMgr.IconKind.IK_PROP, false);
				}
			}
		}
		SetArrow (IsEnough);
	}

	/// <summary>
	/// Does nothing when no handler has been assigned yet.
	/// </summary>
	private void DoRefineSp(GameObject obj){
		if(OnRefineSpAct != null){
			OnRefineSpAct();
		}
	}
}
