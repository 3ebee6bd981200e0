// Part of the NGUI stand-in: BetterList, EventDelegate, NGUITools and the geometry the widgets share.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class BetterList<T>
{
	public delegate int CompareFunc(T left, T right);

	T[] buffer;
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; i++) yield return buffer[i];
	}

	void Grow()
	{
		var grown = new T[buffer == null ? 32 : Math.Max(buffer.Length << 1, 32)];
		if (buffer != null && size > 0) Array.Copy(buffer, grown, size);
		buffer = grown;
	}

	public void Clear() { size = 0; }

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) Grow();
		buffer[size++] = item;
	}

	int IndexOf(T item)
	{
		if (buffer == null) return -1;
		var comparer = EqualityComparer<T>.Default;
		for (int i = 0; i < size; i++)
			if (comparer.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Contains(T item) { return IndexOf(item) >= 0; }

	public bool Remove(T item)
	{
		int index = IndexOf(item);
		if (index < 0) return false;
		RemoveAt(index);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (buffer == null || index < 0 || index >= size) return;
		size--;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public T[] ToArray()
	{
		var array = new T[size];
		if (size > 0) Array.Copy(buffer, array, size);
		return array;
	}

	/// Stable, as NGUI's own sort: equal items keep their order.
	public void Sort(CompareFunc comparer)
	{
		for (int i = 1; i < size; i++)
		{
			T item = buffer[i];
			int j = i - 1;
			for (; j >= 0 && comparer(buffer[j], item) > 0; j--) buffer[j + 1] = buffer[j];
			buffer[j + 1] = item;
		}
	}
}

/// A callback. One whose target is a script is kept as target and method name, so that it survives Instantiate (bound to
/// the copy's script), as NGUI's does; prefab descriptions give mTarget and mMethodName, and mParameters for a method
/// that takes arguments: each its object (obj), or that object's component of the argument's type.
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public GameObject obj;
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		mTarget = call == null ? null : call.Target as MonoBehaviour;
		mMethodName = mTarget != null ? call.Method.Name : null;
	}

	/// A named method of the target, or of another script on its object (a prefab description names the object).
	Callback Resolve()
	{
		if (mCachedCallback != null || !mTarget || string.IsNullOrEmpty(mMethodName)) return mCachedCallback;
		var parameters = mParameters ?? new Parameter[0];
		foreach (var script in new[] { mTarget }.Concat(mTarget.GetComponents<MonoBehaviour>()))
			for (var type = script.GetType(); type != null && mCachedCallback == null; type = type.BaseType)
			{
				var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == mMethodName && m.ReturnType == typeof(void) && m.GetParameters().Length == parameters.Length);
				if (method == null) continue;
				var args = method.GetParameters().Select((p, i) => p.ParameterType == typeof(GameObject) ? parameters[i].obj : (object)parameters[i].obj.GetComponent(p.ParameterType)).ToArray();
				var target = script;
				mCachedCallback = args.Length == 0 ? (Callback)Delegate.CreateDelegate(typeof(Callback), script, method) : () => method.Invoke(target, args);
			}
		return mCachedCallback;
	}

	public bool isValid { get { return mCachedCallback != null || mTarget && !string.IsNullOrEmpty(mMethodName); } }

	public bool Execute()
	{
		var call = Resolve();
		if (call == null) return false;
		call();
		return true;
	}

	bool Matches(Callback call)
	{
		return mCachedCallback != null ? mCachedCallback == call : call != null && call.Target == (object)mTarget && call.Method.Name == mMethodName;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback call) return Matches(call);
		if (obj is EventDelegate other)
		{
			if (ReferenceEquals(this, other)) return true;
			if (mCachedCallback != null) return other.Matches(mCachedCallback);
			return (object)mTarget == other.mTarget && mMethodName == other.mMethodName;
		}
		return false;
	}

	public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count;)
		{
			var del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (Exception ex) { Debug.LogException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
			}
			i++;
		}
	}

	internal static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
			foreach (var del in list)
				if (del != null && del.isValid) return true;
		return false;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (var existing in list)
			if (existing != null && existing.Matches(callback)) return existing;
		var del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].Matches(callback)) { list.RemoveAt(i); return true; }
		return false;
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		var go = new GameObject();
		Attach(go, parent);
		return go;
	}

	/// Instantiates the prefab under the parent with an identity local transform, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		if (go != null) Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (parent == null) return;
		var t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static bool GetActive(Behaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }

	/// Activating an object whose children are all inactive activates them too, recursively (NGUI's compatibility mode).
	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

	internal static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (!go) return;
		if (state) Activate(go.transform, compatibilityMode);
		else go.SetActive(false);
	}

	static void Activate(Transform t, bool compatibilityMode)
	{
		t.gameObject.SetActive(true);
		if (!compatibilityMode) return;
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i), true);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		var t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			if (state) Activate(t.GetChild(i), true);
			else t.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// Detaches a game object from its parent at once, then destroys it at the end of the frame.
	public static void Destroy(Object obj)
	{
		if (!obj) return;
		if (obj is Transform t) obj = t.gameObject;
		if (obj is GameObject go) go.transform.parent = null;
		Object.Destroy(obj);
	}

	/// Immediate in the editor only; the player (as here) destroys at the end of the frame.
	public static void DestroyImmediate(Object obj)
	{
		if (!obj) return;
		if (Application.isEditor) Object.DestroyImmediate(obj);
		else Object.Destroy(obj);
	}

	public static GameObject GetRoot(GameObject go)
	{
		var t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (var t = go.transform; t != null; t = t.parent)
		{
			var found = t.gameObject.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		var t = go.transform;
		for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
	}
}

/// Rectangles in a transform's local space: the geometry the stand-in's layout works with (there is no rendering).
internal static class NGUIGeometry
{
	public static Vector2 PivotOffset(UIWidget.Pivot pivot)
	{
		float x = pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.BottomLeft ? 0f
			: pivot == UIWidget.Pivot.TopRight || pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.BottomRight ? 1f : 0.5f;
		float y = pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopRight ? 1f
			: pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.BottomRight ? 0f : 0.5f;
		return new Vector2(x, y);
	}

	public static float Lerp(float from, float to, float t) { return from + (to - from) * t; }

	public static Vector3 Lerp(Vector3 from, Vector3 to, float t) { return from + (to - from) * t; }

	/// NGUI's spring: the share of the remaining distance covered in deltaTime at the given strength.
	public static float SpringFactor(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = (int)Math.Round(deltaTime * 1000f);
		return 1f - (float)Math.Pow(Math.Max(0f, 1f - 0.001f * strength), ms);
	}

	/// The box (min x, min y, max x, max y) around the active widgets under content, in relativeTo's local space.
	public static bool WidgetBounds(Transform relativeTo, Transform content, bool includeInactive, out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		bool found = false;
		foreach (var w in content.GetComponentsInChildren<UIWidget>(includeInactive))
		{
			if (!includeInactive && !w.enabled) continue;
			var r = w.localRect;
			foreach (var corner in new[] { new Vector3(r.x, r.y, 0f), new Vector3(r.z, r.w, 0f), new Vector3(r.x, r.w, 0f), new Vector3(r.z, r.y, 0f) })
			{
				var p = relativeTo.InverseTransformPoint(w.cachedTransform.TransformPoint(corner));
				min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
				max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
			}
			found = true;
		}
		if (!found) min = max = Vector2.zero;
		return found;
	}
}
