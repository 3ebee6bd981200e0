/// <summary>
/// Table row pairing a point value with an item index and amount.
/// </summary>
public class IllustrationsTabData
{
	public uint Point;
	public int ItemIdx;
	public uint Amount;
}
