/// <summary>
/// Four tutorial dialogue placements numbered 0 to 3; Top is the default.
/// </summary>
public enum NewbieTeachingDialogue
{
	Top,
	Center,
	Bottom,
	Celing
}
