/*
 * Drives a card detail screen: it holds the card entries, the current slot position and the
 * selected tab, and tells the view what to show. preload loads the background and every card
 * texture, builds the card children, then on the next frame shows the entry whose Pos matches the
 * starting position. Tab buttons open the detail panel, switch which group is visible and fill it;
 * the sound tab first loads audio through preloadSound. Drags change the position and the shown
 * card, and OnExit runs the stored callbacks with the final position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// カード詳細表示のプレゼンター
/// </summary>
public class CardDetailHintPresenter
{
	// 画面上に見えているビュークラス
	private ICardDetailHint view;
	// 最後にやる処理
	private System.Action mAdditionAct = null;
	
	/// <summary>
	/// 交換でドラッグした結果を渡すActionのキャッシュ
	/// </summary>
	private System.Action<int> mChangeDragResultAct = null;

	/// <summary>
	/// カード詳細情報
	/// </summary>
	private CardDetailHintData[] info = null;

	/// <summary>
	/// 自分のチームの情報
	/// </summary>
	private int[] team = null;
	
	/// <summary>
	/// 現在表示中のタブ種類
	/// </summary>
	private TabKind mCurTab = TabKind.skill;

	// 表示中のカード情報のキャッシュ
	private CardInfo mCardInfo = null;
	/// <summary>
	/// infoデータの現在位置
	/// </summary>
	private int mPos = 0;

	/// <summary>
	/// 詳細表示の状態を記録する
	/// </summary>
	private bool isShowDetailGroup = false;

	/// <summary>
	/// Assigned from the constructor argument, so when the caller omits it the field ends up null,
	/// not the empty string it starts with.
	/// </summary>
	public string playerName = string.Empty;

	/// <summary>
	/// curPosIdx is a slot position, matched against CardDetailHintData.Pos and against child
	/// object names, not an index into info.
	/// </summary>
	public CardDetailHintPresenter(CardDetailHint view, int curPosIdx, int[] team, System.Action AdditionAct = null,
		System.Action<int> ChangeDragResultAct = null, string playerName = null, params CardDetailHintData[] info)
	{
		this.view = view;
		this.info = info;
		this.team = team;
		mPos = curPosIdx;
		mAdditionAct = AdditionAct;
		mChangeDragResultAct = ChangeDragResultAct;
		this.playerName = playerName;
	}

	/// <summary>
	/// 効果音、ボイスを事前にロードしておく
	/// </summary>
	public IEnumerator preloadSound(CardInfo cardInfo, System.Action act)
	{
		LoadingTransition.ShowLoadingIcon(true);

		CallbackGroup group = new CallbackGroup();

		// Audio is only requested above RankLimit 3, the same threshold that shows the sound tab;
		// at RankLimit 3 or lower the empty group is still awaited and act still runs.
		if (cardInfo != null && cardInfo.data.RankLimit > 3)
		{
			group.add<string, AudioClip>(AssetLoader.loadRoleSpecailSkillSound, cardInfo.data.RoleTextureName, (clip) => clip);

			// For a main role no gacha clip is requested here.
			if (!CardDataController.CheckIsMainRole(cardInfo.ID))
				group.add<string, AudioClip>(AssetLoader.loadGachaSound, cardInfo.data.RoleInstanceName, (clip) => clip);

			// Clip numbers 1 to 3 line up with OnPlaySound indexes 0 to 2, which add one.
			for (int i = 1; i <= 3; i++)
				group.add<string, int, AudioClip>(AssetLoader.loadRoleSkillRdySound, cardInfo.data.RoleInstanceName, i, (clip) => clip);
		}

		yield return AssetLoader.waitGroupComplete(group);

		// One more frame passes after loading before act runs, and the loading icon is hidden only
		// after act returns.
		yield return null;
		if (act != null)
			act();
		LoadingTransition.ShowLoadingIcon(false);
	}

	/// <summary>
	/// 各キャラ情報、および背景情報のロード
	/// </summary>
	public IEnumerator preload() 
	{
		LoadingTransition.ShowLoadingIcon(true);

		Texture2D bgTexture = null;

		// Only the background texture is kept, through the closure; the card texture callbacks
		// return their texture without storing it.
		CallbackGroup group = new CallbackGroup().add<string, Texture2D>(AssetLoader.loadUiBackground, "UI_bg_player",
			(texture) => bgTexture = texture);

		for (int i = 0; i < info.Length; i++)
			group.add<string, Texture2D>(AssetLoader.loadCardTexture, info[i].info.data.RoleTextureName, (texture) => texture);

		yield return AssetLoader.waitGroupComplete(group);

		yield return null;

		// 画像表示
		view.ChangeBgTexture(bgTexture);
		// 表示用カード生成
		view.CreateCardChild(info);

		// Falls back to entry 0 when no entry's Pos equals mPos, e.g. mPos 7 with entries at Pos 0
		// to 4 shows the first entry.
		int targetIdx = 0;
		for (int i = 0; i < info.Length; i++)
		{
			if (mPos == info[i].Pos)
			{
				targetIdx = i;
				break;
			}
		}

		// 次のフレームで表示を更新する
		App.runAtNextFrame(() =>
		{
			// Runs a frame later, so mCardInfo is still null until then.
			mCardInfo = info[targetIdx].info;

			// サウンドの情報タブを表示するか決める
			SetSoundIntroTabActive(info[targetIdx].info.data.RankLimit);

			view.SetData(info[targetIdx].info);
			// The card child for mPos is selected only once the view reports that repositioning is
			// done.
			view.SetCardPicReposition(() =>
			{
				view.SetCardChild(mPos);
			});

			LoadingTransition.ShowLoadingIcon(false);
		});
	}

	#region ボタン関係処理

	/// <summary>
	/// 現在のタブ種類から画面更新
	/// </summary>
	private void SetSwitchCurTab()
	{
		// TabKind.none hides every group, which is how the panel looks after it is closed.
		switch (mCurTab)
		{
			case TabKind.none:
				ShowTabNone();
				break;
			case TabKind.skill:
				ShowTabSkill();
				break;
			case TabKind.friendship:
				ShowTabFriendship();
				break;
			case TabKind.story:
				ShowTabStory();
				break;
			case TabKind.property:
				ShowTabProperty();
				break;
			case TabKind.soundInfo:
				ShowTabSoundInfo();
				break;
		}
	}

	/// <summary>
	/// Only switches which group is visible; filling the group is a separate SetSubGroupData call.
	/// </summary>
	private void SetSwitchTab(TabKind kind)
	{
		mCurTab = kind;
		SetSwitchCurTab();
	}

	/// <summary>
	/// 表示サブグループの情報設定
	/// </summary>
	private void SetSubGroupData()
	{
		// story and none have no case, so nothing is refilled for them.
		switch (mCurTab)
		{
			case TabKind.friendship:
				view.SetDetailDataFriendChild(mCardInfo);
				break;
			case TabKind.skill:
				view.SetDetailDataSkillChild(mCardInfo, team);
				// Resets the skill panel to the first skill each time it is filled.
				view.SetSkillInfo(0);
				break;
			case TabKind.property:
				view.SetDetailDataPropertyChild(mCardInfo);
				break;
			case TabKind.soundInfo:
				// Filling is asynchronous: the sound group is populated only after preloadSound
				// finishes loading the clips.
				App.startCoroutine(preloadSound(mCardInfo, () =>
					{
						view.SetDetailDataSoundInfoChild(mCardInfo);
					}));
				break;
		}
	}

	/// <summary>
	/// 終了時に呼ばれます
	/// </summary>
	public void OnExit()
	{
		// The extra action runs first, then the drag result callback receives the last position
		// chosen by dragging.
		if (mAdditionAct != null)
			mAdditionAct();

		if (mChangeDragResultAct != null)
		{
			mChangeDragResultAct(mPos);
		}
	}
	#endregion

	/// <summary>
	/// ドラッグアクション
	/// </summary>
	public void OnDragAct(int idx, List<Transform> list)
	{
		// mPos must be updated before GetCardDataIdx, which looks for the child whose name equals
		// mPos, e.g. idx 5 selects the child named "5".
		mPos = idx;
		mCardInfo = info[GetCardDataIdx(list)].info;

		// ドラッグし終わった時の現在選択していた表示キャラを更新
		CardInfo cardInfo = info[GetCardDataIdx(list)].info;

		// サウンドの情報タブを表示するか決める
		SetSoundIntroTabActive(cardInfo.data.RankLimit);
		view.SetData(cardInfo);
		// This refills the current tab for the new card, which for the sound tab starts a sound
		// load even when the check below then leaves it.
		SetSubGroupData();

		// サウンドの情報タブがないカードに変更した時
		// サウンドの情報タブを表示していたら、IntroTabに変更する
		if (cardInfo.data.RankLimit <= 3 && mCurTab == TabKind.soundInfo)
		{
			// A card at RankLimit 3 or lower has no sound tab, so an open sound tab falls back to
			// the introduction tab.
			SetSwitchTab(TabKind.story);
		}
	}
	
	/// <summary>
	/// 表示カードのリストから 現在位置のカードのインデックスを取得
	/// </summary>
	/// <returns>現在位置のカードのインデックス.</returns>
	/// <param name="list">表示カードのリスト.</param>
	private int GetCardDataIdx(List<Transform> list)
	{
		int idx = 0;
		// The list position found is used directly as an index into info, so the list must be in
		// the same order as info; with no name match it returns 0.
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].gameObject.name == mPos.ToString())
			{
				idx = i;
				break;
			}
		}

		return idx;
	}

	#region onボタン

	/// <summary>
	/// DetailGroupInvisibleボタンが押された時の処理
	/// </summary>
	public void OnDetailGroupInvisible()
	{
		SetDetailTweenTrigger(false);
		SetSwitchTab(TabKind.none);
	}

	/// <summary>
	/// 詳細に関わるTweenを実行する
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	private void SetDetailTweenTrigger(bool isShow)
	{
		// Repeated calls with the same state are ignored, so the tweens are not replayed.
		if (isShowDetailGroup == isShow)
			return;

		isShowDetailGroup = isShow;

		// When opening, the close button appears before the tweens start; when closing, it is
		// hidden only after they are triggered.
		if (isShow)
			view.SetDetailGroupInvisibleBtn(isShow);

		view.SetDetailTweenTrigger(isShow);
		view.SetRightTweenTrigger(isShow);

		if (!isShow)
			view.SetDetailGroupInvisibleBtn(isShow);
	}

	/// <summary>
	/// スキルボタン
	/// </summary>
	public void OnSkill()
	{
		// Each tab button follows the same order: sound, open panel, switch visible group, then
		// fill it for mCardInfo.
		App.playSound(AudioBox.instance.Btn02Sound);
		SetDetailTweenTrigger(true);
		SetSwitchTab(TabKind.skill);
		SetSubGroupData();
	}

	/// <summary>
	/// 親密度ボタン
	/// </summary>
	public void OnFriend()
	{
		App.playSound(AudioBox.instance.Btn02Sound);
		SetDetailTweenTrigger(true);
		SetSwitchTab(TabKind.friendship);
		SetSubGroupData();
	}

	/// <summary>
	/// Opens the introduction tab; SetSubGroupData has no work for story.
	/// </summary>
	public void OnIntro()
	{
		App.playSound(AudioBox.instance.Btn02Sound);
		SetDetailTweenTrigger(true);
		SetSwitchTab(TabKind.story);
		SetSubGroupData();
	}

	/// <summary>
	/// 特性ボタン
	/// </summary>
	public void OnProperty()
	{
		App.playSound(AudioBox.instance.Btn02Sound);
		SetDetailTweenTrigger(true);
		SetSwitchTab(TabKind.property);
		SetSubGroupData();
	}
	
	/// <summary>
	/// サウンドの情報ボタン.
	/// </summary>
	public void OnSoundInfo()
	{
		App.playSound(AudioBox.instance.Btn02Sound);
		SetDetailTweenTrigger(true);
		SetSwitchTab(TabKind.soundInfo);
		SetSubGroupData();
	}

	public void OnPlaySound( CardInfo info, int idx )
	{
		// Any sound already playing is stopped, even when no clip is found below.
		App.stopSound();
		
		AudioClip clip = null;

		// Indexes 0 to 2 are voice clips 1 to 3, 3 is the special skill, 4 is the enlist voice;
		// any other index leaves clip null and only logs.
		switch( idx )
		{
			case 0: // ボイスボタン１
			case 1:
			case 2:
				clip = AssetLoader.getCatchedRoleSkillRdySound( info.data.RoleInstanceName, idx + 1 );
				break;
			case 3: // 必殺ボタン
				clip = AssetLoader.getCatchedRoleSpecialSkillSound( info.data.RoleTextureName );
				break;
			case 4: // 入隊ボタン
				clip = AssetLoader.getGachaCachedSound( info.data.RoleInstanceName );
				break;
		}
		
		if( clip != null )
		{
			App.playSound( clip );
		}
		else
		{
			Util.Log( "CardHint PlayTalkSound Not Found Audio: idx = " + idx );
		}
	}

	#endregion

	#region ShowTab

	/// <summary>
	/// 表示しているTabグループをすべて否表示
	/// </summary>
	private void ShowTabNone()
	{
		// Hides every group, used when the detail panel is closed.
		view.SetFriendGroupActive(false);
		view.SetIntoGroupActive(false);
		view.SetSkillGroupActive(false);
		view.SetPropertyGroupActive(false);
		view.SetSoundInfoGroupActive(false);
	}

	/// <summary>
	/// スキルTabを表示
	/// </summary>
	private void ShowTabSkill()
	{
		view.SetFriendGroupActive(false);
		view.SetIntoGroupActive(false);
		view.SetSkillGroupActive(true);
		view.SetPropertyGroupActive(false);
		view.SetSoundInfoGroupActive(false);
	}

	/// <summary>
	/// 親密度Tabを表示
	/// </summary>
	private void ShowTabFriendship()
	{
		view.SetFriendGroupActive(true);
		view.SetIntoGroupActive(false);
		view.SetSkillGroupActive(false);
		view.SetPropertyGroupActive(false);
		view.SetSoundInfoGroupActive(false);
	}

	/// <summary>
	/// 紹介文Tabを表示する
	/// </summary>
	private void ShowTabStory()
	{
		view.SetFriendGroupActive(false);
		view.SetIntoGroupActive(true);
		view.SetSkillGroupActive(false);
		view.SetPropertyGroupActive(false);
		view.SetSoundInfoGroupActive(false);
	}
	
	/// <summary>
	/// 特性Tabを表示
	/// </summary>
	private void ShowTabProperty()
	{
		view.SetFriendGroupActive(false);
		view.SetIntoGroupActive(false);
		view.SetSkillGroupActive(false);
		view.SetPropertyGroupActive(true);
		view.SetSoundInfoGroupActive(false);
	}

	/// <summary>
	/// サウンド情報のTabを表示
	/// </summary>
	private void ShowTabSoundInfo()
	{
		view.SetFriendGroupActive(false);
		view.SetIntoGroupActive(false);
		view.SetSkillGroupActive(false);
		view.SetPropertyGroupActive(false);
		view.SetSoundInfoGroupActive(true);
	}
	#endregion

	#region SoundInfo関係

	/// <summary>
	/// サウンド説明タブの表示を切り替える
	/// </summary>
	void SetSoundIntroTabActive(int ranklimit)
	{
		// The sound tab appears only for RankLimit 4 and above.
		view.SetSoundIntroTabActive(ranklimit > 3);
	}

	#endregion

	#region TabKind

	/// <summary>
	/// タブ種類
	/// </summary>
	private enum TabKind
	{
		/// <summary>
		/// Marks the state with no group shown, set when the detail panel is closed.
		/// </summary>
		none,
		skill,			//!< スキルの情報Tab
		friendship,		//!< 親密度といったFriendTab
		story,			//!< 紹介文と言った入隊理由のIntoTab
		property,		//!< 特性（陣形補正）のTab
		soundInfo,		//!< サウンドの説明タブ
	}

	#endregion
}
