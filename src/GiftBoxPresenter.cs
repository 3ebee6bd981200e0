/*
 * Runs a gift box screen with a login-reward tab and a level-reward tab, sitting between a view
 * interface and a repository. Init waits for the background texture to load, sets the title and
 * background, refreshes both reminder badges, then builds the current tab on the next frame.
 * Switching tabs rebuilds the page through the view, which calls back per row to fill titles,
 * claim buttons and item icons. A claim snapshots the card book, asks the repository to claim, and
 * on success plays the reward display, refreshes that button and rechecks the badges.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftBoxPresenter
{
	private IGiftBoxView view;
	private IGiftBoxRepository repository;
	
	/// <summary>
	/// Holds the enum's default value until OnChangeTab sets it; ShowCurTab builds nothing for
	/// kinds other than the two handled cases.
	/// </summary>
	private GiftBoxTabKind mCurTabKind;
	
	/// <summary>
	/// Uses a concrete GiftBoxRepository as the default repository.
	/// </summary>
	public GiftBoxPresenter(IGiftBoxView view) : this(view, new GiftBoxRepository())
	{
	}
	
	public GiftBoxPresenter(IGiftBoxView view, IGiftBoxRepository repository)
	{
		this.view = view;
		this.repository = repository;
	}
	
	public IEnumerator Init()
	{
		// 讀取背景材質
		bool wait = true;
		AssetLoader.loadUiBackground("UI_bg_player", (tex) => {
			wait = false;
		});
		// Polls once per frame until the loader callback clears the flag; if the callback never
		// fires, the coroutine never reaches the setup below.
		while (wait)
		{
			yield return null;
		}
		
		yield return null;
		
		view.SetTitle(GlobalString.Text_PresentBox);
		view.ChangeBackground("UI_bg_player");
		
		CheckLoginRemind();
		CheckLvUpRemind();
		
		// Defers the first page build to the next frame instead of building it inside the
		// coroutine.
		App.runAtNextFrame(ShowCurTab);
	}
	
	public void OnChangeTab(GiftBoxTabKind tab)
	{
		mCurTabKind = tab;
		ShowCurTab();
	}
	
	private void ShowCurTab()
	{
		switch (mCurTabKind) {
		case GiftBoxTabKind.LoginReward:
			view.CreateLoginRewardPage(repository.GetLoginRewardList(), SetLoginRewardChild);
			break;
		case GiftBoxTabKind.LevelReward:
			view.CreateLevelRewardPage(repository.GetLevelRewardList(), SetLevelRewardChild);
			break;
		}
	}
	
	/// <summary>
	/// The day is the row index: 0 gives today's text, 1 gives tomorrow's, and any other index is
	/// shown one-based, so index 2 formats the N-day text with 3.
	/// </summary>
	private string GetLoginTitleStr(GiftRewardChild child, int day)
	{
		switch (day) {
		case 0:
			return GlobalString.Text_TodayReward;
		case 1:
			return GlobalString.Text_TomorrowReward;
		default:
			return string.Format(GlobalString.Text_NDayReward, day + 1);
		}
	}
	
	/// <summary>
	/// Only row 0 can become claimable, and only while today's reward is unclaimed; later rows show
	/// the claim label but stay disabled.
	/// </summary>
	private void SetLoginRewardBtn(GiftRewardChild child, int idx)
	{
		if (idx == 0) {
			if (repository.CheckHadGotLoginReward()) {
				child.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
				Util.enableButton(child.BtnComp.gameObject, false);
			}
			else
			{
				child.BtnLbl.text = GlobalString.Text_GetReward;
				Util.enableButton(child.BtnComp.gameObject, true);
			}
		}
		else
		{
			child.BtnLbl.text = GlobalString.Text_GetReward;
			Util.enableButton(child.BtnComp.gameObject, false);
		}
	}
	
	private void SetLoginRewardChild(int idx, DailyLoginRewardTabData data, GiftRewardChild child)
	{
		child.ID = idx;
		child.Title.text = GetLoginTitleStr(child, idx);
		SetLoginRewardBtn(child, idx);
		// The handler gets the row's ID and child back; here the ID is the row index, so the
		// refresh after a successful claim re-evaluates that same row.
		child.Act += (id, giftchild) => {
			App.playSound(AudioBox.instance.Take01Sound);
			// 用目前的假卡片原始資料記下來
			var checkCardRewardAniData = DataStore.player.GetCardBookClone();
			repository.SendServerGetLoginReward(data, () => {
				ShowRewardHint(data.Item, checkCardRewardAniData);
				SetLoginRewardBtn(giftchild, id);
				CheckLoginRemind();
			});
		};
		
		// An icon slot is hidden when the row has fewer items than slots or when the item ID
		// resolves to ItemData.Null.
		for (int i = 0; i < child.IconSp.Length; i++) {
			if (i < data.Item.Length) {
				var itemData = DataStore.GetItemData(data.Item[i].ID);
				if (itemData == ItemData.Null) {
					child.IconObj[i].gameObject.SetActive(false);
				} else {
					// Each visible slot reassigns the same HintAct, which looks the item up by the
					// icon index passed when it is invoked.
					child.HintAct = (iconIdx) => {
						ItemHintView.CreateShowDataByID(data.Item[iconIdx].ID);
					};
					child.IconObj[i].gameObject.SetActive(true);
					child.IconName[i].text = itemData.Name;
					child.IconNum[i].text = data.Item[i].Num.ToString();
					CardDataController.SetItemTextureWithFrame(itemData, child.IconSp[i], child.IconFrame[i]);
				}
			} else {
				child.IconObj[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Three states: level too low gives a disabled claim label, already claimed gives a disabled
	/// grey label, otherwise the button is enabled.
	/// </summary>
	private void SetLevelRewardBtnEnable(GiftRewardChild child, int level)
	{
		if (DataStore.player.Level < level) {
			Util.enableButton(child.BtnComp.gameObject, false);
			child.BtnLbl.text = GlobalString.Text_GetReward;
		} else if (repository.CheckHadGotLvReward(level)) {
			Util.enableButton(child.BtnComp.gameObject, false);
			child.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
		} else {
			Util.enableButton(child.BtnComp.gameObject, true);
			child.BtnLbl.text = GlobalString.Text_GetReward;
		}
	}
	
	private void SetLevelRewardChild(int idx, LevelRewardTabData data, GiftRewardChild child)
	{
		// ID is the reward level rather than the row index, so the claim handler passes a level to
		// SetLevelRewardBtnEnable.
		child.ID = data.Level;
		child.Act += (id, giftchild) => {
			App.playSound(AudioBox.instance.Take01Sound);
			// 用目前的假卡片原始資料記下來
			var checkCardRewardAniData = DataStore.player.GetCardBookClone();
			repository.SendServerGetLevelReward(data, () => {
				ShowRewardHint(data.Item, checkCardRewardAniData);
				SetLevelRewardBtnEnable(giftchild, id);
				CheckLvUpRemind();
			});
		};
		
		for (int i = 0; i < child.IconSp.Length; i++) {
			child.Title.text = string.Format(GlobalString.Text_LvNReward, data.Level);
			SetLevelRewardBtnEnable(child, data.Level);
			if (i < data.Item.Length) {
				var itemData = DataStore.GetItemData(data.Item[i].ID);
				if (itemData == ItemData.Null) {
					child.IconObj[i].gameObject.SetActive(false);
				} else {
					child.HintAct = (iconIdx) => {
						ItemHintView.CreateShowDataByID(data.Item[iconIdx].ID);
					};
					child.IconObj[i].gameObject.SetActive(true);
					child.IconName[i].text = itemData.Name;
					child.IconNum[i].text = data.Item[i].Num.ToString();
					CardDataController.SetItemTextureWithFrame(itemData, child.IconSp[i], child.IconFrame[i]);
				}
			} else {
				child.IconObj[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Copies the reward array into a list, plays the card animation against the pre-claim
	/// snapshot, then opens the reward hint once the animation completes.
	/// </summary>
	private void ShowRewardHint(ItemGroup[] rewardData, Dictionary<int, byte> checkCardRewardAniData)
	{
		var rewardList = new List<ItemGroup>();
		for (int i = 0; i < rewardData.Length; i++)
		{
			rewardList.Add(rewardData[i]);
		}
		
		GetCardAniPanel.Create(rewardList, checkCardRewardAniData, () => {
			RewardHintUI.CreateShowData(rewardList);
		});
	}
	
	private void CheckLoginRemind()
	{
		view.ShowRemindLogin(false);
		if (!repository.CheckHadGotLoginReward())
		{
			view.ShowRemindLogin(true);
		}
	}
	
	/// <summary>
	/// Shows the badge if any level reward the player has reached is still unclaimed, stopping at
	/// the first such reward.
	/// </summary>
	private void CheckLvUpRemind()
	{
		view.ShowRemindLvLp(false);
		
		foreach (var lvRewardTabData in DataStore.levelRewardTab)
		{
			if (DataStore.player.Level >= lvRewardTabData.Value.Level)
			{
				if (!DataStore.player.CheckHadGotLevelReward(lvRewardTabData.Value.Level))
				{
					view.ShowRemindLvLp(true);
					break;
				}
			}
		}
	}
}
