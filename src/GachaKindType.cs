/// <summary>
/// Keys of GachaInfoTab: the gacha machines the server describes.
/// </summary>
public enum GachaKindType
{
	MainGachaMachine = 1,
}
