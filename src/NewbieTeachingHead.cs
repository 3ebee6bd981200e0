/// <summary>
/// Three tutorial head choices, Head01 to Head03, with values 0 to 2.
/// </summary>
public enum NewbieTeachingHead
{
	Head01,
	Head02,
	Head03
}
