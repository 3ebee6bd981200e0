/// <summary>
/// Links an integer index to an array of story indices as data.
/// </summary>
public class ChatData
{
    public int Idx;
    public int[] StoryIdx;
}
