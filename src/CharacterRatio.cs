/// <summary>
/// Wraps a single float ratio as a plain data record.
/// </summary>
public class CharacterRatio
{
    public float Ratio;
}
