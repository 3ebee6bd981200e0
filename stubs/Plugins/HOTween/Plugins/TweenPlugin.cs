// HOTween stand-in (Holoville.HOTween.Plugins): moves one field or property of a target by reflection (float, int, Vector2, Vector3, Color, and a Quaternion through its Euler angles).
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	internal sealed class TweenPlugin
	{
		readonly FieldInfo field;
		readonly PropertyInfo property;
		readonly Type type;
		object start, end;
		Quaternion? finalRotation;

		TweenPlugin(FieldInfo field, PropertyInfo property)
		{
			this.field = field;
			this.property = property;
			type = field != null ? field.FieldType : property.PropertyType;
		}

		// Reads the current value and sets the start and end; null (with a warning) when the target has no such member or its type cannot be tweened.
		internal static TweenPlugin Create(object target, string name, object value, bool relative, bool isFrom)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
			var targetType = target.GetType();
			var plugin = targetType.GetProperty(name, flags) is PropertyInfo p && p.CanRead && p.CanWrite ? new TweenPlugin(null, p)
				: targetType.GetField(name, flags) is FieldInfo f ? new TweenPlugin(f, null) : null;
			if (plugin == null || !(plugin.type == typeof(float) || plugin.type == typeof(int) || plugin.type == typeof(Vector2)
				|| plugin.type == typeof(Vector3) || plugin.type == typeof(Color) || plugin.type == typeof(Quaternion)))
			{
				Debug.LogWarning("HOTween: " + targetType.Name + " has no property " + name + " that can be tweened");
				return null;
			}
			object current = plugin.field != null ? plugin.field.GetValue(target) : plugin.property.GetValue(target, null);
			object given = plugin.Convert(value);
			if (current is Quaternion rotation)
			{
				// Turned through Euler angles; ends on the exact rotation asked for (or the one it had, for From).
				if (!relative) plugin.finalRotation = isFrom ? rotation : Quaternion.Euler((Vector3)given);
				current = rotation.eulerAngles;
			}
			if (relative) given = Add(current, given);
			else if (plugin.type == typeof(Quaternion)) given = Add(current, ShortestTurn((Vector3)current, (Vector3)given));
			plugin.start = isFrom ? given : current;
			plugin.end = isFrom ? current : given;
			return plugin;
		}

		object Convert(object value)
		{
			if (type == typeof(Quaternion)) return value is Quaternion q ? q.eulerAngles : (Vector3)value;
			if (type == typeof(float) || type == typeof(int)) return System.Convert.ChangeType(value, type);
			return value;
		}

		static Vector3 ShortestTurn(Vector3 from, Vector3 to)
		{
			return new Vector3(DeltaAngle(from.x, to.x), DeltaAngle(from.y, to.y), DeltaAngle(from.z, to.z));
		}

		static float DeltaAngle(float from, float to)
		{
			float delta = (to - from) % 360f;
			return delta > 180f ? delta - 360f : delta < -180f ? delta + 360f : delta;
		}

		static object Add(object a, object b)
		{
			switch (a)
			{
				case float x: return x + (float)b;
				case int x: return x + (int)b;
				case Vector2 x: return x + (Vector2)b;
				case Vector3 x: return x + (Vector3)b;
				default: var c = (Color)a; var d = (Color)b; return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
			}
		}

		// Sets the value at the eased factor (0 start, 1 end; overshoots past them).
		internal void Apply(object target, float factor)
		{
			object value;
			switch (start)
			{
				case float x: value = x + ((float)end - x) * factor; break;
				case int x: value = (int)Math.Round(x + ((int)end - x) * factor); break;
				case Vector2 x: value = x + ((Vector2)end - x) * factor; break;
				case Vector3 x: value = x + ((Vector3)end - x) * factor; break;
				default:
					var a = (Color)start; var b = (Color)end;
					value = new Color(a.r + (b.r - a.r) * factor, a.g + (b.g - a.g) * factor, a.b + (b.b - a.b) * factor, a.a + (b.a - a.a) * factor);
					break;
			}
			if (type == typeof(Quaternion)) value = factor == 1f && finalRotation.HasValue ? finalRotation.Value : Quaternion.Euler((Vector3)value);
			if (field != null) field.SetValue(target, value); else property.SetValue(target, value, null);
		}
	}
}
