/// <summary>
/// Success is 0, so a default value reads as Success.
/// </summary>
public enum PurchaseResult
{
	Success,
	Failed,
	Cancelled,
	Error,
	Invalid,
	Paid
}
