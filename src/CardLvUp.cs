/*
 * Runs the screen that levels up one card by spending other cards as material, as a single
 * instance built under the UI root. CreateShowData creates or re-shows it and sets the target
 * serial. preload, handed to a View, loads the background, sets the exp limit and draws the
 * target; OnShow redraws on later shows. Materials come from DoAutoAdd or from the CardCombineList
 * screen. In that screen mSelectList and mTotalExp hold the pending choice until DoOkAct commits
 * it into mSelectMaterial and mFinalExp. DoLevelUp sends the materials to the server; on success
 * an animation plays and EndAniAct clears the selection.
 */
#define ENABLE_LOG
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CardLvUp : MonoBehaviour
{
	public UITexture BgTexture;

	public UITexture CardPic;

	public GameObject AutoAddBtnObj;
	public GameObject LevelUpBtnObj;

	public UIButton AutoAddBtnComp;

	public UILabel AutoAddBtnLbl;
	public UILabel LevelUpBtnLbl;

	public GameObject SelectMaterialBtnObj;
	public UIButton LevelUpBtnComp;

	public UISprite ExpAfSp;
	public UISprite ExpCurSp;
	public UISprite ExpBgSp;

	public UILabel LvBefLbl;
	public UILabel LvAfLbl;
	public UILabel PowerTitleLbl;
	public UILabel HpTitleLbl;
	public UILabel IntelligentTitleLbl;
	public UILabel MpTitleLbl;
	public UILabel SpeedTitleLbl;
	public UILabel GetExpTitleLbl;
	public UILabel NextLvExpTitleLbl;
	public UILabel GetExpValueLbl;
	public UILabel NextLvExpValueLbl;
	public UILabel[] ValueLblBef;
	public UILabel[] ValueLblAf;
	public UITexture[] MaterialSp;
	public UISprite[] MaterailFrame;
	public UILabel[] MaterialLbl;
	public GameObject NormalGroup;
	public GameObject LimitGroup;
	public UILabel LimitLbl;

	private Color32 ExpBar_Af = new Color32(0x4F, 0xDC, 0x44, 0xff);
	private Color32 ExpBar_Cur = new Color32(0x00, 0xB5, 0xff, 0xff);

	/// <summary>
	/// Exp of the pending picks in the combine list, capped at LvRange; reset to 0 on cancel or
	/// commit.
	/// </summary>
	private int mTotalExp = 0;
	/// <summary>
	/// Exp of the committed materials; drives the preview in SetValue and is passed to the result
	/// animation.
	/// </summary>
	private int mFinalExp = 0;
	/// <summary>
	/// -1 means no target yet, and OnShow does nothing until CreateShowData sets one.
	/// </summary>
	private int mSerial = -1;
	private IView view;

	/// <summary>
	/// Working selection while the combine list is open; DoAutoAdd also appends to it.
	/// </summary>
	private List<sSelectObj> mSelectList = new List<sSelectObj>();
	/// <summary>
	/// Committed materials, at most MAX_SELECT_NUM, shown in the slots and sent on level up.
	/// </summary>
	private List<sSelectObj> mSelectMaterial = new List<sSelectObj>();
	private List<CardInfo> mCardList = new List<CardInfo>();
	private const int MAX_SELECT_NUM = 5;
	/// <summary>
	/// Total exp at the card's level limit, set by SetInitValue; DoAutoAdd stops the gain at this
	/// point.
	/// </summary>
	private int limitExp = 0;
	/// <summary>
	/// Width a full exp bar gets; both bars are scaled to it.
	/// </summary>
	private int mExpBarLength = 445;
	/// <summary>
	/// Exp still missing to reach the level limit, computed when the combine list opens.
	/// </summary>
	private int LvRange = 0;

	/// <summary>
	/// Set when a pick is made after the cap was already reached; SetWarningMsg then shows the
	/// limit warning.
	/// </summary>
	private bool isSelectLimitLv = false;
	/// <summary>
	/// Material cards captured by DoLevelUp, whose serials AskLvUp sends and which are handed to
	/// the animation.
	/// </summary>
	private BetterList<CardInfo> effectList = new BetterList<CardInfo>();
	private NewbieObject _newbieObject;

	/// <summary>
	/// One chosen material: its serial and the exp it gives. It starts as serial -1 and exp 0.
	/// </summary>
	class sSelectObj
	{
		public int serial;
		public int exp;
		public byte isTmp;
		public sSelectObj()
		{
			serial = -1;
			exp = 0;
			isTmp = 1;
		}
	}

	void Start()
	{
		ExpAfSp.color = ExpBar_Af;
		ExpCurSp.color = ExpBar_Cur;

		PowerTitleLbl.text = GlobalString.Text_EffectStr;
		HpTitleLbl.text = GlobalString.Text_EffectHP;
		IntelligentTitleLbl.text = GlobalString.Text_EffectInt;
		MpTitleLbl.text = GlobalString.Text_EffectMP;
		SpeedTitleLbl.text = GlobalString.Text_EffectSP14;
		AutoAddBtnLbl.text = GlobalString.Button_AutoAddCharacter;
		LevelUpBtnLbl.text = GlobalString.Button_LevelUp;
		GetExpTitleLbl.text = GlobalString.GetExp;
		NextLvExpTitleLbl.text = GlobalString.NextLvExp;

		UIEventListener.Get(SelectMaterialBtnObj).onClick += DoSelectMaterial;

		if (_newbieObject == null) {
			_newbieObject = this.gameObject.GetComponent<NewbieObject>();
		}

		// OnShow is subscribed so the screen redraws whenever the View shows it again.
		IEnumerator coroutine = preload();
		view = new View(gameObject, GlobalString.Title_LevelUp, null, coroutine);
		view.OnShow += OnShow;
	}

	private static CardLvUp cardLvUp = null;

	void OnDestroy()
	{
        // Stops the alternating display and clears the static reference, so the next
        // CreateShowData builds a new instance.
        StopCoroutine("ShowValueGroup");
        cardLvUp = null;
	}
	
	/// <summary>
	/// Waits for the background, then sets limitExp and draws the target. The tutorial check waits
	/// one more frame and is then deferred again.
	/// </summary>
	IEnumerator preload()
	{
		bool backgroundLoaded = false;
		
		AssetLoader.loadUiBackground("UI_bg_player", (Texture2D texture) =>
		                                             {
			BgTexture.mainTexture = texture;
			backgroundLoaded = true;
		});
		
		// Wait until all resources are loaded
		while (!backgroundLoaded)
		{
			yield return null;
		}


		SetInitValue();
		SetData(mSerial);

		yield return null;
		App.runAtNextFrame(SetNewbie);
	}



	/// <summary>
	/// If the target serial is not found, limitExp keeps its previous value.
	/// </summary>
	void SetInitValue()
	{
		CardInfo targetInfo = DataStore.player.GetCardInfo(mSerial);
		if (targetInfo == null)
			return;
		
		limitExp = DataStore.GetCardTotalExp(targetInfo.data.ExpModel, targetInfo.data.LevelLimit, 0);
	}

	/// <summary>
	/// Shows the normal level-up controls, or, when isActive is false, the limit group with the
	/// limit text.
	/// </summary>
	void SetNormalGroupActive(bool isActive, string str = "")
	{
		NormalGroup.SetActive(isActive);
		LimitGroup.SetActive(!isActive);
		if (!isActive)
			LimitLbl.text = GlobalString.CardLvLimit;
	}


	#region UI Interface

	/// <summary>
	/// Runs only once a target is set. Redraws through the static instance, restarts the
	/// before/after display, runs the tutorial check and shows the limit warning if it applies.
	/// </summary>
	private void OnShow()
	{
		if (mSerial == -1)
			return;

		if (gameObject)
			gameObject.SetActive(true);
		cardLvUp.SetData(mSerial);
		
		switchValueGroup();
		
		SetNewbie();
		SetWarningMsg();
	}

	private void SetWarningMsg()
	{
		CardInfo targetInfo = DataStore.player.GetCardInfo(mSerial);
		if (targetInfo == null)
			return;
		
		if (isSelectLimitLv){
			CentralMsg.ShowMsg(GlobalString.Msg_LvLimitWarning);
		}
	}

	/// <summary>
	/// With committed materials, restarts the coroutine that alternates before and after values,
	/// starting on the before side. Without materials, it stops the coroutine and shows only the
	/// before values. The coroutine is started by name because StopCoroutine with a string only
	/// stops coroutines started that way.
	/// </summary>
	private void switchValueGroup()
	{
		if (mSelectMaterial.Count > 0)
		{
			StopCoroutine("ShowValueGroup");
			valueGroupActive = true;
			StartCoroutine("ShowValueGroup");
		}
		else
		{
			StopCoroutine("ShowValueGroup");
			BeforeValueGroup.SetActive(true);
			AfterValueGroup.SetActive(false);
		}
	}


	
	/// <summary>
	/// The first call instantiates the prefab under UI Root and caches its component; later calls
	/// re-activate the existing one. The serial is set last, so a failed load returns without a
	/// target.
	/// </summary>
	static public void CreateShowData(int serial)
	{
		if (cardLvUp == null)
		{
			GameObject goUiRoot = GameObject.Find("UI Root");
			GameObject objTemplate = Resources.Load("UI/Card/CardLvUp") as GameObject;
			if (!objTemplate)
			{
				Util.LogError("could not load card detail hint prefab");
				return;
			}
			GameObject goChild = NGUITools.AddChild(goUiRoot, (GameObject)objTemplate);
			if (!goChild)
			{
				Util.LogError("could not instantiate card detail hint");
				return;
			}
			cardLvUp = goChild.GetComponent<CardLvUp>();
			if (!cardLvUp)
			{
				Util.LogError("could not get card detail hint from object");
				return;
			}
		}else{
			SetUIActive(true);
		}


		cardLvUp.mSerial = serial;
		
	}

	void SetNewbie()
	{
		NewbieView.RunAndCheckNewbie(NewbieUIKind.CardLvUpUI, _newbieObject);
	}

	/// <summary>
	/// Loads the card art asynchronously and checks that the picture still exists when the load
	/// returns. Clamps a negative mTotalExp to 0, fills the material slots and values, and shows
	/// the normal group only while Lv is below LevelLimit.
	/// </summary>
	void SetData(int serial)
	{
		CardInfo targetInfo = DataStore.player.GetCardInfo(serial);

		AssetLoader.loadCardTexture(targetInfo.data.RoleTextureName, (Texture2D texture) =>
		                            {
			if (CardPic)
			{
				CardPic.mainTexture = texture;
			}
		});
		
		if (mTotalExp < 0)
			mTotalExp = 0;

		SetMaterial();
		SetValue(targetInfo);

		SetNormalGroupActive(targetInfo.Lv < targetInfo.data.LevelLimit, GlobalString.CardLvLimit);
	}

	/// <summary>
	/// Always shows the current level and five stats. If committed exp is above 0, it clones the
	/// card, adds mFinalExp to the clone only, and shows the clone's level and stats as the after
	/// values. Bar width is ExpValue divided by the exp needed for the level, times the bar length,
	/// capped at full. For example, 300 of 1200 gives floor(0.25 * 445) = 111.
	/// </summary>
	void SetValue(CardInfo info)
	{
		info.CheckLearnSkill();

		int lvExp = DataStore.GetCardExpNeed(info.data.ExpModel, info.Lv);

		LvBefLbl.text = info.Lv.ToString();

		CharacterValues total = info.TotalValues;
		ValueLblBef[0].text = total.iStr.ToString();
		ValueLblBef[1].text = total.iHP.ToString();
		ValueLblBef[2].text = total.iInt.ToString();
		ValueLblBef[3].text = total.iMP.ToString();
		ValueLblBef[4].text = total.iAgi.ToString();
		NextLvExpValueLbl.text = (lvExp - info.ExpValue).ToString();
		if (mFinalExp > 0)
		{
			// The bar ratio below divides by this need, so the preview stops here and the after
			// labels keep what they showed.
			if (lvExp == 0)
			{
				Util.Log("Exp Data == 0");
				return;
			}

			CardInfo newCardInfo = info.clone();
			newCardInfo.AddExp(mFinalExp);
			newCardInfo.ResetTotalValues();
			LvAfLbl.text = newCardInfo.Lv.ToString();
			CharacterValues total2 = newCardInfo.TotalValues;
			ValueLblAf[0].text = total2.iStr.ToString();
			ValueLblAf[1].text = total2.iHP.ToString();
			ValueLblAf[2].text = total2.iInt.ToString();
			ValueLblAf[3].text = total2.iMP.ToString();
			ValueLblAf[4].text = total2.iAgi.ToString();

			int curLen = (int)Mathf.FloorToInt((float)info.ExpValue / lvExp * mExpBarLength);
			if (curLen > mExpBarLength) { curLen = mExpBarLength; }
			ExpCurSp.width = curLen;

			ExpAfSp.gameObject.SetActive(true);
			// The after bar uses the need at the new level, so a clone that gains levels shows
			// only its progress into the last one.
			int newLvExp = DataStore.GetCardExpNeed(info.data.ExpModel, newCardInfo.Lv);
			int futLen = (int)Mathf.FloorToInt((float)newCardInfo.ExpValue / newLvExp * mExpBarLength);
			if (futLen > mExpBarLength) { futLen = mExpBarLength; }
			ExpAfSp.width = futLen;

			GetExpValueLbl.text = mFinalExp.ToString();
		}
		else
		{
			LvAfLbl.text = string.Empty;
			ValueLblAf[0].text = string.Empty;
			ValueLblAf[1].text = string.Empty;
			ValueLblAf[2].text = string.Empty;
			ValueLblAf[3].text = string.Empty;
			ValueLblAf[4].text = string.Empty;

			ExpAfSp.gameObject.SetActive(false);
			int curLen = (int)Mathf.FloorToInt((float)info.ExpValue / lvExp * mExpBarLength);
			if (curLen > mExpBarLength) { curLen = mExpBarLength; }
			ExpCurSp.width = curLen;

			GetExpValueLbl.text = string.Empty;
		}
	}

	/// <summary>
	/// Fills the slots in order from the committed materials. Slots past the count, or whose card
	/// is no longer found, get an empty icon, no text and a rank-0 frame.
	/// </summary>
	void SetMaterial()
	{
		for (int i = 0; i < MaterialLbl.Length; i++)
		{
			if (i < mSelectMaterial.Count)
			{
				CardInfo matInfo = DataStore.player.GetCardInfo(mSelectMaterial[i].serial);
				if (matInfo != null)
				{
					ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, matInfo.data.RoleTextureName, MaterialSp[i]);
					MaterialLbl[i].text = string.Format("+{0}", matInfo.RankValue);

					CardDataController.SetFrame(eFrameSpKind.card, matInfo.data.Rank, MaterailFrame[i]);
					continue;
				}
			}
			MaterialLbl[i].text = string.Empty;
			ResourceMgr.SetEmptyIcon(MaterialSp[i]);
			CardDataController.SetFrame(eFrameSpKind.card, 0, MaterailFrame[i]);
		}
	}

	/// <summary>
	/// Does nothing when no instance exists.
	/// </summary>
	public static void SetUIActive(bool isShow)
	{
		if (cardLvUp == null)
			return;
		
		cardLvUp.gameObject.SetActive(isShow);
	}

	#endregion

	#region Button Action Callback
	/// <summary>
	/// Builds mCardList from the player's cards, leaving out the target, team members, cards that
	/// can't be material or sold, and common materials. The list is then sorted with SortCardWorst.
	/// </summary>
	void GetListData()
	{
		mCardList.Clear();
		foreach (KeyValuePair<int, CardInfo> kp in DataStore.player.Cards)
		{
			if (kp.Key == mSerial)
				continue;
			CardInfo temp = kp.Value.clone();
			if (DataStore.player.IsTeamMember(temp.Serial)) continue;
			if (!temp.CanBeMaterialOrSell()) continue;
			if (temp.IsCommonMaterial) continue;
			mCardList.Add(temp.clone());
		}

		mCardList.Sort(CardDataController.SortCardWorst);
	}

	/// <summary>
	/// Adds candidates in sorted order, skipping cards above rank 2 and cards already chosen, until
	/// five are committed or the limit stops it. It writes straight into mSelectMaterial and
	/// mFinalExp, with no combine list involved. An error sound plays if the slots are full on
	/// entry or nothing was added.
	/// </summary>
	public void DoAutoAdd()
	{

		if (mSelectMaterial.Count >= MAX_SELECT_NUM)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			return;
		}

		
		GetListData();
		int numSelectCard = 0;
		bool noExtraExpSelectCard = false;

		CardInfo targetInfo = DataStore.player.GetCardInfo(mSerial);
		int cardTotalExp = targetInfo.TotalExpValue;
		for (int i = 0; i < mCardList.Count; i++)
		{
			if (mSelectMaterial.Count >= MAX_SELECT_NUM) break;

			CardInfo info = mCardList[i];
			if (info.data != null)
			{
				if(info.data.Rank >2)
					continue;
			}

			int index = mSelectMaterial.FindIndex(
				delegate (sSelectObj t)
				{
					return t.serial == info.Serial;
				}
				);
			if (index > -1)
				continue;
			
			sSelectObj finalObj = new sSelectObj();
			finalObj.serial = info.Serial;
			finalObj.exp = info.GetCardLvUpMaterialExp();
			// The first card that would reach the limit is still taken, with the gain pinned to
			// the room left below limitExp; the next such card ends the loop. For example, with a
			// limit of 1000, a card total of 600 and materials of 300 each, the first card brings
			// the gain to 300, the second sets it to 400, and a third is not added.
			if (cardTotalExp + mFinalExp + finalObj.exp >= limitExp)
			{
				if (noExtraExpSelectCard == true)
				{
					break;
				}
				else
				{
					noExtraExpSelectCard = true;
					mFinalExp = limitExp - cardTotalExp;
				}
			}
			else
			{
				mFinalExp += finalObj.exp;
			}
			numSelectCard++;
			mSelectList.Add(finalObj);
			mSelectMaterial.Add(finalObj);
		}

		if (numSelectCard == 0)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			CentralMsg.ShowMsg(GlobalString.Text_NoMaterialCanBeAdd);
		}
		else
		{
			App.playSound(AudioBox.instance.Take01Sound);
		}
		SetData(mSerial);
		switchValueGroup();
	}

	/// <summary>
	/// Needs the card to pass CheckCardLvUp and at least one material. Captures the material cards
	/// in effectList. If any has rank 3 or above, AskLvUp is passed as the callback of an OK/Cancel
	/// box; otherwise AskLvUp runs at once.
	/// </summary>
	public void DoLevelUp()
	{
		CardInfo info = DataStore.player.GetCardInfo(mSerial);
		if (CardDataController.CheckCardLvUp(info, true) == false)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			return;
		}

		if (mSelectMaterial.Count == 0)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			return;
		}

		effectList.Clear();
		bool haveRankThreeCard = false;
		for (int i = 0; i < mSelectMaterial.Count; i++)
		{
			CardInfo c = DataStore.player.GetCardInfo(mSelectMaterial[i].serial);
			effectList.Add(c);
			if (c.data.Rank >= 3)
			{
				haveRankThreeCard = true;
			}
		}

		if (haveRankThreeCard)
		{
			SimpleMsgBox.ShowMsg(GlobalString.CardLvUpCheckMsg,
								  AskLvUp,
								  null, 
								  SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, 
								  string.Empty, 
								  string.Empty);
		}
		else
		{
			AskLvUp();
		}
		App.playSound(AudioBox.instance.Magic01Sound);
	}

	/// <summary>
	/// Counts only team members; for other cards, and for null, it gives 0, so the shown power
	/// change is 0.
	/// </summary>
	int GetBattlePower(CardInfo info)
	{
		if (info == null)
		{
			return 0;
		}
		if (!DataStore.player.IsTeamMember(info.Serial))
		{
			return 0;
		}
		return info.FightingPoint;
	}

	/// <summary>
	/// Sends the target and material serials to the server. On SUCCESS it computes the power change
	/// against the value from before the call. It then hides this screen and starts the animation
	/// with copies of the card before and after, passing EndAniAct to clear the selection. Any
	/// other result leaves the screen as it was.
	/// </summary>
	void AskLvUp()
	{
		CardInfo befinfo = DataStore.player.GetCardInfo(mSerial);
		if (befinfo == null)
		{
			return;
		}

		int[] matList = new int[effectList.size];
		for (int i = 0; i < effectList.size; i++)
		{
			matList[i] = effectList[i].Serial;
		}

		int oldBattlePower = GetBattlePower(befinfo);

		ServerProxy.upgradeCardLv(
			mSerial,
			   matList,
			result =>
			{
				if (result == Result.SUCCESS)
				{
					CardInfo afinfo = DataStore.player.GetCardInfo(mSerial);

					int newBattlePower = GetBattlePower(afinfo);
					newBattlePower -= oldBattlePower;

					SetUIActive(false);
					CardLvUpAniView.CreateShowData(
						new CardInfo[2] { befinfo.clone(), afinfo.clone() }, 
						mFinalExp, 
						effectList, 
						EndAniAct, 
						() => BattlePowerValueUI.ShowMsg(newBattlePower)
					);
				}
			}
		);
		
	}

	/// <summary>
	/// Clears all selection state and the limit flag, so the next show starts with no materials.
	/// </summary>
	void EndAniAct()
	{
		isSelectLimitLv = false;
		mTotalExp = 0;
		mFinalExp = 0;
		mSelectMaterial.Clear();
		mSelectList.Clear();
	}

	#endregion

	/// <summary>
	/// Hides this screen and opens the combine list on a copy of the committed choice: mSelectList
	/// from mSelectMaterial, mTotalExp from mFinalExp. LvRange is the exp left to the level limit;
	/// for example, a limit total of 1000 with 600 held gives 400.
	/// </summary>
	void DoSelectMaterial(GameObject obj)
	{
		SetUIActive(false);
		GetListData();
		mSelectList.Clear();
		for (int i = 0; i < mSelectMaterial.Count; i++)
		{
			mSelectList.Add(mSelectMaterial[i]);
		}

		CardInfo targetInfo = DataStore.player.GetCardInfo(mSerial);

		LvRange = DataStore.GetCardTotalExp(targetInfo.data.ExpModel, targetInfo.data.LevelLimit, 0) - targetInfo.TotalExpValue;
		mTotalExp = mFinalExp;
		CardCombineList.CreateShowData(mCardList,
								  CheckCanSelect,
								  CheckIsSelect,
								  CombineSelectCard,
								  DoExitAct,
								  DoOkAct);
	}

	/// <summary>
	/// Lets the combine list know whether another pick still fits under MAX_SELECT_NUM.
	/// </summary>
	bool CheckCanSelect()
	{
		if (mSelectList.Count >= MAX_SELECT_NUM)
		{
			return false;
		}
		return true;
	}

	bool CheckIsSelect(int serial)
	{
		int index = mSelectList.FindIndex(
					delegate (sSelectObj t)
					{
						return t.serial == serial;
					}
					);

		return !(index == -1);
	}

	/// <summary>
	/// Adds or removes a pick and keeps mTotalExp capped at LvRange; a serial already picked is not
	/// added twice, and removing an unknown serial does nothing. Removing from a capped total
	/// rebuilds the sum from the remaining picks, since the capped value no longer shows what was
	/// dropped. An uncapped total just subtracts. For example, with LvRange 400, picks of 300 and
	/// 300 cap the total at 400, and removing one rebuilds it as 300.
	/// </summary>
	void SelectCard(int serial, bool isSelect, int exp, byte istmp)
	{
		int index = mSelectList.FindIndex(
					delegate (sSelectObj t)
					{
						return t.serial == serial;
					}
					);

		isSelectLimitLv = false;

		if (isSelect)
		{
			if (index == -1)
			{
				sSelectObj obj = new sSelectObj();
				obj.serial = serial;
				obj.exp = exp;
				obj.isTmp = istmp;
				mSelectList.Add(obj);

				if (mTotalExp >= LvRange)
				{
					isSelectLimitLv = true;
				}
				mTotalExp += exp;
				if (mTotalExp > LvRange)
				{
					mTotalExp = LvRange;
				}
			}
		}
		else
		{
			if (index > -1)
			{
				mSelectList.RemoveAt(index);

				if (mTotalExp >= LvRange)
				{
					mTotalExp = 0;
					for (int i = 0; i < mSelectList.Count; i++)
					{
						mTotalExp += mSelectList[i].exp;
					}

					if (mTotalExp - exp >= LvRange)
					{
						isSelectLimitLv = true;
					}

					if (mTotalExp > LvRange)
					{
						mTotalExp = LvRange;
					}
				}
				else
				{
					mTotalExp -= exp;
				}
			}
		}
	}

	/// <summary>
	/// Callback from the combine list; after each change it updates the pick count and exp shown
	/// there.
	/// </summary>
	private void CombineSelectCard(int serial, bool isSelect, int exp)
	{
		SelectCard(serial, isSelect, exp, 1);
		CardCombineList.SetNumExpLabel(mSelectList.Count, mTotalExp);
	}


	/// <summary>
	/// Cancel throws away the pending picks and keeps the committed materials.
	/// </summary>
	private void DoExitAct()
	{
		mSelectList.Clear();
		mTotalExp = 0;
	}

	/// <summary>
	/// mFinalExp takes the capped pending total. The working list is then copied over and cleared.
	/// </summary>
	private void DoOkAct()
	{
		//	Save select data into mSelectMaterial

		mFinalExp = mTotalExp;

		mSelectMaterial.Clear();
		for (int i = 0; i < mSelectList.Count; i++)
		{
			mSelectMaterial.Add(mSelectList[i]);
		}
		mSelectList.Clear();
		mTotalExp = 0;
	}

	/// <summary>
	/// Group to show as before values on the next tick; switchValueGroup resets it to true so each
	/// cycle starts on the before side.
	/// </summary>
	bool valueGroupActive = true;
	public GameObject AfterExpBar;
	public GameObject BeforeValueGroup;
	public GameObject AfterValueGroup;
	/// <summary>
	/// Loops until stopped, switching every second between the before group and the after values
	/// with their exp bar.
	/// </summary>
	IEnumerator ShowValueGroup()
	{
		while (true)
		{
			BeforeValueGroup.SetActive(valueGroupActive);
			AfterValueGroup.SetActive(!valueGroupActive);
			AfterExpBar.SetActive(!valueGroupActive);
			valueGroupActive = !valueGroupActive;
			yield return new WaitForSeconds(1.0f);
		}
	}

}
