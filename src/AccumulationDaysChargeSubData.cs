/// <summary>
/// Reward for charging on a number of days; Days is also the ID sent when claiming.
/// </summary>
public class AccumulationDaysChargeSubData
{
	public string Name;
	public int Days;
	public ItemGroup[] Reward;
}
