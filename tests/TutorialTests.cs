// Job 2, the tutorial: create role, name entry and the guided steps (NewbieView, NewbiePresenter), from a new device.
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>A new device whose player the server starts at the given chapter, the captain in the team; on the Main scene.</summary>
	static Harness StartNewPlayerAt(int chapter)
	{
		var game = Harness.StartAtLogo("new-device-" + chapter, loggedInBefore: false);
		var player = game.Server.State.Seed["newPlayer"];
		player["info"]["newbie"] = chapter;
		player["info"]["Gender"] = 1;
		player["info"]["Team"] = new JsonArray(1, 0, 0, 0, 0, 0);
		player["cards"]["1"] = JsonNode.Parse("{\"Serial\": 1, \"ID\": 1014003, \"Lv\": 1, \"ExpValue\": 0, \"RankValue\": 0, \"Equipment\": [0,0,0,0,0,0]}");
		Assert.True(game.RunUntil(() => game.Find("UI Root/Login/StartBtn") != null), game.Screen);
		game.Run(0.5f);
		game.Click("UI Root/Login/StartBtn", 0f);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main", 120f), game.Screen);
		game.Run(3f);
		return game;
	}

	static JsonNode NewPlayerInfo(Harness game)
	{
		return game.Server.State.Players.Values.Single(p => p.Token != Login.hashAccountId(Harness.FinishedPlayerDevice)).Info;
	}

	[Fact]
	public void ANewPlayerChoosesTheFemaleCaptainAndTheServerGivesHerCard()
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
		Assert.Null(game.Find("CreateRoleView(Clone)/OkBtn"));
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
}
