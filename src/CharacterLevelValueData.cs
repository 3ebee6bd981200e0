/// <summary>
/// Holds four float growth values and one integer value, keyed by ID.
/// </summary>
public class CharacterLevelValueData
{
    public int ID;
    public float HPGrow;
    public float StrGrow;
    public float IntGrow;
    public float AgiGrow;
    public int MP;
}
