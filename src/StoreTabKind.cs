/// <summary>
/// Three store tabs: Gacha 0, Store 1, Charge 2.
/// </summary>
public enum StoreTabKind
{
	Gacha,
	Store,
	Charge
}
