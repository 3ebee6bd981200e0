/// <summary>
/// Reward for a number of login days; Days is also the ID sent when claiming.
/// </summary>
public class AccumulationLoginSubData
{
	public string Name;
	public int Days;
	public ItemGroup[] Reward;
}
