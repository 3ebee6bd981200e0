// Player info and rename (PlayerInfoView, ChangeNameView).
using Xunit;

public class PlayerInfoTests
{
	/// <summary>
	/// Path prefix of the player info view in the screen dump.
	/// </summary>
	const string Info = "PlayerInfoView(Clone)/";

	static GameServerStandIn.Player Player(Harness game)
	{
		// The server keys its record of the player by the hashed device id of the finished player.
		return game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)];
	}

	[Fact]
	public void PlayerInfoShowsTheCaptainAndARenameReachesTheServerAndBothNameLabels()
	{
		using var game = Harness.Start();
		game.Click("MainUI/PlayerInfoBtn", 1f);
		Assert.Contains(Info + "PlayerNameLbl  \"Captain Test\"", game.Screen);
		Assert.Contains(Info + "GameCoinLbl  \"12345\"", game.Screen);
		game.Click(Info + "ChangeNameBtn", 1f);
		game.Type("ChangeNameViewLink/NameInput", "Black Beard The Pirate King");
		// The input drops the spaces and keeps 14 characters: BlackBeardThePirateKing is cut to
		// BlackBeardTheP.
		Assert.Contains("NameInput  input \"BlackBeardTheP\"", game.Screen);
		game.Click("ChangeNameViewLink/OkBtn", 2f);
		// The new name reaches the server, the info view and the Main scene's label.
		Assert.Equal("BlackBeardTheP", (string)Player(game).Info["Name"]);
		Assert.Contains(Info + "PlayerNameLbl  \"BlackBeardTheP\"", game.Screen);
		Assert.Contains("MainUI/labelName  \"BlackBeardTheP\"", game.Screen);
		Assert.Null(game.Find("ChangeNameViewLink/OkBtn"));
		game.Click(Info + "ExitBtn", 1f);
		Assert.Null(game.Find(Info + "ExitBtn"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void AForbiddenNameIsRefusedAndTheSameNameClosesWithoutAskingTheServer()
	{
		using var game = Harness.Start();
		game.Click("MainUI/PlayerInfoBtn", 1f);
		game.Click(Info + "ChangeNameBtn", 1f);
		game.Type("ChangeNameViewLink/NameInput", "admin7");
		game.Click("ChangeNameViewLink/OkBtn", 1f);
		Assert.Contains(GlobalString.Text_ForbiddenText, game.Screen);
		// A forbidden name leaves the rename view open.
		Assert.NotNull(game.Find("ChangeNameViewLink/OkBtn"));
		game.Type("ChangeNameViewLink/NameInput", "Blackbeard");
		game.Click("ChangeNameViewLink/OkBtn", 1f);
		// The name is changed on the server only. Typing the name the client already holds then
		// closes the view without sending a request, so the server keeps Changed Elsewhere.
		Player(game).Info["Name"] = "Changed Elsewhere";
		game.Click(Info + "ChangeNameBtn", 1f);
		game.Type("ChangeNameViewLink/NameInput", "Blackbeard");
		game.Click("ChangeNameViewLink/OkBtn", 1f);
		Assert.Null(game.Find("ChangeNameViewLink/OkBtn"));
		Assert.Equal("Changed Elsewhere", (string)Player(game).Info["Name"]);
	}
}
