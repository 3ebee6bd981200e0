/// <summary>
/// Invite reward row: a condition and value that earn an item amount.
/// </summary>
public class InviteTabData
{
	public int ID;
	public string Name;
	public byte Condition;
	public int Value;
	public int RewardItemID;
	public int RewardItemAmount;
};
