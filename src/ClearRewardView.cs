/*
 * Builds the reward popup under "UI Root" from a prefab and hands it to a ClearRewardPresenter,
 * which fills it and answers its events. The view only raises OnCheckGetReward in Start and
 * OnGetReward on the button click, and the presenter replies through SetData and EnableGetReward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup listing a stage tag's clear reward (every stage cleared) or perfect-clear reward (every
/// stage cleared with rank 3), with a button that claims it once the tag qualifies.
/// </summary>
public class ClearRewardView : MonoBehaviour, IClearRewardView
{
	public UILabel TitleLabel;
	public UIGrid ItemGrid;
	public ClearRewardItem ItemPrefab;
	public GameObject GetRewardBtn;
	public GameObject CloseBtn;

	public event Action OnGetReward;
	public event Action OnCheckGetReward;

	public static void CreateClearPanel(int stageTagID, Action onGetReward)
	{
		Create(GlobalString.getString("QuestClearReward"), stageTagID, new ClearRewardRepository(false), onGetReward);
	}

	public static void CreatePerfectClearPanel(int stageTagID, Action onGetReward)
	{
		Create(GlobalString.getString("QuestPerfectClearReward"), stageTagID, new ClearRewardRepository(true), onGetReward);
	}

	static void Create(string title, int stageTagID, IClearRewardRepository repository, Action onGetReward)
	{
		GameObject parent = GameObject.Find("UI Root");
		if (parent == null)
		{
			Util.LogError("UI Root not found.");
			return;
		}
		GameObject prefab = Resources.Load("UI/Quest/ClearRewardPanel") as GameObject;
		if (prefab == null)
		{
			Util.LogError("could not load ClearRewardPanel prefab");
			return;
		}
		ClearRewardView view = NGUITools.AddChild(parent, prefab).GetComponent<ClearRewardView>();
		view.TitleLabel.text = title;
		// The presenter is kept in no field; its handlers on the view's events keep it alive as
		// long as the panel.
		new ClearRewardPresenter(view, repository, stageTagID, onGetReward);
	}

	void Awake()
	{
		// The template stays hidden; only its clones are switched on below.
		ItemPrefab.gameObject.SetActive(false);
		UIEventListener.Get(GetRewardBtn).onClick = g => OnGetReward.trigger();
		UIEventListener.Get(CloseBtn).onClick = OnClose;
	}

	void Start()
	{
		// This runs in Start rather than Awake because Awake already ran inside AddChild, before
		// the presenter subscribed.
		OnCheckGetReward.trigger();
	}

	public void SetData(List<UpdatedItemData> items)
	{
		// Null comes from a tag missing in DataStore and leaves the grid empty.
		if (items == null)
			return;
		for (int i = 0; i < items.Count; i++)
		{
			ItemData data = DataStore.GetItemData(items[i].item);
			if (data == null)
				continue;
			GameObject go = NGUITools.AddChild(ItemGrid.gameObject, ItemPrefab.gameObject);
			go.SetActive(true);
			// Rows with an unknown item are skipped, yet names keep the list index, so names can
			// skip numbers.
			go.name = i.ToString();
			ClearRewardItem item = go.GetComponent<ClearRewardItem>();
			item.SetData(data, items[i].amount);
			item.HintAct = id => ItemHintView.CreateShowDataByID(id, 1, 0, null, false);
		}
		ItemGrid.repositionNow = true;
	}

	public void EnableGetReward(bool b)
	{
		GetRewardBtn.GetComponent<UIButton>().isEnabled = b;
	}

	void OnClose(GameObject g)
	{
		App.playSound(AudioBox.instance.Close01Sound);
		Destroy(gameObject);
	}
}
