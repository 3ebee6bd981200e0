/// <summary>
/// The player's state in one charge-days activity, keyed by event ID in PlayerInfo. Only the
/// missing RemindManager reads it; its fields come with that job.
/// </summary>
public class ActivityAccDayData
{
}
