// HOTween stand-in (Holoville.HOTween): the tween engine and its driver, a hidden object kept across scene loads that updates every tween once a frame.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween : MonoBehaviour
	{
		static HOTween instance;
		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			return new Tweener(p_target, p_duration, p_parms, false);
		}

		public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
		{
			return new Tweener(p_target, p_duration, p_parms, true);
		}

		// Shakes from the given value back to the current one with an elastic ease.
		public static Tweener Shake(object p_target, float p_duration, TweenParms p_parms, float p_amplitude = 0.1f, float p_period = 0f)
		{
			return From(p_target, p_duration, p_parms.Ease(EaseType.EaseOutElastic, p_amplitude, p_period));
		}

		public static Tweener Shake(object p_target, float p_duration, string p_propName, object p_fromVal, float p_amplitude = 0.1f, float p_period = 0f)
		{
			return Shake(p_target, p_duration, new TweenParms().Prop(p_propName, p_fromVal), p_amplitude, p_period);
		}

		public static int Kill(Tweener p_tweener)
		{
			if (p_tweener == null || p_tweener.destroyed) return 0;
			p_tweener.Kill();
			return 1;
		}

		internal static void Add(ABSTweenComponent tween)
		{
			if (instance == null)
			{
				// First use, or the engine was reset and destroyed the driver with every tween's world.
				tweens.Clear();
				var go = new GameObject("HOTween");
				go.hideFlags = HideFlags.HideAndDontSave;
				instance = go.AddComponent<HOTween>();
				DontDestroyOnLoad(go);
			}
			if (!tweens.Contains(tween)) tweens.Add(tween);
		}

		internal static void Remove(ABSTweenComponent tween)
		{
			tweens.Remove(tween);
		}

		void Update()
		{
			foreach (var tween in tweens.ToArray())
				if (!tween.destroyed)
					tween.Update(tween.updateType == UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
		}
	}
}
