// Unity engine stand-in: GameObject, its components and activation, Find, and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		/// <summary>A prefab loaded by Resources: not in the scene, so its scripts never run.</summary>
		internal bool isAsset;
		bool active = true;

		public Transform transform { get; private set; }
		/// <summary>
		/// Any int is stored here; Unity rejects layers outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag that
		/// is not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			this.components.Add(transform);
			if (!EngineLoop.building) EngineLoop.AddRoot(this);
			foreach (var type in components) AddComponent(type);
		}

		public GameObject gameObject { get { return this; } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!active || destroyed) return false;
				var parent = transform.parent;
				return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			// On a destroyed object this stub silently returns, unlike Unity, which throws
			// MissingReferenceException.
			if (active == value || destroyed) return;
			bool before = activeInHierarchy;
			active = value;
			Lifecycle.ActiveChanged(this, before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null && !t.IsAbstract) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Lifecycle.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (var c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>() { return Collect<T>(this, false, true, false).ToArray(); }

		public Component[] GetComponents(Type type)
		{
			return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var all = Collect<T>(this, true, includeInactive, false);
			return all.Count > 0 ? all[0] : default(T);
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (var c in Collect<Component>(this, true, false, false))
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(this, true, includeInactive, false).ToArray(); }

		public T GetComponentInParent<T>()
		{
			var all = Collect<T>(this, false, false, true);
			return all.Count > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Collect<T>(this, false, includeInactive, true).ToArray(); }

		static List<T> Collect<T>(GameObject start, bool children, bool includeInactive, bool parents)
		{
			var found = new List<T>();
			var stack = new List<GameObject> { start };
			while (stack.Count > 0)
			{
				var go = stack[0];
				stack.RemoveAt(0);
				if (includeInactive || go.activeInHierarchy || go == start && !children && !parents)
					foreach (var c in go.components)
						if (!c.destroyed && c is T t) found.Add(t);
				if (children)
					for (int i = go.transform.childCount - 1; i >= 0; i--) stack.Insert(0, go.transform.GetChild(i).gameObject);
				if (parents && go.transform.parent != null) stack.Add(go.transform.parent.gameObject);
			}
			return found;
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		/// <summary>An active object by name, or by a path from a root such as "UI Root/MainUI".</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var root in EngineLoop.Roots())
				{
					if (root.name != parts[0] || !root.activeInHierarchy) continue;
					var t = root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (var go in EngineLoop.AllSceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			var all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			foreach (var go in EngineLoop.AllSceneObjects())
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var go in EngineLoop.Descendants(this, true)) received |= go.Deliver(methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (var t = transform; t != null; t = t.parent) received |= t.gameObject.Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		/// <summary>Calls the method on every script of an active object; it gets the value when it takes one parameter.</summary>
		bool Deliver(string methodName, object value)
		{
			if (!activeInHierarchy) return false;
			bool received = false;
			foreach (var c in components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				MethodInfo method = Lifecycle.FindMessage(c.GetType(), methodName);
				if (method == null) continue;
				received = true;
				var ps = method.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				var result = EngineLoop.Guard(() => method.Invoke(c, args));
				if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
			}
			return received;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			Lifecycle.DestroyGameObject(this);
		}
	}
}
