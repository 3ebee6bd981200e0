/// <summary>
/// Holds per-ID base values for a character: a base HP value, three core stats, resistances to
/// seven status effects, and further integer values named by abbreviation.
/// </summary>
public class CharacterBaseValueData
{
    public int ID;
    public int BaseHP;
    public int BaseStr;
    public int BaseInt;
    public int BaseAgi;
    public int PoisonResistance;
    public int ParalysisResistance;
    public int SleepResistance;
    public int ChaosResistance;
    public int SilenceResistance;
    public int SlowResistance;
    public int WeakResistance;
    public int BaseCri;
    public int BaseDodge;
    public int BaseAC;
    public int BaseMR;
    public int MP;
    public int BaseDCri;
    public int BaseDHit;
    public int BaseBA;
    public int BaseAP;
}
