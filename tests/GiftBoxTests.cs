// The gift box from the Main scene's present button: today's login gift and the level gifts.
using System.Linq;
using Xunit;

public class GiftBoxTests
{
	[Fact]
	public void ThePresentButtonGivesTodaysLoginGiftAndTheReachedLevelGiftsOnce()
	{
		using var game = Harness.Start();
		game.Click("buttonPresent", 0f);
		Assert.True(game.RunUntil(() => game.Screen.Contains("Grid/0/Title  \"Today's gift\"")), game.Screen);
		Assert.Contains("Grid/1/Title  \"Tomorrow's gift\"", game.Screen);
		Assert.Contains("Grid/0/IconNum/0  \"1500\"", game.Screen);
		game.Click("Grid/0/Btn");
		Assert.Contains("Grid/0/Btn  \"Claimed\"", game.Screen);
		Assert.Equal(12345 + 1500, (int)EventsTests.Info(game)["GameCoin"]);
		Assert.Equal(3, (int)EventsTests.Info(game)["DailyReward"]["Day"]);
		Assert.False(game.Find("Grid/1/Btn").GetComponent<UIButton>().isEnabled);

		game.Click("TabLevel");
		Assert.True(game.RunUntil(() => game.Screen.Contains("Grid/1/Title  \"Level 10 gift\"")), game.Screen);
		Assert.False(game.Find("Grid/1/Btn").GetComponent<UIButton>().isEnabled);
		game.Click("Grid/0/Btn");
		Assert.Contains("Grid/0/Btn  \"Claimed\"", game.Screen);
		Assert.Equal(350, (int)EventsTests.Info(game)["StoreCoin"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheLevelTabChosenWhileTheLoginGiftsAreStillBuiltShowsOnlyTheLevelGifts()
	{
		using var game = Harness.Start();
		game.Click("buttonPresent", 0f);
		// The seven login gifts are built four at a time; the level tab is chosen in the pause after the first four.
		Assert.True(game.RunUntil(() => game.Find("GiftBoxView(Clone)")?.GetComponent<GiftBoxView>().GridComp.transform.childCount == 4), game.Screen);
		game.Click("TabLevel", 2f);
		Assert.Contains("Grid/1/Title  \"Level 10 gift\"", game.Screen);
		Assert.Equal(2, game.Find("GiftBoxView(Clone)").GetComponent<GiftBoxView>().GridComp.transform.childCount);
		game.AssertNoExceptions();
	}
}
