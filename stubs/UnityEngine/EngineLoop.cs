// Unity engine stand-in: the host side of the player. The host (example/ and the tests) registers a builder per
// scene, loads the first scene and runs frames; each frame advances Time by a fixed step so runs repeat.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class EngineLoop
	{
		/// <summary>Game time added each frame.</summary>
		public static float FrameTime = 1f / 30f;
		/// <summary>Real seconds a frame waits for a fresh HTTP request to finish, so that game time does not race ahead of the network.</summary>
		public static float HttpWait = 10f;
		/// <summary>The folder of prefab descriptions and placeholders (Assets/Resources).</summary>
		public static string ResourcesRoot;
		/// <summary>Every log line; the default handler writes warnings and errors to standard error.</summary>
		public static Action<LogType, string> LogHandler = (type, text) => { if (type != LogType.Log) Console.Error.WriteLine(type + ": " + text); };
		/// <summary>Exceptions thrown by scripts, which the engine logs and survives as Unity does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		public static readonly List<string> OpenedUrls = new List<string>();

		internal static bool building;
		internal static readonly List<Component> pendingStart = new List<Component>();
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<WWW> requests = new List<WWW>();
		static readonly List<string> sceneOrder = new List<string>();
		static string pendingScene;
		static bool pendingAdditive;
		static AsyncOperation pendingOperation;

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
			if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
		}

		/// <summary>Destroys every object and clears timers, coroutines and time, keeping the registered scenes.</summary>
		public static void Reset()
		{
			foreach (var root in roots.ToArray()) Guard(() => Object.DestroyImmediate(root));
			roots.Clear();
			components.Clear();
			pendingStart.Clear();
			destroyQueue.Clear();
			requests.Clear();
			Coroutines.Clear();
			Invoker.Clear();
			Resources.Clear();
			PlayerPrefs.Reload();
			Exceptions.Clear();
			OpenedUrls.Clear();
			pendingScene = null;
			QuitRequested = false;
			Time.Reset();
			Random.seed = 0;
			Application.loadedLevelName = null;
		}

		public static IEnumerable<GameObject> Roots() { return roots.ToArray(); }

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
		internal static void Register(Component c) { components.Add(c); }
		internal static void Unregister(Component c) { components.Remove(c); pendingStart.Remove(c); }
		internal static void Track(WWW www) { requests.Add(www); }

		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			foreach (var root in roots.ToArray())
				foreach (var go in Descendants(root, true)) yield return go;
		}

		internal static IEnumerable<GameObject> Descendants(GameObject go, bool includeSelf)
		{
			if (includeSelf) yield return go;
			foreach (var child in go.transform.children.ToArray())
				foreach (var each in Descendants(child.gameObject, true)) yield return each;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			obj.destroyAt = Time.time + delay;
			if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		internal static void Report(Exception ex)
		{
			while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
			Exceptions.Add(ex);
			LogHandler(LogType.Exception, ex.ToString());
		}

		internal static object Guard(Func<object> call)
		{
			try { return call(); }
			catch (Exception ex) { Report(ex); return null; }
		}

		internal static void Guard(Action call)
		{
			try { call(); }
			catch (Exception ex) { Report(ex); }
		}

		internal static void LoadScene(string name, bool additive, AsyncOperation operation)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered.");
			pendingScene = name;
			pendingAdditive = additive;
			pendingOperation = operation;
		}

		/// <summary>Loads a scene at once, as the player does with the first scene.</summary>
		public static void LoadFirstScene(string name)
		{
			LoadScene(name, false, null);
			FinishSceneLoad();
		}

		static void FinishSceneLoad()
		{
			string name = pendingScene;
			pendingScene = null;
			if (!pendingAdditive)
				foreach (var root in roots.ToArray())
					if (!root.keepOnLoad) Guard(() => Object.DestroyImmediate(root));
			Application.loadedLevelName = name;
			Time.OnLevelLoaded();
			Guard(scenes[name]);
			int index = sceneOrder.IndexOf(name);
			foreach (var c in components.ToArray())
			{
				var method = c is MonoBehaviour && c.gameObject.activeInHierarchy ? Lifecycle.FindMessage(c.GetType(), "OnLevelWasLoaded") : null;
				if (method != null && method.GetParameters().Length == 1) Guard(() => method.Invoke(c, new object[] { index }));
			}
			if (pendingOperation != null) pendingOperation.isDone = true;
			pendingOperation = null;
		}

		/// <summary>One frame: Start, Invoke timers, FixedUpdate and trigger messages (as many fixed steps as the frame holds), Update, coroutines, LateUpdate, a pending scene load, end-of-frame coroutines, destruction.</summary>
		public static void Step()
		{
			WaitForRequests();
			Time.Advance(FrameTime);
			Input.BeginFrame();

			foreach (var c in pendingStart.ToArray())
			{
				if (c.destroyed || c.started) { pendingStart.Remove(c); continue; }
				if (!((Behaviour)c).isActiveAndEnabled) continue;
				c.started = true;
				pendingStart.Remove(c);
				Lifecycle.Call(c, "Start");
			}

			Invoker.Step();
			while (Time.NextFixedStep())
			{
				foreach (var c in components.ToArray())
					if (c.fixedUpdateCall != null && Ticks(c)) Guard(c.fixedUpdateCall);
				Triggers.Step(components);
			}
			foreach (var c in components.ToArray())
			{
				if (!Ticks(c)) continue;
				if (c is MonoBehaviour) { if (c.updateCall != null) Guard(c.updateCall); }
				else Guard(c.InternalUpdate);
			}
			Coroutines.Step(false);
			foreach (var c in components.ToArray())
				if (c.lateUpdateCall != null && Ticks(c)) Guard(c.lateUpdateCall);

			if (pendingScene != null) FinishSceneLoad();
			Coroutines.Step(true);

			foreach (var obj in destroyQueue.ToArray())
				if (obj.destroyAt <= Time.time)
				{
					destroyQueue.Remove(obj);
					Guard(() => Object.DestroyImmediate(obj));
				}
		}

		static bool Ticks(Component c)
		{
			if (c.destroyed || !c.gameObject.activeInHierarchy) return false;
			if (!c.callsResolved) Lifecycle.ResolveCalls(c);
			if (c is MonoBehaviour mb) return mb.enabled && c.started;
			return !(c is Behaviour b) || b.enabled;
		}

		static void WaitForRequests()
		{
			var deadline = DateTime.UtcNow.AddSeconds(HttpWait);
			foreach (var www in requests.ToArray())
			{
				var left = deadline - DateTime.UtcNow;
				if (left > TimeSpan.Zero) www.Wait(left);
				requests.Remove(www);
			}
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) Step();
		}

		/// <summary>Runs frames until the condition holds; false if it still does not after maxFrames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		public static void RunSeconds(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end && !QuitRequested) Step();
		}
	}
}
