/*
 * One icon cell in the sweep reward panel, showing either an item reward with its count or a
 * levelled-up card's portrait and rank frame.
 */
using UnityEngine;

public class SweepRewardItem : MonoBehaviour {

	public UITexture Icon;
	public UISprite FrameSp;
	public UILabel Amount;

	public int ItemID;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetRewardData(ItemGroup itemGroup)
	{
		CardDataController.SetItemTextureWithFrame(itemGroup.ID, Icon, FrameSp);
		Amount.text = itemGroup.Num.ToString();
		ItemID = itemGroup.ID;

	}

	public void SetCardData(LevelUpCardData data)
	{
		CardInfo item = DataStore.player.GetCardInfo(data.CardSerial);
		// An unknown card serial leaves icon and frame as they were; ItemID is set only by
		// SetRewardData.
		if(item != null)
		{
			ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, item.ID, Icon);
			CardDataController.SetFrame(eFrameSpKind.card, item.data.Rank, FrameSp);
		}
			
	}
}
