using System;
using UnityEngine;

/// <summary>
/// One reward icon of a stage or of a tag's clear reward; a click hands its item ID to HintAct.
/// </summary>
public class ClearRewardItem : MonoBehaviour
{
	public UITexture Icon;
	public UISprite FrameSp;
	public UILabel NameLabel;
	public UILabel Amount;

	public int ItemID;
	public Action<int> HintAct;

	void Awake()
	{
		UIEventListener.Get(gameObject).onClick = OnClickItem;
	}

	/// <summary>
	/// An amount of zero or less leaves the amount label empty.
	/// </summary>
	public void SetData(ItemData itemData, int amount = 0)
	{
		ItemID = itemData.ID;
		CardDataController.SetItemTextureWithFrame(itemData, Icon, FrameSp, NameLabel);
		Amount.text = amount > 0 ? "x" + amount : string.Empty;
	}

	void OnClickItem(GameObject g)
	{
		if (HintAct != null)
			HintAct(ItemID);
	}
}
