/*
 * Drives the gift list screen. preload waits for the background, then builds mGiftList from the
 * player's items and hands it to the view, which calls OnSetDetailInfo for each row. Choosing a
 * gift sends it to the server for the card in mCardSerial. On success the row is updated or
 * removed, and, depending on the gift kind, a story plays, a message shows and a special stage may
 * open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GiftListPresenter {
	IGiftList view;
	IPropsRepository repository;

	static Action <int> anl;
	List<ItemInfo> mGiftList = new List<ItemInfo>();
	int mCardSerial = -1;

	public GiftListPresenter(IGiftList view , int cardSerial)
		: this(view , new PropsRepository(), cardSerial) {
	}

	public GiftListPresenter(IGiftList view, IPropsRepository repository, int cardSerial) {
		this.view = view;
		this.repository = repository;
		mCardSerial = cardSerial;
	}

	/// <summary>
	/// Keeps items of category 3, skips items without itemData, and puts the first item that passes
	/// CheckIsNewbieGift at index 0 whatever its category.
	/// </summary>
	private void SetDataList()
    {
		mGiftList.Clear();

		// 要啟動新手教學就加上這個
		ItemInfo newbieGift = null;

		foreach (KeyValuePair<int, ItemInfo> data in DataStore.player.Items)
        {
			ItemInfo item = data.Value;

			if (item.itemData == null)
				continue;

			if (newbieGift == null && CheckIsNewbieGift(item.ID))
				newbieGift = item;
			else if (item.itemData.Category == 3)
				mGiftList.Add(item);
		}

		if (newbieGift != null)
			mGiftList.Insert(0, newbieGift);

		view.SetMinIndex(mGiftList.Count);
	}

	private bool CheckIsNewbieGift(int ID)
    {
		// True only for the one item ID tied to each of these two newbie chapters.
		if (DataStore.player.newbie == (int)eNewbieChapter.NBS_CARD_GIVE_PRESENT && ID == 10301007 ||
		    DataStore.player.newbie == (int)eNewbieChapter.NBS_OPEN_FRIENDSHIP_STAGE && ID == 10302001)
			return true;

		return false;
	}

	public IEnumerator preload()
    {
		bool backgroundLoaded = false;

		AssetLoader.loadUiBackground("UI_bg_player",
		                             (Texture2D texture) => {backgroundLoaded = true;});

		while (!backgroundLoaded)
			yield return null;

		view.ChangeBackground("UI_bg_player");
		
		App.runAtNextFrame ( () => {
			SetDataList ();
			view.CreateData (mGiftList);
		});
	}

	public void SelectAct(int serial, GiftData data)
	{
		CardInfo cardinfo = DataStore.player.GetCardInfo(mCardSerial);
		
		if (cardinfo == null)
        {
			Util.Log("SelectAct Info Error");
			return;
        }
		
		// A card at 1000 or more points that already has its key gift cannot receive more, and no
		// request is sent.
		if (cardinfo.FriendshipPoint >= 1000 && cardinfo.HasKeyGift)
        {
			CentralMsg.ShowMsg(GlobalString.Text_FriendshipPoint_Max);
			return;
        }
		
		int oldPoint = cardinfo.FriendshipPoint;

		ServerProxy.sendGift(mCardSerial, serial,
		                     (int launched, byte situation, Result result) => {
			if (result == Result.Success) {
				CardInfo newinfo = DataStore.player.GetCardInfo(mCardSerial);
				if (newinfo == null)
                {
					Util.Log("sendGift cardinfo Error");
					return;
				}
				
				// The gain is read from the refreshed card data, e.g. 480 before and 530 after
				// gives 50 for the message.
				int addvalue = newinfo.FriendshipPoint - oldPoint;

				RenewList(serial);
				
				// The callback's situation value is used as the gift kind, and launched as the
				// stage index.
				SetGiftValueKind(situation, launched, data, addvalue);
			}
		});
	}

    void RenewList(int serial)
    {
        ItemInfo newinfo = DataStore.player.GetItemInfo(serial);
        int index = mGiftList.FindIndex((ItemInfo t) => { return t.Serial == serial; });

		// A serial not in the list changes nothing. An item the player no longer holds is removed;
		// otherwise its entry is replaced by a copy with the new count.
		if (index > -1)
        {
			if (newinfo == null)
				mGiftList.RemoveAt( index );
            else
                mGiftList[ index ] = newinfo.clone();
			
			// Queried with the new count before SetMinIndex passes that count on, and the answer
			// is handed to RenewAll.
			bool isN = view.GetNeedReset(mGiftList.Count);
			view.SetMinIndex(mGiftList.Count);
			view.RenewAll(isN);
		}
    }

	public bool OnSetDetailInfo(GiftListChild child, int idx)
    {
        // Rows past the end are hidden and return false; a null entry leaves the row shown but
        // unfilled.
        if ( idx >= mGiftList.Count ) 
        {
            child.ChildObj.SetActive(false);
            return false;
        }

		child.ChildObj.SetActive(true);

		ItemInfo item = mGiftList[idx];

		if (item == null)
			return true;

		child.Serial = item.Serial;
		child.mGiftData = DataStore.GetGiftData(item.ID);
		child.HintAct = (int serial) => {
            ItemHintView.CreateShowData(serial);
		};
		child.BtnAct = (int serial, GiftData giftData) => {
			SelectAct(serial, giftData);
		};
		
        CardDataController.SetItemTextureWithFrame(item.itemData,child.Icon, child.FrameSp, child.NameLbl);
        child.NameLbl.text = item.itemData.Name;
        child.IntroLbl.text = item.itemData.Explain;
        child.NumLbl.text = item.Num.ToString();

		// The send button is enabled only when gift data exists for the item's ID.
		if (child.mGiftData != null)
        {
            child.KindLbl.text = CardDataController.GetGiftKindStr(child.mGiftData.Kind);
            Util.enableButton(child.BtnObj, true);
		}
        else
        {
			child.KindLbl.text = string.Empty;
			Util.enableButton(child.BtnObj, false);
		}
        
		return true;
	}

	private void SetGiftValueKind(byte giftkind, int stageIdx, GiftData data, int addvalue)
    {
		CardInfo cardinfo = DataStore.player.GetCardInfo(mCardSerial);
		
		switch(giftkind)
        {
			case (byte)GiftDataKind.A:
			case (byte)GiftDataKind.B:
			case (byte)GiftDataKind.C:
			case (byte)GiftDataKind.Key:
            {
				// Key gifts look up the story with 0 points, while A, B and C use the card's
				// points after the gift.
				int storyIdx = 0;
				if (giftkind == (byte)GiftDataKind.Key)
                    storyIdx = DataStore.GetGiftStoryIdx(cardinfo.data.ChatIdx, 0, giftkind);
				else
                    storyIdx = DataStore.GetGiftStoryIdx(cardinfo.data.ChatIdx, cardinfo.FriendshipPoint, giftkind);
				
				ShowGiftStory(storyIdx,() => {
					CentralMsg.ShowMsg(string.Format(GlobalString.Msg_SendGift, addvalue, cardinfo.FriendshipPoint));
					NewbieView.RunAndCheckNewbie(NewbieUIKind.GiftListUI, null);

				});
				
				break;
            }
			
			// Stage gifts show no story: the message appears and the stage opens at once.
			case (byte)GiftDataKind.Stage:
				CentralMsg.ShowMsg(string.Format(GlobalString.Msg_SendGift, addvalue, cardinfo.FriendshipPoint));

				SendGiftOpenStage(cardinfo, stageIdx);
				return;
			
			case (byte)GiftDataKind.StageKey:
            {
				int storyIdx = DataStore.GetGiftStoryIdx(cardinfo.data.ChatIdx, 0, (byte)GiftDataKind.Key);
				
				ShowGiftStory(storyIdx, () => {
					CentralMsg.ShowMsg(string.Format(GlobalString.Msg_SendGift, addvalue, cardinfo.FriendshipPoint));
					
					App.runAtNextFrame( () => {		//重要!!! 撥放完劇情不能馬上就要撥放對話劇情
						SendGiftOpenStage(cardinfo, stageIdx);
					});
				});
				
				break;
            }
        }
	}

	private void ShowGiftStory(int storyIdx, Action act)
    {
		StoryView.PlayStory(storyIdx, () => {
			if (act != null)
				act();
		});
	}

	private void SendGiftOpenStage(CardInfo cardinfo, int launched)
    {
		// A launched value of zero opens nothing.
		if (launched == 0)
        {
			return;
        }
        
		// The quest page type and stage tag are set before OpenStage, whose callback hides this
		// view.
		QuestPresenter.pageType = QuestPageType.Special;
		
		int tagId = cardinfo.data.FriendStage;
		QuestPresenter.LastStageTagId = tagId;

		repository.OpenStage(cardinfo, launched, () => view.SetActive(false));
	}
}
