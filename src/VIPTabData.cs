/// <summary>
/// VIPTab row: the charged total a VIP level needs and the functions it adds.
/// </summary>
public class VIPTabData
{
	public int Level;
	public int Cost;
	public VIPFunctionData[] SubData;
}
