/// <summary>
/// CardData.Job: ELEM_MAGIC is job 9, the experience-material cards.
/// </summary>
public enum eJOB
{
	ELEM_MAGIC = 9
}
