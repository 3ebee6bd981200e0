// The scenes of the game as the Unity player would load them: each scene's root objects are built from their
// descriptions in Assets/Resources/Scenes/<scene>/<root>.json.
using System;
using System.IO;
using UnityEngine;

public static class Scenes
{
	static readonly (string scene, string[] roots)[] all = {
		("Logo", new[] { "App", "LoadingTransition", "FadingLogo" }),
		("Login", new[] { "UI Root" }),
		("Main", new[] { "UI Root" }),
		("MapPlay", new[] { "MapPlay", "UI Root" }),
		("Battle", new[] { "Battle", "UI Root" }),
		("PvpBattle", new[] { "Battle", "UI Root" }),
		("TrialBattle", new[] { "Battle", "UI Root" }),
	};

	/// <summary>The folder that holds Game.sln, found upwards from the program.</summary>
	public static string ProjectRoot()
	{
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return dir.FullName;
		throw new DirectoryNotFoundException("Game.sln not found above " + AppContext.BaseDirectory);
	}

	public static void Register()
	{
		EngineLoop.ResourcesRoot = Path.Combine(ProjectRoot(), "Assets", "Resources");
		foreach (var (scene, roots) in all)
			EngineLoop.RegisterScene(scene, () => {
				foreach (var root in roots)
					if (File.Exists(Path.Combine(EngineLoop.ResourcesRoot, "Scenes", scene, root + ".json")))
						Resources.Spawn("Scenes/" + scene + "/" + root);
			});
	}
}
