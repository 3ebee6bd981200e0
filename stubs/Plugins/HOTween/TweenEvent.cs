// HOTween stand-in (Holoville.HOTween): the data a TweenCallbackWParms receives.
namespace Holoville.HOTween
{
	public class TweenEvent
	{
		public object[] parms { get; private set; }

		internal TweenEvent(object[] p_parms) { parms = p_parms; }
	}
}
