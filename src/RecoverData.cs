/*
 * Plain data record of nine integer fields, with no logic.
 */
using LitJson;

public class RecoverData
{
    public int SP;
    public int PVP;
    public int EP;
    public int Exchange;
    public int Stage;
    public int Reborn;
    public int PvpReset;
    public int InfiniteReset;
    public int SkillPoint;
}
