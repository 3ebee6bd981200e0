/// <summary>
/// ConstantTab ids: 240 and 241 the daily store coins of the small and big month card, 257 the
/// stamina the add-energy event gives.
/// </summary>
public enum eConst
{
	Const240 = 240,
	Const241 = 241,
	Const257 = 257
}
