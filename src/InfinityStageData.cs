/*
 * Plain data record with an int array, an int reward group and an image name string.
 */
using LitJson;

public class InfinityStageData
{
    public int[] ItemGroup;
    public int RewardGroup;
    public string BfImage;
}
