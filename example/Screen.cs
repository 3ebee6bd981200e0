// The text screen and touch of the example: prints what is shown and clicks, types and presses keys by name.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TextScreen
{
	/// <summary>Every active object that shows or takes something: its path, label text, sprite name, input value.</summary>
	public static string Print()
	{
		var text = new StringBuilder("[" + Application.loadedLevelName + "]\n");
		foreach (var root in EngineLoop.Roots()) Print(root.transform, root.name, text);
		return text.ToString();
	}

	static void Print(Transform t, string path, StringBuilder text)
	{
		if (!t.gameObject.activeInHierarchy) return;
		var parts = new List<string>();
		var input = t.GetComponent<UIInput>();
		if (input != null) parts.Add("input \"" + input.value + "\"");
		var label = t.GetComponent<UILabel>();
		if (label != null && label.enabled && !string.IsNullOrEmpty(label.text) && (input == null || input.label != label)) parts.Add("\"" + label.text + "\"");
		var sprite = t.GetComponent<UISprite>();
		if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) parts.Add("sprite " + sprite.spriteName);
		if (t.GetComponent<UIButton>() != null || t.GetComponent<UIEventListener>() != null) parts.Add("[click]");
		if (parts.Count > 0) text.Append(path).Append("  ").Append(string.Join("  ", parts)).Append('\n');
		var seen = new Dictionary<string, int>();
		foreach (Transform child in t) Print(child, path + "/" + Name(child, seen), text);
	}

	/// <summary>A child's name in a path: the second and later siblings of one name are told apart by their place
	/// among them, NAME[1], NAME[2] and so on (the first is NAME).</summary>
	static string Name(Transform child, Dictionary<string, int> seen)
	{
		seen.TryGetValue(child.name, out int n);
		seen[child.name] = n + 1;
		return n == 0 ? child.name : child.name + "[" + n + "]";
	}

	/// <summary>An active object by its printed path, the end of that path, or its name alone.</summary>
	public static GameObject Find(string path)
	{
		var found = GameObject.Find(path);
		if (found != null) return found;
		foreach (var root in EngineLoop.Roots())
		{
			var t = Find(root.transform, root.name, path);
			if (t != null) return t.gameObject;
		}
		return null;
	}

	static Transform Find(Transform t, string printed, string path)
	{
		if (!t.gameObject.activeInHierarchy) return null;
		if (printed == path || printed.EndsWith("/" + path)) return t;
		var seen = new Dictionary<string, int>();
		foreach (Transform child in t)
		{
			var found = Find(child, printed + "/" + Name(child, seen), path);
			if (found != null) return found;
		}
		return null;
	}

	public static void Click(GameObject go) { go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }

	/// <summary>A quick swipe: press, one drag by delta, release.</summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	public static void Type(GameObject go, string value)
	{
		var input = go.GetComponent<UIInput>();
		input.value = value;
		go.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
	}
}
