/// <summary>
/// Tutorial finger style: Top is 0 and the default, TopLeft is 1.
/// </summary>
public enum NewbieFingerStyle
{
	Top,
	TopLeft
}
