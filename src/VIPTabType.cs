/// <summary>
/// Base numbers handed to DataStore.GetVIPFuncNum. VIP adds nothing to the VIP tab's own sum,
/// so the result is the perk's bonus alone.
/// </summary>
public static class VIPTabType
{
	public const int VIP = 0;
}
