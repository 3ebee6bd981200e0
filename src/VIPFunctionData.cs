/// <summary>
/// One VIP function (DataStore.VipFuncType) and its value at a VIP level.
/// </summary>
public class VIPFunctionData
{
	public int Function;
	public int Value;
}
