/// <summary>
/// Holds a rank byte and an integer index as one data record.
/// </summary>
public class CardMaterialTabData
{
    public byte Rank;
    public int Idx;
}
