using UnityEngine;

/// <summary>
/// Equip vendor item.
/// </summary>
public class EquipVendorItemType
{
	public int ID;
	
	/// <summary>
	/// The currency.
	/// </summary>
	public CurrencyKind Currency;
	
	/// <summary>
	/// The price.
	/// </summary>
	public int Price;
	
	/// <summary>
	/// Already Bought
	/// </summary>
	public bool Bought;
}

/// <summary>
/// Scene references for one shop slot.
/// </summary>
public class EquipVendorItem : MonoBehaviour 
{
	public EquipVendorItemType Item;
	
	/// <summary>
	/// The item texture.
	/// </summary>
	public UITexture ItemSprite;
	
	/// <summary>
	/// The frame sp.
	/// </summary>
	public UISprite FrameSp;
	
	/// <summary>
	/// The icon bg.
	/// </summary>
	public UISprite IconBackground;
	
	/// <summary>
	/// The price.
	/// </summary>
	public GameObject PriceObject;
	
	/// <summary>
	/// The button.
	/// </summary>
	public UISprite ButtonBackground;
	
	/// <summary>
	/// The name lbl.
	/// </summary>
	public UILabel NameLbl;
}
