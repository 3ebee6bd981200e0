/// <summary>
/// Six main function kinds, from Home at 0 to Store at 5.
/// </summary>
public enum MainFuncKind
{
	Home,
	Team,
	Town,
	Contest,
	Activity,
	Store
}
