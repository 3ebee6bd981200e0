/// <summary>
/// Normal is an alias of Regular at 0; Rare is 1 and NpcGet is 2.
/// </summary>
public enum TreasureKind
{
	Regular,
	Rare,
	NpcGet,
	Normal = Regular
}
