/*
 * Shows a price and its currency icon; the properties write the label and the sprite as they are
 * set.
 */
using UnityEngine;

public class PriceComponent : MonoBehaviour
{
	public UISprite CurrencySprite;
	public UILabel PriceLabel;

	[HideInInspector]
	public int ItemID;
	
	[HideInInspector]
	public int Index;
	
	private int price;

	private CurrencyKind currencyKind;
	
	// Use this for initialization
	void Start()
	{	
	}

	public int Price
	{
		get
		{
			return price;
		}
		
		// Any value at or below zero is stored as 0 with an empty label: -5 gives 0 and no text,
		// while 120 gives "120".
		set
		{
			price = value;
			if ( price <= 0 )
			{
				price = 0;
				PriceLabel.text = string.Empty;
			}
			else
			{
				PriceLabel.text = price.ToString();
			}
		}
	}
	
	public CurrencyKind Currency
	{
		get
		{
			return currencyKind;
		}
		
		set
		{
			currencyKind = value;
			// A currency not listed keeps the previous sprite.
			switch( currencyKind )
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
	}
}
