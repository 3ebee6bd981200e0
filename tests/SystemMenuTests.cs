// The system menu: announcements, settings, return to login, delete all game data (MenuUI and its screens).
using UnityEngine;
using Xunit;

public class SystemMenuTests
{
	/// <summary>
	/// Path prefix of the cloned announcement view. game.Screen lists each element as its path, two
	/// spaces and its quoted text, so the assertions append child paths to this prefix.
	/// </summary>
	const string News = "AnnouncementView(Clone)/";

	/// <summary>
	/// Starts the harness and opens the system menu from the message button. The two-second wait
	/// lets MenuUI's grid appear before a test clicks it. The caller owns the returned harness and
	/// disposes it with using.
	/// </summary>
	static Harness OpenMenu()
	{
		var game = Harness.Start();
		game.Click("SmallBtnGroupR/buttonMessage", 2f);
		return game;
	}

	[Fact]
	public void TheNewsListsTheServersAnnouncementsOpensOneAndSwitchesToThePastOnes()
	{
		using var game = OpenMenu();
		game.Click("MenuUI(Clone)/Grid/announcementBtn", 3f);
		Assert.Contains("labelTitle  \"" + GlobalString.Text_Announcement + "\"", game.Screen);
		Assert.Contains(News + "ListGroup/ScrollView/Grid/0/InfoLbl  \"Welcome\"", game.Screen);
		Assert.Contains(News + "ListGroup/ScrollView/Grid/1/KindLbl  \"" + GlobalString.Text_AnnounceActivity + "\"", game.Screen);
		// Tapping row 1 opens that announcement's detail. While the detail shows, the list's
		// switch button is absent, so the switch can only be reached after going back.
		game.Click(News + "ListGroup/ScrollView/Grid/1", 1f);
		Assert.Contains(News + "DetailGroup/ScrollView/DetailInfoLbl  \"Double treasure on every island this week.\"", game.Screen);
		Assert.Null(game.Find(News + "ListGroup/Btn"));
		// The first back closes only the detail and leaves the list open. The second back further
		// down leaves the announcements for the menu.
		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		Assert.Null(game.Find(News + "DetailGroup"));
		// Switching shows the past announcements. The list now starts with "Maintenance done", the
		// button offers the new ones, and "Welcome" is gone.
		game.Click(News + "ListGroup/Btn", 2f);
		Assert.Contains(News + "ListGroup/ScrollView/Grid/0/InfoLbl  \"Maintenance done\"", game.Screen);
		Assert.Contains(News + "ListGroup/Btn/BtnLbl  \"" + GlobalString.Text_NewAnnouncement + "\"", game.Screen);
		Assert.DoesNotContain("\"Welcome\"", game.Screen);
		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		Assert.Null(game.Find(News + "ListGroup"));
		Assert.NotNull(game.Find("MenuUI(Clone)/Grid/announcementBtn"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void ASettingsToggleAndTheMusicSliderAreKeptInThePreferences()
	{
		using var game = OpenMenu();
		// The toggle's value is read first so the test holds whichever way it starts: one click
		// must invert it.
		bool before = Preferences.isNotificationApOn;
		game.Click("MenuUI(Clone)/Grid/SettingBtn", 2f);
		Assert.Contains("labelTitle  \"" + GlobalString.Text_Setting + "\"", game.Screen);
		game.Click("SettingView(Clone)/APToggle", 0.5f);
		Assert.Equal(!before, Preferences.isNotificationApOn);
		// A 40-unit drag to the left must leave bgmVolume at 0.6, compared to three decimal
		// places.
		game.Drag("SettingView(Clone)/MusicScrollBar", -40f, 0f, 0.5f);
		Assert.Equal(0.6f, Preferences.bgmVolume, 3);
	}

	[Fact]
	public void DeletingAllGameDataAfterTheWarningStartsANewPlayerAtCreateRole()
	{
		using var game = OpenMenu();
		game.Click("MenuUI(Clone)/Grid/delAllGameDatasBtn", 0.5f);
		Assert.Contains(GlobalString.Msg_DelAllGameDataWarnning, game.Screen);
		game.Click("SimpleMsgBox/OkBtn", 0f);
		// Deletion reloads the game, so the test polls for up to 120 seconds until the create-role
		// OK button appears. game.Screen serves as the failure message.
		Assert.True(game.RunUntil(() => game.Find("CreateRoleView(Clone)/OkBtn") != null, 120f), game.Screen);
		Assert.Equal(2, (int)game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)].Info["newbie"]);
	}

	[Fact]
	public void ReturnToLoginLogsInAgainAndAPlayerAboveTheLevelLimitCannotDeleteData()
	{
		using var game = OpenMenu();
		// The server-side level is set one above DataStore.GetConstantTabData(88) before returning
		// to login. The menu seen after the re-login then shows returnToLoginBtn but no delete
		// button.
		game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)].Info["Level"] = DataStore.GetConstantTabData(88) + 1;
		game.Click("MenuUI(Clone)/Grid/returnToLoginBtn", 0f);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Login"), game.Screen);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main" && game.Find("HomeUI(Clone)/missionBtn") != null, 120f), game.Screen);
		game.Click("SmallBtnGroupR/buttonMessage", 2f);
		Assert.NotNull(game.Find("MenuUI(Clone)/Grid/returnToLoginBtn"));
		Assert.Null(game.Find("MenuUI(Clone)/Grid/delAllGameDatasBtn"));
	}
}
