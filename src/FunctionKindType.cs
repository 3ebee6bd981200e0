/// <summary>
/// VIP perks as VIPTab SubData.Function numbers them (DataStore.VipFuncType gives the same
/// numbers other names). VIPSubChild lists AP_RECOVER through CH_10_SKIP in this order.
/// </summary>
public enum FunctionKindType
{
	AP_RECOVER = 1,
	PVP_RECOVER = 2,
	EP_RECOVER = 3,
	GOLD_PAY = 4,
	GOLD_FREE_TIME = 5,
	CH_RESET = 6,
	TECHNIQUE = 7,
	SELL_USE = 8,
	STAMINA_SP = 9,
	CH_10_SKIP = 10,
	SP_RECOVER = 11,
}
