using System.Collections.Generic;

/// <summary>
/// A player's battle team as the server sends it ("playerPVPData"): team card serials, battle
/// positions by team index, the ship and the team's cards with their shared data and equipment.
/// </summary>
public class PvpMatchData
{
	public int[] team;
	public int[] battlePos;
	public ShipInfo currentShip;
	public List<CardInfo> teamCards;
	public List<CardSharedData> cardSharedDatas;
	public List<ItemInfo> equipments;
}
