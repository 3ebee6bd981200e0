/// <summary>
/// NO is an alias of None at 0; TransToMap, at 4, is the highest value.
/// </summary>
public enum TransportType
{
	None,
	Start,
	End,
	Transport,
	TransToMap,
	NO = None
}
