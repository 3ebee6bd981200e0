// Stage map play: a stage entered and played block to block to its end; and the rules it rests on
// (exits and moves, event replay on reload, treasure rarity, line positions).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using MapPlayCommonDefine;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests cover map play. They enter stages through the quest screens and play them block to
/// block. They also call the map's data setup and enemy placement directly.
/// </summary>
public class MapPlayTests
{
	/// <summary>
	/// Stage 1-1 of chapter 1001.
	/// </summary>
	const int Stage = 1001001;
	/// <summary>
	/// The full-screen collider that receives swipes on the map.
	/// </summary>
	internal const string Screen = "MapPlay/UI/ScreenCollider";

	/// <summary>
	/// The finished player (or the device's) enters stage 1-1 (or another of chapter 1001) from its stage detail: the quest
	/// list's chapter, the stage, battle preparation, Go; with cleared false the server forgets that the player cleared it,
	/// team replaces its team.
	/// </summary>
	internal static Harness EnterStage(bool cleared = true, int stageId = Stage, string device = Harness.FinishedPlayerDevice, string team = null)
	{
		// Starts at the Logo scene so the server's copy of the player can be edited before the
		// login reads it.
		var game = Harness.StartAtLogo(device);
		if (!cleared)
			game.Server.State.Players[Login.hashAccountId(device)].Data["quests"].AsObject().Remove(stageId.ToString());
		if (team != null)
			game.Server.State.Players[Login.hashAccountId(device)].Info["Team"] = JsonNode.Parse(team);
		game.RunUntilMain();
		PlayDataMgr.Instance.ClearDatas(); // a static the tests share, fresh in a started program
		game.Click("buttonGoActivity", 3f);
		game.Click("UI Root/QuestPanel(Clone)/PagesRoot/StoryBtn", 2f);
		game.Click("1001", 2f);
		game.Click(stageId.ToString(), 2f);
		game.Click("MercenaryBtn", 3f);
		// Go is pressed without running extra time. The game then waits up to 60 seconds for the
		// map controller to exist and be active.
		game.Click("goToBattleBtn", 0f);
		Assert.True(game.RunUntil(() => MapPlayController.Instance != null && MapPlayController.Instance.gameObject.activeSelf, 60f), game.Screen);
		game.Run(1f);
		return game;
	}

	/// <summary>Stage 1-1 from its start to block (0, 2): east, the sailor who opens the gate north, east again.</summary>
	internal static void ThroughTheGate(Harness game)
	{
		game.Drag(Screen, 100, 0);
		game.Click("MapPlay/MapGroup/NpcTriggers/NpcTrigger(Clone)");
		game.Click("MapPlay/UI/NpcEventView");
		game.Click("MapPlay/UI/NpcEventView");
		game.Drag(Screen, 100, 0);
	}

	/// <summary>The block (row, col) the party stands on, from where its leader is drawn (a block is 720 wide).</summary>
	static (int, int) Block()
	{
		var p = MapPlayController.Instance.mainPlayer.transform.localPosition;
		// Divides the leader's local position by the block width and truncates. For example, x 360
		// gives column 0, and x 1000 gives column 1. Rows come from y in the same way.
		return ((int)(p.y / 720f), (int)(p.x / 720f));
	}

	static JsonObject ServerPlayer(Harness game)
	{
		// The server's stored data for the finished player, read after play to see what the server
		// kept.
		return game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)].Data;
	}

	[Fact]
	public void AStageIsPlayedFromItsStartToItsEndAndTheServerKeepsWhatWasFound()
	{
		using var game = EnterStage();
		Assert.Contains("SmallMap/Block00/SmallMapHint(Clone)  sprite Start", game.Screen);
		Assert.Contains("SmallMap/Block23/SmallMapHint(Clone)  sprite Exit", game.Screen);
		// From the start block a swipe north goes nowhere, while a swipe east reaches (0, 1). The
		// stage is cleared, so no story panel opens.
		game.Drag(Screen, 0, 100);
		Assert.Equal((0, 0), Block());
		game.Drag(Screen, 100, 0);
		Assert.Equal((0, 1), Block());
		Assert.Null(game.Find("StoryPanel(Clone)"));

		game.Click("MapPlay/MapGroup/NpcTriggers/NpcTrigger(Clone)");
		Assert.Contains("NpcEventView/Message  \"I opened the gate to the north for you.\"", game.Screen);
		game.Click("MapPlay/UI/NpcEventView");
		Assert.Contains("NpcEventView/Message  \"" + string.Format(GlobalString.GetItem, "Stamina Potion", 1) + "\"", game.Screen);
		game.Click("MapPlay/UI/NpcEventView");
		// After the two messages the NPC is gone, and the minimap shows block (0, 2) with its gate
		// open.
		Assert.DoesNotContain("NpcTrigger", game.Screen);
		Assert.Contains("SmallMap/Block02  sprite 1011", game.Screen);

		// On the way to block (0, 2) the party walks over the marsh, which costs it 3% of its HP.
		var leader = MapPlayController.Instance.mainPlayer.GetComponent<MapPlayPlayer>().GetMyRoleData();
		int hp = leader.HP;
		game.Drag(Screen, 100, 0);
		Assert.Equal((0, 2), Block());
		// The marsh takes 3% of MaxHP, truncated. For example, MaxHP 1000 costs 30 HP.
		Assert.Equal(hp - (int)(leader.MaxHP * 0.03f), leader.HP);
		game.Click("MapPlay/MapGroup/Chests/Chest(Clone)");
		Assert.Contains("NpcEventView/Message  \"" + string.Format(GlobalString.GetItem, "Stamina Potion", 1) + "\"", game.Screen);
		Assert.Contains("Chest(Clone)/ChestSprite  sprite Chest_Open", game.Screen);

		// A herb from the item panel heals the captain.
		game.Click("MapPlay/UI/MapPlayUI/ItemButton");
		Assert.Contains("ItemUI/ItemRoot/Grid/10102001/numLabel  \"3\"", game.Screen);
		game.Click("ItemUI/ItemRoot/Grid/10102001");
		// Before the herb is used, the captain's bar shows the HP left after the marsh. After the
		// herb, HP equals MaxHP.
		Assert.Contains("CharacterUI/Grid/CharacterItemObj(Clone)/Bar/Value  \"" + leader.HP + "/" + leader.MaxHP + "\"", game.Screen);
		game.Click("CharacterUI/Grid/CharacterItemObj(Clone)", 3f);
		Assert.Contains("MapPlayUI/Message  \"Captain Test used Healing Herb on Captain Test.\"", game.Screen);
		Assert.Equal(leader.MaxHP, leader.HP);

		game.Drag(Screen, 0, 100);
		Assert.Equal((1, 2), Block());
		// Going north to (1, 2) asks about the dungeon way. OK carries the party on to (2, 2).
		Assert.Contains(GlobalString.DungeonWay, game.Screen);
		game.Click("SimpleMsgBox/OkBtn");
		Assert.Equal((2, 2), Block());
		game.Drag(Screen, 100, 0);
		// East of (2, 2) lies the exit. Its prompt's OK ends the stage, and the test waits for the
		// victory board.
		Assert.Contains(GlobalString.Msg_SureToQuit, game.Screen);
		game.Click("SimpleMsgBox/OkBtn", 0f);
		Assert.True(game.RunUntil(() => game.Screen.Contains("Board/Top  sprite UI_BASE_VICTORY") && game.Find("RankingBoard(Clone)/Board/OKBtn") != null, 30f), game.Screen);
		Assert.Contains("Board/PlayerExp  \"50\"", game.Screen);
		game.Click("RankingBoard(Clone)/Board/OKBtn", 0f);
		// Back on Main, the offer that follows a stage opens over the quest list.
		Assert.True(game.RunUntil(() => game.Find("ActivitiesRecommendSaleItem(Clone)/BtnYes") != null), game.Screen);
		game.Click("ActivitiesRecommendSaleItem(Clone)/BtnYes");
		Assert.NotNull(game.Find("QuestPanel(Clone)/PagesRoot/StoryBtn"));
		// The stage's 5 SP spent on entering, its 50 exp added to the 120 the player had.
		Assert.Contains("MainUI/SPLbl  \"33/38\"", game.Screen);
		Assert.Contains("MainUI/ExpLbl  \"170/300\"", game.Screen);
		game.AssertNoExceptions();
		var player = ServerPlayer(game);
		// After the stage ends, the server holds no stage in progress and has recorded the first
		// clear at rank 3. It also shows the item counts that include what was found.
		Assert.Null(player["stage"]);
		Assert.Equal((7, 2), ((int)player["items"]["1"]["Num"], (int)player["items"]["101"]["Num"]));
		Assert.Equal((1, 3), ((int)player["quests"][Stage.ToString()]["Times"], (int)player["quests"][Stage.ToString()]["rank"]));
	}

	[Fact]
	public void OnTheMapOnlyPartnerSkillsAreOfferedAndFirstAidHealsTheWoundedCaptain()
	{
		using var game = EnterStage();
		var party = MapPlayController.Instance.playerRoleDatas;
		// The captain loses 100 HP so that a heal has something to restore. The deckhand's MP is
		// noted before casting.
		party[0].HP -= 100;
		int mp = party[1].MP;
		game.Click("MapPlay/UI/MapPlayUI/SkillButton");
		// The captain's two skills are for enemies: only the deckhand is offered, with First Aid (MP 15), not Lullaby (MP 12).
		Assert.Contains("CharacterUI/Grid/CharacterItemObj(Clone)/nameLabel  \"Deckhand\"", game.Screen);
		Assert.DoesNotContain("Captain Test", game.Screen);
		game.Click("CharacterUI/Grid/CharacterItemObj(Clone)");
		Assert.Contains("SkillUI/myGrid/SkillItemObj(Clone)/mpCostLabel  \"MP15\"", game.Screen);
		Assert.DoesNotContain("MP12", game.Screen);
		game.Click("SkillUI/myGrid/SkillItemObj(Clone)");
		Assert.Contains("CharacterUI/Grid/CharacterItemObj(Clone)/nameLabel  \"Captain Test\"", game.Screen);
		Assert.DoesNotContain("\"Deckhand\"", game.Screen);
		game.Click("CharacterUI/Grid/CharacterItemObj(Clone)", 3f);
		Assert.Contains("MapPlayUI/Message  \"Deckhand used First Aid: Captain Test recovered 77 HP.\"", game.Screen);
		// First Aid restores 77 of the 100 lost, leaving the captain 23 short of MaxHP, and it
		// costs the deckhand 15 MP.
		Assert.Equal((party[0].MaxHP - 23, mp - 15), (party[0].HP, party[1].MP));
		game.AssertNoExceptions();
	}

	[Fact]
	public void PanelsClosedByTheirCancelButtonsLeaveTheBackKeyToOpenTheMenu()
	{
		using var game = EnterStage();
		game.Click("MapPlay/UI/MapPlayUI/SkillButton");
		game.Click("CharacterUI/Grid/CharacterItemObj(Clone)");
		game.Click("SkillUI/skillCaneclBtn");
		Assert.Contains("CharacterUI/Grid/CharacterItemObj(Clone)/nameLabel  \"Deckhand\"", game.Screen);
		game.Click("CharacterUI/CancelBtn");
		// With both panels closed by their own buttons, Escape opens the play menu instead of
		// closing a panel.
		Input.PressKey(KeyCode.Escape);
		game.Run(0.5f);
		Assert.Contains("PlayMenuUI(Clone)/StageName  \"Stage 1-1\"", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void ABlocksStoryPlaysWhileTheStageIsUnclearedAndTheMapWaitsForIt()
	{
		using var game = EnterStage(cleared: false);
		game.Drag(Screen, 100, 0);
		// On an uncleared stage, entering block (0, 1) shows its story. While the story is up, a
		// further swipe leaves the party on (0, 1).
		Assert.Contains("StoryPanel(Clone)/StoryLabel  \"Land ho! An old fort ahead.\"", game.Screen);
		game.Drag(Screen, 100, 0);
		Assert.Equal((0, 1), Block());
		game.Click("StoryPanel(Clone)");
		Assert.Null(game.Find("StoryPanel(Clone)"));
		game.Drag(Screen, 100, 0);
		Assert.Equal((0, 2), Block());
		game.Drag(Screen, -100, 0);
		// Going back west to (0, 1) does not show its story again.
		Assert.Null(game.Find("StoryPanel(Clone)"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void MeetingAnEnemyStartsTheBattleWithItAtTheStagesLevelAndTheMapComesBackWithItsNpcOnce()
	{
		using var game = EnterStage();
		foreach (var step in new[] { 1, 2, 3 })
			game.Drag(Screen, 100, 0);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Battle"), game.Screen);
		var enemies = PlayDataMgr.Instance.GetEnemyRoleDatas().Where(role => role != null).ToList();
		Assert.Single(enemies);
		Assert.Equal(1021001, enemies[0].m_CardInfo.ID);
		// The one enemy comes at level 2 and takes a front slot (0 to 2). Its block's enemy list
		// is emptied.
		Assert.Equal(2, enemies[0].m_CardInfo.Lv);
		Assert.InRange((int)enemies[0].m_RolePos, 0, 2);
		Assert.Empty(StaticDatas.oMapData.oMapBlocks[0, 3].enemys);
		// The battle won by auto, the map is back with the NPC not yet spoken to standing once.
		Assert.True(game.RunUntil(() => BattleTests.CommandsOn(game), 60f), game.Screen);
		game.Click("BattleUI/Commands/AutoBtn", 0f);
		Assert.True(game.RunUntil(() => MapPlayController.Instance.MapGroup.activeSelf, 120f), game.Screen);
		game.Run(1f);
		// After the auto battle, the map returns with its single NPC trigger, not a duplicate.
		Assert.Single(game.Find("MapPlay/MapGroup/NpcTriggers").transform.Cast<Transform>());
		game.AssertNoExceptions();
	}

	[Fact]
	public void AStageWithNoMapOfItsOwnIsPlayedOnThePlaceholderMapByACrewOfEveryJobToItsEnd()
	{
		// Stage 1001003 is entered on ContestTests' device. Its first swipe east meets a battle.
		using var game = EnterStage(stageId: 1001003, device: ContestTests.Device);
		game.Drag(Screen, 100, 0);
		Assert.True(game.RunUntil(() => BattleTests.CommandsOn(game), 60f), game.Screen);
		game.Click("BattleUI/Commands/AutoBtn", 0f);
		Assert.True(game.RunUntil(() => MapPlayController.Instance.MapGroup.activeSelf, 120f), game.Screen);
		game.Run(1f);
		game.Drag(Screen, 100, 0);
		// After the battle, one more swipe reaches (0, 2), where the exit prompt is answered and
		// the victory board awaited.
		Assert.Equal((0, 2), Block());
		game.Click("SimpleMsgBox/OkBtn", 0f);
		Assert.True(game.RunUntil(() => game.Screen.Contains("Board/Top  sprite UI_BASE_VICTORY"), 30f), game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheMenuGivesTheStageUpAndGoesBackToMain()
	{
		using var game = EnterStage();
		game.Click("MapPlay/UI/MapPlayUI/Menu/MenuButton");
		Assert.Contains("PlayMenuUI(Clone)/StageName  \"Stage 1-1\"", game.Screen);
		game.Click("PlayMenuUI(Clone)/ExitBtn");
		Assert.Contains(GlobalString.Text_ExitMapWarning, game.Screen);
		game.Click("SimpleMsgBox/OkBtn", 0f);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main"), game.Screen);
		// Leaving through the menu clears the server's stage in progress.
		Assert.Null(ServerPlayer(game)["stage"]);
	}

	[Fact]
	public void OnlyAQuickSwipeTowardAnOpenSideMovesToTheNextBlock()
	{
		using var game = EnterStage();
		var screen = game.Find(Screen);
		// held past half a second: the party springs back
		screen.SendMessage("OnPress", true);
		screen.SendMessage("OnDrag", new Vector2(100, 0));
		game.Run(1f);
		screen.SendMessage("OnPress", false);
		game.Run(1f);
		Assert.Equal((0, 0), Block());
		Assert.Equal(360f, MapPlayController.Instance.mainPlayer.transform.localPosition.x);
		// dragged past half a block: the party goes on by itself
		screen.SendMessage("OnPress", true);
		// Dragging 400, which is past half of the 720-wide block, carries the party into (0, 1)
		// before release.
		screen.SendMessage("OnDrag", new Vector2(400, 0));
		game.Run(1f);
		Assert.Equal((0, 1), Block());
		screen.SendMessage("OnPress", false);
		// toward a closed side, and back the way it came
		game.Drag(Screen, 0, -100);
		// Swiping south at (0, 1) stays put, since that side is closed. Swiping west returns to
		// (0, 0).
		Assert.Equal((0, 1), Block());
		game.Drag(Screen, -100, 0);
		Assert.Equal((0, 0), Block());
		game.AssertNoExceptions();
	}

	[Fact]
	public void AFinishedEventIsReplayedWhenTheMapComesBackSoItsGateStaysOpenAndItsNpcGone()
	{
		using var game = EnterStage();
		ThroughTheGate(game);
		// leaving for another scene and coming back, as after a battle in its own scene
		App.changeScene("Main");
		// Loads Main, waits until the map controller is gone, and then re-enters the map with no
		// stage argument.
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main" && MapPlayController.Instance == null), game.Screen);
		game.Run(3f);
		MapPlayController.enterMap(null);
		Assert.True(game.RunUntil(() => MapPlayController.Instance != null && MapPlayController.Instance.gameObject.activeSelf, 60f), game.Screen + string.Join("\n", EngineLoop.Exceptions));
		game.Run(1f);
		Assert.Equal((0, 2), Block());
		Assert.DoesNotContain("NpcTrigger", game.Screen);
		Assert.Contains("SmallMap/Block02  sprite 1011", game.Screen);
		// On return the finished gate event is replayed: the party is at (0, 2), the NPC is gone
		// and the gate is open. The chest, which was never opened on this run, shows as normal.
		// North is passable.
		Assert.Contains("Chest(Clone)/ChestSprite  sprite Chest_Normal", game.Screen);
		game.Drag(Screen, 0, 100);
		Assert.Equal((1, 2), Block());
		game.AssertNoExceptions();
	}

	[Fact]
	public void RareChestsByWeightGetTheServersRareItemsAndTheRestBecomeRegular()
	{
		using var game = Harness.Start();
		StaticDatas.LoadStage(Stage);
		StaticDatas.Clear();
		// Two rare spawns weighted 1 and 9, plus one NPC spawn. The server sends a single rare
		// item, so only one rare spawn can keep it.
		var light = new TreasureSpawn(1, 1) { Kind = TreasureKind.Rare, Weight = 1 };
		var heavy = new TreasureSpawn(2, 2) { Kind = TreasureKind.Rare, Weight = 9 };
		var npc = new TreasureSpawn(3, 3) { Kind = TreasureKind.NpcGet };
		StaticDatas.treasureSpawns.AddRange(new[] { light, heavy, npc });
		PlayDataMgr.Instance.SetEnterStageData(new EnterStageData {
			MapRareItems = new List<ItemGroup> { new ItemGroup { ID = 7, Num = 1 } },
			MapNormalItems = new List<ItemGroup> { new ItemGroup { ID = 5, Num = 2 } },
			MapNPCItems = new List<ItemGroup> { new ItemGroup { ID = 9, Num = 3 } },
			launchFStageCards = new LaunchFStageCardData[0] });
		// Running SetupMapData on a new provider assigns the server's items to the spawns. The
		// heavier rare spawn gets item 7, the lighter one becomes regular with the normal item 5
		// ×2, and the NPC spawn gets item 9 ×3.
		new GameObject("provider").AddComponent<MapPlayDataProvider>().SetupMapData();
		Assert.Equal((TreasureKind.Rare, 7), (heavy.Kind, heavy.ItemID));
		Assert.Equal((TreasureKind.Regular, 5, 2), (light.Kind, light.ItemID, light.amount));
		Assert.Equal((9, 3), (npc.ItemID, npc.amount));
	}

	[Fact]
	public void FrontLineEnemiesTakeTheFrontSlotsBackLineTheBackAndAFrontBossTheMiddle()
	{
		using var game = Harness.Start();
		StaticDatas.LoadStage(Stage);
		// Stage level 3, with no cards launched from the stage.
		PlayDataMgr.Instance.SetEnterStageData(new EnterStageData { StageLV = 3, launchFStageCards = new LaunchFStageCardData[0] });
		System.Func<int, bool, EnemyData> enemy = (line, boss) => new EnemyData { lineMode = line, isBoss = boss, dataFromServer = new EnemyDataFromServer { enemyID = 1021001 } };
		// One back-line enemy, one boss with line mode 0, and two front-line enemies, in that
		// order.
		PlayDataMgr.Instance.CreateEnemyRoleDatas(new List<EnemyData> {
			enemy((int)enemyLineMode.MAP_PLAY_ENEMY_LINE_MODE_BACK, false), enemy(0, true),
			enemy((int)enemyLineMode.MAP_PLAY_ENEMY_LINE_MODE_FRONT, false), enemy((int)enemyLineMode.MAP_PLAY_ENEMY_LINE_MODE_FRONT, false) });
		var slots = PlayDataMgr.Instance.GetEnemyRoleDatas();
		Assert.True(slots[1].isBoss);
		Assert.Equal(2, slots.Take(3).Count(role => role != null && !role.isBoss));
		// The boss takes slot 1 and the two front enemies fill the rest of the first three slots.
		// The single back-line enemy lands somewhere past slot 2.
		Assert.Single(slots.Skip(3), role => role != null);
	}

	[Fact]
	public void TheTutorialsFirstBattleIsMetOnItsMapWhereTheGuideAsksForASwipe()
	{
		using var game = Harness.StartAtLogo("new-device-map", loggedInBefore: false);
		var player = game.Server.State.Seed["newPlayer"];
		// Changes the seed's new player before the device logs in: tutorial step 3 and a team of
		// one card.
		player["info"]["newbie"] = 3;
		player["info"]["Team"] = new JsonArray(1, 0, 0, 0, 0, 0);
		player["cards"]["1"] = JsonNode.Parse("{\"Serial\": 1, \"ID\": 1014003, \"Lv\": 1, \"ExpValue\": 0, \"RankValue\": 0, \"Equipment\": [0,0,0,0,0,0]}");
		Assert.True(game.RunUntil(() => game.Find("UI Root/Login/StartBtn") != null), game.Screen);
		game.Run(0.5f);
		game.Click("UI Root/Login/StartBtn", 0f);
		Assert.True(game.RunUntil(() => game.Screen.Contains("GuideView/Description  \"Swipe right to sail at the enemy!\""), 120f), game.Screen);
		// The map menu button is hidden during this guide. A swipe north leaves the party at (0,
		// 0), and a swipe east meets the tutorial's enemy.
		Assert.Null(game.Find("MapPlay/UI/MapPlayUI/Menu/MenuButton"));
		game.Drag("MapPlay/UI/GuideView", 0, 100);
		Assert.Equal((0, 0), Block());
		game.Drag("MapPlay/UI/GuideView", 100, 0);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Battle"), game.Screen);
		Assert.Equal(3011001, PlayDataMgr.Instance.GetEnemyRoleDatas().Single(role => role != null).m_CardInfo.ID);
	}
}
