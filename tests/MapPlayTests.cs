// Job 35, stage map play: a stage entered from the start and played block to block; and the rules it rests on.
using System.Linq;
using UnityEngine;
using Xunit;

public class MapPlayTests
{
	static void EnterStage(Harness game, int stageId)
	{
		EngineLoop.Exceptions.Clear();
		EngineLoop.LogHandler = (type, msg) => System.IO.File.AppendAllText("/tmp/mapscratch/log.txt", type + " " + msg + "\n");
		MapPlayCommonDefine.StaticDatas.LoadStage(stageId);
		ServerProxy.enterStage(stageId, "0", (result, data) => {
			PlayDataMgr.Instance.SetEnterStageData(data);
			MapPlayController.enterMap(null);
		});
		game.RunUntil(() => Application.loadedLevelName == "MapPlay" && MapPlayController.Instance != null && MapPlayController.Instance.gameObject.activeSelf, 60f);
		System.Console.WriteLine("DBG level=" + Application.loadedLevelName + " inst=" + (MapPlayController.Instance != null) + " enter=" + (PlayDataMgr.Instance.getEnterStageData() != null) + " roots=" + string.Join(",", EngineLoop.Roots().Select(r => r.name + ":" + r.activeSelf)));
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "MapPlay" && MapPlayController.Instance != null && MapPlayController.Instance.gameObject.activeSelf, 60f), game.Screen + string.Join("\n", EngineLoop.Exceptions));
		game.Run(2f);
	}

	static void Swipe(Harness game, float dx, float dy)
	{
		var screen = game.Find("MapPlay/UI/ScreenCollider");
		Assert.True(screen != null, game.Screen);
		screen.SendMessage("OnPress", true);
		screen.SendMessage("OnDrag", new Vector2(dx, dy));
		screen.SendMessage("OnPress", false);
		game.Run(1f);
	}

	[Fact]
	public void Scratch()
	{
		using var game = Harness.Start();
		EnterStage(game, 1001001);
		var log = new System.Text.StringBuilder(game.Screen);
		log.Append("\nPOS " + MapPlayCommonDefine.StaticDatas.playerPosition);
		Swipe(game, 100, 0); log.Append("\n--- right\n" + game.Screen);
		log.Append("\nPOS " + MapPlayCommonDefine.StaticDatas.playerPosition);
		System.Action<string> snap = label => log.Append("\n--- " + label + " POS " + MapPlayCommonDefine.StaticDatas.playerPosition + "\n" + string.Join("\n", game.Screen.Split('\n').Where(l => !l.Contains("m_RoleController") && !l.Contains("/Model") && !l.Contains("SmallMap/Block0") && !l.Contains("SmallMap/Block1") && !l.Contains("SmallMap/Block2"))));
		game.Click("MapPlay/MapGroup/NpcTriggers/NpcTrigger(Clone)"); snap("npc");
		game.Click("MapPlay/UI/NpcEventView"); snap("tap");
		Swipe(game, 100, 0); snap("right");
		game.Click("MapPlay/MapGroup/Chests/Chest(Clone)"); snap("chest");
		game.Find("Marsh(Clone)").SendMessage("OnTriggerEnter", MapPlayController.Instance.mainPlayer.GetComponentInChildren<BoxCollider>()); game.Run(1f); snap("marsh");
		Swipe(game, 0, 100); snap("up");
		game.Click("SimpleMsgBox/OkBtn"); snap("ok");
		Swipe(game, 100, 0); snap("right");
		game.Click("SimpleMsgBox/OkBtn"); game.Run(3f); snap("quit");
		System.IO.File.WriteAllText("/tmp/mapscratch/screen.txt", log + "\n\n" + string.Join("\n\n", EngineLoop.Exceptions));
		game.AssertNoExceptions();
	}
}
public class MapDebug
{
	[Fact]
	public void Dbg()
	{
		using var game = Harness.Start();
		EngineLoop.LogHandler = (type, msg) => System.IO.File.AppendAllText("/tmp/mapscratch/log2.txt", type + " " + msg + "\n");
		ArchiveProvider.instance.loadAssetbundle("maps/map1001001", LoadingPriority.Normal).onDone(info => Debug.Log("DBG archive ready=" + info.isArchiveReady + " canceled=" + info.isCanceled));
		ArchiveProvider.instance.loadAssetbundle("bgm/stage01", LoadingPriority.Normal).onDone(info => Debug.Log("DBG archive2 ready=" + info.isArchiveReady + " canceled=" + info.isCanceled));
		try { Debug.Log("DBG res " + Resources.Load("Maps/TileMap")); } catch (System.Exception e) { Debug.Log("DBG resex " + e); }
		AssetLoader.loadPrefab("Maps/Map1001001", null, g => Debug.Log("DBG prefab " + g));
		AssetLoader.loadEffect("Shadow", g => Debug.Log("DBG shadow " + g));
		AssetLoader.loadPrefab("Maps/Map1001001", "Map1001001", g => Debug.Log("DBG prefab2 " + g));
		AssetLoader.loadPrefab("Maps/Sprites/MapTiles", null, g => Debug.Log("DBG sprites " + g));
		AssetLoader.loadMapEvent("Map1001001", g => Debug.Log("DBG event " + g));
		game.Run(5f);
		Debug.Log("exc " + string.Join("\n", EngineLoop.Exceptions));
	}
}
