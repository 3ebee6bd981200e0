/*
 * Three options numbered 0 to 2: do nothing, enable then play, or ignore the disabled state.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState
	}
}
