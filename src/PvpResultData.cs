/*
 * Plain data holder for one PvP result's rank, score and reward values, with no behaviour.
 */
using UnityEngine;

public class PvpResultData
{
    public int prestige;
    public int rank;
    public int newRank;
    public int score;
    public int pirateCoin;
    public bool playInPvpResetTime;
}
