/// <summary>
/// Equipment constants.
/// </summary>
public static class DataCenter
{
	/// <summary>
	/// Share of the levelled effect value each equipment rank value adds, as a card's rank value
	/// adds 0.1 of its stats.
	/// </summary>
	public const float ItemRankValueAddPercent = 0.1f;
}
