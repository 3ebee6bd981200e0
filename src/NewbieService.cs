/// <summary>
/// Tutorial progress values the server keeps in the player's newbie field.
/// </summary>
public static class NewbieService
{
    /// <summary>
    /// The tutorial is finished (eNewbieChapter.NBS_FINISH).
    /// </summary>
    public const int COMPLETED = 99;
}
