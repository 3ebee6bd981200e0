/// <summary>
/// Slide kind: In is 0 and the default, Out is 1.
/// </summary>
public enum SlideKind
{
	In,
	Out
}
