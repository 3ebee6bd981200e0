/// <summary>
/// SaleEventTabData.Function of an event page, as the presenter names it; the same numbers as
/// ActivitiesKind.
/// </summary>
public enum eActivityFunction
{
	ACT_MonthCard = ActivitiesKind.MonthCard,
	ACT_AccuDaysCharge = ActivitiesKind.AccumulationChargeDays,
	ACT_GameCoin = ActivitiesKind.GameCoinExchange,
	ACT_LimitSale = ActivitiesKind.LimitedSale,
	ACT_AccuCharge = ActivitiesKind.AccumulationCharge,
	ACT_ChargeAmount = ActivitiesKind.ChargeAmount,
	ACT_Consume = ActivitiesKind.Consume,
	ACT_Invite = ActivitiesKind.InviteCode,
	ACT_AccuLogin = ActivitiesKind.AccumulationLogin,
	ACT_AddEngery = ActivitiesKind.AddEnergy,
	ACT_GiftCode = ActivitiesKind.GiftCode
}
