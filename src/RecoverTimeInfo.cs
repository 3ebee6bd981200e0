/// <summary>
/// Groups one daily usage record per recoverable resource; the constructor creates all six so
/// readers never find a null record.
/// </summary>
public class RecoverTimeInfo
{
    public RecoverInfo AP;          //體力
    public RecoverInfo EP;          //探索
    public RecoverInfo PVP;         //競技場
    public RecoverInfo PVPShopReset;    //競技場重置
    public RecoverInfo InfiBTShopReset; //無限爬塔重置
    public RecoverInfo SkillPoint;      //技能點
    public RecoverTimeInfo()
    {
        AP = new RecoverInfo();
        EP = new RecoverInfo();
        PVP = new RecoverInfo();
        PVPShopReset = new RecoverInfo();
        InfiBTShopReset = new RecoverInfo();
        SkillPoint = new RecoverInfo();
    }
}
/// <summary>
/// Explore, arena and stamina repositories compare LastUse with the server day of year and read
/// Times as remaining charges.
/// </summary>
public class RecoverInfo
{
    public int LastUse;
    public int Times;
}
