using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rank tab of the arena: the player's own rank, prestige and today's score, and one row per
/// opponent; the rows' view-team and challenge clicks are raised as this tab's events.
/// </summary>
public class PvpRankTabView : MonoBehaviour, IPvpRankTabView
{
    public UIGrid grid;
    public GameObject RankPrefab;
    public UILabel RankLabel;
    public UILabel PrestigeLabel;
    public UILabel ScoreLabel;

    public event Action<string, string, int[]> OnViewTeamMember;
    public event Action<string, int, string> OnChallenge;

    List<PvpRankObject> rankObjects = new List<PvpRankObject>();

    public void AddPvpPlayerRank(IList<PvpPlayerRank> playerRanks, PvpPlayerRank selfdata)
    {
        SetRolePvpRank(selfdata);
        for (int i = 0; i < playerRanks.Count; i++)
        {
            var rankObj = NGUITools.AddChild(grid.gameObject, RankPrefab).GetComponent<PvpRankObject>();
            rankObj.SetData(playerRanks[i]);
            rankObj.OnViewTeamMember += (id, name, fightingPoints) =>
            {
                App.playSound(AudioBox.instance.Btn04Sound);
                if (OnViewTeamMember != null)
                    OnViewTeamMember(id, name, fightingPoints);
            };
            rankObj.OnChallenge += (id, rank, name) =>
            {
                if (OnChallenge != null)
                    OnChallenge(id, rank, name);
            };
            rankObjects.Add(rankObj);
        }
        grid.repositionNow = true;
    }

    public void SetRolePvpRank(PvpPlayerRank pvpPlayerRank)
    {
        RankLabel.text = string.Format(GlobalString.Text_NowRank, pvpPlayerRank.Rank);
        PrestigeLabel.text = string.Format(GlobalString.PvpPrestige, pvpPlayerRank.Prestige);
        ScoreLabel.text = string.Format(GlobalString.PvpScore, pvpPlayerRank.Score);
    }

    /// <summary>
    /// The tutorial points at the first opponent's challenge button; null while the list is empty.
    /// </summary>
    public GameObject GetNewbieListObj()
    {
        return rankObjects.Count > 0 ? rankObjects[0].ChallengeBtn : null;
    }
}
