// The Main shell (MainUI, View, ViewManager) and the system menu's screens.
using UnityEngine;
using Xunit;

/// <summary>
/// These tests cover the Main shell: the system menu's screens, back-button navigation, the escape
/// key on Home, function-button outlines, and the Town lock.
/// </summary>
public class MainShellTests
{
	[Fact]
	public void TheMenuOpensItsScreensUnderTheTitleBarAndBackReturnsThroughThemToHome()
	{
		using var game = Harness.Start();
		game.Click("SmallBtnGroupR/buttonMessage", 2f);
		Assert.Contains("labelTitle  \"" + GlobalString.Text_SystemMenu + "\"", game.Screen);
		game.Click("MenuUI(Clone)/Grid/thankListBtn", 2f);
		// The thank-list screen replaces the menu's grid and its title in the title bar. Back
		// restores the menu, which leaves two views: Home and the menu.
		Assert.Contains("labelTitle  \"" + GlobalString.Text_ThankList + "\"", game.Screen);
		Assert.Contains("ContentLbl  \"Thank you for sailing with us!", game.Screen);
		Assert.Null(game.Find("MenuUI(Clone)/Grid/thankListBtn"));
		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		Assert.NotNull(game.Find("MenuUI(Clone)/Grid/thankListBtn"));
		Assert.Equal(2, ViewManager.instance.Count);
		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		Assert.Null(game.Find("MenuUI(Clone)"));
		Assert.NotNull(game.Find("HomeUI(Clone)/missionBtn"));
		Assert.Equal(1, ViewManager.instance.Count);
		// When only Home remains, the back-title bar sits at y 800.
		Assert.Equal(800f, MainUI.instance.backTitleRoot.transform.localPosition.y);
		game.AssertNoExceptions();
	}

	[Fact]
	public void EscapeOnHomeAsksToQuitAndOkQuits()
	{
		using var game = Harness.Start();
		Input.PressKey(KeyCode.Escape);
		game.Run(0.5f);
		Assert.Contains(GlobalString.AskQuitGame, game.Screen);
		game.Click("SimpleMsgBox/OkBtn", 0.5f);
		// Escape on Home asks to quit, and OK sets the engine's quit flag.
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void EachFunctionButtonOpensItsPageAndOutlinesItself()
	{
		using var game = Harness.Start();
		Assert.Contains("FuncBtns/Home/Outline  sprite Outline", game.Screen);
		foreach (var (button, page) in new[] { ("Team", "TeamMenu(Clone)"), ("Town", "ExplorePanel(Clone)"), ("Contest", "ContestPanel(Clone)"),
			("Activity", "ActivitiesView(Clone)"), ("Store", "StoreView(Clone)"), ("Home", "HomeUI(Clone)") })
		{
			game.Click("MainUI/FuncBtns/" + button, 3f);
			Assert.Contains("UI Root/" + page + "/", game.Screen);
			Assert.Contains("FuncBtns/" + button + "/Outline  sprite Outline", game.Screen);
			// Exactly one function button is outlined at a time: the one just pressed.
			Assert.Single(game.Screen.Split('\n'), line => line.EndsWith("/Outline  sprite Outline"));
		}
		game.AssertNoExceptions();
	}

	[Fact]
	public void TownStaysLockedUntilTheFifthStageOfTheFirstChapter()
	{
		using var game = Harness.Start();
		// Marks chapter 1001's stage 4 as the last one cleared.
		DataStore.player.LastClearTagIdx = 1001;
		DataStore.player.LastClearTagNum = 4;
		game.Click("MainUI/FuncBtns/Town", 1f);
		Assert.Contains(GlobalString.Msg_OpenShipSystem, game.Screen);
		// While Town is locked, pressing it only shows the message. Home keeps the outline and no
		// explore panel opens. Clearing stage 5 opens it.
		Assert.Contains("FuncBtns/Home/Outline  sprite Outline", game.Screen);
		Assert.Null(game.Find("ExplorePanel(Clone)"));
		DataStore.player.LastClearTagNum = 5;
		game.Click("MainUI/FuncBtns/Town", 2f);
		Assert.NotNull(game.Find("ExplorePanel(Clone)"));
	}
}
