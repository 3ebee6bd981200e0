// HOTween stand-in (Holoville.HOTween): tweens, callbacks and intervals played one after another; created paused, started by Play.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		sealed class Item
		{
			public float time;
			public Tweener tween;
			public TweenDelegate.TweenCallback callback;
			public bool done;
		}

		readonly List<Item> items = new List<Item>();
		float duration;
		float elapsed;

		public Sequence()
		{
			isPaused = true;
			HOTween.Add(this);
		}

		// Takes the tween over from HOTween and plays it after what is already there; returns the new duration.
		public float Append(Tweener p_twMember)
		{
			HOTween.Remove(p_twMember);
			items.Add(new Item { time = duration, tween = p_twMember });
			duration += p_twMember.fullDuration;
			return duration;
		}

		public float AppendCallback(TweenDelegate.TweenCallback p_callback)
		{
			items.Add(new Item { time = duration, callback = p_callback });
			return duration;
		}

		public float AppendInterval(float p_duration)
		{
			duration += p_duration;
			return duration;
		}

		internal override void Update(float deltaTime)
		{
			if (!isPaused && !isComplete && !destroyed) GoTo(elapsed + deltaTime, false);
		}

		public override void Complete()
		{
			if (!isComplete && !destroyed) GoTo(duration, true);
		}

		// Plays the members up to a time in order. A member that pauses the sequence stops it there, unless it is being completed.
		void GoTo(float time, bool force)
		{
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];
				if (item.done) continue;
				if (item.time > time) break;
				float end = item.time;
				if (item.callback != null)
				{
					item.done = true;
					item.callback();
				}
				else
				{
					item.done = item.tween.GoTo(time - item.time);
					end += item.tween.fullDuration;
				}
				if (destroyed) return;
				if (isPaused && !force)
				{
					elapsed = System.Math.Min(time, end);
					return;
				}
				if (!item.done) break;
			}
			elapsed = time;
			if (time >= duration && items.TrueForAll(item => item.done)) OnCompleted();
		}
	}
}
