/*
 * Drives one recommended-sale entry. Init fills the icon, name, price and buttons from a
 * RecommendSaleInfo by its type and by whether it shows after a fight or inside the activity page,
 * then keeps the offer for the countdown. When Init enables the component, LateUpdate calls
 * CallUpdate each frame to refresh the countdown and, for experience offers, unlock the buttons
 * once time is up. Button clicks only raise the public events. BuyItem and GetExp are separate
 * public calls that check the balance, find the offer's index in the player's recommend-sale list
 * and send that index to the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class ActivitiesRecommendSale : MonoBehaviour
{
	public UITexture IconTex;
	public UISprite	FrameSp;
	public UILabel IconLbl;
    public UILabel IconNumLbl;
    public UILabel TimeLbl;

	public UISprite CurrencySprite;
    public UILabel PriceLbl;

    public UILabel ExpLbl;
    public UILabel ExpDoubleLbl;
    public UILabel ExpDoubleExplainLbl;

    public GameObject BtnBuy;
    public GameObject BtnYes;
    public GameObject BtnDouble;

    public GameObject BlockObj;

    /// <summary>
    /// Chooses the layout in Init: AfterFight shows BlockObj and opens a View that CloseView later
    /// closes, while AtActivity hides BtnYes instead.
    /// </summary>
    public enum ActiveState
    { 
        AfterFight,
        AtActivity,
    }

	/// <summary>
	/// Offer last passed to Init; LateUpdate re-reads it every frame, and while it is null
	/// CallUpdate returns at once.
	/// </summary>
	RecommendSaleInfo linkInfo;
	/// <summary>
	/// Set only in the AfterFight layouts; it stays null otherwise, so CloseView then does nothing.
	/// </summary>
	IView view;
    
    /// <summary>
    /// Raised by the click handlers below with no arguments, so subscribers must already know which
    /// offer this entry shows.
    /// </summary>
    public event Action BtnBuyAct;
    public event Action BtnYesAct;
    public event Action BtnDoubleAct;
    public event Action IconAct;

    /// <summary>
    /// Each button is wired only if it is assigned, so a prefab may omit any of them; BlockObj
    /// starts hidden and only the AfterFight layouts show it.
    /// </summary>
    void Awake()
    {
        NGUITools.SetActive(BlockObj, false);

        if (BtnBuy != null)
        {
            EventDelegate.Add(BtnBuy.GetComponent<UIButton>().onClick, DoBtnBuy);
        }
        if (BtnYes != null)
        {
            EventDelegate.Add(BtnYes.GetComponent<UIButton>().onClick, DoBtnYes);
        }
        if (BtnDouble != null)
        {
            EventDelegate.Add(BtnDouble.GetComponent<UIButton>().onClick, DoBtnDouble);
        }

        if (IconTex != null)
        {
            UIEventListener.Get(IconTex.cachedGameObject).onClick = DoIcon;
        }
    }

    /// <summary>
    /// Runs only while the component is enabled, which Init sets from its bUpdate argument; the
    /// result of CallUpdate is ignored here.
    /// </summary>
    void LateUpdate()
    {
        CallUpdate(linkInfo);
    }

    /// <summary>
    /// Refreshes the countdown for setData and returns true only when its time is up and it is not
    /// a TEACH_EXP offer; null input and running timers return false.
    /// </summary>
    public bool CallUpdate(RecommendSaleInfo setData)
    {
        if (setData == null)
        {
            return false;
        }

        // Experience offers have both buttons disabled on every call and re-enabled only in the
        // time-up branch below, so they stay unusable until the countdown ends.
        if (setData.type == RecommendSaleType.TEACH_EXP)
        {
            Util.enableButton(BtnBuy, false);
            Util.enableButton(BtnDouble, false);
        }

        TimeSpan ts;
        // The player store decides whether the offer has expired and hands back the remaining span
        // in ts, which only the else branch uses.
        if (DataStore.player.CheckRecommendTimeUp(setData, out ts))
        {
            TimeLbl.text = GlobalString.Text_ActivityIsTimeUp;
            
            // For an expired experience offer the countdown label and BtnYes are hidden and the
            // two buttons become usable; it returns false, the same as a running timer.
            if (setData.type == RecommendSaleType.TEACH_EXP)
            {
                NGUITools.SetActive(TimeLbl.cachedGameObject, false);
                NGUITools.SetActive(BtnYes, false);
                Util.enableButton(BtnBuy, true);
                Util.enableButton(BtnDouble, true);
                return false;
            }

            return true;
        }
        else
        {
            // Fills the template with the span's components, e.g. 1 day 3 h 5 min 9 s gives 1, 3,
            // 5, 9; whole days go to Days and never add to Hours.
            TimeLbl.text = string.Format(GlobalString.Text_TimeCounter, new object[] { ts.Days, ts.Hours, ts.Minutes, ts.Seconds });
        }

        return false;
    }

	/// <summary>
	/// Throws ArgumentException on null data. bUpdate decides whether LateUpdate keeps the
	/// countdown ticking; CallUpdate still runs once at the end, so the label is filled either way.
	/// Types not listed in the switch get no layout changes.
	/// </summary>
	public void Init(ActiveState state, RecommendSaleInfo setData, bool bUpdate = false)
    {
		if (setData == null)
		{
			throw new ArgumentException();
		}

		enabled = bUpdate;

		linkInfo = setData;

        switch (setData.type)
        {
            case RecommendSaleType.SALE_ITEM:
                // Id is an item id here, a card id for SALE_HERO and the experience amount for
                // TEACH_EXP, so its meaning depends on type.
                ItemData itemData = DataStore.GetItemData(setData.Id);
                
                CardDataController.SetItemTextureWithFrame(itemData, IconTex, FrameSp);

                IconLbl.text = itemData.Name;

                SetCurrency((CurrencyKind)(setData.Currency));

                PriceLbl.text = setData.Price.ToString();

                // The count label is left as it is when Amount is zero or less.
                if (setData.Amount > 0)
                {
                    IconNumLbl.text = setData.Amount.ToString();
                }

                switch (state)
                { 
                    case ActiveState.AfterFight:
                        NGUITools.SetActive(BlockObj, true);
                        view = new View(this.gameObject);
                        break;
                    case ActiveState.AtActivity:
                        // With BtnYes hidden, BtnBuy is moved to x = 0 in its parent's space and
                        // keeps its y and z.
                        Vector3 p = BtnBuy.transform.localPosition;
                        p.x = 0;
                        BtnBuy.transform.localPosition = p;
                        NGUITools.SetActive(BtnYes, false);
                        break;
                }
                break;
            case RecommendSaleType.SALE_HERO:
                CardData cardData = DataStore.GetCardData(setData.Id);
                
                ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, cardData.RoleTextureName, IconTex);
                CardDataController.SetFrame(eFrameSpKind.card, cardData.Rank, FrameSp);

                IconLbl.text = cardData.Name;

                SetCurrency((CurrencyKind)(setData.Currency));

                PriceLbl.text = setData.Price.ToString();

                switch (state)
                {
                    case ActiveState.AfterFight:
                        NGUITools.SetActive(BlockObj, true);
                        view = new View(this.gameObject);
                        break;
                    case ActiveState.AtActivity:
                        Vector3 p = BtnBuy.transform.localPosition;
                        p.x = 0;
                        BtnBuy.transform.localPosition = p;
                        NGUITools.SetActive(BtnYes, false);
                        break;
                }
                break;
            case RecommendSaleType.TEACH_EXP:
                // Shows the base experience and its doubled value, e.g. Id 500 gives 500 and 1000;
                // Price is the cost of doubling, which GetExp compares with the item count it
                // sums.
                ExpLbl.text = setData.Id.ToString();
                ExpDoubleLbl.text = (setData.Id * 2).ToString();
                ExpDoubleExplainLbl.text = string.Format(GlobalString.Text_EXPEventDouble, setData.Price);
                switch (state)
                {
                    case ActiveState.AfterFight:
                        // After a fight, BtnYes is the only one of the three buttons left visible
                        // for experience offers.
                        NGUITools.SetActive(BlockObj, true);
                        view = new View(this.gameObject);
                        NGUITools.SetActive(BtnBuy, false);
                        NGUITools.SetActive(BtnDouble, false);
                        break;
                    case ActiveState.AtActivity:
                        NGUITools.SetActive(BtnYes, false);
                        break;
                }
                break;
            // This type sets no texts, icon or currency; only the layout differs.
            case RecommendSaleType.FriendshipSupport:
                switch (state)
                {
                    case ActiveState.AfterFight:
                        view = new View(this.gameObject);
                        break;
                    case ActiveState.AtActivity:
                        BtnYes.SetActive(false);
                        break;
                }
                break;
        }
		CallUpdate(setData);
	}

	/// <summary>
	/// The sprite is left unchanged when it is missing or the currency kind is not listed.
	/// </summary>
	void SetCurrency(CurrencyKind currencyKind)
	{
		if (CurrencySprite == null)
			return;

		switch ( currencyKind )
		{
		case CurrencyKind.Game:
			CurrencySprite.spriteName = "T_COIN";
			break;
		case CurrencyKind.Pirate:
			CurrencySprite.spriteName = "PIRATE_COIN";
			break;
        case CurrencyKind.Store:
            CurrencySprite.spriteName = "market_coin";
            break;
		}
	}

    /// <summary>
    /// Compares Price with the balance for the raw currency code: 0 game coin, 1 store coin, 2
    /// pirate coin. Any other code returns false, so BuyItem treats it as unaffordable.
    /// </summary>
    bool HaveEnoughMoney(RecommendSaleInfo info)
    {
        switch (info.Currency)
        {
            //游戏币
            case 0:
                if (info.Price <= DataStore.player.GameCoin)
                {
                    return true;
                }
                break;
            //星币
            case 2:
                if (info.Price <= DataStore.player.PirateCoin)
                {
                    return true;
                }
                break;
            //钻石
            case 1:
                if (info.Price <= DataStore.player.StoreCoin)
                {
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Uses the same codes as HaveEnoughMoney; an unknown code gives an empty name.
    /// </summary>
    string GetCurrencyName(RecommendSaleInfo info)
    {
        switch (info.Currency)
        {
            //游戏币
            case 0:
                return GlobalString.GameCoin;
            //钻石
            case 1:
                return GlobalString.StoreCoin;
            //星币
            case 2:
                return GlobalString.PirateCoin;
        }

        return string.Empty;
    }
	
	/// <summary>
	/// The request names the offer by its position in the player's RecommendSaleList, not by the
	/// offer itself. onComplete runs only after a successful purchase; other results show nothing
	/// here.
	/// </summary>
	public void BuyItem(RecommendSaleInfo info, Action onComplete)
	{
		if (HaveEnoughMoney(info))
		{
			App.playSound(AudioBox.instance.Buy01Sound);

			// Equals on RecommendSaleInfo decides the match; if the offer is no longer in the
			// list, an error is logged and isUpdateRecommendSaleList is raised instead of sending
			// anything.
			int index = DataStore.player.RecommendSaleList.FindIndex(t => t.Equals(info));
			if (index < 0)
			{
				Util.LogError("ActivitiesRecommendSale BuyItem index < 0");
				UpdateManager.instance.isUpdateRecommendSaleList = true;
				return;
			}
            // Snapshot taken before the request, so the callback checks the card book as it was
            // before this purchase.
            var newCardEffectCheckData = DataStore.player.GetCardBookClone();
            ServerProxy.buyRecommendSale(index, result =>
            {
                if (result == Result.SUCCESS)
                {
                    DataStore.player.notifyChanged();
                    if (info.type == RecommendSaleType.SALE_HERO)
                    {
                        // Hero purchases play the card animation first, and the success message
                        // and onComplete follow when it finishes; the sGetCardData flag is true
                        // when the card id was absent from the snapshot or its entry was not 1.
                        GetCardAniPanel.CreateByCardID(() =>
                        {
                            CentralMsg.ShowMsg(GlobalString.Text_BuySuccess);
                            if (onComplete!=null)            
                                onComplete();
                        }
                       , new sGetCardData(info.Id, !newCardEffectCheckData.ContainsKey(info.Id) || newCardEffectCheckData[info.Id] != (byte)1));
                    }
                    else
                    {
                        CentralMsg.ShowMsg(GlobalString.Text_BuySuccess);
                        if (onComplete != null)            
                            onComplete();
                    }
                }
            });
		}
		else
		{
			string moneyName = GetCurrencyName(info);
			// When currency 1 is short, the player is offered a jump to the Store page; other
			// currencies just get an error sound and a message naming the currency.
			if( info.Currency == 1 )
			{
                SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint,
                    () =>
                    {
                        MainUI.ChangePage(MainFuncKind.Store, true);
                    },
                    null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
			}
			else
			{
				App.playSound(AudioBox.instance.Error01Sound);
				CentralMsg.ShowMsg(string.Format(GlobalString.NoMoney, moneyName));
			}
		}
	}

    /// <summary>
    /// SendBuy holds the request so it can run at once or from the buy dialog's confirm callback,
    /// and it looks up the offer index only when it runs. Doubling needs at least Price of the
    /// matching items; the single amount needs nothing.
    /// </summary>
    public void GetExp(RecommendSaleInfo info, bool bDouble, Action onComplete)
    {
        Action SendBuy = () =>
        {
            int index = DataStore.player.RecommendSaleList.FindIndex(t => t.Equals(info));
            if (index < 0)
            {
                Util.LogError("ActivitiesRecommendSale GetExp index < 0");
                UpdateManager.instance.isUpdateRecommendSaleList = true;
                return;
            }

            ServerProxy.getExpRecommendSale(index, bDouble, (result, data) =>
            {
                if (result == Result.SUCCESS)
                {
                    //收到提升等级的卡片列表回包
                    Dictionary<string, object> resDict = data as Dictionary<string, object>;
                    object levelUpCards = null;
                    // Level-up handling runs only when the response carries levelUpCards;
                    // onComplete below runs on any success right away, without waiting for the
                    // message box.
                    if (resDict.TryGetValue("levelUpCards", out levelUpCards))
                    {
                        List<LevelUpCardData> LevelUpCardDataList = Util.toObjectArray<List<LevelUpCardData>>(levelUpCards as List<object>);
                        PlayerInfo playerInfo = DataStore.player;

                        //将提升卡片等级所需要的数据存储到PlayDataMgr中以供提示用
                        PlayDataMgr.Instance.levelUpCardList.Clear();

                        // The shared level-up list is cleared before the message shows and filled
                        // only when the player confirms it. The amount shown is Id, doubled when
                        // bDouble, e.g. Id 300 shows 600.
                        int size = info.Id;
                        if (bDouble)
                        {
                            size *= 2;
                        }
                        string contentStr = string.Format(GlobalString.getString("Msg_TeamGetExp") + ":{0}", size);

                        SimpleMsgBox.ShowMsg(contentStr, () =>
                        {
                            if (LevelUpCardDataList.Count > 0)
                            {
                                for (int i = 0; i < LevelUpCardDataList.Count; ++i)
                                {
                                    //设置卡片等级提升的展示信息
                                    BattlePlayCommonDefine.LevelUpCardChgInfo temp = new BattlePlayCommonDefine.LevelUpCardChgInfo();
                                    // Each entry pairs two clones of the player's current card,
                                    // one set to oldLV and one to newLV, so the panel shows the
                                    // change without touching the stored card.
                                    CardInfo currCard = playerInfo.GetCardInfo(LevelUpCardDataList[i].CardSerial);
                                    CardInfo oldCard = currCard.clone();
                                    oldCard.Lv = LevelUpCardDataList[i].oldLV;
                                    CardInfo newCard = currCard.clone();
                                    newCard.Lv = LevelUpCardDataList[i].newLV;
                                    temp.oldCardInfo = oldCard;
                                    temp.newCardInfo = newCard;
                                    PlayDataMgr.Instance.levelUpCardList.Add(temp);
                                }

                                // The panel is loaded from Resources and destroyed as soon as OK
                                // is pressed; a missing prefab or a failed show skips it without a
                                // message.
                                GameObject levelUpCardUI = Resources.Load<GameObject>("UI/MapPlay/LevelUpCardListUI");
                                if (levelUpCardUI != null)
                                {
                                    GameObject _levelUpUIObj = MainUI.instance.ShowAtActivityPanel(levelUpCardUI);
                                    if (_levelUpUIObj != null)
                                    {
                                        LevelUpCardUI _levelUpCardUI = _levelUpUIObj.GetComponent<LevelUpCardUI>();
                                        _levelUpCardUI.LoadAllLevelUpCardInfos();
                                        //绑定事件
                                        _levelUpCardUI.OnOKEvent += delegate()
                                        {
                                            NGUITools.DestroyImmediate(_levelUpUIObj);
                                        };
                                    }
                                }
                            }
                        });
                    }

                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }
            });
        };

        if (bDouble)
        {
            int crystalNum = 0;
            // Sums Num over every entry in Items with this item ID.
            foreach (var item in DataStore.player.Items)
            {
                if (item.Value.ID == 10503002)
                    crystalNum += item.Value.Num;
            }

            // Shortfall example: Price 3 with 1 owned gives itemNum 2, and the dialog cost is the
            // shop entry's Price times 2. If that shop entry is missing, only the error sound
            // plays.
            if (crystalNum < info.Price)
            {
                App.playSound(AudioBox.instance.Error01Sound);
                int itemNum = info.Price - crystalNum;

                ShopInfoData shopdata = DataStore.getShopInfoData(101006);
                if (shopdata != null)
                {
                    int ItemCost = shopdata.Price * itemNum;
                    SimpleMsgBox.ShowBuyMsg(string.Format(GlobalString.Text_EXPEventWarningMessage, itemNum, info.Id*2),
                        ItemCost, () =>
                        {
                            // The balance is checked again on confirm, in the shop entry's
                            // currency; when it is short the charge page opens, otherwise the
                            // doubled request is sent.
                            if (DataStore.NotEnoughMoney((CurrencyKind)shopdata.MoneyKind, ItemCost))
                            {
                                CentralMsg.ShowMsg(string.Format(GlobalString.NoMoney, GlobalString.StoreCoin));
                                StoreView.CreateChargePage(false);
                            }
                            else
                            {
                                SendBuy();
                            }
                        }, null, string.Empty, string.Empty, CurrencyKind.Store);
                }
            }
            else
            {
                App.playSound(AudioBox.instance.Buy01Sound);
                SendBuy();
            }
        }
        else
        {
            App.playSound(AudioBox.instance.Buy01Sound);
            SendBuy();
        }
    }
    
    /// <summary>
    /// The signature fits UIEventListener; the clicked object is ignored.
    /// </summary>
    public void DoIcon(GameObject obj)
    {
        if (IconAct != null)
            IconAct();
    }

	public void DoBtnBuy()
	{
		if (BtnBuyAct != null)
			BtnBuyAct();
	}

    /// <summary>
    /// Only this handler plays a sound itself; the other click handlers play none.
    /// </summary>
    public void DoBtnYes()
    {
        App.playSound(AudioBox.instance.Sure01Sound);

        if (BtnYesAct != null)
            BtnYesAct();
    }

    public void DoBtnDouble()
    {
        if (BtnDoubleAct != null)
            BtnDoubleAct();
    }

	/// <summary>
	/// Does nothing unless an AfterFight layout created the View.
	/// </summary>
	public void CloseView()
	{
		if (view != null)
		{
			view.Close();
		}
	}
}
