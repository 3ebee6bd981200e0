/*
 * Displays one ranking row and raises OnViewMember with the row's account, name and fighting
 * points when the party button is clicked. SetData stores those three values for the click handler
 * and for GetTotalBattlePower, then fills the labels. It also looks up the reward for the row's
 * rank, using the slot chosen by the tab's TrialRankKind.
 */
using UnityEngine;
using System;
public class TrialRankObject : MonoBehaviour {

	public GameObject ViewPartyBtn;
	public ParseStringLabel RankLabel;
	public ParseStringLabel PlayerNameLabel;
	public ParseStringLabel FloorLabel;
	public UILabel RewardLabel;
	public ParseStringLabel DaysLabel;
	public UILabel BattlePowerLabel;
	public UISprite CoinSprite;
	public event Action<string,string, int[]> OnViewMember;
	private string accountID;
	private string playerName;
	private int[] fightingPoint;

	public void SetData(TrialRankKind kind, TrialRankData data)
	{
		accountID = data.accountID;
		playerName = data.Name;
		fightingPoint = data.fightingPoints;
		RankLabel.SetData (data.rank);
		PlayerNameLabel.SetData (data.Name);
		FloorLabel.SetData (data.floor);
		BattlePowerLabel.text = GetTotalBattlePower ();
		// A count of zero or less hides the days label instead of showing it.
		if(data.continueIn > 0) DaysLabel.SetData(data.continueIn);
		else 					NGUITools.SetActive(DaysLabel.gameObject, false);
		InfinityRankingRewardData infinity;	
		// For a rank with no entry in the reward table, the reward icon and label keep their
		// current content.
		if(DataStore.infinityRankingRewardTab.TryGetValue(data.rank,out infinity))
		{
			int type =0;
			int count = 0;
			// The reward slot follows the tab, from slot 0 for LevelA to slot 3 for LevelD, so
			// each table entry needs four rewards.
			switch(kind)
			{
			case TrialRankKind.LevelA:
				type = infinity.Rewards[0].reward;
				count = infinity.Rewards[0].amount;
				break;
			case TrialRankKind.LevelB:
				type = infinity.Rewards[1].reward;
				count = infinity.Rewards[1].amount;
				break;
			case TrialRankKind.LevelC:
				type = infinity.Rewards[2].reward;
				count = infinity.Rewards[2].amount;
				break;
			case TrialRankKind.LevelD:
				type = infinity.Rewards[3].reward;
				count = infinity.Rewards[3].amount;
				break;
			}
			// Any type other than 0, 1 or 2 keeps the current sprite.
			switch(type)
			{
			case 0:
				CoinSprite.spriteName = "T_COIN";
				break;
			case 1:
				CoinSprite.spriteName = "market_coin";
				break;
			case 2:
				CoinSprite.spriteName = "PIRATE_COIN";
				break;
			}
			RewardLabel.text = count.ToString();
		}
	}
	void Awake()
	{

        UIEventListener.Get(ViewPartyBtn).onClick = delegate(GameObject ui)
        { if (OnViewMember != null) { OnViewMember(accountID, playerName, fightingPoint); } };
    }

    /// <summary>
    /// The local player's own row always uses the live TotalFightingPoint. For other rows the
    /// stored points are summed; {1200, 800, 500} shows 2500. A null array or a sum of 0 shows the
    /// NPC battle power text.
    /// </summary>
    string GetTotalBattlePower()
    {
        if (string.Equals(accountID, DataStore.player.accountID))
        {
            return string.Format(GlobalString.Text_BattlePowerValueChange, DataStore.player.TotalFightingPoint);
        }

        if (fightingPoint == null)
        {
            return GlobalString.Text_PvpNpcBattlePower;
        }

        int num = 0;
        for (int i = 0; i < fightingPoint.Length; i++)
            num += fightingPoint[i];

        if (num == 0)
        {
            return GlobalString.Text_PvpNpcBattlePower;
        }
        return string.Format(GlobalString.Text_BattlePowerValueChange, num);
	}
}
