// The Home page: the everyday missions and their badge (EverydayMissionView, UpdateManager, RemindManager).
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests cover the Home page: missions and their badge, the partner's talk line, the quest
/// button, team portraits, and ship swiping.
/// </summary>
public class HomeTests
{
	/// <summary>
	/// The mission list's rows are printed under this prefix followed by the row index.
	/// </summary>
	const string Rows = "EverydayMissionView(Clone)/ScrollView/Grid/";

	[Fact]
	public void TheMissionButtonListsTheMissionsAndClaimingOneGivesItsReward()
	{
		using var game = Harness.Start();
		Assert.NotNull(game.Find("HomeUI(Clone)/missionBtn/missionRemind"));
		game.Click("HomeUI(Clone)/missionBtn", 2f);
		Assert.Contains("labelTitle  \"" + GlobalString.Text_EverydayMission + "\"", game.Screen);
		Assert.Contains(Rows + "0/NameLbl  \"Recruit 1 sailor(s)\"", game.Screen);
		Assert.Contains(Rows + "0/RewardLbl  \"EXP 10  Stamina Potion x1\"", game.Screen);
		// This mission is not listed: the everyday mission list does not show it.
		Assert.DoesNotContain("Clear 10 stage(s)", game.Screen);
		var player = game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)];
		// The number of distinct items the server holds before the claim. The reward's potion
		// should add one new entry.
		int items = player.Data["items"].AsObject().Count;
		game.Click(Rows + "0/GetBtn", 2f);
		Assert.True((bool)player.Info["MissionReward"]["1"]["Got"]);
		// The player had 120 exp, and the mission's reward of 10 makes 130. The Main bar shows the
		// same value against 300.
		Assert.Equal(130, (int)player.Info["Exp"]);
		Assert.Equal(items + 1, player.Data["items"].AsObject().Count);
		Assert.Contains(Rows + "2/DoneLbl  \"" + GlobalString.Text_Done + "\"", game.Screen);
		Assert.Contains("ExpLbl  \"130/300\"", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AClaimedAchievementGivesWayToTheNextOfItsChainAndTheBadgeGoesWhenNothingIsLeft()
	{
		using var game = Harness.Start();
		game.Click("HomeUI(Clone)/missionBtn", 2f);
		// Claiming the achievement in row 1 replaces it with the next of its chain, which starts
		// at 0/10. The badge stays until row 0 is claimed too.
		game.Click(Rows + "1/GetBtn", 2f);
		Assert.Contains("NameLbl  \"Reach level 10\"", game.Screen);
		Assert.Contains("ProgressLbl  \"0/10\"", game.Screen);
		Assert.True(RemindManager.instance.CheckEverydayMissionRemind());
		game.Click(Rows + "0/GetBtn", 2f);
		Assert.False(RemindManager.instance.CheckEverydayMissionRemind());
		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		// Back on Home, the mission button's remind object is gone.
		Assert.Null(game.Find("HomeUI(Clone)/missionBtn/missionRemind"));
	}

	[Fact]
	public void HomeShowsAPartnersLineAndItsQuestButtonOpensTheQuestsBackToHome()
	{
		using var game = Harness.Start();
		var line = game.Find("HomeUI(Clone)/talkBG/partnerTalkContent").GetComponent<UILabel>().text;
		// The talk line must be one of the lines in the talk set of the card that is first in the
		// team.
		var card = DataStore.GetCardData(DataStore.player.GetCardInfo(DataStore.player.Team[0]).ID);
		var lines = DataStore.GetHomeNPCTalkData(card.HomeNPCTalkIdx).NPCTalkIds.Select(id => DataStore.GetNPCTalkData(id).TalkData);
		Assert.Contains(line, lines);
		game.Click("HomeUI(Clone)/questBtn", 3f);
		Assert.NotNull(game.Find("QuestPanel(Clone)"));
		// While the quest panel is open the Home page is not shown. Back brings Home's quest
		// button back.
		Assert.Null(game.Find("HomeUI(Clone)/questBtn"));
		game.Click("MainUI/backTitleRoot/backBtn", 3f);
		Assert.NotNull(game.Find("HomeUI(Clone)/questBtn"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void APortraitOpensTheTeamOnItsSlotAndASwipedShipIsBoardedOnLeavingHome()
	{
		// Gives the server player a second ship before login, so Home has another ship to swipe
		// to.
		using var game = Harness.Start(me => me.Data["ships"]["2"] = JsonNode.Parse("{\"Index\": 2, \"Level\": 1, \"Exp\": 0}"));
		var player = game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)];
		game.Click("HomeUI(Clone)/Roles/1", 3f);
		// Pressing portrait 1 opens the team screen with slot 1 flashed as selected.
		Assert.Contains("CardDetail(Clone)/Upper/Grid/1/FlashObj  sprite icon_select", game.Screen);
		game.Click("MainUI/backTitleRoot/backBtn", 3f);
		Assert.Contains("HomeUI(Clone)/myShipRoot/rightArrow", game.Screen);
		// A swipe of 600 to the left shows the next ship and its power gain of 3.
		game.Drag("HomeUI(Clone)/myShipRoot/shipCollider", -600, 0, 0.5f);
		Assert.Contains("BattlePowerValueUI(Clone)/InfoLbl  \"[ffdd55]Power +3[-]\"", game.Screen);
		Assert.Contains("HomeUI(Clone)/myShipRoot/leftArrow", game.Screen);
		// The server still has ship 1 active. The swiped ship is boarded only when Home is left,
		// which happens here through the Store button.
		Assert.Equal(1, (int)player.Info["ActiveShip"]);
		game.Click("MainUI/FuncBtns/Store", 3f);
		Assert.Equal(2, (int)player.Info["ActiveShip"]);
		game.AssertNoExceptions();
	}
}
