/// <summary>
/// NewbieObject indexes the bag hands to the tutorial.
/// </summary>
public static class BagNewbieGuideStep
{
	/// <summary>
	/// The first card row's gift button, which the friendship-gift chapters point at.
	/// </summary>
	public const int ReplaceBulkAutoCard = 0;
}
