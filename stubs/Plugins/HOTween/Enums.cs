// HOTween stand-in (Holoville.HOTween): the enums the game uses.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInSine,
		EaseOutSine,
		EaseOutCubic,
		EaseOutQuart,
		EaseOutElastic,
		EaseInOutElastic,
		EaseInBack,
		EaseOutBack,
		EaseInOutBack,
		EaseOutBounce
	}

	public enum LoopType { Restart, Yoyo }

	public enum UpdateType { Update, TimeScaleIndependentUpdate }

	public enum TweenType { To, From }
}
