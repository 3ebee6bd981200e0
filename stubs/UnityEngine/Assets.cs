// Unity engine stand-in: the assets (textures, sprites, text, sounds, materials) and asset bundles. Art is a blank
// placeholder: an asset carries its name and sizes, and nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public abstract class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public sealed class Texture2D : Texture
	{
		Texture2D() : this(1, 1) { }

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }

		/// <summary>Takes the size from a PNG or JPEG header; other data gives Unity's 8x8 "?" texture and false.</summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			bool ok = ImageSize(data ?? new byte[0], out w, out h);
			width = ok ? w : 8;
			height = ok ? h : 8;
			return ok;
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			for (int i = 2; i + 9 < d.Length;)
			{
				if (d[i] != 0xFF) { i++; continue; }
				int marker = d[i + 1];
				if (marker == 0xFF) { i++; continue; }
				if (marker == 0xD8 || marker == 0x01 || marker >= 0xD0 && marker <= 0xD7) { i += 2; continue; }
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return w > 0 && h > 0;
				}
				i += 2 + (d[i + 2] << 8 | d[i + 3]);
			}
			return false;
		}
	}

	public sealed class Sprite : Object
	{
		Sprite() { }
	}

	public class TextAsset : Object
	{
		TextAsset() : this("") { }

		public TextAsset(string text) { this.text = text ?? ""; }

		public string text { get; private set; }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
	}

	public sealed class AudioClip : Object
	{
		int samples, frequency;

		/// <summary>A blank clip lasts one second.</summary>
		AudioClip() : this(44100, 44100) { }

		AudioClip(int samples, int frequency) { this.samples = samples; this.frequency = frequency; }

		/// <summary>A blank clip of lengthSamples / frequency seconds.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip(lengthSamples, frequency) { name = name };
		}

		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		/// <summary>A streamed clip may not be ready until its download ends.</summary>
		public bool isReadyToPlay { get; internal set; } = true;
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
		/// <summary>The renderer whose own copy this is (Renderer.material).</summary>
		internal Renderer instanceOf;

		internal Material() { }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			floats = new Dictionary<string, float>(source.floats);
			textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
		}

		public Texture mainTexture { get; set; }

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 offset;
			return textureOffsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { textureOffsets[propertyName] = offset; }
	}

	/// <summary>
	/// A bundle's bytes are a placeholder: UTF-8 JSON {"assets": [{"name": "bg", "type": "Texture2D"}, ...]}, each asset
	/// blank and named as listed, the first one the main asset. A Texture2D may give "width" and "height", an AudioClip
	/// "length" (seconds), a TextAsset "text" (a string, or any JSON value, kept as its JSON text), a GameObject
	/// "prefab" (a Resources path, default the name). Bytes that are not such JSON make a bundle of one Texture2D
	/// named "" (sized from the bytes if they are a PNG or JPEG).
	/// </summary>
	public sealed class AssetBundle : Object
	{
		Object[] assets;

		AssetBundle() { }

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			var bundle = new AssetBundle();
			bundle.assets = Read(binary);
			return new AssetBundleCreateRequest(bundle);
		}

		static Object[] Read(byte[] binary)
		{
			JsonElement list = default(JsonElement);
			try
			{
				var root = JsonDocument.Parse(binary).RootElement;
				if (root.ValueKind == JsonValueKind.Object) root.TryGetProperty("assets", out list);
			}
			catch (JsonException) { }
			if (list.ValueKind != JsonValueKind.Array)
			{
				var texture = new Texture2D(1, 1) { name = "" };
				texture.LoadImage(binary);
				return new Object[] { texture };
			}
			var assets = new List<Object>();
			foreach (var entry in list.EnumerateArray()) assets.Add(MakeAsset(entry));
			return assets.ToArray();
		}

		/// <summary>One blank asset from {"name": ..., "type": ...} and the type's optional keys (see AssetBundle).</summary>
		internal static Object MakeAsset(JsonElement entry)
		{
			JsonElement value;
			string name = entry.TryGetProperty("name", out value) ? value.GetString() : "";
			string type = entry.TryGetProperty("type", out value) ? value.GetString() : "Texture2D";
			switch (type)
			{
				case "GameObject":
					if (!entry.TryGetProperty("prefab", out value)) return Resources.Load(name, typeof(GameObject));
					// A prefab description shared by many assets: each gets its own copy, named as the bundle names it.
					var prefab = Resources.LoadUncached(value.GetString(), typeof(GameObject));
					prefab.name = name;
					return prefab;
				case "TextAsset":
					string text = !entry.TryGetProperty("text", out value) ? "" : value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
					return new TextAsset(text) { name = name };
				case "AudioClip":
					float seconds = entry.TryGetProperty("length", out value) ? value.GetSingle() : 1f;
					return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false, false);
				case "Texture2D":
					int width = entry.TryGetProperty("width", out value) ? value.GetInt32() : 1;
					int height = entry.TryGetProperty("height", out value) ? value.GetInt32() : 1;
					return new Texture2D(width, height) { name = name };
				default:
					var found = typeof(Object).Assembly.GetType("UnityEngine." + type);
					if (found == null || !typeof(Object).IsAssignableFrom(found)) throw new ArgumentException("AssetBundle: no asset type " + type);
					return Resources.Blank(found, name);
			}
		}

		public Object mainAsset { get { return assets.Length > 0 ? assets[0] : null; } }

		public Object[] LoadAll() { return (Object[])assets.Clone(); }

		/// <summary>The bundle empties; with unloadAllLoadedObjects its assets are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (var asset in assets) DestroyImmediate(asset, true);
			assets = new Object[0];
		}
	}

	/// <summary>Done at once: the bundle is read when it is created.</summary>
	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		// As in Unity, the bundle is ready a frame later, never within the call that asks for it.
		readonly int readyFrame;
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; readyFrame = Time.frameCount + 1; }

		public override bool isDone { get { return Time.frameCount >= readyFrame; } }

		public AssetBundle assetBundle { get; private set; }
	}
}
