/// <summary>
/// GiftData.Kind, 1 to 5, named by the texts Text_GiftKind1 to Text_GiftKind5.
/// </summary>
public enum eGiftKind
{
	GK_CHARACTER = 1,
	GK_RUNE,
	GK_MATERIAL,
	GK_ITEM,
	GK_RESOURCE
}
