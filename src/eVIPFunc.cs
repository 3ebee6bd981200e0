/// <summary>
/// VIP function ids for the refill limits, as DataStore.VipFuncType numbers them.
/// </summary>
public enum eVIPFunc
{
	Power = 1,
	Contest = 2,
	Explore = 3,
}
