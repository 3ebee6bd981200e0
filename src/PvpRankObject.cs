using System;
using UnityEngine;

/// <summary>
/// One opponent row of the arena ranking: rank, name and prestige, with buttons to view the
/// opponent's team or challenge it.
/// </summary>
public class PvpRankObject : MonoBehaviour
{
    public UILabel RankLabel;
    public UILabel NameLabel;
    public UILabel PrestigeLabel;
    public GameObject ViewTeamBtn;
    public GameObject ChallengeBtn;

    public event Action<string, string, int[]> OnViewTeamMember;
    public event Action<string, int, string> OnChallenge;

    PvpPlayerRank data;

    void Awake()
    {
        UIEventListener.Get(ViewTeamBtn).onClick += g =>
        {
            if (OnViewTeamMember != null)
                OnViewTeamMember(data.accountID, data.Name, data.fightingPoints);
        };
        UIEventListener.Get(ChallengeBtn).onClick += g =>
        {
            if (OnChallenge != null)
                OnChallenge(data.accountID, data.Rank, data.Name);
        };
    }

    public void SetData(PvpPlayerRank data)
    {
        this.data = data;
        RankLabel.text = data.Rank.ToString();
        NameLabel.text = data.Name;
        PrestigeLabel.text = string.Format(GlobalString.PvpPrestige, data.Prestige);
    }
}
