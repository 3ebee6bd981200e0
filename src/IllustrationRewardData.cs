/// <summary>
/// Bundles an illustration tab, its reward item and an IllustrationRewardState.
/// </summary>
public struct IllustrationRewardData
{
	public IllustrationsTabData tabData;

	public ItemData itemData;

	public IllustrationRewardState state;
}
