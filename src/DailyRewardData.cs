
/// <summary>
/// Plain data record holding two integers, LastGain and Day, with no logic.
/// </summary>
public class DailyRewardData
{
    public int LastGain;
    public int Day;
}
