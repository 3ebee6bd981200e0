/// <summary>
/// Holds per-quest progress, purchase counts and refresh time as plain fields.
/// </summary>
public class QuestInfo
{
    public int ID;
    public byte rank;
    public eQUEST_STATE state = eQUEST_STATE.PLAYED;    // 진행상태

    public long lastBuyTime;
    public int buyTimes;
    public int Times;
    public long RefreshTime;
}
