/// <summary>
/// Tutorial constants, grouped as the battle reads them.
/// </summary>
public static class Newbie
{
    public static class StepData
    {
        /// <summary>
        /// The player's newbie value once the tutorial is over (eNewbieChapter.NBS_FINISH).
        /// </summary>
        public const int END = 99;
    }
}
