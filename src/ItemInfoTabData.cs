/// <summary>
/// Item effect row: a function code, its float values, and sound and effect names.
/// </summary>
public class ItemInfoTabData
{
	public int ID;
	public int Function;
	public float[] Values;
	public int BFAmount;
	public string Sound;
	public string Effect;
};
