/// <summary>
/// Card source kinds, from None at 0 to FreeText at 4.
/// </summary>
public enum eCardResource
{
	None,
	Stage,
	Activities,
	Tavern,
	FreeText
}
