using System;
using System.Collections.Generic;

/// <summary>
/// A stage tag's clear reward, or its perfect-clear reward when perfect is set. Whether the tag
/// qualifies is read from QuestRepository's rules.
/// </summary>
public class ClearRewardRepository : IClearRewardRepository
{
	private bool perfect;
	private QuestRepository quests = new QuestRepository();

	public ClearRewardRepository(bool perfect)
	{
		this.perfect = perfect;
	}

	public void GetReward(int stageTagID, Action OnGetReward)
	{
		Action<Result, object> callback = (result, data) =>
		{
			if (result == Result.OK)
				OnGetReward.trigger();
			else if (result != Result.ERR_HANDLED)
				SimpleMsgBox.ShowMsg(result);
		};
		if (perfect)
			ServerProxy.getQuestPerfectClearReward(stageTagID, callback);
		else
			ServerProxy.getQuestClearReward(stageTagID, callback);
	}

	public bool IsGetReward(int stageTagID)
	{
		return perfect ? quests.IsGetPerfectReward(stageTagID) : quests.IsGetClearReward(stageTagID);
	}

	/// <summary>
	/// A reward already claimed counts as cleared.
	/// </summary>
	public bool IsClear(int stageTagID)
	{
		return IsGetReward(stageTagID) ||
			(perfect ? quests.CanGetPerfectClearReward(stageTagID) : quests.CanGetClearReward(stageTagID));
	}

	public List<UpdatedItemData> GetRewardItems(int stageTagID)
	{
		QuestStageTag tag = DataStore.GetQuestStageTag(stageTagID);
		if (tag == null)
			return null;
		return perfect ? tag.PerfectRewards : tag.FirstRewards;
	}
}
