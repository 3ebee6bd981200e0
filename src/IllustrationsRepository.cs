/*
 * Pairs DataStore tables with the player's progress. GetRankCardData keeps cards of one rank whose
 * Job is not ELEM_MAGIC and tags each with the player's IllustrationKind. GetRewardData marks each
 * reward as taken, reachable or not yet reachable by comparing its Point with the player's total.
 */
using UnityEngine;

public struct IllustrationData
{
	public CardData cardData;
	public IllustrationKind kind;
	
	public IllustrationData(CardData card, IllustrationKind k)
	{
		cardData = card;
		kind = k;
	}

}

public class IllustrationsRepository : IIllustrationsRepository
{
	public IllustrationsRepository ()
	{
	}
	
	public uint GetAllPointNum()
	{
		return DataStore.player.GetAllPointNum ();
	}
	
	public BetterList<IllustrationData> GetRankCardData(int rank)
	{
		BetterList<IllustrationData> list = new BetterList<IllustrationData> ();
		foreach (var pair in DataStore.cardData)
		{
			//根据图鉴需要求 job is 9 的卡牌不出现 所以这里多加上个限制
			if(pair.Value.Rank == rank && pair.Value.Job != (int)eJOB.ELEM_MAGIC)
			{
				// The kind is looked up separately for each card, so the list reflects the
				// player's collection at the time of the call.
				IllustrationKind kind = DataStore.player.GetCardBookKind(pair.Value.ID);
				list.Add(new IllustrationData(pair.Value,kind));
			}
		}
		
		return list;
	}
	
	public BetterList<IllustrationRewardData> GetRewardData()
	{
		uint num = GetAllPointNum ();
		
		BetterList<IllustrationRewardData> list = new BetterList<IllustrationRewardData> ();
		
		foreach (var pair in DataStore.illustrationsTab)
		{
			IllustrationRewardData rewardData = new IllustrationRewardData();
			
			rewardData.itemData = DataStore.GetItemData((int)pair.Value.ItemIdx);
			rewardData.tabData = pair.Value;
			
			// The taken check comes first, so a claimed reward reads HadGot whatever the player's
			// points.
			bool hadGot = DataStore.player.CheckHadGotCardBookReward(pair.Value.Point);
			
			if(hadGot)
			{
				rewardData.state = IllustrationRewardState.HadGot;
			}
			else
			{
				// With 120 points, an unclaimed 100-point reward is Enough and a 150-point one is
				// NotEnough. A reward equal to the total also counts as Enough.
				if(num < pair.Value.Point)
				{
					rewardData.state = IllustrationRewardState.NotEnough;
				}
				else
				{
					rewardData.state = IllustrationRewardState.Enough;
				}
			}
			
			list.Add(rewardData);
		}
		
		return list;
	}
}
