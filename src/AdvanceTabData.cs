/// <summary>
/// Holds four public integers and has no behaviour of its own.
/// </summary>
public class AdvanceTabData
{
    public int Idx;
    public int UnlockCondition;
    public int UnlockValue;
    public int Priority;
}
