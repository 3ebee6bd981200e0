/*
 * Uses the same -1, 0 and 1 values as Direction: disable after reverse, never disable, or disable
 * after forward.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}
