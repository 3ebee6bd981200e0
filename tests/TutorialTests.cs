// The tutorial: create role, name entry and the guided steps (NewbieView, NewbiePresenter), from a new device.
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>A new device whose player the server starts at the given chapter, the captain in the team; on the Main scene.</summary>
	internal static Harness StartNewPlayerAt(int chapter)
	{
		var game = Harness.StartAtLogo("new-device-" + chapter, loggedInBefore: false);
		var player = game.Server.State.Seed["newPlayer"];
		player["info"]["newbie"] = chapter;
		player["info"]["Gender"] = 1;
		player["info"]["Team"] = new JsonArray(1, 0, 0, 0, 0, 0);
		player["cards"]["1"] = JsonNode.Parse("{\"Serial\": 1, \"ID\": 1014003, \"Lv\": 1, \"ExpValue\": 0, \"RankValue\": 0, \"Equipment\": [0,0,0,0,0,0]}");
		if (chapter > 9)
			player["info"]["LastClearTagNum"] = 5; // the second battle (chapter 9) clears stage 1-5: the ships (chapter 12) and the town open (TeamMenu.DoBoat, MainUI's Town)
		if (chapter > 3)
			(player["info"]["Level"], player["info"]["Exp"]) = (2, 0); // the first battle's stage (chapter 3) gives 100 exp, level 1's all; equipment levels up to the player's level
		// From the friendship chapters on, the partner the tutorial's gifts go to (GlobalConst.GIFT_CARD_ID): the Cabin Boy
		// the tavern's chapter (20) gives, its newbieRewards (seed.json).
		if (chapter >= 22)
			player["cards"]["2"] = JsonNode.Parse("{\"Serial\": 2, \"ID\": 1013001, \"Lv\": 1, \"ExpValue\": 0, \"RankValue\": 0, \"Equipment\": [0,0,0,0,0,0]}");
		if (chapter == 15)
		{
			// What chapter 21, the last before 15, leaves: its newbieRewards (seed.json), the Figurehead the captain's break
			// takes and the sea chart its rank-up takes.
			player["cards"]["2"] = JsonNode.Parse("{\"Serial\": 2, \"ID\": 1091002, \"Lv\": 1, \"ExpValue\": 0, \"RankValue\": 0, \"Equipment\": [0,0,0,0,0,0]}");
			player["items"]["4"] = JsonNode.Parse("{\"Serial\": 4, \"ID\": 10901002, \"Num\": 1}");
		}
		Assert.True(game.RunUntil(() => game.Find("UI Root/Login/StartBtn") != null), game.Screen);
		game.Run(0.5f);
		game.Click("UI Root/Login/StartBtn", 0f);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main", 120f), game.Screen);
		game.Run(3f);
		return game;
	}

	internal static JsonNode NewPlayerInfo(Harness game)
	{
		return game.Server.State.Players[Login.deviceToken].Info;
	}

	const string Dialogue = "NewbieView(Clone)/DialogueRoot";

	/// <summary>Waits for the tutorial's text, then taps the path (its dialogue when none is given).</summary>
	internal static void Tap(Harness game, string text, string path = Dialogue, float thenSeconds = 1f)
	{
		WaitFor(game, text);
		game.Click(path, thenSeconds);
	}

	/// <summary>Clicks the win board and the popups after it until the Main scene shows.</summary>
	static void LeaveTheWinBoard(Harness game)
	{
		string[] buttons = { "RankingBoard(Clone)/LevelUp(Clone)/okBtn", "GetCardAniView(Clone)/TouchTrigger", "LevelUpCardListUI(Clone)/myOKBtn", "RankingBoard(Clone)/Board/OKBtn" };
		for (int i = 0; i < 10 && Application.loadedLevelName != "Main"; i++)
		{
			var button = buttons.FirstOrDefault(b => game.Find(b) != null);
			if (button != null) game.Click(button, 2f); else game.Run(2f);
		}
	}

	/// <summary>From block (0, 2) of stage 1-1's map (the tutorial's stages' map): north, east to the exit, out through
	/// the win board to Main.</summary>
	static void ExitTheStage(Harness game)
	{
		game.Drag(MapPlayTests.Screen, 0, 100);
		game.Click("SimpleMsgBox/OkBtn");
		game.Drag(MapPlayTests.Screen, 100, 0);
		game.Click("SimpleMsgBox/OkBtn", 0f);
		Assert.True(game.RunUntil(() => game.Find("RankingBoard(Clone)/Board/OKBtn") != null, 60f), game.Screen);
		LeaveTheWinBoard(game);
	}

	/// <summary>Runs the game until the tutorial's dialogue shows text.</summary>
	internal static void WaitFor(Harness game, string text)
	{
		Assert.True(game.RunUntil(() => NewbieView.Instance != null && NewbieView.Instance.DialogueRoot.activeInHierarchy && NewbieView.Instance.DialogueLbl.text == text, 60f), game.Screen);
	}

	[Fact]
	public void ANewPlayerChoosesTheFemaleCaptainAndIsGuidedThroughTheFirstBattlesTheNameEntryTheFirstDrawTheTeamTheLevelUpAndTheSecondBattle()
	{
		using var game = Harness.StartNewPlayer();
		Assert.Contains("CreateRoleView(Clone)/ScrollView/Grid/1/NameLbl  \"Captain\"", game.Screen);
		game.Click("CreateRoleView(Clone)/RightBtn", 2f);
		game.Click("CreateRoleView(Clone)/OkBtn", 2f);
		var info = NewPlayerInfo(game);
		Assert.Equal(2, (int)info["Gender"]);
		Assert.Equal(3, (int)info["newbie"]);
		var player = game.Server.State.Players.Values.Single(p => p.Info == info);
		Assert.Equal(1014004, (int)player.Data["cards"][info["Team"][0].ToString()]["ID"]);

		// The first battle: a skill on a listed target, an attack on the enemy, a second crewman's fire pot, a defence;
		// the enemy burns, its partner joins.
		Assert.True(game.RunUntil(() => game.Find("MapPlay/UI/GuideView/Description") != null, 120f), game.Screen);
		game.Drag("MapPlay/UI/GuideView", 100, 0);
		const string Row = "BattleUI/CharacterUI/Grid/CharacterItemObj(Clone)";
		Tap(game, GlobalString.Text_Step_3_2);
		Assert.Contains("NewbieView(Clone)/Finger  sprite Finger", game.Screen);
		game.Click("BattleUI/Skill0/Btn");
		Tap(game, GlobalString.Text_Step_3_4, Row);
		WaitFor(game, GlobalString.Text_Step_3_5);
		game.Click(Enumerable.Range(0, 6).Select(i => "RoleRoot/EnemyRole" + i + "/Model").First(path => game.Find(path) != null));
		Tap(game, GlobalString.Text_Step_3_6, "BattleUI/Skill0/Btn");
		Tap(game, GlobalString.Text_Step_3_7, Row);
		Tap(game, GlobalString.Text_Step_3_8, "BattleUI/Commands/DefenceBtn");
		WaitFor(game, GlobalString.Text_Step_3_9);
		Assert.Contains("\"Navigator joined your crew!\"", game.Screen);
		game.Click("NewbieView(Clone)/DialogueRoot");

		// On the map a chest gives a healing potion; the boss's battle teaches items, an all-target skill and the ally's skill.
		Assert.True(game.RunUntil(() => game.Find("MapPlay/MapGroup/Chests/Chest(Clone)") != null, 60f), game.Screen);
		game.Click("MapPlay/MapGroup/Chests/Chest(Clone)", 3f);
		game.Drag("MapPlay/UI/ScreenCollider", 100, 0);
		Tap(game, GlobalString.Text_Step_3_10, "BattleUI/Commands/ItemBtn");
		Tap(game, GlobalString.Text_Step_3_11, "BattleUI/ItemUI/ScrollView/Grid/10103001");
		Tap(game, GlobalString.Text_Step_3_12, Row);
		Tap(game, GlobalString.Text_Step_3_13, "BattleUI/Skill1/Btn");
		game.Click("BattleUI/MessageDialog/OKBtn");
		Tap(game, GlobalString.Text_Step_3_14, "BattleUI/Skill1/Btn");
		Tap(game, GlobalString.Text_Step_3_15, "BattleUI/MessageDialog/OKBtn");
		Tap(game, GlobalString.Text_Step_3_16, "BattleUI/MercenaryItem");
		Tap(game, GlobalString.Text_Step_3_17, "BattleUI/MercenarySkillUI/ScrollView/Grid/SkillItemObj(Clone)[1]");
		Tap(game, GlobalString.Text_Step_3_18, "BattleUI/MessageDialog/OKBtn");
		while (!MapPlayController.Instance.MapGroup.activeSelf)
		{
			Assert.True(game.RunUntil(() => MapPlayController.Instance.MapGroup.activeSelf || game.Find("BattleUI/arrowToRole") != null && game.Find("BattleUI/Commands/AttackBtn").GetComponent<UIButton>().isEnabled, 60f), game.Screen);
			if (!MapPlayController.Instance.MapGroup.activeSelf)
			{
				game.Click("BattleUI/Commands/AttackBtn", 0.5f);
				game.Click(Row);
			}
		}

		// The exit leaves the stage: the server moves the tutorial to the name entry, the win board and its popups lead to Main.
		game.Drag("MapPlay/UI/ScreenCollider", 100, 0);
		game.Click("SimpleMsgBox/OkBtn", 0f);
		Assert.True(game.RunUntil(() => game.Find("RankingBoard(Clone)/Board/OKBtn") != null, 60f), game.Screen);
		Assert.Equal(4, (int)info["newbie"]);
		Assert.Contains(player.Data["cards"].AsObject(), card => (int)card.Value["ID"] == 1022001);
		LeaveTheWinBoard(game);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main" && game.Find("TakeNameRoot/NameInput") != null, 60f), game.Screen);
		Assert.Contains("DialogueLbl  \"" + GlobalString.Text_Step_4_2 + "\"", game.Screen);
		game.Type("TakeNameRoot/NameInput", "Anne");
		game.Click("TakeNameRoot/TakeNameOkBtn", 2f);
		Assert.Equal(5, (int)info["newbie"]);

		// Chapter 5: the store's recruiting page, the ten-draw with the new player's gems; the draw moves the server to chapter 6.
		Tap(game, GlobalString.Text_Step_5_1);
		game.Click("MainUI/FuncBtns/Store", 3f);
		Tap(game, GlobalString.Text_Step_5_3, "StoreView(Clone)/GachaTabBtn");
		Tap(game, GlobalString.Text_Step_5_4, "StoreView(Clone)/EggPage/EggSelect2Btn", 3f);
		var cup = game.Find("GachaResultPanel(Clone)/CupObj");
		cup.SendMessage("OnPress", true);
		cup.SendMessage("OnDrag", new Vector2(200f, 0f));
		cup.SendMessage("OnPress", false);
		for (int i = 0; i < 30 && game.Find("GachaResultMsg(Clone)") == null; i++)
			game.Click("GachaResultPanel(Clone)/touchTrigger", 2f);
		Tap(game, GlobalString.Text_Step_5_7, "GachaResultMsg(Clone)/CloseBtn");
		WaitFor(game, GlobalString.Text_Step_5_8);
		Assert.Equal(6, (int)info["newbie"]);
		Assert.Equal(0, (int)info["StoreCoin"]);
		game.Click("NewbieView(Clone)/DialogueRoot");
		WaitFor(game, GlobalString.Text_Step_6_1);

		// Chapter 6: the team screen, the fourth slot, the change button, a sailor from the list; the server moves to chapter 7.
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_6_2, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_6_3, "TeamMenu(Clone)/TeamObj", 3f);
		Tap(game, GlobalString.Text_Step_6_4, "CardDetail(Clone)/Upper/Grid/3", 1f);
		Tap(game, GlobalString.Text_Step_6_5, "CardDetail(Clone)/ChangeCardBtn", 3f);
		Tap(game, GlobalString.Text_Step_6_6, "CardList(Clone)/ScrollView/Wrap/3/BtnObj", 3f);
		WaitFor(game, GlobalString.Text_Step_6_7);
		Assert.Contains("CardDetail(Clone)/Upper/Grid/3/IconLbl  \"1\"", game.Screen);
		Assert.Equal(1031001, (int)player.Data["cards"][info["Team"][3].ToString()]["ID"]);
		Assert.Equal(7, (int)info["newbie"]);
		game.Click("NewbieView(Clone)/DialogueRoot");
		WaitFor(game, GlobalString.Text_Step_7_1);

		// Chapter 7: level-up from the team screen, a sailor from the material list; the level-up moves the server to chapter 9.
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_7_5, "CardDetail(Clone)/LevelUpBtn", 3f);
		Tap(game, GlobalString.Text_Step_7_6, "CardLvUp(Clone)/NormalGroup/Materials", 3f);
		Tap(game, GlobalString.Text_Step_7_7, "CardCombineList(Clone)/ScrollView/Wrap/0/CheckObj", 1f);
		Tap(game, GlobalString.Text_Step_7_8, "CardCombineList(Clone)/OkBtnObj", 3f);
		Tap(game, GlobalString.Text_Step_7_9, "CardLvUp(Clone)/NormalGroup/LevelUpBtn", 3f);
		WaitFor(game, GlobalString.Text_Step_7_10);
		Assert.NotEqual(0, (int)player.Data["cards"][info["Team"][3].ToString()]["ExpValue"]);
		Assert.Equal(9, (int)info["newbie"]);
		game.Click("NewbieView(Clone)/DialogueRoot");

		// Chapter 9: home, the quest list, a chapter, its newest stage (1-5), Set Sail, Go; setting sail moves the server to chapter 10.
		game.Click("CardLvUpAniView(Clone)/OkBtn", 2f);
		game.Click("MainUI/FuncBtns/Home", 3f);
		Tap(game, GlobalString.Text_Step_8_2, "HomeUI(Clone)/questBtn", 3f);
		Tap(game, GlobalString.Text_Step_8_3, "QuestPanel(Clone)/UIRoot/TagScrollView/TagGrid/1001", 3f);
		Tap(game, GlobalString.Text_Step_8_4, "QuestPanel(Clone)/UIRoot/QuestScrollView/QuestGrid/1001005", 3f);
		Tap(game, GlobalString.Text_Step_8_5, "QuestStageDetailPanel(Clone)/MercenaryBtn", 3f);
		Tap(game, GlobalString.Text_Step_8_8, "BattlePrepareUI(Clone)/goToBattleBtn");
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "MapPlay", 60f), game.Screen);
		Assert.Equal(1001005, (int)player.Data["stage"]);
		Assert.Equal(10, (int)info["newbie"]);

		// The stage: through the gate the sailor opens, the way north, the exit; the win board leads to Main and chapter 10.
		Assert.True(game.RunUntil(() => MapPlayController.Instance != null && MapPlayController.Instance.gameObject.activeSelf, 60f), game.Screen);
		game.Run(1f);
		MapPlayTests.ThroughTheGate(game);
		ExitTheStage(game);
		WaitFor(game, GlobalString.Text_Step_10_1);
		Assert.Null(player.Data["stage"]);
		Assert.Equal((1001, 5), ((int)info["LastClearTagIdx"], (int)info["LastClearTagNum"])); // the ships and the town open
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheNameEntryNamesTheCaptainAndTheNextChapterBegins()
	{
		using var game = StartNewPlayerAt(4);
		Assert.Contains("\"" + GlobalString.Text_Step_4_2 + "\"", game.Screen);
		game.Type("TakeNameRoot/NameInput", "Jack Sparrow");
		game.Click("TakeNameRoot/TakeNameOkBtn", 2f);
		Assert.Equal("Jack Sparrow", (string)NewPlayerInfo(game)["Name"]);
		Assert.Equal(5, (int)NewPlayerInfo(game)["newbie"]);
		Assert.Contains("UI Root/MainUI/labelName  \"Jack Sparrow\"", game.Screen);
		Assert.Contains("\"" + GlobalString.Text_Step_5_1 + "\"", game.Screen);
		Assert.Null(game.Find("TakeNameRoot/NameInput"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void AnEmptyOrForbiddenNameIsRefusedWithoutAskingTheServer()
	{
		using var game = StartNewPlayerAt(4);
		game.Type("TakeNameRoot/NameInput", "  ");
		game.Click("TakeNameRoot/TakeNameOkBtn", 0.5f);
		Assert.Contains(GlobalString.Text_TakeNameEmpty, game.Screen);
		game.Type("TakeNameRoot/NameInput", "Jack GM");
		game.Click("TakeNameRoot/TakeNameOkBtn", 0.5f);
		Assert.Contains(GlobalString.Text_ForbiddenText, game.Screen);
		Assert.Equal("", (string)NewPlayerInfo(game)["Name"]);
		Assert.Equal(4, (int)NewPlayerInfo(game)["newbie"]);
		Assert.NotNull(game.Find("TakeNameRoot/NameInput"));
	}

	[Fact]
	public void AGuidedStepMovesOnWhenItsDialogueOrItsTargetIsTapped()
	{
		using var game = StartNewPlayerAt(5);
		Assert.Contains("DialogueLbl  \"" + GlobalString.Text_Step_5_1 + "\"", game.Screen);
		Assert.Equal(0, NewbieView.Instance.CurrentStep());
		game.Click("NewbieView(Clone)/DialogueRoot", 1f);
		Assert.Equal(1, NewbieView.Instance.CurrentStep());
		Assert.Contains("DialogueLbl  \"" + GlobalString.Text_Step_5_2 + "\"", game.Screen);
		Assert.Contains("NewbieView(Clone)/Finger  sprite Finger", game.Screen);
		game.Click("NewbieView(Clone)/DialogueRoot", 1f);
		Assert.Equal(1, NewbieView.Instance.CurrentStep());
		game.Click("MainUI/FuncBtns/Store", 3f);
		Assert.NotNull(game.Find("StoreView(Clone)"));
		Assert.Equal(2, NewbieView.Instance.CurrentStep());
		game.Click("MainUI/FuncBtns/Home", 2f);
		Assert.NotNull(game.Find("StoreView(Clone)"));
		Assert.Null(game.Find("HomeUI(Clone)"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheTownGuideExploresTheSeaAndAfterTheNextLoginShowsTheTavernAndTheVendorThenTheThirdBattleBegins()
	{
		using var game = StartNewPlayerAt(14);
		var info = NewPlayerInfo(game);
		var player = game.Server.State.Players.Values.Single(p => p.Info == info);

		// Chapter 14: the town's Explore button, then the sea's; the first explore moves the server to chapter 20.
		game.Click("MainUI/FuncBtns/Town", 3f);
		Tap(game, GlobalString.Text_Step_14_1);
		Tap(game, GlobalString.Text_Step_14_2, "ExplorePanel(Clone)/Explore", 2f);
		Tap(game, GlobalString.Text_Step_14_3, "ExploreSeaPanel(Clone)/ExploreBtnObj", 3f);
		Assert.NotNull(game.Find("ExploreQuestPanel(Clone)"));
		Assert.Equal(1, (int)player.Data["exploreCount"]);
		Assert.Equal(20, (int)info["newbie"]);
		game.Click("ExploreQuestPanel(Clone)/OkBtn");
		game.Click("backBtn", 2f);
		game.Click("ExplorePanel(Clone)/Explore", 2f);
		Tap(game, GlobalString.Text_Step_14_5, "ExploreSeaPanel(Clone)/ExploreBtnObj", 3f);
		Assert.Equal(2, (int)player.Data["exploreCount"]);
		Assert.Equal(99, NewbieView.Instance.Presenter.Chapter);

		// The tavern's chapter waits for the next Main scene: the player logs in again from the system menu.
		game.Click("ExploreItemPanel(Clone)/OkBtn");
		game.Click("backBtn", 2f);
		game.Click("ExplorePanel(Clone)/Tavern", 3f);
		Assert.False(NewbieView.Instance.DialogueRoot.activeInHierarchy);
		game.Click("MainUI/FuncBtns/Home", 3f);
		game.Click("SmallBtnGroupR/buttonMessage", 2f);
		game.Click("MenuUI(Clone)/Grid/returnToLoginBtn", 0f);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Login"), game.Screen);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main" && game.Find("HomeUI(Clone)") != null, 120f), game.Screen);

		// Chapter 20: the tavern's four texts; the last one finishes the chapter on the server, with its reward.
		game.Click("MainUI/FuncBtns/Town", 3f);
		game.Click("ExplorePanel(Clone)/Tavern", 3f);
		foreach (var text in new[] { GlobalString.Text_Step_14_8, GlobalString.Text_Step_14_9, GlobalString.Text_Step_14_10, GlobalString.Text_Step_14_11 })
		{
			Tap(game, text);
		}
		Assert.True(game.RunUntil(() => (int)info["newbie"] == 21), game.Screen);
		Assert.Contains(player.Data["items"].AsObject(), item => (int)item.Value["ID"] == 10101001);

		// Chapter 21: the equipment vendor's two texts; the last one finishes the chapter, the third battle (15) is next.
		game.Click("backBtn", 2f);
		game.Click("ExplorePanel(Clone)/EquipmentVendor", 3f);
		Tap(game, GlobalString.Text_Step_14_14);
		Tap(game, GlobalString.Text_Step_14_15);
		Assert.True(game.RunUntil(() => (int)info["newbie"] == 15), game.Screen);

		// Chapter 15 starts on the home page: the quest button.
		game.Click("MainUI/FuncBtns/Home", 3f);
		WaitFor(game, GlobalString.Text_Step_15_2);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheShipChaptersBuyBoardAndRefitTheFirstShipThenTheCrewIsShownItsPostsAndTheTownOpens()
	{
		using var game = StartNewPlayerAt(12);
		var info = NewPlayerInfo(game);
		var player = game.Server.State.Players.Values.Single(p => p.Info == info);

		// Chapter 12: the team menu's ships, the free sloop bought; the purchase moves the server to chapter 18.
		Tap(game, GlobalString.Text_Step_12_1);
		Tap(game, GlobalString.Text_Step_12_2);
		Tap(game, GlobalString.Text_Step_12_3, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_12_4, "TeamMenu(Clone)/BoatObj", 3f);
		WaitFor(game, GlobalString.Text_Step_12_5);
		Assert.Contains("ShipUI(Clone)/shipName  \"Sloop\"", game.Screen);
		game.Click("ShipUI(Clone)/notMyShipInfo/buyBtn", 3f);
		Assert.Equal(1, (int)player.Data["ships"]["1"]["Level"]);
		Assert.Equal(18, (int)info["newbie"]);

		// Chapter 18: back through the team menu to the ship, on board; boarding moves the server to chapter 19. The home
		// page rebuilt behind the finger runs the step again with its own targets, its Team button among them.
		Tap(game, GlobalString.Text_Step_12_2, Dialogue, 3f);
		Tap(game, GlobalString.Text_Step_12_3, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_12_4, "TeamMenu(Clone)/BoatObj", 3f);
		Tap(game, GlobalString.Text_Step_12_6, "ShipUI(Clone)/myShipInfo/boardBtn", 3f);
		Assert.Equal(1, (int)info["ActiveShip"]);
		Assert.Equal(19, (int)info["newbie"]);

		// Chapter 19: the day's timber refits the ship a level; the refit moves the server to chapter 13.
		Tap(game, GlobalString.Text_Step_12_2, Dialogue, 3f);
		Tap(game, GlobalString.Text_Step_12_3, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_12_4, "TeamMenu(Clone)/BoatObj", 3f);
		Tap(game, GlobalString.Text_Step_12_8, "ShipUI(Clone)/myShipInfo/updateBtn", 3f);
		WaitFor(game, GlobalString.Text_Step_12_9);
		Assert.Contains("ShipUI(Clone)/myShipInfo/lvLabel  \"2\"", game.Screen);
		Assert.Equal(2, (int)player.Data["ships"]["1"]["Level"]);
		Assert.Equal(13, (int)info["newbie"]);
		game.Click("NewbieView(Clone)/DialogueRoot", 2f);

		// Chapter 13: its story, the team formation's ship posts; its finish moves the server to chapter 14 and offers the town.
		Assert.Contains("StoryPanel(Clone)/StoryLabel  \"A fine ship, captain! Now she needs her crew at their posts.\"", game.Screen);
		game.Click("StoryPanel(Clone)");
		game.Click("StoryPanel(Clone)");
		Tap(game, GlobalString.Text_Step_13_1);
		Tap(game, GlobalString.Text_Step_13_2, "TeamMenu(Clone)/TeamObj", 3f);
		Tap(game, GlobalString.Text_Step_13_3, "CardDetail(Clone)/FinishBtn", 3f);
		WaitFor(game, GlobalString.Text_Step_13_4);
		Assert.Contains("ShipJobUI(Clone)/Titles/0  \"Captain\"", game.Screen);
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_13_5, Dialogue, 2f);
		Assert.Equal(14, (int)info["newbie"]);
		Assert.Contains(player.Data["items"].AsObject(), item => (int)item.Value["ID"] == 10101001 && (int)item.Value["Num"] == 2);
		Assert.Contains("\"" + GlobalString.Msg_GoToTown + "\"", game.Screen);
		game.Click("SimpleMsgBox/OkBtn", 3f);
		WaitFor(game, GlobalString.Text_Step_14_1);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AfterTheFirstExploreAPlayerWhoLeavesTheTownIsShownItsExploreButtonOnReturningAndTheGuideEnds()
	{
		using var game = StartNewPlayerAt(14);
		game.Click("MainUI/FuncBtns/Town", 3f);
		game.Click("NewbieView(Clone)/DialogueRoot");
		game.Click("ExplorePanel(Clone)/Explore", 2f);
		game.Click("ExploreSeaPanel(Clone)/ExploreBtnObj", 3f);
		game.Click("ExploreQuestPanel(Clone)/OkBtn");
		game.Click("MainUI/FuncBtns/Home", 3f);
		game.Click("MainUI/FuncBtns/Town", 3f);
		Tap(game, GlobalString.Text_Step_14_5, "ExplorePanel(Clone)/Explore", 2f);
		Assert.Equal(99, NewbieView.Instance.Presenter.Chapter);
		Assert.False(NewbieView.Instance.DialogueRoot.activeInHierarchy);
		Assert.Equal(20, (int)NewPlayerInfo(game)["newbie"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheCaptainPutsOnTheCutlassFromTheTeamScreenAndLevelsItUp()
	{
		using var game = StartNewPlayerAt(10);
		var info = NewPlayerInfo(game);
		var player = game.Server.State.Players.Values.Single(p => p.Info == info).Data;
		var items = player["items"];

		// Chapter 10: team, the team formation, the captain's weapon slot, Equip on the list's cutlass; the server moves to chapter 11.
		Tap(game, GlobalString.Text_Step_10_1);
		Tap(game, GlobalString.Text_Step_10_2, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_10_3, "TeamMenu(Clone)/TeamObj", 3f);
		Tap(game, GlobalString.Text_Step_10_4, "CardDetail(Clone)/Equips/0", 3f);
		WaitFor(game, GlobalString.Text_Step_10_5);
		Assert.Contains("EquipList(Clone)/ScrollView/Wrap/0/ChildObj/Name  \"[FFFFFF]Cutlass[-]\"", game.Screen);
		game.Click("EquipList(Clone)/ScrollView/Wrap/0/ChildObj/Btn3", 3f);
		WaitFor(game, GlobalString.Text_Step_10_6);
		Assert.Equal((1, 1), ((int)player["cards"]["1"]["Equipment"][0], (int)items["1"]["SubData"]["Holder"]));
		Assert.Equal(11, (int)info["newbie"]);
		game.Click("NewbieView(Clone)/DialogueRoot");

		// Chapter 11, on from the team screen: the weapon, Level Up, the level-up; the server moves to chapter 12.
		Tap(game, GlobalString.Text_Step_11_1);
		Tap(game, GlobalString.Text_Step_11_4, "CardDetail(Clone)/Equips/0", 3f);
		Tap(game, GlobalString.Text_Step_11_5, "EquipList(Clone)/SelfEquipment/ChildObj/Btn1", 3f);
		Tap(game, GlobalString.Text_Step_11_6, "EquipLvUp(Clone)/LvUpBtnObj", 3f);
		WaitFor(game, GlobalString.Text_Step_11_7);
		Assert.Equal(2, (int)items["1"]["SubData"]["Level"]);
		Assert.Equal(12, (int)info["newbie"]);
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_11_8);
		game.Click("MainUI/FuncBtns/Team", 3f);
		WaitFor(game, GlobalString.Text_Step_12_1);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheEquipmentLevelUpChapterStartedAwayFromTheTeamScreenLeadsThereFromHome()
	{
		using var game = StartNewPlayerAt(11);
		Tap(game, GlobalString.Text_Step_11_1);
		Tap(game, GlobalString.Text_Step_11_2, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_11_3, "TeamMenu(Clone)/TeamObj", 3f);
		WaitFor(game, GlobalString.Text_Step_11_4);
		Assert.Contains("NewbieView(Clone)/Finger  sprite Finger", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void APlayerBackInChapter13IsLedFromHomeThroughTheTeamButtonToTheFormation()
	{
		using var game = StartNewPlayerAt(13);
		Assert.True(game.RunUntil(() => game.Find("StoryPanel(Clone)") != null), game.Screen);
		game.Click("StoryPanel(Clone)");
		game.Click("StoryPanel(Clone)");
		Tap(game, GlobalString.Text_Step_13_1);
		Tap(game, GlobalString.Text_Step_12_3, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_13_2, "TeamMenu(Clone)/TeamObj", 3f);
		WaitFor(game, GlobalString.Text_Step_13_3);
		Assert.Equal(4, NewbieView.Instance.CurrentStep());
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheArenaTeachesAChallengeThenItsReportsAndRewardTabsAndTheTrialTowerItsStartBuffsAndRanking()
	{
		// A new player's ignoreNewbieSteps (the seed's newPlayer: 25, 26, 27) stay listed through the main chapters;
		// the contest player here still has them, at the level where the trial opens.
		using var game = ContestTests.StartContest(player => player.Info["ignoreNewbieSteps"] = new JsonArray(25, 26, 27));
		var player = ContestTests.Me(game);
		System.Func<int[]> steps = () => player.Info["ignoreNewbieSteps"].AsArray().Select(n => (int)n).ToArray();

		// Chapter 25: the arena's story, three texts, the first opponent's challenge button; the battle's end drops 25.
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/PvpBtn", 2f);
		Assert.True(game.RunUntil(() => game.Find("StoryPanel(Clone)") != null), game.Screen);
		Assert.Contains("StoryPanel(Clone)/StoryLabel  \"Captain, they say", game.Screen);
		game.Click("StoryPanel(Clone)");
		Tap(game, GlobalString.Text_Step_25_1);
		Tap(game, GlobalString.Text_Step_25_2);
		Tap(game, GlobalString.Text_Step_25_3);
		Tap(game, GlobalString.Text_Step_25_4, "RankTabTemplate(Clone)/grid/RowTemplate(Clone)/ChallengeBtn");
		ContestTests.FightUntil(game, "PvpResult/PirateCoinLabel  \"");
		Assert.Equal("Red Beard", (string)player.Data["pvpReports"].AsArray().Last()["targetName"]);
		Assert.Equal(new[] { 26, 27 }, steps());

		// Chapter 26: a text on the result screen; back in the arena its reports, its rewards and their three tabs, a story.
		Tap(game, GlobalString.Text_Step_26_1);
		game.Click("PvpResult/OkBtn", 5f);
		Tap(game, GlobalString.Text_Step_26_2, "PvpPanel(Clone)/ReportTab");
		WaitFor(game, GlobalString.Text_Step_26_3);
		Assert.NotNull(game.Find("PvpPanel(Clone)/ReportTabTemplate(Clone)"));
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_26_4, "PvpPanel(Clone)/RewardBtn");
		Tap(game, GlobalString.Text_Step_26_5);
		WaitFor(game, GlobalString.Text_Step_26_6);
		Assert.NotNull(game.Find("PvpRewardPanel(Clone)/ScoreTab/ScoreList"));
		game.Click("NewbieView(Clone)/DialogueRoot");
		WaitFor(game, GlobalString.Text_Step_26_7);
		Assert.Null(game.Find("PvpRewardPanel(Clone)/ScoreTab/ScoreList"));
		Assert.NotNull(game.Find("PvpRewardPanel(Clone)/PrestigeTab/PrestigeList"));
		game.Click("NewbieView(Clone)/DialogueRoot");
		WaitFor(game, GlobalString.Text_Step_26_8);
		Assert.NotNull(game.Find("PvpRewardPanel(Clone)/RankTab/RankList"));
		game.Click("NewbieView(Clone)/DialogueRoot");
		Assert.True(game.RunUntil(() => game.Find("StoryPanel(Clone)") != null), game.Screen);
		game.Click("StoryPanel(Clone)", 3f);
		Assert.Contains("RewardHintUI(Clone)/List/Grid/0/RankValue  \"3\"", game.Screen);
		Assert.Equal(new[] { 27 }, steps());
		Assert.Equal(8, DataStore.player.GetItemNum(10101001));
		game.Click("RewardHintUI(Clone)/CloseBtn");
		game.Click("PvpRewardPanel(Clone)/CloseBtn");
		Assert.Null(game.Find("NewbieView(Clone)/DialogueRoot"));

		// Chapter 27: the trial tower's start, its floors, the buff list, back, the ranking; its last text ends the chapter.
		game.Click("MainUI/backTitleRoot/backBtn");
		game.Click("ContestPanel(Clone)/TrialBtn", 2f);
		Tap(game, GlobalString.Text_Step_27_1);
		Tap(game, GlobalString.Text_Step_27_2, "TrialMainPanel(Clone)/StartTrialBtn");
		WaitFor(game, GlobalString.Text_Step_27_3);
		Assert.NotNull(game.Find("TrialSelectPanel(Clone)"));
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_27_4);
		Tap(game, GlobalString.Text_Step_27_5, "TrialSelectPanel(Clone)/AddBuffBtn");
		WaitFor(game, GlobalString.Text_Step_27_6);
		Assert.NotNull(game.Find("TrialBuffPanel(Clone)"));
		game.Click("NewbieView(Clone)/DialogueRoot");
		WaitFor(game, GlobalString.Text_Step_27_7);
		Assert.Null(game.Find("TrialSelectPanel(Clone)"));
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_27_8, "TrialMainPanel(Clone)/RankBtn");
		WaitFor(game, GlobalString.Text_Step_27_9);
		Assert.NotNull(game.Find("TrialRankPanel(Clone)"));
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_27_10, Dialogue, 3f);
		Assert.Null(game.Find("TrialRankPanel(Clone)"));
		Assert.Contains("RewardHintUI(Clone)/List/Grid/0/RankValue  \"3\"", game.Screen);
		Assert.Empty(steps());
		Assert.Equal(11, DataStore.player.GetItemNum(10101001));
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheFriendshipChaptersGiveTwoGiftsToAPartnerAndSailToItsFriendStageWhereTheTutorialEnds()
	{
		using var game = StartNewPlayerAt(22);
		var info = NewPlayerInfo(game);
		var player = game.Server.State.Players.Values.Single(p => p.Info == info);

		// Chapter 22: the team menu, the partners, the gift button of the partner, the first gift; the gift moves the server to 23.
		Tap(game, GlobalString.Text_Step_22_1);
		Tap(game, GlobalString.Text_Step_22_2, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_22_3, "TeamMenu(Clone)/PartnerObj", 3f);
		WaitFor(game, GlobalString.Text_Step_22_4);
		Assert.Contains("BagView(Clone)/NormalRoot/ScrollView/Wrap/0/ChildObj/Name  \"[FFFFFF]Cabin Boy[-]\"", game.Screen);
		game.Click("BagView(Clone)/NormalRoot/ScrollView/Wrap/0/ChildObj/Btn3", 3f);
		Tap(game, GlobalString.Text_Step_22_5);
		WaitFor(game, GlobalString.Text_Step_22_6);
		Assert.Contains("GiftList(Clone)/ScrollView/Wrap/0/ChildObj/NameLbl  \"Rum\"", game.Screen);
		game.Click("GiftList(Clone)/ScrollView/Wrap/0/ChildObj/BtnObj", 3f);
		WaitFor(game, GlobalString.Text_Step_22_7);
		Assert.Contains("\"Friendship +50, now 50.\"", game.Screen);
		Assert.Equal(50, (int)player.Data["cardShared"]["1013001"]["FriendshipPoint"]);
		Assert.Equal(23, (int)info["newbie"]);
		game.Click("NewbieView(Clone)/DialogueRoot", 2f);
		Tap(game, GlobalString.Text_Step_22_8, Dialogue, 2f);

		// Chapter 23 begins when home shows again: the same way to the gift list, the second gift fills the friendship, opens
		// the partner's friend stage and moves the server to 24.
		game.Click("MainUI/FuncBtns/Team", 3f);
		game.Click("MainUI/FuncBtns/Home", 3f);
		Tap(game, GlobalString.Text_Step_23_1);
		Tap(game, GlobalString.Text_Step_23_2, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_23_3, "TeamMenu(Clone)/PartnerObj", 3f);
		Tap(game, GlobalString.Text_Step_23_4, "BagView(Clone)/NormalRoot/ScrollView/Wrap/0/ChildObj/Btn3", 3f);
		Tap(game, GlobalString.Text_Step_23_5);
		WaitFor(game, GlobalString.Text_Step_23_6);
		Assert.Contains("GiftList(Clone)/ScrollView/Wrap/0/ChildObj/NameLbl  \"Bouquet\"", game.Screen);
		game.Click("GiftList(Clone)/ScrollView/Wrap/0/ChildObj/BtnObj", 3f);
		Assert.True(game.RunUntil(() => game.Find("SimpleMsgBox/OkBtn") != null), game.Screen);
		Assert.Contains("\"A friend stage is open: Cabin Boy's Errand\"", game.Screen);
		Assert.Equal(1000, (int)player.Data["cardShared"]["1013001"]["FriendshipPoint"]);
		Assert.Contains("{\"stage\":2004,\"card\":1013001,\"curr\":0}", info["SpecialStage"].ToJsonString());
		Assert.Equal(24, (int)info["newbie"]);

		// Chapter 24: the message's Go Now opens the friend stage's detail over the gift list, so the tutorial goes straight
		// to Set Sail, then Go; setting sail moves the server to 99, the tutorial's end.
		game.Click("SimpleMsgBox/OkBtn", 2f);
		Tap(game, GlobalString.Text_Step_24_1);
		Tap(game, GlobalString.Text_Step_24_6, "QuestStageDetailPanel(Clone)/MercenaryBtn", 3f);
		Tap(game, GlobalString.Text_Step_24_7, "BattlePrepareUI(Clone)/goToBattleBtn");
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "MapPlay", 60f), game.Screen);
		Assert.Equal(2004001, (int)player.Data["stage"]);
		Assert.Equal(99, (int)info["newbie"]);
		Assert.True(game.RunUntil(() => MapPlayController.Instance != null && MapPlayController.Instance.gameObject.activeSelf, 60f), game.Screen);
		game.Click("MapPlay/UI/MapPlayUI/Menu/MenuButton");
		game.Click("PlayMenuUI(Clone)/ExitBtn");
		game.Click("SimpleMsgBox/OkBtn", 0f);
		// Back from the stage on its quest list, which ran the tutorial's steps in chapter 24: the tutorial is over.
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main" && game.Find("QuestPanel(Clone)/UIRoot/QuestScrollView/QuestGrid/2004001") != null, 60f), game.Screen);
		game.Run(1f);
		Assert.Equal(99, NewbieView.Instance.Presenter.Chapter);
		Assert.DoesNotContain("NewbieView(Clone)/DialogueRoot", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheThirdBattleSailsWithAnAllyThenTheCaptainBreaksItsLimitAndRanksUp()
	{
		using var game = StartNewPlayerAt(15);
		var info = NewPlayerInfo(game);
		var player = game.Server.State.Players.Values.Single(p => p.Info == info);

		// Chapter 15: home, the quest list, the new chapter 2, its first stage, Set Sail, Go with the ally; setting sail moves
		// the server to chapter 16. The stage is played to its exit and its board leads back to Main.
		Tap(game, GlobalString.Text_Step_15_2, "HomeUI(Clone)/questBtn", 3f);
		Tap(game, GlobalString.Text_Step_15_3, "QuestPanel(Clone)/UIRoot/TagScrollView/TagGrid/1002", 3f);
		Tap(game, GlobalString.Text_Step_15_4, "QuestPanel(Clone)/UIRoot/QuestScrollView/QuestGrid/1002001", 3f);
		Tap(game, GlobalString.Text_Step_15_5, "QuestStageDetailPanel(Clone)/MercenaryBtn", 3f);
		WaitFor(game, GlobalString.Text_Step_15_8);
		Assert.Contains("MercenaryPosObj/CharacterItemObj(Clone)/nameLabel  \"Mara Reed\"", game.Screen);
		game.Click("BattlePrepareUI(Clone)/goToBattleBtn", 3f);
		while (game.Find("StoryPanel(Clone)") != null)
			game.Click("StoryPanel(Clone)");
		Assert.True(game.RunUntil(() => MapPlayController.Instance != null && MapPlayController.Instance.gameObject.activeSelf, 60f), game.Screen);
		Assert.Equal(16, (int)info["newbie"]);
		game.Run(1f);
		game.Drag("MapPlay/UI/GuideView", 100, 0);
		game.Drag(MapPlayTests.Screen, 100, 0, 3f);
		while (game.Find("StoryPanel(Clone)") != null)
			game.Click("StoryPanel(Clone)");
		game.Click("MapPlay/MapGroup/NpcTriggers/NpcTrigger(Clone)");
		game.Click("MapPlay/UI/NpcEventView");
		game.Click("MapPlay/UI/NpcEventView");
		game.Drag(MapPlayTests.Screen, 100, 0);
		ExitTheStage(game);
		Assert.Equal(2, (int)player.Data["quests"]["1002001"]["state"]);

		// Chapter 16: the team screen's captain breaks its limit on the Figurehead chapter 21 gave, for 500 coins;
		// the server moves to chapter 17.
		Tap(game, GlobalString.Text_Step_16_1);
		Tap(game, GlobalString.Text_Step_16_2, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_16_3, "TeamMenu(Clone)/TeamObj", 3f);
		Tap(game, GlobalString.Text_Step_16_4);
		Tap(game, GlobalString.Text_Step_16_5, "CardDetail(Clone)/BreakBtn", 3f);
		WaitFor(game, GlobalString.Text_Step_16_6);
		Assert.Contains("CardRefineView(Clone)/RefineNObj/CostLbl  \"500\"", game.Screen);
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_16_7, "CardRefineView(Clone)/RefineNObj/RefineBtn", 3f);
		WaitFor(game, GlobalString.Text_Step_16_8);
		Assert.Contains("CardRefineAniView(Clone)/Values/HP/Af  \"[4FDC44]550[-]\"", game.Screen);
		Assert.Equal(1, (int)player.Data["cards"]["1"]["RankValue"]);
		Assert.Null(player.Data["cards"]["2"]);
		Assert.Equal(17, (int)info["newbie"]);
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_16_9, "CardRefineAniView(Clone)/OkBtn", 3f);
		Tap(game, GlobalString.Text_Step_16_10);

		// Chapter 17 starts on the team screen opened again (its step 0 skips the Team and formation fingers there): the
		// captain at its limit ranks up for the sea chart and 500 coins; the server moves to chapter 22, whose first text
		// shows on Home.
		game.Click("MainUI/FuncBtns/Team", 3f);
		game.Click("TeamMenu(Clone)/TeamObj", 3f);
		Tap(game, GlobalString.Text_Step_17_1);
		Tap(game, GlobalString.Text_Step_17_4);
		Tap(game, GlobalString.Text_Step_17_5, "CardDetail(Clone)/BreakBtn", 3f);
		Tap(game, GlobalString.Text_Step_17_6);
		Tap(game, GlobalString.Text_Step_17_7, "CardRefineView(Clone)/RefineSpObj/RefineSpBtn", 3f);
		WaitFor(game, GlobalString.Text_Step_17_8);
		Assert.Contains("RefineSp(Clone)/MaterialObj/0/Name  \"[FFFFFF]Old Sea Chart[-]\"", game.Screen);
		game.Click("NewbieView(Clone)/DialogueRoot");
		Tap(game, GlobalString.Text_Step_17_9, "RefineSp(Clone)/RefineSpObj", 3f);
		WaitFor(game, GlobalString.Text_Step_17_10);
		Assert.Equal(1015003, (int)player.Data["cards"]["1"]["ID"]);
		Assert.Null(player.Data["items"]["4"]);
		Assert.Equal(0, (int)info["GameCoin"]);
		Assert.Equal(22, (int)info["newbie"]);
		game.Click("CardRefineSpAniView(Clone)/OkBtn", 3f);
		Tap(game, GlobalString.Text_Step_17_11);
		WaitFor(game, GlobalString.Text_Step_22_1);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheRankUpChapterBegunOnHomeLeadsThroughTheTeamButtonAndTheFormationToBreak()
	{
		using var game = StartNewPlayerAt(17);
		Tap(game, GlobalString.Text_Step_17_1);
		Tap(game, GlobalString.Text_Step_17_2, "MainUI/FuncBtns/Team", 3f);
		Tap(game, GlobalString.Text_Step_17_3, "TeamMenu(Clone)/TeamObj", 3f);
		Tap(game, GlobalString.Text_Step_17_4);
		WaitFor(game, GlobalString.Text_Step_17_5);
		Assert.Equal(4, NewbieView.Instance.CurrentStep());
		Assert.NotNull(game.Find("CardDetail(Clone)/BreakBtn").GetComponent<NewbieView.FocusHook>());
		game.AssertNoExceptions();
	}
}
