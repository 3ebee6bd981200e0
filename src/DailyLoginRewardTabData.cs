/*
 * Plain data record pairing a day count with an array of reward item groups.
 */
using LitJson;

public class DailyLoginRewardTabData
{
    public int Days;
    public ItemGroup[] Item;
}
