// The content server: GET of any file under data/, matched case-insensitively, a .json file also
// without its extension (the client asks for tables as "constanttab" or "localization/en/itembase");
// the "?<hash>" query is ignored. manifest.json (every file outside Bundle_Android/, key = lower-case
// path as the client asks for it) and Bundle_Android/manifest.json (every .bdl, key = lower-case path
// under Bundle_Android/) are built here at start as key -> SHA-1 hex of the bytes, and served plain
// (AlmeRexUtil.decode leaves plain data as it is). Files are read per request, so a test that edits
// a copy of data/ after start sees a hash mismatch.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Content
{
	public const string BundleDir = "Bundle_Android/";

	public string Root { get; private set; }
	public JsonObject Manifest = new JsonObject();
	public JsonObject BundleManifest = new JsonObject();

	private readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	private readonly Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

	public Content(string root)
	{
		Root = Path.GetFullPath(root);
		foreach (var file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories).OrderBy(file => file, StringComparer.Ordinal))
		{
			var path = Path.GetRelativePath(Root, file).Replace('\\', '/');
			files[path] = file;
			var hash = Convert.ToHexString(SHA1.HashData(File.ReadAllBytes(file))).ToLowerInvariant();
			if (path.StartsWith(BundleDir, StringComparison.OrdinalIgnoreCase))
			{
				if (path.EndsWith(".bdl", StringComparison.OrdinalIgnoreCase))
					BundleManifest[path.Substring(BundleDir.Length).ToLowerInvariant()] = hash;
			}
			else
			{
				if (path.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
					files[path = path.Substring(0, path.Length - 5)] = file;
				Manifest[path.ToLowerInvariant()] = hash;
			}
		}
		var namesFile = Path.Combine(Root, BundleDir, "names.txt");
		if (File.Exists(namesFile))
		{
			foreach (var line in File.ReadAllLines(namesFile))
			{
				if (line.Trim().Length > 0 && !line.StartsWith("#"))
					names[line.Trim()] = line.Trim();
			}
		}
	}

	/// <summary>A table of data/ as the client reads it: name is its path under the content root, without ".json".</summary>
	public JsonObject Table(string name)
	{
		var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip };
		return JsonNode.Parse(File.ReadAllText(Path.Combine(Root, name + ".json")), null, options).AsObject();
	}

	/// <summary>ConstantTab's Value of id, 0 when the table has no such row.</summary>
	public int Constant(int id)
	{
		var row = Table("ConstantTab")[id.ToString()];
		return row == null ? 0 : (int)row["Value"];
	}

	/// <summary>The bytes for a GET of path, or null (404).</summary>
	public byte[] Get(string path)
	{
		path = Uri.UnescapeDataString(path).TrimStart('/');
		string file;
		if (path.Equals("manifest.json", StringComparison.OrdinalIgnoreCase))
			return Encoding.UTF8.GetBytes(Manifest.ToJsonString());
		if (path.Equals(BundleDir + "manifest.json", StringComparison.OrdinalIgnoreCase))
			return Encoding.UTF8.GetBytes(BundleManifest.ToJsonString());
		if (files.TryGetValue(path, out file))
			return File.ReadAllBytes(file);
		if (path.StartsWith(BundleDir, StringComparison.OrdinalIgnoreCase) && path.EndsWith(".bdl", StringComparison.OrdinalIgnoreCase))
			return Placeholder(path.Substring(BundleDir.Length, path.Length - BundleDir.Length - 4).ToLowerInvariant());
		return null;
	}

	// Asset types of a placeholder bundle by the path's folder, first match wins; "Sprite:_0" is a
	// Sprite named after the path plus "_0" (card portraits are asked for as "<name>_0" and "<name>_2");
	// "GameObject@Characters/Role" is the prefab description Assets/Resources/Characters/Role.json.
	private static readonly (string folder, string[] assets)[] families = {
		("backgrounds/battle/", new[] { "Sprite", "Texture2D" }),
		("backgrounds/", new[] { "Texture2D" }),
		("cards/", new[] { "Texture2D", "Sprite:_0", "Sprite:_1", "Sprite:_2" }),
		("effects/updatesuccess", new[] { "GameObject@Effects/UpdateSuccess" }),
		("characters/textures/", new[] { "Texture2D" }),
		("characters/", new[] { "GameObject@Characters/Role" }),
		("effects/soundwords/", new[] { "Sprite" }),
		("effects/fx_overstar_map_", new[] { "GameObject@Effects/Particle" }),
		("effects/jumpreward", new[] { "GameObject@Effects/JumpReward" }),
		("effects/hitmsgeffect", new[] { "GameObject@Effects/HitMsgEffect" }),
		("effects/goteffectmsg", new[] { "GameObject@Effects/GotEffectMsg" }),
		("effects/s3_hurt_soundword_", new[] { "GameObject@Effects/SoundWord" }),
		("effects/shield", new[] { "GameObject@Effects/Shield" }),
		("ships/", new[] { "GameObject@Ships/Ship" }),
		("icons/atlas/", new[] { "GameObject" }),
		("icons/jumpreward/", new[] { "Sprite" }),
		("icons/", new[] { "Texture2D" }),
		("sounds/", new[] { "AudioClip" }),
		("bgm/", new[] { "AudioClip" }),
		("maps/events/", new[] { "TextAsset" }),
		("", new[] { "GameObject" }),
	};

	/// <summary>
	/// The blank placeholder art bundle for a .bdl that data/ lacks; path is lower-case, without
	/// Bundle_Android/ and .bdl. This is the one place that writes the bundle body the AssetBundle
	/// stand-in reads: UTF-8 JSON {"assets":[{"name":"BG_for_UI","type":"Texture2D"}, ...]}. The
	/// client asks in lower case, so the name is the path's
	/// last segment in the case Bundle_Android/names.txt gives it. An avatar manifest
	/// ("<path>_manifest") is the dependency list AssetLoader.loadAvatarDependencies reads.
	/// </summary>
	public byte[] Placeholder(string path)
	{
		if (path.EndsWith("_manifest"))
			return Encoding.UTF8.GetBytes("{\"effects\":[],\"sounds\":[]}");
		var name = path.Substring(path.LastIndexOf('/') + 1);
		string exact;
		if (names.TryGetValue(name, out exact))
			name = exact;
		var assets = new JsonArray();
		foreach (var asset in families.First(family => path.StartsWith(family.folder)).assets)
		{
			var parts = asset.Split(':', '@');
			var entry = new JsonObject { ["name"] = name + (asset.Contains(':') ? parts[1] : ""), ["type"] = parts[0] };
			if (asset.Contains('@'))
				entry["prefab"] = parts[1];
			assets.Add(entry);
		}
		return Encoding.UTF8.GetBytes(new JsonObject { ["assets"] = assets }.ToJsonString());
	}
}
