/// <summary>
/// ItemData.Category values (itemBase Category): 0 usable items, the ones a battle can use
/// (BattleItemUI lists category 0), 2 chests (ChestData).
/// </summary>
public static class ItemCategory
{
	public const byte ITEM = 0;
	public const byte WAR_USEITEM = ITEM;
	public const byte CHEST = 2;
}
