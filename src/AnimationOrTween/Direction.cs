/*
 * Play direction: Reverse is -1, Toggle 0 and Forward 1, so Reverse is the negation of Forward.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle,
		Forward
	}
}
