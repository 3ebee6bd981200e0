// HOTween stand-in (Holoville.HOTween.Core.Easing): Robert Penner's easing equations for the eases the game uses.
using System;

namespace Holoville.HOTween.Core.Easing
{
	internal static class Equations
	{
		const float DefaultOvershoot = 1.70158f;
		const double TwoPi = Math.PI * 2;

		// The eased factor at time t of d: 0 at the start, 1 at the end. For Back the extra value is the overshoot; for Elastic the amplitude and the period (in seconds).
		internal static float Evaluate(EaseType ease, float t, float d, float overshootOrAmplitude, float period)
		{
			if (t <= 0f || d <= 0f) return d <= 0f ? 1f : 0f;
			if (t >= d) return 1f;
			double x = t / d;
			double s = float.IsNaN(overshootOrAmplitude) ? DefaultOvershoot : overshootOrAmplitude;
			switch (ease)
			{
				case EaseType.Linear: return (float)x;
				case EaseType.EaseInSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
				case EaseType.EaseOutSine: return (float)Math.Sin(x * Math.PI / 2);
				case EaseType.EaseOutCubic: return (float)(Math.Pow(x - 1, 3) + 1);
				case EaseType.EaseOutQuart: return (float)(1 - Math.Pow(x - 1, 4));
				case EaseType.EaseInBack: return (float)(x * x * ((s + 1) * x - s));
				case EaseType.EaseOutBack: x -= 1; return (float)(x * x * ((s + 1) * x + s) + 1);
				case EaseType.EaseInOutBack:
					s *= 1.525;
					x *= 2;
					if (x < 1) return (float)(0.5 * (x * x * ((s + 1) * x - s)));
					x -= 2;
					return (float)(0.5 * (x * x * ((s + 1) * x + s) + 2));
				case EaseType.EaseOutBounce: return (float)Bounce(x);
				case EaseType.EaseOutElastic:
				{
					double p = period > 0f ? period : d * 0.3, a, phase;
					Elastic(overshootOrAmplitude, p, out a, out phase);
					return (float)(a * Math.Pow(2, -10 * x) * Math.Sin((x * d - phase) * TwoPi / p) + 1);
				}
				// Every ease not listed above plays as EaseInOutElastic in this stub; HOTween
				// gives each ease type its own equation.
				default:
				{
					// EaseInOutElastic
					double p = period > 0f ? period : d * 0.3 * 1.5, a, phase;
					Elastic(overshootOrAmplitude, p, out a, out phase);
					x = x * 2 - 1;
					if (x < 0) return (float)(-0.5 * a * Math.Pow(2, 10 * x) * Math.Sin((x * d - phase) * TwoPi / p));
					return (float)(0.5 * a * Math.Pow(2, -10 * x) * Math.Sin((x * d - phase) * TwoPi / p) + 1);
				}
			}
		}

		static void Elastic(float amplitude, double period, out double a, out double phase)
		{
			if (float.IsNaN(amplitude) || amplitude < 1f)
			{
				a = 1;
				phase = period / 4;
			}
			else
			{
				a = amplitude;
				phase = period / TwoPi * Math.Asin(1 / a);
			}
		}

		static double Bounce(double x)
		{
			if (x < 1 / 2.75) return 7.5625 * x * x;
			if (x < 2 / 2.75) { x -= 1.5 / 2.75; return 7.5625 * x * x + 0.75; }
			if (x < 2.5 / 2.75) { x -= 2.25 / 2.75; return 7.5625 * x * x + 0.9375; }
			x -= 2.625 / 2.75;
			return 7.5625 * x * x + 0.984375;
		}
	}
}
