/// <summary>
/// SaleEventTabData.Function of an event page, as the view names it; the same numbers as
/// ActivitiesKind. FIRST_RECHARGE is the limited-sale page.
/// </summary>
public enum MonthCardKind
{
	MONTH_CARD = ActivitiesKind.MonthCard,
	ACCUMULATION_DAYS = ActivitiesKind.AccumulationChargeDays,
	EXCHANGE_PACK = ActivitiesKind.GameCoinExchange,
	FIRST_RECHARGE = ActivitiesKind.LimitedSale,
	ACCUMULATION_RECHARGE = ActivitiesKind.AccumulationCharge,
	CHARGE_AMOUNT = ActivitiesKind.ChargeAmount,
	ACCUMULATION_CONSUME = ActivitiesKind.Consume,
	INVITE = ActivitiesKind.InviteCode,
	ACCUMULATION_LOGIN = ActivitiesKind.AccumulationLogin,
	ADD_ENERGY = ActivitiesKind.AddEnergy,
	GIFTCODE = ActivitiesKind.GiftCode
}
