/// <summary>
/// Three kinds: card is 0, item is 1, fragment is 2.
/// </summary>
public enum eFrameSpKind
{
	card,
	item,
	fragment
}
