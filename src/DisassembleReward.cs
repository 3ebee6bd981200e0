/// <summary>
/// Plain data record pairing an integer index with an array of reward IDs.
/// </summary>
public class DisassembleReward
{
    public int Idx;
    public int[] RewardID;
}
