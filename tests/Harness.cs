// Starts the game as the example does: the server stand-in on a free loopback port, fresh device storage, the
// example's scene builders and the Logo scene; then clicks, types and reads the printed screen as a player would.
using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Harness : IDisposable
{
	public const string FinishedPlayerDevice = "test-device";

	public GameServer Server { get; private set; }
	readonly string storage;

	Harness(string deviceId, bool loggedInBefore, string dataDir = null)
	{
		Server = GameServer.Start(0, dataDir);
		storage = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = storage;
		EngineLoop.Reset();
		// A launched game's statics: the battle random from its start, no stage data left by the last test.
		Util.seed = 0;
		PlayDataMgr.Instance.ClearDatas();
		ServerProxy.logout();
		foreach (var type in typeof(App).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>)))
			type.BaseType.GetMethod("createInstance").Invoke(null, null);
		Login.loginServer = Server.Url;
		Login.deviceId = deviceId;
		if (loggedInBefore) Preferences.loginType = (int)LoginType.Fast;
		Scenes.Register();
		EngineLoop.LoadFirstScene("Logo");
	}

	/// <summary>The Logo scene of a device; nothing run yet.</summary>
	public static Harness StartAtLogo(string deviceId = FinishedPlayerDevice, bool loggedInBefore = true, string dataDir = null)
	{
		return new Harness(deviceId, loggedInBefore, dataDir);
	}

	/// <summary>The finished-tutorial player, logged in, on the Main scene's Home page; setUp may change its server state first.</summary>
	public static Harness Start(Action<Player> setUp = null)
	{
		var game = new Harness(FinishedPlayerDevice, true);
		if (setUp != null) setUp(game.Server.State.Players[Login.hashAccountId(FinishedPlayerDevice)]);
		game.RunUntilMain();
		return game;
	}

	/// <summary>A new device: the title's start button clicked, the tables loaded, the Main scene where the tutorial runs.</summary>
	public static Harness StartNewPlayer()
	{
		var game = new Harness("new-device-" + Guid.NewGuid().ToString("N"), false);
		Assert.True(game.RunUntil(() => game.Find("UI Root/Login/StartBtn") != null), game.Screen);
		game.Run(0.5f);
		game.Click("UI Root/Login/StartBtn", 0f);
		game.RunUntilMain();
		return game;
	}

	public void RunUntilMain()
	{
		Assert.True(RunUntil(() => Application.loadedLevelName == "Main" && MainUI.instance != null && !(ViewManager.instance.GetTopView()?.IsLoading ?? false), 120f), Screen);
		Run(1f);
	}

	public string Screen { get { return TextScreen.Print(); } }

	public bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
	{
		return EngineLoop.RunUntil(condition, (int)(maxSeconds / EngineLoop.FrameTime));
	}

	public void Run(float seconds) { EngineLoop.RunSeconds(seconds); }

	/// <summary>An active object by its printed path or its name, or null.</summary>
	public GameObject Find(string path) { return TextScreen.Find(path); }

	public void Click(string path, float thenSeconds = 1f)
	{
		var target = Find(path);
		Assert.True(target != null, "no active " + path + " on the screen:\n" + Screen);
		TextScreen.Click(target);
		Run(thenSeconds);
	}

	/// <summary>A quick swipe on the object, then the game runs on.</summary>
	public void Drag(string path, float dx, float dy, float thenSeconds = 1f)
	{
		var target = Find(path);
		Assert.True(target != null, "no active " + path + " on the screen:\n" + Screen);
		TextScreen.Drag(target, new Vector2(dx, dy));
		Run(thenSeconds);
	}

	public void Type(string path, string text, float thenSeconds = 0.5f)
	{
		var target = Find(path);
		Assert.True(target != null, "no active " + path + " on the screen:\n" + Screen);
		TextScreen.Type(target, text);
		Run(thenSeconds);
	}

	/// <summary>Scripts threw nothing (the engine logs and survives their exceptions, as Unity does).</summary>
	public void AssertNoExceptions()
	{
		Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n\n", EngineLoop.Exceptions));
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Server.Stop();
		try { Directory.Delete(storage, true); } catch (IOException) { }
	}
}
