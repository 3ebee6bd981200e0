/// <summary>
/// Level reward row: the level and the item groups it grants.
/// </summary>
public class LevelRewardTabData
{
	public int Level;
	public ItemGroup[] Item;
}
