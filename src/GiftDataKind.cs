/// <summary>
/// The situation byte the server answers to a sent gift. A, B and C are the story columns 0 to 2
/// of ChatDataTab (one per friendship level), 3 the friend-stage story and 4 the key story; Stage
/// opens a friend stage, StageKey plays the key story and then opens the stage.
/// </summary>
public enum GiftDataKind
{
	A = 0,
	B = 1,
	C = 2,
	Stage = 3,
	Key = 4,
	StageKey = 5
}
