
/// <summary>
/// Plain data holders for an explore reward's exp and coin, and for a found item id with its
/// amount.
/// </summary>
public class ExploreExpCoin
{
	public int Exp;
	public int Coin;
}

public class ExploreItem
{
	public int item;
	public int amount;
}
