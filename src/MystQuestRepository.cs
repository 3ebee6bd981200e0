/*
 * Supplies the myst quest list from the player's explore stages; the other IQuestRepository
 * members return fixed null, zero or false values.
 */
using System.Collections.Generic;


public class ExploreStage
{
	/// <summary>
	/// Stage ids mapped to long values.
	/// </summary>
	public Dictionary<int, long> Stage = new Dictionary<int, long>();
}

public class MystQuestRepository : IQuestRepository
{
	private IList<QuestStageData> quests = new List<QuestStageData>();
	
	public IList<QuestStageTag> GetQuestStageTags(QuestPageType pageType)
	{
		return null;
	}
	
	/// <summary>
	/// Ignores both parameters. Each open stage whose quest data exists is appended to the quests
	/// field, which is then returned.
	/// </summary>
	public IList<QuestStageData> GetQuestStageDatas(QuestPageType pageType, int stageTagID)
	{
		foreach ( var pair in DataStore.player.Explore.Stage )
		{
			if(DataStore.player.CheckExploreStageOpen(pair.Value) == true)		// 탐색 가능 타입
			{
				var hit = DataStore.GetQuestStageData(pair.Key);
				if (hit != null)
				{
					quests.Add(hit);
				}
			}
		}
		
		return quests;
	}
	
	public QuestStageTag GetQuestStageTag(int ID)
	{
		return null;
	}
	
	public QuestStageData GetQuestStageData(int ID)
	{
		return null;
	}
	
	public int GetNewStageTagID()
	{
		return 0;
	}
	
	public int GetNewStageID()
	{
		return 0;
	}
	
	public IList<int> GetPerfectStageTag(QuestPageType pageType)
	{
		return null;
	}
	
	public IList<int> GetClearStageTag(QuestPageType pageType)
	{
		return null;
	}

	public bool CanGetPerfectClearReward(int stageTagID)
	{
		return false;
	}
	
	public bool CanGetClearReward(int stageTagID)
	{
		return false;
	}
	
	public bool IsGetPerfectReward(int stageTagID)
	{
		return false;
	}
	
	public bool IsGetClearReward(int stageTagID)
	{
		return false;
	}

	public int GetChallengeCount(int stageID)
	{
		return 0;
	}

	public IList<ActivityStageTagData> GetActivityStageTags()
	{
		return null;
	}

	public ActivityStageTagData GetActivityStageTag(int stageTagID)
	{
		return null;
	}
}
