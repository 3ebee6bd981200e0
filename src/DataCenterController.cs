/// <summary>
/// Equipment slots of a card (CardInfo.Equipment): slots 0 to 2 take the kinds of the same number,
/// slots 3 to 5 all take kind 3, the titles.
/// </summary>
public static class DataCenterController
{
	public enum EquipSlot
	{
		Title = 3,
		RingOne = 3,
		Ring = 3
	}
}
