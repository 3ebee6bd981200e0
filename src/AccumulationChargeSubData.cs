/// <summary>
/// Reward for a charged total; Charge is also the ID sent when claiming.
/// </summary>
public class AccumulationChargeSubData
{
	public string Name;
	public int Charge;
	public ItemGroup[] Reward;
}
