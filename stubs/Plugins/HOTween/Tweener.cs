// HOTween stand-in (Holoville.HOTween): a tween of one target's properties over game time, with delay, loops, ease and callbacks.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	public class Tweener : ABSTweenComponent
	{
		readonly object target;
		float duration;
		TweenParms parms;
		bool isFrom;
		bool started;
		float position;
		List<TweenPlugin> plugins;

		internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
		{
			this.target = target;
			Setup(duration, parms, isFrom);
			HOTween.Add(this);
		}

		// Delay and every loop; endless loops count once.
		internal float fullDuration { get { return parms.delay + duration * Math.Max(parms.loops, 1); } }

		// Starts over with a new type, duration and settings; a From tween jumps to its start value at once.
		public void ResetAndChangeParms(TweenType p_tweenType, float p_newDuration, TweenParms p_newParms)
		{
			Setup(p_newDuration, p_newParms, p_tweenType == TweenType.From);
			isPaused = false;
			if (!destroyed) HOTween.Add(this);
		}

		void Setup(float duration, TweenParms parms, bool isFrom)
		{
			this.duration = duration;
			this.parms = parms;
			this.isFrom = isFrom;
			updateType = parms.updateType;
			autoKillOnComplete = parms.autoKill;
			started = false;
			isComplete = false;
			position = 0f;
			plugins = null;
			if (isFrom && !TargetGone())
			{
				Startup();
				Apply(0f);
			}
		}

		bool TargetGone()
		{
			return target == null || target is UnityEngine.Object o && o == null;
		}

		void Startup()
		{
			plugins = new List<TweenPlugin>();
			foreach (var prop in parms.props)
			{
				var plugin = TweenPlugin.Create(target, prop.name, prop.value, prop.relative, isFrom);
				if (plugin != null) plugins.Add(plugin);
			}
		}

		void Apply(float time)
		{
			float factor = Equations.Evaluate(parms.easeType, time, duration, parms.overshootOrAmplitude, parms.period);
			foreach (var plugin in plugins) plugin.Apply(target, factor);
		}

		internal override void Update(float deltaTime)
		{
			if (!isPaused && !isComplete && !destroyed) GoTo(position + deltaTime);
		}

		public override void Complete()
		{
			if (!isComplete && !destroyed && parms.loops >= 0) GoTo(fullDuration);
		}

		// Moves to a time (delay included), firing the callbacks reached; true once the tween is over (complete or killed).
		internal bool GoTo(float time)
		{
			if (isComplete || destroyed) return true;
			if (TargetGone())
			{
				Kill();
				return true;
			}
			position = time;
			if (time < parms.delay) return false;
			if (!started)
			{
				started = true;
				if (plugins == null) Startup();
				Fire(parms.onStart, parms.onStartWParms, parms.onStartParms);
				if (destroyed) return true;
			}
			float t = time - parms.delay;
			int loops = parms.loops == 0 ? 1 : parms.loops;
			bool done = loops > 0 && t >= duration * loops || duration <= 0f;
			int loop = done ? Math.Max(loops, 1) - 1 : (int)(t / duration);
			float local = done ? duration : t - loop * duration;
			// Only Yoyo is told apart here. An Incremental loop replays from the start in this
			// stub, while HOTween's Incremental carries each loop on from where the last one
			// ended.
			Apply(parms.loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local);
			if (parms.onUpdate != null) parms.onUpdate();
			if (!done || destroyed) return destroyed;
			isComplete = true;
			Fire(parms.onComplete, parms.onCompleteWParms, parms.onCompleteParms);
			if (isComplete && !destroyed) OnCompleted();
			return true;
		}

		static void Fire(TweenDelegate.TweenCallback callback, TweenDelegate.TweenCallbackWParms callbackWParms, object[] callbackParms)
		{
			if (callback != null) callback();
			if (callbackWParms != null) callbackWParms(new TweenEvent(callbackParms));
		}
	}
}
