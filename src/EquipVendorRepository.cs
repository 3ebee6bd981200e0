using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Equip vendor repository.
/// </summary>
public class EquipVendorRepository : IEquipVendorRepository
{
	/// <summary>
	/// Shop data from the server. Item positions are the indices that smithBuy uses.
	/// </summary>
	int startTime;
	
	IList<EquipVendorItemType> equipVendorItems = new List<EquipVendorItemType>();
	
	/// <summary>
	/// action when BuyItemSuccess.
	/// </summary>
	public event Action OnBuyItemSuccess;
	
	/// <summary>
	/// action when OnResetItems.
	/// </summary>
	public event Action OnResetItems;
	
	/// <summary>
	/// Loading is asynchronous, and the callback runs only on a successful response that contains
	/// "Smith".
	/// </summary>
	public EquipVendorRepository(Action callback)
	{
		LoadData(callback);
	}

	/// <summary>
	/// Loads the data.
	/// </summary>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	void LoadData(Action callback)
	{
		ServerProxy.smith((Result result, object data)=>{
			// Result.
			if(result == Result.SUCCEED)
			{
				UpdateItems(data, callback);
			}
		});
	}

	/// <summary>
	/// Updates the items.
	/// </summary>
	/// <param name='data'>
	/// Data.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	void UpdateItems(object data, Action callback)
	{
		Dictionary<string, object> map = data as Dictionary<string, object>;

		// For Smith.
		object smithData = null;
		// The response has to be a dictionary; a null map throws here.
		if (map.TryGetValue("Smith", out smithData))
		{
			map = smithData as Dictionary<string, object>;
			// For Equipments.
			object equipmentsData = null;
			if (map.TryGetValue("Equipments", out equipmentsData))
			{
				// The list is replaced only when "Equipments" is present; otherwise the old stock
				// stays.
				equipVendorItems.Clear();

				List<object> equipments = equipmentsData as List<object>;
				EquipVendorItemType[] items = Util.toObjectArray<EquipVendorItemType[]>(equipments);
				
				for (int i = 0; i < items.Length; ++i)
					equipVendorItems.Add(items[i]);
			}
			
			// StartTime.
			object startTimeData = null;
			map.TryGetValue("StartTime", out startTimeData);
			
			// The next refresh time is the start time plus the configured seconds; a missing
			// StartTime converts to 0.
			DataStore.player.equipUpdateTime = Convert.ToUInt32(startTimeData) + DataStore.serverConfig.EquipUpdateSeconds;

			if(callback!=null)
				callback();
		}
	}

	public IList<EquipVendorItemType> GetEquipVendorItems()
	{
		return equipVendorItems;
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
	public void BuyItem(int index, int itemID)
	{
		ServerProxy.smithBuy(index, (result, data)=>{
			if(result == Result.SUCCEED)
			{
				// The local item is marked bought only after the server confirms the purchase.
				equipVendorItems[index].Bought = true;
				
				if(OnBuyItemSuccess != null)
					OnBuyItemSuccess();
			}
		});
	}

	/// <summary>
	/// Gets the equip vendor item.
	/// </summary>
	/// <returns>
	/// The equip vendor item. If no found return null.
	/// </returns>
	/// <param name='index'>
	/// Index.
	/// </param>
	/// <param name='itemID'>
	/// Item I.
	/// </param>
	public EquipVendorItemType GetEquipVendorItem(int index, int itemID)
	{
		// Both index and ID must match, so a stale click on a changed slot returns null; a
		// negative index throws.
		if (index < equipVendorItems.Count && equipVendorItems[index].ID == itemID)
		{
			return equipVendorItems[index];
		}
		return null;
	}

	/// <summary>
	/// Get Role's Money.
	/// </summary>
	public int GetMoney(CurrencyKind currency)
	{
		switch (currency)
		{
		case CurrencyKind.Game: return (int)DataStore.player.GameCoin;
		case CurrencyKind.Pirate: return (int)DataStore.player.PirateCoin;
		case CurrencyKind.Store: return (int)DataStore.player.StoreCoin;
		}

		return 0;
	}

	/// <summary>
	/// Resets the items.
	/// </summary>
	public void ResetItems()
	{
		LoadData(OnResetItems);
	}

	/// <summary>
	/// Gets the count of the reset item.
	/// </summary>
	/// <returns>
	/// The reset item count.
	/// </returns>
	public int GetResetItemCount()
	{
		// Counts the player's reset items, found by this item ID.
		return DataStore.player.GetItemNum(10503001);
	}

	/// <summary>
	/// Uses the reset item.
	/// </summary>
	public void UseResetItem()
	{
		// use ResetItem
		ServerProxy.smithResetItem(true, (result, data)=>{
			if(result == Result.SUCCEED)
			{
				UpdateItems(data, OnResetItems);
			}
		});
	}

	/// <summary>
	/// Uses the coin reset item.
	/// </summary>
	/// <returns>
	/// use coin.
	/// </returns>
	public void UseCoinResetItem()
	{
		// use CoinReset
		ServerProxy.smithResetItem(false, (result, data)=>{
			if(result == Result.SUCCEED)
			{
				UpdateItems(data, OnResetItems);
			}
		});
	}

}
