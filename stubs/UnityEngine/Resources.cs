// Unity engine stand-in: Resources. A prefab path is read from its description, Assets/Resources/<path>.json:
//   { "name": "...", "active": true, "layer": 5, "tag": "...",
//     "components": [ "TypeName", { "type": "TypeName", "field": value, ... } ],
//     "children": [ { "name": "...", ... } ] }
// A field value may be a number, string, bool or enum name; [x,y,z] for a vector or colour; the name of a blank
// placeholder asset for a texture, sound or other asset; a path from the prefab's
// root ("Panel/Label") or an inline child description for an object reference; a count for a list or array of
// objects (that many blank children "0", "1", ... under a child named after the field); or an array of those; null
// for an object field the prefab leaves empty.
// Every serialized field (public, or [SerializeField]) still empty after that is filled as the engine's
// deserialization of a blank prefab would: a blank child carrying the field's component (a script of the game
// already on an ancestor is reused), a blank placeholder asset, an empty string, list or array.
// Art is a blank placeholder: an asset with no description comes back blank, named as asked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		const int MaxBlankDepth = 3;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static void Clear() { loaded.Clear(); keptNull.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			// The cache key includes the type name, so Load(path) and Load<GameObject>(path) build
			// two separate prefabs, whereas Unity returns the same asset object for both.
			string key = path + "|" + type.Name;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset) return asset;
			asset = LoadUncached(path, type);
			loaded[key] = asset;
			return asset;
		}

		public static T LoadAssetAtPath<T>(string assetPath) where T : Object
		{
			string path = assetPath.StartsWith("Assets/") ? assetPath.Substring(7) : assetPath;
			string extension = Path.GetExtension(path);
			if (extension.Length > 0) path = path.Substring(0, path.Length - extension.Length);
			return Load<T>(path);
		}

		/// <summary>
		/// This is done at once and frees nothing, whereas Unity's operation finishes over later
		/// frames after it unloads assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		/// <summary>
		/// This does nothing, whereas Unity frees the asset's memory and loads it again the next
		/// time it is referenced.
		/// </summary>
		public static void UnloadAsset(Object asset) { }

		static string DescriptionFile(string path)
		{
			return EngineLoop.ResourcesRoot == null ? null : Path.Combine(EngineLoop.ResourcesRoot, path + ".json");
		}

		internal static Object LoadUncached(string path, Type type)
		{
			string file = DescriptionFile(path);
			string name = Path.GetFileName(path);
			bool described = file != null && File.Exists(file);
			if (type == typeof(TextAsset))
				return described ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
			bool wantsObject = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			// A type other than Object, GameObject or a component gets a blank even when no asset
			// exists at the path, whereas Unity's Resources.Load gives null.
			if (!wantsObject) return Blank(type, name);
			GameObject prefab;
			if (described)
				prefab = BuildAsset(JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).RootElement, name);
			else
			{
				Debug.Log("Resources: no description for '" + path + "', a blank placeholder stands in");
				prefab = BuildAsset(default(JsonElement), name);
				if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) Build(() => prefab.AddComponent(type));
			}
			return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
		}

		/// <summary>A blank placeholder asset (texture, sprite, sound, material) named as asked.</summary>
		public static Object Blank(Type type, string name)
		{
			if (type.IsAbstract || type == typeof(Object)) type = typeof(Texture2D);
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		/// <summary>Host side: builds a scene object with its components and blank serialized fields, then wakes it.</summary>
		public static GameObject Create(string name, Transform parent, params Type[] components)
		{
			GameObject go = null;
			Build(() =>
			{
				go = new GameObject(name);
				foreach (var type in components) go.AddComponent(type);
				FillTree(go);
			});
			Attach(go, parent);
			return go;
		}

		/// <summary>Host side: builds a scene object from a description in Assets/Resources.</summary>
		public static GameObject Spawn(string path, Transform parent = null)
		{
			var go = (GameObject)Object.Instantiate(Load(path, typeof(GameObject)));
			go.name = Path.GetFileName(path);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		static void Build(Action action)
		{
			bool outer = EngineLoop.building;
			EngineLoop.building = true;
			try { action(); }
			finally { EngineLoop.building = outer; }
		}

		internal static void Attach(GameObject go, Transform parent)
		{
			if (EngineLoop.building) { go.transform.SetParent(parent, false); return; }
			if (parent != null) Build(() => go.transform.SetParent(parent, false));
			else EngineLoop.AddRoot(go);
			Lifecycle.Awaken(go);
		}

		static GameObject BuildAsset(JsonElement description, string name)
		{
			GameObject root = null;
			Build(() =>
			{
				var fields = new List<KeyValuePair<Component, JsonElement>>();
				root = BuildNode(description, name, null, fields);
				root.isAsset = true;
				foreach (var pair in fields) SetMembers(pair.Key, pair.Value, root);
				FillTree(root);
			});
			return root;
		}

		static GameObject BuildNode(JsonElement node, string name, Transform parent, List<KeyValuePair<Component, JsonElement>> fields)
		{
			bool hasNode = node.ValueKind == JsonValueKind.Object;
			JsonElement value;
			var go = new GameObject(hasNode && node.TryGetProperty("name", out value) ? value.GetString() : name);
			if (parent != null) go.transform.SetParent(parent, false);
			if (!hasNode) return go;
			if (node.TryGetProperty("active", out value)) go.SetActive(value.GetBoolean());
			if (node.TryGetProperty("layer", out value)) go.layer = value.GetInt32();
			if (node.TryGetProperty("tag", out value)) go.tag = value.GetString();
			if (node.TryGetProperty("position", out value)) go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3), go, go);
			if (node.TryGetProperty("components", out value))
				foreach (var spec in value.EnumerateArray())
				{
					string typeName = spec.ValueKind == JsonValueKind.String ? spec.GetString() : spec.GetProperty("type").GetString();
					var type = FindType(typeName);
					var c = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
					if (spec.ValueKind == JsonValueKind.Object) fields.Add(new KeyValuePair<Component, JsonElement>(c, spec));
				}
			if (node.TryGetProperty("children", out value))
				foreach (var child in value.EnumerateArray()) BuildNode(child, "GameObject", go.transform, fields);
			return go;
		}

		public static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (var assembly in new[] { "Game", "Plugins" })
				try { Assembly.Load(assembly); } catch (Exception) { }
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = assembly.GetType(name);
				if (found == null)
					foreach (var t in SafeTypes(assembly))
						if (t.Name == name && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			if (found == null) throw new ArgumentException("Resources: no component type named " + name);
			types[name] = found;
			return found;
		}

		static Type[] SafeTypes(Assembly assembly)
		{
			try { return assembly.GetTypes(); }
			catch (ReflectionTypeLoadException ex) { return Array.FindAll(ex.Types, t => t != null); }
		}

		static void SetMembers(Component c, JsonElement spec, GameObject root)
		{
			foreach (var property in spec.EnumerateObject())
			{
				if (property.Name == "type") continue;
				var member = Members.Find(c.GetType(), property.Name);
				if (member == null) throw new ArgumentException("Resources: " + c.GetType().Name + " has no member " + property.Name);
				Members.Set(member, c, Convert(property.Value, Members.TypeOf(member), root, c.gameObject, property.Name));
				if (property.Value.ValueKind == JsonValueKind.Null) keptNull.Add((c, property.Name));
			}
		}

		/// <summary>Object fields a description sets to null: left empty, as the prefab has them, not filled.</summary>
		static readonly HashSet<(Component, string)> keptNull = new HashSet<(Component, string)>();

		static object Convert(JsonElement value, Type type, GameObject root, GameObject owner, string memberName = null)
		{
			if (value.ValueKind == JsonValueKind.Null) return null;
			var element = Members.ElementType(type);
			if (element != null)
			{
				var items = new List<object>();
				if (value.ValueKind == JsonValueKind.Number && typeof(Object).IsAssignableFrom(element))
				{
					GameObject holder = new GameObject(memberName);
					holder.transform.SetParent(owner.transform, false);
					for (int i = 0; i < value.GetInt32(); i++) items.Add(BlankChild(holder, i.ToString(), element));
				}
				else
				{
					int i = 0;
					foreach (var item in value.EnumerateArray())
						items.Add(Convert(item, element, root, owner, memberName + (i++)));
				}
				return Members.MakeCollection(type, element, items);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				GameObject target;
				// An asset (texture, sound, ...) named in a description is a blank placeholder of that name.
				if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) && value.ValueKind == JsonValueKind.String)
					return Blank(type, value.GetString());
				if (value.ValueKind == JsonValueKind.Object)
				{
					var fields = new List<KeyValuePair<Component, JsonElement>>();
					target = BuildNode(value, memberName, owner.transform, fields);
					foreach (var pair in fields) SetMembers(pair.Key, pair.Value, root);
				}
				else
				{
					var found = value.GetString() == "" ? root.transform : root.transform.Find(value.GetString());
					if (found == null) throw new ArgumentException("Resources: no child " + value.GetString() + " in " + root.name);
					target = found.gameObject;
				}
				return type == typeof(GameObject) ? (object)target : target.GetComponent(type);
			}
			if (type.IsEnum) return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
			if (type == typeof(string)) return value.GetString();
			if (type == typeof(bool)) return value.GetBoolean();
			if (value.ValueKind == JsonValueKind.Array)
			{
				var numbers = new List<object>();
				foreach (var n in value.EnumerateArray()) numbers.Add(n.GetSingle());
				var ctor = Array.Find(type.GetConstructors(), k => k.GetParameters().Length == numbers.Count);
				return ctor.Invoke(Array.ConvertAll(numbers.ToArray(), n => System.Convert.ChangeType(n, ctor.GetParameters()[0].ParameterType)));
			}
			if (value.ValueKind == JsonValueKind.Object)
			{
				var instance = Activator.CreateInstance(type);
				foreach (var property in value.EnumerateObject())
				{
					var member = Members.Find(type, property.Name);
					Members.Set(member, instance, Convert(property.Value, Members.TypeOf(member), root, owner, property.Name));
				}
				return instance;
			}
			return System.Convert.ChangeType(value.GetDouble(), type);
		}

		static object BlankChild(GameObject parent, string name, Type type)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			if (type == typeof(GameObject)) return child;
			if (type == typeof(Transform)) return child.transform;
			return type.IsAbstract || type.IsInterface ? null : child.AddComponent(type);
		}

		static void FillTree(GameObject root)
		{
			foreach (var go in new List<GameObject>(EngineLoop.Descendants(root, true)))
				foreach (var c in go.components.ToArray()) Fill(c, 0);
		}

		static bool IsGameScript(Type type)
		{
			string assembly = type.Assembly.GetName().Name;
			return assembly != "UnityEngine" && assembly != "Plugins";
		}

		/// <summary>Fills a component's empty serialized fields; blank children get theirs filled in turn, a few levels deep.</summary>
		static void Fill(object target, int depth)
		{
			var owner = target as Component;
			foreach (var field in Members.Serialized(target.GetType(), false))
			{
				var type = field.FieldType;
				var current = field.GetValue(target);
				if (typeof(Object).IsAssignableFrom(type))
				{
					if (current is Object o && o || owner == null || type == typeof(Object) || keptNull.Contains((owner, field.Name))) continue;
					object blank = null;
					if (typeof(Component).IsAssignableFrom(type) && IsGameScript(type))
						for (var t = owner.transform.parent; t != null && blank == null; t = t.parent) blank = t.gameObject.GetComponent(type);
					if (blank == null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
					{
						if (depth >= MaxBlankDepth || type.IsAbstract || type.IsInterface) continue;
						blank = BlankChild(owner.gameObject, field.Name, type);
						if (blank is Component made && !(made is Transform)) Fill(made, depth + 1);
					}
					else if (blank == null) blank = Blank(type, field.Name);
					field.SetValue(target, blank);
				}
				else if (current == null)
				{
					if (type == typeof(string)) field.SetValue(target, "");
					else if (Members.ElementType(type) != null) field.SetValue(target, Members.MakeCollection(type, Members.ElementType(type), new List<object>()));
					else if (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null && depth < MaxBlankDepth)
					{
						var value = Activator.CreateInstance(type);
						Fill(value, depth + 1);
						field.SetValue(target, value);
					}
				}
			}
		}
	}

	/// <summary>Reflection over the fields the engine serializes and copies.</summary>
	internal static class Members
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, bool), List<FieldInfo>> cache = new Dictionary<(Type, bool), List<FieldInfo>>();

		/// <summary>Public and [SerializeField] fields of a game script; for the engine's and plug-ins' own parts, every field but delegates.</summary>
		public static List<FieldInfo> Serialized(Type type, bool forCopy)
		{
			List<FieldInfo> fields;
			if (cache.TryGetValue((type, forCopy), out fields)) return fields;
			fields = new List<FieldInfo>();
			bool allFields = forCopy && type.Assembly.GetName().Name is "UnityEngine" or "Plugins";
			for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					// An auto-property's backing field (its name begins with '<') is skipped for
					// game scripts before the SerializeField check, so one marked [field:
					// SerializeField] is neither copied nor filled here, though Unity serializes
					// it.
					if (f.Name.StartsWith("<") && !allFields) continue;
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
					if ((serialized || allFields) && Serializable(f.FieldType)) fields.Add(f);
				}
			if (forCopy && typeof(Behaviour).IsAssignableFrom(type)) fields.Add(typeof(Behaviour).GetField("isEnabled", Declared));
			cache[(type, forCopy)] = fields;
			return fields;
		}

		public static bool Serializable(Type type)
		{
			var element = ElementType(type);
			if (element != null) return Serializable(element);
			// Any non-generic struct counts as serializable here, whereas Unity serializes only
			// its own built-in structs and those marked [Serializable].
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType && !type.IsGenericType
				|| typeof(Object).IsAssignableFrom(type) || type.IsClass && type.IsSerializable && !type.IsGenericType;
		}

		public static Type ElementType(Type type)
		{
			if (type.IsArray) return type.GetElementType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
			return null;
		}

		public static object MakeCollection(Type type, Type element, List<object> items)
		{
			if (type.IsArray)
			{
				var array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
				return array;
			}
			var list = (IList)Activator.CreateInstance(type);
			foreach (var item in items) list.Add(item);
			return list;
		}

		public static MemberInfo Find(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Declared);
				if (f != null) return f;
				var p = t.GetProperty(name, Declared);
				if (p != null && p.CanWrite) return p;
			}
			return null;
		}

		public static Type TypeOf(MemberInfo member) { return member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType; }

		public static void Set(MemberInfo member, object target, object value)
		{
			if (member is FieldInfo f) f.SetValue(target, value); else ((PropertyInfo)member).SetValue(target, value);
		}
	}

	/// <summary>Object.Instantiate: copies a hierarchy, its components and their serialized fields; references inside the copied hierarchy point to the copies.</summary>
	internal static class Cloner
	{
		public static GameObject Clone(GameObject source, Transform parent)
		{
			var map = new Dictionary<object, object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			bool outer = EngineLoop.building;
			EngineLoop.building = true;
			GameObject copy;
			try
			{
				copy = CloneTree(source, null, map, pairs);
				copy.name = source.name + "(Clone)";
				foreach (var pair in pairs)
					foreach (var field in Members.Serialized(pair.Key.GetType(), true))
						field.SetValue(pair.Value, Copy(field.GetValue(pair.Key), map, 0));
			}
			finally { EngineLoop.building = outer; }
			Resources.Attach(copy, parent);
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			go.SetActive(source.activeSelf);
			if (parent != null) go.transform.SetParent(parent, false);
			var t = go.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = t;
			foreach (var c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var made = go.AddComponent(c.GetType());
				map[c] = made;
				pairs.Add(new KeyValuePair<Component, Component>(c, made));
			}
			foreach (var child in source.transform.children) CloneTree(child.gameObject, t, map, pairs);
			return go;
		}

		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			// A null field value stays null in the clone. Unity's serialization instead gives a
			// serialized string, array or list field that is null an empty value, and gives a null
			// [Serializable] class field a new instance.
			if (value == null) return null;
			if (value is Object o)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			var type = value.GetType();
			if (type.IsValueType || value is string) return value;
			var element = Members.ElementType(type);
			if (element != null)
			{
				var items = new List<object>();
				foreach (var item in (IEnumerable)value) items.Add(Copy(item, map, depth));
				return Members.MakeCollection(type, element, items);
			}
			if (depth > 8 || type.GetConstructor(Type.EmptyTypes) == null) return value;
			var copy = Activator.CreateInstance(type);
			foreach (var field in Members.Serialized(type, true)) field.SetValue(copy, Copy(field.GetValue(value), map, depth + 1));
			return copy;
		}
	}
}
