/*
 * One ranking row: account, name, rank, floor reached, update time, the value shown as days, and
 * per-card fighting points.
 */
using UnityEngine;
public class TrialRankData
{
	public string accountID;
	public string Name;
	public int rank;
	public int floor;
	public long updateTime;
	public int continueIn;
	public int[] fightingPoints;
}
