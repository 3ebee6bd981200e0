/*
 * Drives a store screen with three tabs: gacha draws paid in store coin, a shop paid in one of
 * three currencies, and a charge page for in-app purchases. Init is a coroutine that loads the
 * background, optional music and the server's product list as one group, then fills the view and
 * shows the current tab. Every tab switch goes through ShowCurTab, which builds the banner and
 * shop children on first visit and refreshes them afterwards. The charge tab matches server
 * products to platform IAP products and remembers the largest one, which DoCharge uses to warn
 * first-time buyers. Gacha and shop actions check limits and funds locally before calling the
 * server.
 */
#define ENABLE_LOG

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StorePresenter
{
	private IStoreRepository repository;
	private IStoreView view;
	/// <summary>
	/// Holds the enum's default value until ChangeTab runs; SetData at the end of Init shows
	/// whatever tab this holds.
	/// </summary>
	private StoreTabKind CurTab;

	/// <summary>
	/// Costs cached in Init for the draw-count icon and the coin label colour; DoEggGacha reads the
	/// repository again instead.
	/// </summary>
	private int mGacha1Cost;
	private int mGacha2Cost;
	/// <summary>
	/// Set by the getStoreInfo callback in Init; initPurchase attaches the matching IAP product to
	/// each entry it keeps.
	/// </summary>
	private List<PurchaseProductInfo> purchaseProducts;
	/// <summary>
	/// Set on the charge tab only while the player has no first charge; it is the product with the
	/// highest positive NTCoin.
	/// </summary>
	private PurchaseProductInfo largestPurchaseProduct;
	/// <summary>
	/// One-time flags, so the gacha banner and the shop children are each built only on the first
	/// visit to their tab.
	/// </summary>
	private bool isSetBanner;
	private bool isCreateStoreChild;

	public StorePresenter(IStoreView view)
		: this(view, new StoreRepository())
	{
	}

	public StorePresenter(IStoreView view, IStoreRepository repository)
	{
		this.view = view;
		this.repository = repository;
	}

	public IEnumerator Init()
	{
		AudioClip bgm = null;
		// Each entry pairs a loader with a result handler; the store-info handler stores the list
		// and reports success only when the result is OK.
		CallbackGroup group = new CallbackGroup().add<string, Texture2D>((key, callback) => AssetLoader.loadUiBackground(key, callback), "SAINT_PLACE_BG", texture => texture);
		string bgmStr = "UI_Level_Events";
		// Music is loaded only when App.CheckMusic returns false for this key; otherwise bgm stays
		// null and nothing is played below.
		if(!App.CheckMusic(bgmStr))
		{
			group.add<string, AudioClip>((key, callback) => AssetLoader.loadMusic(key, callback), bgmStr, clip => bgm = clip);
		}
		group.add<Result, List<PurchaseProductInfo>>((callback) => ServerProxy.getStoreInfo(callback), (result, products) =>
			{
				purchaseProducts = products;
				return Result.OK == result;
			});
		IEnumerator wait = AssetLoader.waitGroupComplete(group);
		// Steps the wait enumerator by hand, so the caller's coroutine yields each loading frame.
		while (wait.MoveNext())
		{
			yield return wait.Current;
		}
	
		if(bgm != null)
		{
			App.playMusic(bgm);
		}
		
		mGacha1Cost = repository.GetGacha1Cost();
		mGacha2Cost = repository.GetGacha2Cost();

		view.ChangeBackground("SAINT_PLACE_BG");
		view.SetEggSelectCost1Lbl(mGacha1Cost.ToString());
		view.SetEggSelectCost2Lbl(mGacha2Cost.ToString());
		view.SetFirstChargeGift();
		view.CreateVIPChild(repository.GetVIPInfoData());
			
		// SetData runs after the costs are read, because it divides by mGacha1Cost and then shows
		// the current tab.
		SetTabSavePointObj();
		SetData();

		// The flag is cleared before switching, so the jump to the charge tab happens once per
		// request.
		if (view.IsGoToCharge())
		{
			view.SetGoToCharge(false);
			ChangeTab(StoreTabKind.Charge);
		}
	}
	
	public void ChangeTab(StoreTabKind tab)
	{
		CurTab = tab;
		ShowCurTab();
	}

	public void ShowCurTab()
	{
		// Leaving the charge tab releases IAP; the charge case sets the verifier again on each
		// visit.
		if(CurTab != StoreTabKind.Charge)
		{
			Iap.release();
		}

		switch (CurTab)
		{
		case StoreTabKind.Gacha:
			if (!isSetBanner)
			{
				isSetBanner = true;
				view.SetGachaBanner();
			}
			view.ShowPageEgg();
			break;
		case StoreTabKind.Store:
			view.ShowPageShop();
			// The first visit builds the shop children from the repository list; later visits only
			// refresh them.
			if (!isCreateStoreChild)
			{
				isCreateStoreChild = true;
				view.SetStorePageInfo(repository.GetShopInfoList());
			}
			else
			{
				view.RenewStoreChild();
			}
			break;
		case StoreTabKind.Charge:
			LoadingTransition.ShowLoadingIcon(true);
			Iap.verifier = (datas, finish, callback) => ServerProxy.verifyPurchase(datas, finish, callback);
			initPurchase((products) => {
				if (!DataStore.player.HadFirstCharge)
				{
					largestPurchaseProduct = null;
					// Strict > keeps the first of equal maxima: with NTCoin 0, 500, 500 the first
					// 500 product wins. If no product has positive NTCoin, the field stays null
					// and DoCharge shows no warning.
					products.ForEach(p => 
					{ 
						if(p.NTCoin > 0)
						{
							if(largestPurchaseProduct == null || p.NTCoin > largestPurchaseProduct.NTCoin)
							{
								largestPurchaseProduct = p;
							}
						}
					});
				}
				
				LoadingTransition.ShowLoadingIcon(false);
				view.CreateSavePointChild(products);
				view.ShowPageSavePoint();
				SetCurSavePointState();
			});
			break;
		}
	}

	/// <summary>
	/// An empty product list calls back at once with an empty result. When IAP returns null, the
	/// callback runs only after the message box closes.
	/// </summary>
	private void initPurchase(System.Action<List<PurchaseProductInfo>> callback)
	{
		List<PurchaseProductInfo> result = new List<PurchaseProductInfo>();
		int count = purchaseProducts.Count;
		if(count == 0)
		{
			Util.trigger(callback, result);
			return ;
		}
		string[] productIdList = new string[count];
		for(int i = 0; i < count; ++i)
		{
			productIdList[i] = purchaseProducts[i].productId;
		}
		
		Iap.getProductList(productIdList, (iapProdcuts) =>
		{
			if(iapProdcuts == null)
			{
				SimpleMsgBox.ShowMsg(GlobalString.CouldNotGetPurchaseProductList, () =>
				{
					Util.trigger(callback, result);
				});
				return;
			}
			// Keeps the server's order and drops server products with no IAP match; removing each
			// matched IAP product lets it match at most one entry.
			for(int i = 0; i < count; ++i)
			{
				var purchaseData = purchaseProducts[i];
				for(int j = 0; j < iapProdcuts.Count; ++j)
				{
					IapProduct data = iapProdcuts[j];
					if(purchaseData.productId.Equals(data.id))
					{
						purchaseData.iapProduct = data;
						result.Add(purchaseData);
						iapProdcuts.RemoveAt(j);
						break ;
					}
				}
			}
			Util.trigger(callback, result);
		});
	}

	private void SetCurSavePointState()
	{
		// Both flags come from player data; the first-charge state is true until the player has
		// charged once.
		view.SetSavePointPageInfo(!DataStore.player.HadFirstCharge, DataStore.OpenVIP); 		
	}

	private void SetTabSavePointObj()
	{
		view.SetFirstSaveTabObj(!DataStore.player.HadFirstCharge);
	}

	public void SetData()
	{
		//扭蛋數量
		view.SetGachaNumIcon(Mathf.FloorToInt((float)DataStore.player.StoreCoin / mGacha1Cost));

		ShowCurTab();
	}
	#region Gacha

	public void DoEggSubUIActiveAct()
	{
		view.SetOwnNumLbl(GetStoreGachaSelfCoin());
		view.SetFirstGachaLbl(DataStore.player.FirstDrawCard);
		view.SetEggInfo1Lbl(string.Format(GlobalString.Text_GachaPaidIntro2, GetBeSureGachaTimes()));
		view.SetEggInfo2Lbl(string.Format(GlobalString.Text_GachaPaidIntro3, GetNextGachaRate()));
	}

	public string GetStoreGachaSelfCoin()
	{
		uint i_OwnCoin = DataStore.player.StoreCoin;
		// Enough for one draw shows the plain number; otherwise the number is wrapped in colour
		// tags that show it red.
		if (mGacha1Cost <= i_OwnCoin)
			return i_OwnCoin.ToString();
		return string.Format("[ff0000]{0}[-]", i_OwnCoin);
	}

	public int GetNextGachaRate()
	{
		float fRate = 0.0f;
		// Position of the next draw in a 10-draw cycle: DrawTimes 12 gives 3 and reads Percent[2],
		// DrawTimes 19 gives 0 and reads Percent[9].
		uint iNowDraw = (DataStore.player.DrawTimes + 1) % 10;
		GachaSubData[] mGachaData = DataStore.GetGachaData((int)GachaKindType.MainGachaMachine);
		GachaSubData SEpicData = new GachaSubData();
		for (int i = 0; i < mGachaData.Length; i++)
		{
			// Takes the first entry with GachaSetID 4; if none exists, the default-constructed
			// GachaSubData is used.
			if (mGachaData[i].GachaSetID == 4)
			{
				SEpicData = mGachaData[i];
				break;
			}

		}
		// Until nine draws are done, the first-ten rate applies instead of the cycle table.
		if (DataStore.player.DrawTimes < 9)
		{
			fRate = SEpicData.FirstTenPercent;
		}
		else if (iNowDraw == 0)
		{
			fRate = SEpicData.Percent[9];
		}
		else
			fRate = SEpicData.Percent[iNowDraw - 1];

		// Rate is a fraction turned into a whole percent, e.g. 0.055 becomes 5.
		return Mathf.FloorToInt(fRate * 100);
	}

	public uint GetBeSureGachaTimes()
	{
		// Draws left in the current cycle of ten: DrawTimes 23 gives 7, and DrawTimes 20 gives 10.
		uint drawCD = DataStore.player.DrawTimes % 10;
		uint result = 10 - drawCD;

		return result;
	}

	public void DoEggGacha(int count)
	{
		// Uses >, so a bag holding exactly the maximum may still draw.
		if (DataStore.player.Cards.Count > DataStore.GetCardMaxNum())
		{
			CentralMsg.ShowMsg(GlobalString.Text_GachaBagFull);
			return;
		}
		int requiredCoin = 0;
		// A count of 1 uses the single cost; any other count uses the second cost.
		if (count == 1)
			requiredCoin = repository.GetGacha1Cost();
		else
			requiredCoin = repository.GetGacha2Cost();

		if (DataStore.player.StoreCoin < requiredCoin)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, () =>
			{
				ChangeTab(StoreTabKind.Charge);
			}, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
			return;
		}

		App.playSound(AudioBox.instance.Buy01Sound);

		// Copy taken before the request, so card newness is judged against the book as it stood
		// before this draw.
		Dictionary<int, byte> tmpCardBook = new Dictionary<int, byte>();
		foreach (KeyValuePair<int, byte> pair in DataStore.player.CardBook)
		{
			tmpCardBook.Add(pair.Key, pair.Value);
		}

		ServerProxy.drawCard(DrawCardKind.GEM, count, (result, dataAy) =>
		{
			if (result == Result.OK)
			{
				// An OK result with no cards only logs; results other than OK produce no feedback
				// here.
				if (dataAy == null)
				{
					Util.Log("drawCard result : card array is null");
					return;
				}

				bool[] newCardFlgs = new bool[dataAy.Length];
				for (int i = 0; i < dataAy.Length; i++)
				{
				    // A card counts as new if it is absent from the book or its stored value is
				    // anything but 1.
				    newCardFlgs[i] = (!tmpCardBook.ContainsKey(dataAy[i])) || (tmpCardBook[dataAy[i]] == 1 ? false : true);
					int id = dataAy[i];
					MarqueeView.AddMarqueeMySelf(MarqueeType.GetCard, 0, id);
				}
				// The store UI and function buttons are disabled while results show; the buttons
				// come back only for players who finished the newbie flow.
				view.SetUIActive(false);
				MainUI.SetFuncBtnClick(false);
				GachaResultView.createGachaResultView(CardGachaKind.GEM, dataAy, newCardFlgs, () =>
				{
					view.CloseUI();
					GachaResultMsg.CreateShowData(dataAy);
					if (DataStore.player.newbie == NewbieService.COMPLETED)
					{
						MainUI.SetFuncBtnClick(true);
					}
				});
			}
		});
	}

	#endregion

	#region Shop

	private bool CheckCoinEnough(ShopInfoData data)
	{
		string coinStr = string.Empty;
		uint selfCoin = 0;
		int price = 0;

		switch (data.MoneyKind)
		{
			case (int)MoneyKind.GameCoin:
				coinStr = GlobalString.GameCoin;
				selfCoin = DataStore.player.GameCoin;
				break;
			case (int)MoneyKind.StoreCoin:
				coinStr = GlobalString.StoreCoin;
				selfCoin = DataStore.player.StoreCoin;
				break;
			case (int)MoneyKind.PirateCoin:
				coinStr = GlobalString.PirateCoin;
				selfCoin = DataStore.player.PirateCoin;
				break;
			default:
				return false;
		}

		// A positive discount price replaces the list price.
		if (data.DiscountPrice > 0)
			price = data.DiscountPrice;
		else
			price = data.Price;

		// Store coin shortfall offers the charge tab, game coin offers an exchange, pirate coin
		// only shows a message. An unknown MoneyKind returns false silently earlier.
		if (selfCoin < price)
		{
			if (data.MoneyKind == (int)MoneyKind.StoreCoin)
			{
				SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, () =>
				{
					ChangeTab(StoreTabKind.Charge);
				}, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
			}
			else if (data.MoneyKind == (int)MoneyKind.GameCoin)
			{
				AskExchangeMoney();
			}
			else
			{
				CentralMsg.ShowMsg(string.Format(GlobalString.NoMoney, coinStr));
			}
			return false;
		}
		return true;
	}

	private void AskExchangeMoney()
	{
		string jumpTo = GlobalString.Button_JumpTo;
		SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, jumpTo, false);
	}

	private void GoToExchangeMoney()
	{
		MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
	}

	public void DoPurchaseHint(ShopInfoData data)
	{
		ItemHintView.CreateShowDataByID(data.ItemIdx);
	}

	public void DoPurchase(ShopInfoData data)
	{
		// Checks run in order VIP level, purchase limit, then funds; each failure plays the error
		// sound and stops.
		if (data.VIPLevel > DataStore.player.VIPLv)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			CentralMsg.ShowMsg(GlobalString.Text_VIPLvIsNotEnough);
			return;
		}


		// The limit is checked only when PurchaseAmount is positive.
		if (data.PurchaseAmount > 0 && !DataStore.player.CheckPurchaseProducts(data.Idx, data.PurchaseAmount))
		{
			App.playSound(AudioBox.instance.Error01Sound);
			CentralMsg.ShowMsg(GlobalString.Text_PurchaseAmountLimit);
			return;
		}

		if (!CheckCoinEnough(data))
		{
			App.playSound(AudioBox.instance.Error01Sound);
			return;
		}

		App.playSound(AudioBox.instance.Buy01Sound);

		ServerProxy.buyStoreItem(data.Idx, (result) =>
		{
			if (result == Result.OK)
			{
                view.ResetStoreSubChildSub(data.Idx);
				DataStore.player.notifyChanged();
				CentralMsg.ShowMsg(GlobalString.Text_BuySuccess);
			}
			else if (result != Result.ERR_HANDLED)
			{
				CentralMsg.ShowMsg(GlobalString.Text_BuyFailed);
			}
		});
	}

	#endregion

	#region Savepoint

	public void DoCharge(PurchaseProductInfo data)
	{
		if (data == null)
		{
			return;
		}
		
		string uid = data.productId.ToLower();
		
		// The warning appears only before the first charge, when a largest product exists and a
		// different one was picked; confirming buys the chosen product.
		if(!DataStore.player.HadFirstCharge && largestPurchaseProduct != null && data != largestPurchaseProduct)
		{
			// Both amounts are doubled for the message, e.g. NTCoin 500 shows as 1000.
			int largestNtCoin = largestPurchaseProduct.NTCoin * 2;
			int purchaseNtCoin = data.NTCoin * 2;
			
			var keepSelection = GlobalString.PurchaseKeepChooseItem;
			var changeToLargestSelection = GlobalString.PurchaseLargestItem;
			SimpleMsgBox.ShowMsg(string.Format(GlobalString.PurchaseNotLargestWarningMessage, largestNtCoin, purchaseNtCoin),
				() => purchaseItem(data.productId, data.Price),
				null,
				SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
				keepSelection,
				changeToLargestSelection);
		}
		else
		{
			purchaseItem(data.productId, data.Price);
		}
	}
	
	private void purchaseItem(string id,  int price)
	{
		LoadingTransition.ShowLoadingIcon(true);
		// Captured before the purchase so the first-purchase events use the state from before this
		// charge.
		bool isFirstPurchase = !DataStore.player.HadFirstCharge;
		Iap.purchaseProduct(id, (result) => 
		{
			string msg = string.Empty;
			switch (result)
			{
				case PurchaseResult.Success:
					DataStore.player.notifyChanged();
					SetTabSavePointObj();
					SetCurSavePointState();
					view.RenewSavePointChild();
					msg = GlobalString.Text_BuySuccess;
					Partytrack.sendPayment(id, 1, "NT$", price);
					
					if(isFirstPurchase)
					{
						// Login counts 1, 2 and 3 each send their own event; any other count sends
						// the default one.
						switch (DataStore.player.DailyLoginNum) 
						{
							case 1: Partytrack.sendEvent(27892); break;
							case 2: Partytrack.sendEvent(27893); break;
							case 3: Partytrack.sendEvent(27894); break;
							default: Partytrack.sendEvent(27895); break;
						}
					}
					break;
				case PurchaseResult.Failed:
					msg = GlobalString.PurchaseFailed;
					break;
				case PurchaseResult.Cancelled:
					msg = GlobalString.PurchaseCancelled;
					break;
				case PurchaseResult.Error:
					msg = GlobalString.VerifyPurchaseError;
					break;
				case PurchaseResult.Invalid:
					msg = GlobalString.VerifyPurchaseInvalid;
					break;
				case PurchaseResult.Paid:
					msg = GlobalString.VerifyPurchasePaid;
					break;
			}
			// Runs for every result; a result not listed above shows an empty message.
			LoadingTransition.ShowLoadingIcon(false);
			SimpleMsgBox.ShowMsg(msg);
		});
	}

	#endregion
}
