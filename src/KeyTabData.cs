/// <summary>
/// Table row linking a key index to a chest number.
/// </summary>
public class KeyTabData
{
	public int Idx;
	public int Chest;
}
