/// <summary>
/// Four levels numbered 0 to 3; the default, DoNotDownload, is the lowest.
/// </summary>
public enum LoadingPriority
{
	DoNotDownload,
	Low,
	Normal,
	High
}
