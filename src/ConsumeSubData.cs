/// <summary>
/// Plain data record with a name, an integer consume amount and an array of reward item groups.
/// </summary>
public class ConsumeSubData
{
    public string Name;
    public int Consume;
    public ItemGroup[] Reward;
}
