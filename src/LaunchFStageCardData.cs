/// <summary>
/// Pairs a card number with a stage number as two int fields.
/// </summary>
public struct LaunchFStageCardData
{
	public int card;

	public int stage;
}
