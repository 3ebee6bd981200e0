/// <summary>
/// Pairs an integer ID with an array of item groups as data.
/// </summary>
public class CardRefinePropData
{
    public int ID = 0;
    public ItemGroup[] Prop;
}
