/*
 * Follows the same flow as the card upgrade presenter but for an equipment item. Init waits for
 * the items background to load, then sets the equipment labels, icon frame and alternate icon
 * button picture. On the next frame it shows the item found by serial, and no newbie guide step
 * follows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipmentRefineSpPresenter {
	
	private IRefineSp view;
	
	private int mSerial;
	private System.Action<int> mRefineSpAct;
	
	public EquipmentRefineSpPresenter(IRefineSp view,int serial,System.Action<int> refinespact)
	{
		this.view = view;
		mSerial = serial;
		mRefineSpAct = refinespact;
	}

	#region 道具煉化
	public IEnumerator Init()
	{
		bool backgroundLoaded = false;
		AssetLoader.loadUiBackground("UI_bg_items", (texture) => {
			backgroundLoaded = true;
		});
		
		while (!backgroundLoaded) {
			yield return null;
		}
		
		yield return null;
		view.SetTitle (GlobalString.EquipmentGod);
		view.ChangeBackground ("UI_bg_items");
		view.SetIconBg ("item_upgrade_mainframe");
		view.SetIconBtnPic (true);
		view.SetRefineSpBtnLbl (GlobalString.EquipmentGod);
		
		App.runAtNextFrame(() => {
			SetData();
		});
	}

	private void SetData()
	{
		ItemInfo item = DataStore.player.GetItemInfo(mSerial);
		// An unknown serial leaves the view without item data.
		if (item != null) {
			view.SetEquipmentData(item);
		}
	}
	#endregion
	public void OnRefineSpAct()
	{
		if (mRefineSpAct != null) {
			mRefineSpAct(mSerial);
		}
	}
}
