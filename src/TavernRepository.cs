/*
 * Keeps the tavern's recruitable characters as sent by the server and reads the player's currency
 * and items. The constructor requests the list, and UpdateCharacter parses each reply, replaces
 * the list, sets the next update time and runs a callback. Item, coin and timed resets all go
 * through UpdateCharacter with OnResetCharacter as that callback. Recruiting marks the slot and
 * shows a card animation, handing OnBuySuccess to it as its callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TavernRepository : ITavernRepository 
{
	Dictionary<int,Dictionary<CharacterClassKind, List<ExploreCharacterType>>> exploreCharTab = new Dictionary<int,Dictionary<CharacterClassKind, List<ExploreCharacterType>>>();	
    
	public TavernRepository(Action callback)
	{
		LoadNpcMsg();
		LoadExploreCharacter(callback);
	}
	
	public event System.Action OnBuySuccess;
	public event System.Action OnResetCharacter;
	
	private List<ExploreCharacterType> characters = new List<ExploreCharacterType>();
	
	// get explore character from server
	void LoadExploreCharacter(Action callback)
	{
		ServerProxy.tavern(delegate(Result result, object data) 
		{
			// On failure nothing changes and the callback is not run.
			if(result == Result.SUCCEED)
			{
				UpdateCharacter(data, callback);
			}
		});
	}
	
	void LoadNpcMsg()
	{
		
	}
	
	void UpdateCharacter(object data, Action callback)
	{
		var dataTab = data as Dictionary<string, System.Object>;
						
		System.Object tmpObj;
		
		// The reply is expected to hold a "Tavern" table containing "Mercenary" and "StartTime".
		if(dataTab.TryGetValue("Tavern", out tmpObj))
   		{
   			dataTab = tmpObj as Dictionary<string, System.Object>;
			System.Object mObject = null;
   			if(dataTab.TryGetValue("Mercenary", out mObject))
   			{
	           	// The list is replaced only when "Mercenary" is present; otherwise the previous
	           	// list stays.
	           	characters = 
					Util.toObjectArray<List<ExploreCharacterType>>(mObject as List<System.Object>);
   			}
			     			
   			// record the time to IdleItemUseTime for ticket
   			System.Object mUpdateTimeObj = null;
   			// If "StartTime" is missing, Convert.ToUInt32 of null gives 0, so the update time
   			// becomes just the interval.
   			dataTab.TryGetValue("StartTime", out mUpdateTimeObj);
   			DataStore.player.tavernUpdateTime =
				   	Convert.ToUInt32(mUpdateTimeObj) + DataStore.serverConfig.TavernUpdateSeconds;
			// The callback runs only when the reply has a "Tavern" entry.
			if(callback != null) callback();
		}
	}
	
	#region ITavernRepository implementation

	public int GetMoney(CurrencyKind currency)
	{
		switch( currency )
		{
			case CurrencyKind.Game:
				// Each balance is cast to int for comparison with prices.
				return (int)DataStore.player.GameCoin;
			case CurrencyKind.Pirate:
				return (int)DataStore.player.PirateCoin;
			case CurrencyKind.Store:
				return (int)DataStore.player.StoreCoin;
			default:
				return 0;
		}
	}
	
	public List<int> GetNpcMessageIDs(CharacterClassKind kind)
	{
		return DataStore.getNpcMessage(kind);
	}

	public string GetNpcMessage(CharacterClassKind kind, int npcTalkID)
	{
		NpcTalkData npcTalkData = null;
		
		if(DataStore.npcTalkDatas.TryGetValue(npcTalkID, out npcTalkData))
		{
			return npcTalkData.TalkData;	
		}
				
		return string.Empty;
	}
	
	public void BuyCharacter(int index, int characterID)
	{
		// create a dictionary clone cardBook data
		var getCardBookData = DataStore.player.GetCardBookClone();
		
		ServerProxy.recruit(index, (Result result, object data) =>
		{
			if(result == Result.SUCCEED)
			{
				var newCharacters = GetCharacters();
				
				// return a json with recruit card data
				newCharacters[index].Recruited = true;

				var getCardIDs = new sGetCardData[]
				{	
					new sGetCardData(
						newCharacters[index].ID, 
						!getCardBookData.ContainsKey(newCharacters[index].ID) ||
						getCardBookData[newCharacters[index].ID] != 1// 1 = IsDiscover
						)
				};
				
				// OnBuySuccess is passed as the animation panel's callback, so the presenter's
				// refresh depends on that panel calling it.
				GetCardAniPanel.CreateByCardID(()=>
				{
					if(OnBuySuccess != null) OnBuySuccess();
				}, getCardIDs);
			}
		});
	}
	
	public int GetResetItemCount()
	{
		return DataStore.player.GetItemNum(10503001);
	}

	public void UseItemResetCharacters()
	{
		// true requests an item reset and false a coin reset, and both replies update the list the
		// same way.
		ServerProxy.tavernResetItem(true, (Result result, object data) =>
		{
			if(result == Result.SUCCEED)
			{
				UpdateCharacter(data, OnResetCharacter);
			}
		});
	}

	public void UseCoinResetCharacters()
	{
		ServerProxy.tavernResetItem(false, (Result result, object data) =>
		{
			if(result == Result.SUCCEED)
			{
				UpdateCharacter(data, OnResetCharacter);
			}
		});
	}

	public void TimeResetCharacters()
	{
		// A timed reset reloads the whole list the same way the constructor does.
		LoadExploreCharacter(OnResetCharacter);
	}
	
	public List<ExploreCharacterType> GetCharacters()
	{
		// This returns the stored list itself, not a copy.
		return characters;
	}
	
	#endregion

}
