// Jobs 21 to 25, 27 and 29 (issue 8): the team menu and friends, the bags, team formation, the detail popups, card
// upgrades, gifts and the card book; and the rules they rest on.
using System.Linq;
using System.Text.Json.Nodes;
using GameServerStandIn;
using Xunit;

public class CardsTests
{
	static Player Me(Harness game)
	{
		return game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)];
	}

	/// <summary>The team menu's button of that name, as a player opens it from the Main scene.</summary>
	static void OpenFromTeamMenu(Harness game, string button)
	{
		game.Click("MainUI/FuncBtns/Team", 2f);
		game.Click("TeamMenu(Clone)/" + button, 2f);
	}

	// Job 21: the team menu's friends button, the friend list, an invitation by code and one received.
	[Fact]
	public void FriendsListsFriendsInvitesByCodeAndAcceptsAnInvitation()
	{
		using var game = Harness.Start();
		game.Click("MainUI/FuncBtns/Team", 2f);
		Assert.Contains("RemindMercenaryFriendObj  sprite icon_remind", game.Screen);
		game.Click("TeamMenu(Clone)/MercenaryFriendObj", 2f);
		// 20 friends, and 5 more at the seed player's VIP level 1 (VIPTab).
		Assert.Contains("\"Friends 2/25\"", game.Screen);
		Assert.Contains("\"Anne Bonny\"", game.Screen);
		Assert.Contains("\"Calico Jack\"", game.Screen);

		game.Click("FriendPage(Clone)/inviteFriendBtn");
		game.Type("inviteFriendUI/inviteCodeInput", "captain-5");
		game.Click("inviteFriendUI/sendInviteBtn");
		Assert.Contains("Invitation sent.", game.Screen);
		Assert.Contains("captain-5", Me(game).Data["sentInvites"].ToJsonString());
		game.Click("SimpleMsgBox/OkBtn");

		game.Click("FriendPage(Clone)/friendReqBtn", 2f);
		Assert.Contains("\"Mary Read\"", game.Screen);
		game.Click("BeInvitedItem(Clone)/joinBtn");
		Assert.Equal(3, ((JsonArray)Me(game).Data["friends"]).Count);
		Assert.DoesNotContain("\"Mary Read\"", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void FriendsSortByTheChosenStatOfTheirLeader()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "MercenaryFriendObj");
		// Last online first: Calico Jack was online after Anne Bonny.
		Assert.True(game.Screen.IndexOf("Calico Jack") < game.Screen.IndexOf("Anne Bonny"), game.Screen);
		game.Click("FriendPage(Clone)/sortRuleBtn");
		game.Click("SortOptionUI(Clone)/lvBtn");
		Assert.Contains("sortRuleLabel  \"Level\"", game.Screen);
		// By level: Anne Bonny's leader is level 30, Calico Jack's 12.
		Assert.True(game.Screen.IndexOf("Anne Bonny") < game.Screen.IndexOf("Calico Jack"), game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AnInviteCodeOfAFriendOrOfNoCaptainIsRefusedWithItsReason()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "MercenaryFriendObj");
		game.Click("FriendPage(Clone)/inviteFriendBtn");
		game.Type("inviteFriendUI/inviteCodeInput", "captain-2");
		game.Click("inviteFriendUI/sendInviteBtn");
		Assert.Contains("Already invited or already friends.", game.Screen);
		game.Click("SimpleMsgBox/OkBtn");
		// A duplicate keeps the box open for another code.
		game.Type("inviteFriendUI/inviteCodeInput", "nobody");
		game.Click("inviteFriendUI/sendInviteBtn");
		Assert.Contains("No captain has that code.", game.Screen);
		Assert.Equal("[]", Me(game).Data["sentInvites"].ToJsonString());
	}
}
