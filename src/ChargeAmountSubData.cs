/// <summary>
/// Describes one charge tier: its name, charge amount, reward item groups and quota.
/// </summary>
public class ChargeAmountSubData
{
    public string Name;
    public int Charge;
    public ItemGroup[] Reward;
    public int Quota;
}
