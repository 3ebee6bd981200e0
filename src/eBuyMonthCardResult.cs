/// <summary>
/// The only named month-card purchase result is BMC_HAD_BOUGHT at 1; 0 has no member.
/// </summary>
public enum eBuyMonthCardResult
{
	BMC_HAD_BOUGHT = 1
}
