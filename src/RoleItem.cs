/*
 * One team slot on the home screen. SetData stores the slot data and click callback, then either
 * loads the card's "_2" cut-in sprite asynchronously or clears the sprite for an empty slot. The
 * click handler registered in Start passes the stored data back to that callback.
 */
using UnityEngine;

public class RoleItem : MonoBehaviour 
{

	public class RoleItemData
	{
		public CardInfo myCardInfo;
		public int myPos;
	}

	public UI2DSprite myUI2DSprite;

	RoleItemData myData;

	private System.Action<RoleItemData> onClickRoleItemEvent;

	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(gameObject).onClick = OnClickRoleItme;
	}

	public void SetData(RoleItemData data, System.Action<RoleItemData> onClickRoleItemCallBack)
	{
		myData = data;
		if(myData != null && myData.myCardInfo != null)
		{
			// A RoleTextureName of "A" loads sprite "A_2" from the "A" asset.
			string roleImageName = myData.myCardInfo.data.RoleTextureName + "_2";
			AssetLoader.loadCutinSprite(myData.myCardInfo.data.RoleTextureName, roleImageName, (sprite) => {
				// The sprite may arrive after this object is destroyed, which the Unity null check
				// catches.
				if(myUI2DSprite)
					myUI2DSprite.sprite2D = sprite;
			});
		}
		else
		{
			myUI2DSprite.sprite2D = null;
		}
		onClickRoleItemEvent = onClickRoleItemCallBack;
	}

	void OnClickRoleItme(GameObject obj)
	{
		if (onClickRoleItemEvent != null) 
		{
			// HomeUIController passes a null callback for empty slots, so clicking an empty slot
			// does nothing.
			onClickRoleItemEvent(myData);
		}
	}

}
