/// <summary>
/// Pairs a friendship card's data with whether the player owns it.
/// </summary>
public class sEqFriendshipData
{
    public CardData CardData;
    public bool isOwn;
}
