/// <summary>
/// Seven NPC event kinds, from Talk at 0 to Guide at 6.
/// </summary>
public enum NpcEventKind
{
	Talk,
	ExitTrigger,
	GetItem,
	Battle,
	MoveCamera,
	ReplaceTile,
	Guide
}
