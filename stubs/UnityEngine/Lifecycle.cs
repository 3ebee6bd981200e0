// Unity engine stand-in: the script messages (Awake, OnEnable, Start, OnDisable, OnDestroy) as objects are added, activated and destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>A script's method by name, public or not, declared on the script or a base class.</summary>
		public static MethodInfo FindMessage(Type type, string name)
		{
			MethodInfo found;
			if (messages.TryGetValue((type, name), out found)) return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(AnyInstance))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
			messages[(type, name)] = found;
			return found;
		}

		public static void Call(Component c, string name)
		{
			if (!(c is MonoBehaviour mb)) return;
			var method = FindMessage(c.GetType(), name);
			if (method == null || method.GetParameters().Length != 0) return;
			var result = EngineLoop.Guard(() => method.Invoke(c, null));
			// Any message that returns an IEnumerator is started as a coroutine here, Awake
			// included, unlike Unity, which does not run Awake as a coroutine.
			if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
		}

		public static void ResolveCalls(Component c)
		{
			c.callsResolved = true;
			if (!(c is MonoBehaviour)) return;
			var update = FindMessage(c.GetType(), "Update");
			if (update != null && update.GetParameters().Length == 0) c.updateCall = (Action)Delegate.CreateDelegate(typeof(Action), c, update);
			var late = FindMessage(c.GetType(), "LateUpdate");
			if (late != null && late.GetParameters().Length == 0) c.lateUpdateCall = (Action)Delegate.CreateDelegate(typeof(Action), c, late);
			var fixedUpdate = FindMessage(c.GetType(), "FixedUpdate");
			if (fixedUpdate != null && fixedUpdate.GetParameters().Length == 0) c.fixedUpdateCall = (Action)Delegate.CreateDelegate(typeof(Action), c, fixedUpdate);
		}

		public static void Added(Component c)
		{
			EngineLoop.Register(c);
			if (!EngineLoop.building && c.gameObject.activeInHierarchy) Activate(c);
		}

		static void Activate(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken)
			{
				c.awoken = true;
				EngineLoop.Guard(c.InternalAwake);
				Call(c, "Awake");
			}
			var b = c as Behaviour;
			if (b != null && b.enabled && !c.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				c.enabledCalled = true;
				Call(c, "OnEnable");
				if (!c.started && !EngineLoop.pendingStart.Contains(c)) EngineLoop.pendingStart.Add(c);
			}
		}

		static void Deactivate(Component c)
		{
			if (c.enabledCalled)
			{
				c.enabledCalled = false;
				Call(c, "OnDisable");
			}
			if (c is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
		}

		/// <summary>Runs the messages for a subtree whose activeInHierarchy changed.</summary>
		public static void ActiveChanged(GameObject go, bool before)
		{
			if (EngineLoop.building || go.activeInHierarchy == before) return;
			bool nowActive = !before;
			foreach (var each in EngineLoop.Descendants(go, true))
			{
				if (each.activeInHierarchy != nowActive) continue;
				foreach (var c in each.components.ToArray())
					if (nowActive) Activate(c); else Deactivate(c);
			}
		}

		/// <summary>Activates a tree built while the engine was building (a scene object or an instantiated prefab).</summary>
		public static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var each in EngineLoop.Descendants(go, true))
				if (each.activeInHierarchy)
					foreach (var c in each.components.ToArray()) Activate(c);
		}

		public static void EnabledChanged(Behaviour b)
		{
			if (!b.gameObject.activeInHierarchy || EngineLoop.building) return;
			if (b.enabled) Activate(b);
			else if (b.enabledCalled)
			{
				b.enabledCalled = false;
				Call(b, "OnDisable");
			}
		}

		public static void DestroyComponent(Component c)
		{
			Deactivate(c);
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			c.gameObject.components.Remove(c);
			if (c is MonoBehaviour mb) Invoker.Cancel(mb, null);
			EngineLoop.Unregister(c);
		}

		public static void DestroyGameObject(GameObject go)
		{
			var all = new List<GameObject>(EngineLoop.Descendants(go, true));
			foreach (var each in all)
				foreach (var c in each.components.ToArray()) Deactivate(c);
			foreach (var each in all)
				foreach (var c in each.components.ToArray())
				{
					if (c.awoken && !(c is Transform)) Call(c, "OnDestroy");
					if (c is MonoBehaviour mb) Invoker.Cancel(mb, null);
					c.destroyed = true;
					EngineLoop.Unregister(c);
				}
			var parent = go.transform.parent;
			if (parent != null) parent.children.Remove(go.transform);
			else EngineLoop.RemoveRoot(go);
			foreach (var each in all) each.destroyed = true;
		}
	}
}
