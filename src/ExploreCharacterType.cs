/// <summary>
/// One character the tavern offers, as the server's Tavern.Mercenary list gives it.
/// </summary>
public class ExploreCharacterType
{
	public int ID;
	public CurrencyKind Currency;
	public int Price;
	public bool Recruited;
}
