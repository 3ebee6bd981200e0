using System;

/// <summary>
/// Serialized table row listing the cards linked to one friendship entry.
/// </summary>
[Serializable]
public class EqFriendshipData
{
	public int ID; //編號
	public int[] CardID;//卡片j ID
}
