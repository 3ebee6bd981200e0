// Job 20, the month-card reminder popup (nothing in the game calls MonthCardRemindBuyUI.Create: it works when called),
// the month-card page's buy button, and the month card's state.
using Xunit;

public class MonthCardTests
{
	[Fact]
	public void TheReminderTellsTheDaysLeftShowsTheDetailAndSendsToTheStoresChargePage()
	{
		using var game = Harness.Start();
		DataStore.player.SmallMonthCardInfo = new MonthCardData { expireTime = DataStore.serverTime + 2 * 86400 + 60 };
		MonthCardRemindBuyUI.Create(eMonthCardKind.MC_SMALL);
		game.Run(1f);
		Assert.Contains("SimpleMsgLbl  \"Your month card ends in 3 days. Renew it in the store?\"", game.Screen);
		Assert.Contains("SimpleRBtnLbl  \"Go\"", game.Screen);
		game.Click("SimpleLBtn");
		Assert.Contains("DetailInfoLbl  \"30-day card: gems every day for 30 days.\"", game.Screen);
		game.Click("CloseDetailInfoBtn");
		Assert.NotNull(game.Find("SimpleMsgObj"));
		game.AssertNoExceptions();

		Assert.Null(game.Find("FuncBtns/Store/Outline"));
		// The store's page opens here (StoreView, the store area's; the popup closes once it has opened).
		game.Click("SimpleRBtn");
		Assert.NotNull(game.Find("FuncBtns/Store/Outline"));
	}

	[Fact]
	public void TheMonthCardPagesBuyButtonGoesToTheStoreAndAHeldCardShowsItsDays()
	{
		using var game = Harness.Start();
		DataStore.player.HugeMonthCardInfo = new MonthCardData { expireTime = DataStore.serverTime + 10 * 86400, lastGotTime = DataStore.serverTime };
		game.Click("FuncBtns/Activity", 0f);
		Assert.True(game.RunUntil(() => game.Find("Below/Grid/0/0/BuyBtn1") != null), game.Screen);
		game.Run(0.5f);
		Assert.Contains("Grid/0/0/BuyCostLbl2  \"Bought\"", game.Screen);
		Assert.Contains("Grid/0/0/ReminderDays2  \"10 days left\"", game.Screen);
		Assert.DoesNotContain("ReminderDays1", game.Screen);
		game.Click("Below/Grid/0/0/DetailBtn2");
		Assert.Contains("DetailIntro/Lbl  \"90-day card: more gems every day for 90 days.\"", game.Screen);
		game.AssertNoExceptions();

		game.Click("Below/Grid/0/0/BuyBtn1");
		Assert.Null(game.Find("ActivitiesView(Clone)"));
		Assert.NotNull(game.Find("FuncBtns/Store/Outline"));
	}

	[Fact]
	public void ACardCanBeBoughtUntilHeldAndItsDayBonusMarksItGot()
	{
		using var game = Harness.Start();
		var remind = RemindManager.instance;
		long now = DataStore.serverTime;
		Assert.Equal((byte)eMonthCardState.Enabel, remind.GetMonthCardState(null));
		Assert.Equal((byte)eMonthCardState.Enabel, remind.GetMonthCardState(new MonthCardData { expireTime = now - 1 }));
		Assert.Equal((byte)eMonthCardState.HasEffect, remind.GetMonthCardState(new MonthCardData { expireTime = now + 3600, lastGotTime = now - 86400 }));
		Assert.Equal((byte)eMonthCardState.GotReward, remind.GetMonthCardState(new MonthCardData { expireTime = now + 3600, lastGotTime = now }));
		Assert.Equal(1, remind.GetMonthCardReminderDays(new MonthCardData { expireTime = now + 3600 }));
		Assert.Equal(0, remind.GetMonthCardReminderDays(new MonthCardData { expireTime = now }));

		DataStore.player.SmallMonthCardInfo = new MonthCardData { expireTime = now + 86400 };
		DataStore.player.HugeMonthCardInfo = new MonthCardData { expireTime = now + 86400 };
		Assert.False(remind.CheckMonthCardRemind());
		DataStore.player.HugeMonthCardInfo = null;
		Assert.True(remind.CheckMonthCardRemind());
	}
}
