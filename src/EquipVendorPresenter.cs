using System;
using UnityEngine;

/// <summary>
/// Equip vendor presenter.
/// </summary>
public class EquipVendorPresenter
{
	/// <summary>
	/// Shop presenter: it connects the view events to the repository and refreshes the view
	/// whenever the items change.
	/// </summary>
	IEquipVendorView view;
	IEquipVendorRepository repository;
	
	public EquipVendorPresenter(IEquipVendorView view, IEquipVendorRepository repository)
	{
		this.view = view;
		this.view.OnItemInfo += ItemInfo;
		this.view.OnBuyItem += BuyItem;
		this.view.OnUseResetItem += UseResetItem;
		this.view.OnResetItemTime += TimeResetItems;
		
		this.repository = repository;
		this.repository.OnBuyItemSuccess += BuyItemSuccess;
		this.repository.OnResetItems += ResetItems;
		
		Init();
	}
	
	void BuyItemSuccess()
	{
		ResetItems();
		view.ShowMessage(GlobalString.Text_BuySuccess);
	}
	
	void ResetItems()
	{
		view.CanUpdateItem = true;
		view.SetEquipVendorItems(repository.GetEquipVendorItems());
		view.UpdateResetItemCount(repository.GetResetItemCount());
	}
	
	void Init()
	{
		// Get Items Data
		ResetItems();
		view.UpdateResetItemCount(repository.GetResetItemCount());
		view.CanUpdateItem = true;
	}

	/// <summary>
	/// Buys the item.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	/// <param name='itemID'>
	/// Item I.
	/// </param>
	void BuyItem(int index, int itemID)
	{
		// Null when the index and ID no longer match the current stock, for example after a reset;
		// the click is then ignored.
		EquipVendorItemType item = repository.GetEquipVendorItem(index, itemID);

		if (item != null)
		{
			if (HaveEnoughMoney(item.Currency, item.Price))
			{
				App.playSound(AudioBox.instance.Buy01Sound);
				repository.BuyItem(index, itemID);
			}
			else
			{
				App.playSound(AudioBox.instance.Error01Sound);
				// A shortfall in game coin offers the coin exchange, and a shortfall in store coin
				// offers the store page; other currencies only show a message.
				if (item.Currency == CurrencyKind.Game)
				{
					AskExchangeMoney();
				}
				else if (item.Currency == CurrencyKind.Store)
				{
					SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, () => {
						MainUI.ChangePage(MainFuncKind.Store, true);
					}, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty, false);
				}
				else
				{
					string currencyName = GetCurrencyName(item.Currency);
					
					view.ShowMessage(string.Format(GlobalString.NoMoney, currencyName));
				}
			}
		}
	}
	
	void AskExchangeMoney()
	{
		string bt = GlobalString.Button_JumpTo;
		
		SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, 
						 null, 
						 SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
						 string.Empty, bt, false);
	}
	
	void GoToExchangeMoney()
	{
		MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
	}

	/// <summary>
	/// Iteminfo to show item tooltip.
	/// </summary>
	/// <param name='itemID'>
	/// Item I.
	/// </param>
	void ItemInfo(int itemID)
	{
		ItemHintView.CreateShowDataByID(itemID, 1, 0, null, false);	
	}

	/// <summary>
	/// Haves the enough money.
	/// </summary>
	/// <returns>
	/// true : If HaveEnoughMoney.
	/// </returns>
	/// <param name='currency'>
	/// Currency.
	/// </param>
	/// <param name='price'>
	/// Price.
	/// </param>
	bool HaveEnoughMoney(CurrencyKind currency, int price)
	{
		// Compares against the int-cast balance from the repository.
		return price <= repository.GetMoney(currency);
	}

	/// <summary>
	/// Gets the name of the currency.
	/// </summary>
	/// <returns>
	/// The currency name.
	/// </returns>
	/// <param name='currency'>
	/// Currency.
	/// </param>
	string GetCurrencyName(CurrencyKind currency)
	{
		switch (currency)
		{
		case CurrencyKind.Game: return GlobalString.GameCoin;
		case CurrencyKind.Store: return GlobalString.StoreCoin;
		case CurrencyKind.Pirate: return GlobalString.PirateCoin;
		}

		return string.Empty;
	}

	/// <summary>
	/// Uses the reset item.
	/// </summary>
	void UseResetItem()
	{
		// An owned reset item is used first; otherwise a reset costs 10 store coin when the player
		// can afford it.
		if (repository.GetResetItemCount() > 0)
		{
			repository.UseResetItem();
		}
		else if (HaveEnoughMoney(CurrencyKind.Store, 10))
		{
			repository.UseCoinResetItem();
		}
		else
		{
			SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, () => {
				MainUI.ChangePage(MainFuncKind.Store, true);
			}, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty, false);
		}
	}

	/// <summary>
	/// Times the reset items.
	/// </summary>
	void TimeResetItems()
	{
		// Item updates are blocked until the reload finishes and ResetItems turns them back on.
		view.CanUpdateItem = false;
		repository.ResetItems();
	}
}
