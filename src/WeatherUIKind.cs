/// <summary>
/// Weather UI kinds: None at 0, then map, map story, battle and normal UI.
/// </summary>
public enum WeatherUIKind
{
	None,
	MapUI,
	MapStoryUI,
	BattleUI,
	NormalUI
}
