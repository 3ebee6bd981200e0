
/// <summary>
/// Plain data record pairing a player level with a text string.
/// </summary>
public class LoadingHintData
{
    public int PlayerLevel;
    public string Text;
}
