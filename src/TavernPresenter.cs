/*
 * Connects the tavern view to its repository. The constructor subscribes to the view's info,
 * reset, buy and timed reset events and to the repository's buy success and reset events, then
 * fills the view. Buying checks the index, the ID match and the balance before asking the
 * repository, and a shortfall is routed by currency. Resets use an item when one is owned and
 * otherwise a store coin price. Every repository signal refreshes the view through ResetCharacter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TavernPresenter  
{
	private ITavernView mView;
	private ITavernRepository repository;
	
	private List<ExploreCharacterType> exploreCharacters;
	
	public TavernPresenter (ITavernView view, ITavernRepository repository )
	{
		mView = view;
		mView.OnCharacterInfo += OnCharacterInfo;
		mView.OnResetCharacter += UseItemResetCharacter;
		mView.OnBuyCharacter += BuyCharacter;
		mView.OnTimeResetCharacter += UpdateCharacter;

		this.repository = repository;
		this.repository.OnBuySuccess += BuySuccess;
		this.repository.OnResetCharacter += ResetCharacter;
	
		Init();
	}
	
	private void Init()
	{
		ResetCharacter();
	}
	
	private void ResetCharacter()
	{
		exploreCharacters = repository.GetCharacters();
		if(exploreCharacters != null) mView.SetCharacters(exploreCharacters);
		mView.SetResetItemCount(repository.GetResetItemCount());
		// This re-enables timed updates, which UpdateCharacter disables until the refreshed list
		// arrives.
		mView.CanUpdateCharacter = true;
	}
	
	private void BuySuccess()
	{
		mView.ShowMessage(GlobalString.Text_BuySuccess);
		ResetCharacter();
	}
	
	private void OnCharacterInfo(int characterID)
	{
		CardDetailHint.CreateShowDataByID(characterID, 0);
	}
	
	private void BuyCharacter(int index, int characterID)
	{
		// Out-of-range slots and non-positive IDs are ignored.
		if(index < 0 || index >= exploreCharacters.Count)
			return;
		if(characterID <= 0)
			return;
			
		// The ID must still match the slot, so a click on a list that has since changed does
		// nothing.
		if(exploreCharacters[index].ID == characterID)
		{
			var currency = exploreCharacters[index].Currency;
			if(HaveEnoughMoney(currency, exploreCharacters[index].Price))
			{
				App.playSound(AudioBox.instance.Buy01Sound);
				//buy character
				repository.BuyCharacter(index, characterID);
			}
			else
			{
				App.playSound(AudioBox.instance.Error01Sound);
				// Game coin shortfalls offer the exchange page, Store coin shortfalls offer the
				// store page, and any other currency shows a message with its name.
				if(currency == CurrencyKind.Game)
				{
					AskExchangeMoney();
				}
				else if(currency == CurrencyKind.Store)
				{
					SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, 
							() => MainUI.ChangePage(MainFuncKind.Store, true));
				}
				else
				{
					var currencyName = GetCurrencyName(currency);
					mView.ShowMessage(string.Format(GlobalString.NoMoney, currencyName));
				}
			}
		}
	}
	
	private void AskExchangeMoney()
	{
		var btnStr = GlobalString.Button_JumpTo;
		// OK goes to the exchange page, and Cancel has no action.
		SimpleMsgBox.ShowMsg(	GlobalString.Text_NoMoney, 
								() => GoToExchangeMoney(),
								null,
								SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
								string.Empty, btnStr, false);
	}
	
	private void GoToExchangeMoney()
	{
		MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
	}
	
	// use something to reset character
	private void UseItemResetCharacter()
	{
		// if there is resetItem then use resetItem to change the character
		if(repository.GetResetItemCount() > 0)
		{
			repository.UseItemResetCharacters();
		}
		else // if there is no resetItem then use coin to change the character
		{
			// The price of a coin reset is fixed here at 10 store coins and checked against the
			// local balance.
			if(HaveEnoughMoney(CurrencyKind.Store, 10))
			{
				repository.UseCoinResetCharacters();
			}
			else
			{
				SimpleMsgBox.ShowMsg(GlobalString.Text_JumpToSavePoint, 
						() => MainUI.ChangePage(MainFuncKind.Store, true));
			}
		}
	}
	
	private void UpdateCharacter()
	{
		mView.CanUpdateCharacter = false;
		repository.TimeResetCharacters();
	}
		
	// validate the money
	private bool HaveEnoughMoney(CurrencyKind currency, int money)
	{
		// An equal balance is enough: with a price of 10 and a balance of 10 this returns true.
		return money <= repository.GetMoney(currency);
	}
	
	private string GetCurrencyName(CurrencyKind currency)
	{
		switch( currency )
		{
			case CurrencyKind.Game:
				return GlobalString.GameCoin;
			case CurrencyKind.Store:
				return GlobalString.StoreCoin;
            case CurrencyKind.Pirate:
                return GlobalString.PirateCoin;
			default:
				return string.Empty;
		}
	}

	private string RandomNpcMessage(CharacterClassKind kind)
	{
		var ids = repository.GetNpcMessageIDs(kind);
		if(ids != null)
		{
			// Range with int arguments excludes the upper bound, so the index stays within the
			// list.
			var index = UnityEngine.Random.Range(0, ids.Count);
			return repository.GetNpcMessage(kind, ids[index]);
		}
		
		return string.Empty;
	}
}
