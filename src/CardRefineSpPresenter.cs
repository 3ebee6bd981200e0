/*
 * Drives a card upgrade screen through an IRefineSp view. Init runs as a coroutine and waits for
 * the background texture's load callback. It then sets titles and icons, shows the card found by
 * serial on the next frame, and starts the newbie guide one frame after that.
 */
using UnityEngine;
using System.Collections;

public class CardRefineSpPresenter {

	private IRefineSp view;
	
	private int mSerial;
	private System.Action<int> mRefineSpAct;

	public CardRefineSpPresenter(IRefineSp view,int serial,System.Action<int> refinespact)
	{
		this.view = view;
		mSerial = serial;
		mRefineSpAct = refinespact;
	}

	public IEnumerator Init()
	{
		bool backgroundLoaded = false;
		AssetLoader.loadUiBackground("BG_for_UI", (texture) => {
			backgroundLoaded = true;
		});
		
		while (!backgroundLoaded) {
			yield return null;
		}
		
		yield return null;
		view.SetTitle (GlobalString.CardUpgrade);
		view.ChangeBackground ("BG_for_UI");
		view.SetIconBg ("player_frame");
		view.SetIconBtnPic (false);
		view.SetRefineSpBtnLbl (GlobalString.CardUpgrade);

		App.runAtNextFrame(() => {
            SetData();
            App.runAtNextFrame(() => {
                view.SetNewbie(NewbieUIKind.CardRefineSp);
            });
		});
	}

	private void SetData()
	{
		CardInfo item = DataStore.player.GetCardInfo(mSerial);
		if (item != null) {
			view.SetCardData(item);
			return;
		}
	}

	public void OnRefineSpAct()
	{
		// With no callback the action is ignored; otherwise the serial given to the constructor is
		// handed back.
		if (mRefineSpAct != null) {
			mRefineSpAct(mSerial);
		}
	}
}
