// HOTween stand-in (Holoville.HOTween.Core): the callback types of tweens and sequences.
namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();

		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}
