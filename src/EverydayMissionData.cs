
/// <summary>
/// Plain data record of ten fields, nine integers and one bool named Initial, with no logic.
/// </summary>
public class EverydayMissionData
{
    public int ID;
    public int Type;
    public bool Initial;
    public int LV;
    public int Next;
    public int Function;
    public int Value;
    public int RewardEXP;
    public int RewardID;
    public int Amount;
}
