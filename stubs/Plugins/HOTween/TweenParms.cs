// HOTween stand-in (Holoville.HOTween): the settings of a tween, chained (properties to tween, ease, delay, loops, callbacks).
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
		internal EaseType easeType = EaseType.EaseOutQuart;
		internal float overshootOrAmplitude = float.NaN;
		internal float period;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal bool autoKill = true;
		internal Holoville.HOTween.UpdateType updateType = Holoville.HOTween.UpdateType.Update;
		internal TweenDelegate.TweenCallback onStart, onUpdate, onComplete;
		internal TweenDelegate.TweenCallbackWParms onStartWParms, onCompleteWParms;
		internal object[] onStartParms, onCompleteParms;

		// A field or property of the target and its end value (the start value for From; added to the current one when relative).
		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative = false)
		{
			props.Add((p_propName, p_endVal, p_isRelative));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		// The second value is the overshoot of the Back eases and the amplitude of the Elastic ones.
		public TweenParms Ease(EaseType p_easeType, float p_overshootOrAmplitude)
		{
			easeType = p_easeType;
			overshootOrAmplitude = p_overshootOrAmplitude;
			return this;
		}

		internal TweenParms Ease(EaseType p_easeType, float p_amplitude, float p_period)
		{
			period = p_period;
			return Ease(p_easeType, p_amplitude);
		}

		public TweenParms Delay(float p_delay)
		{
			delay = p_delay;
			return this;
		}

		// -1 loops forever.
		public TweenParms Loops(int p_loops, LoopType p_loopType = LoopType.Restart)
		{
			loops = p_loops;
			loopType = p_loopType;
			return this;
		}

		public TweenParms AutoKill(bool p_active)
		{
			autoKill = p_active;
			return this;
		}

		public TweenParms UpdateType(UpdateType p_updateType)
		{
			updateType = p_updateType;
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallback p_function)
		{
			onStart = p_function;
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onStartWParms = p_function;
			onStartParms = p_funcParms;
			return this;
		}

		public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function)
		{
			onUpdate = p_function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onCompleteWParms = p_function;
			onCompleteParms = p_funcParms;
			return this;
		}
	}
}
