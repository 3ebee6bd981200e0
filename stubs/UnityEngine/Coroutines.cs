// Unity engine stand-in: coroutines stepped once a frame, the yield instructions, and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
		/// <summary>
		/// Progress is only ever 0 or 1 in this stub; Unity reports fractional progress while
		/// loading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority { get; set; }
		/// <summary>
		/// The scene load in EngineLoop never reads this flag and marks the operation done, whereas
		/// Unity holds the load at progress 0.9 while this is false.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitingOn;
		internal int resumeFrame;
		internal float resumeTime;
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		public static void Clear() { running.Clear(); }

		/// <summary>Runs the routine at once up to its first yield, as StartCoroutine does.</summary>
		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			c.stack.Push(routine);
			running.Add(c);
			Advance(c);
			return c;
		}

		public static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var c in running.ToArray())
				if (c.owner == (object)owner && !c.done && match(c)) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool moved = false;
				Exception error = null;
				try { moved = top.MoveNext(); }
				catch (Exception ex) { error = ex; }
				if (error != null)
				{
					EngineLoop.Report(error);
					Finish(c);
					return;
				}
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) Finish(c);
					continue;
				}
				var yielded = top.Current;
				if (yielded is IEnumerator nested && !(yielded is WWW))
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitingOn = yielded;
				c.resumeFrame = Time.frameCount + 1;
				var wait = yielded as WaitForSeconds;
				c.resumeTime = wait == null ? 0f : Time.time + wait.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			var w = c.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is Coroutine other) return other.done;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			if (Time.frameCount < c.resumeFrame) return false;
			return !(w is WaitForSeconds) || Time.time >= c.resumeTime;
		}

		public static void Step(bool endOfFrame)
		{
			foreach (var c in running.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
		}
	}

	internal static class Invoker
	{
		class Call { public MonoBehaviour owner; public string method; public float due, repeat; }
		static readonly List<Call> calls = new List<Call>();

		public static void Clear() { calls.Clear(); }

		public static void Add(MonoBehaviour owner, string method, float delay, float repeat)
		{
			calls.Add(new Call { owner = owner, method = method, due = Time.time + delay, repeat = repeat });
		}

		public static void Cancel(MonoBehaviour owner, string method)
		{
			calls.RemoveAll(c => c.owner == (object)owner && (method == null || c.method == method));
		}

		public static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return calls.Exists(c => c.owner == (object)owner && c.method == method);
		}

		public static void Step()
		{
			foreach (var call in calls.ToArray())
			{
				if (Time.time < call.due || !calls.Contains(call)) continue;
				if (call.repeat > 0f) call.due += call.repeat; else calls.Remove(call);
				if (call.owner.destroyed || !call.owner.gameObject.activeInHierarchy) continue;
				var method = Lifecycle.FindMessage(call.owner.GetType(), call.method);
				if (method != null) EngineLoop.Guard(() => method.Invoke(call.owner, null));
			}
		}
	}
}
