/// <summary>
/// Error is -1, so Valid is 0, Invalid is 1 and Paid is 2.
/// </summary>
public enum ReceiptVerifyResult
{
	Error = -1,
	Valid,
	Invalid,
	Paid
}
