// The month-card reminder popup (a login with a held card ending within GlobalConst.MonthCardRemindDays opens it),
// the month-card page's buy button (through the billing stand-in), the card's daily gems by mail, and its state.
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// Each case starts a logged-in game and checks month-card behaviour through the rendered screen
/// dump or the player info the server stores.
/// </summary>
public class MonthCardTests
{
	[Fact]
	public void ALoginWithAHeldCardEndingSoonRemindsAndGoOpensTheChargePageWhereTheCardIsTriedUnpaid()
	{
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// The small card ends two days and sixty seconds from now, which is inside the reminder
		// window. A lastGotTime of now marks today's gems as taken. The popup below rounds that
		// span up to 3 days.
		using var game = Harness.Start(player => player.Info["SmallMonthCardInfo"] = new JsonObject { ["expireTime"] = now + 2 * 86400 + 60, ["lastGotTime"] = now });
		Assert.True(game.RunUntil(() => game.Find("MonthCardRemindBuyUI(Clone)/SimpleRBtn") != null), game.Screen);
		Assert.Contains("SimpleMsgLbl  \"Your month card ends in 3 days. Renew it in the store?\"", game.Screen);
		Assert.Contains("SimpleRBtnLbl  \"Go\"", game.Screen);
		// The left button opens the card's detail text. Closing that text returns to the same
		// popup, which is why SimpleMsgObj is still found.
		game.Click("SimpleLBtn");
		Assert.Contains("DetailInfoLbl  \"30-day card: gems every day for 30 days.\"", game.Screen);
		game.Click("CloseDetailInfoBtn");
		Assert.NotNull(game.Find("SimpleMsgObj"));
		game.AssertNoExceptions();

		// The store's charge page opens here and lists the month cards (the popup closes once it has opened).
		game.Click("SimpleRBtn", 3f);
		// Go has opened the store's charge page, and by then the reminder popup is gone.
		Assert.Null(game.Find("MonthCardRemindBuyUI(Clone)"));
		game.Click("ChargePage/Grid/month_small/BtnObj");
		// Test payments are not allowed, so buying the small card shows PurchaseFailed.
		Assert.Contains("SimpleMsgBox/MsgLbl  \"" + GlobalString.PurchaseFailed + "\"", game.Screen);
		Assert.NotNull(game.Find("ChargePage/Grid/month_large/BtnObj"));
	}

	/// <summary>
	/// Clicks Activity with no wait and polls until the first card's buy button exists. It then
	/// runs half a second more, so the page's later frames run before any click.
	/// </summary>
	static void OpenMonthCardPage(Harness game)
	{
		game.Click("FuncBtns/Activity", 0f);
		Assert.True(game.RunUntil(() => game.Find("Below/Grid/0/0/BuyBtn1") != null), game.Screen);
		game.Run(0.5f);
	}

	[Fact]
	public void TheMonthCardPagesBuyButtonBuysACardOnlyWhenPaidAndTodaysGemsComeByMail()
	{
		using var game = Harness.Start();
		OpenMonthCardPage(game);
		game.Click("Below/Grid/0/0/DetailBtn2");
		Assert.Contains("DetailIntro/Lbl  \"90-day card: more gems every day for 90 days.\"", game.Screen);
		game.Click("Below/Grid/0/0/BuyBtn1");
		Assert.Contains("SimpleMsgBox/MsgLbl  \"" + GlobalString.PurchaseFailed + "\"", game.Screen);
		game.Click("SimpleMsgBox/OkBtn");
		// The failed buy left the small card unheld, so its expireTime is still 0.
		Assert.Equal(0, (long)EventsTests.Info(game)["SmallMonthCardInfo"]["expireTime"]);

		// The flag is read through the type, so it is shared. It is set only around the one click
		// and cleared in finally even if the click throws, which keeps other cases unpaid.
		Iap.testPaymentsAllowed = true;
		try
		{
			game.Click("Below/Grid/0/0/BuyBtn1", 2f);
		}
		finally
		{
			Iap.testPaymentsAllowed = false;
		}
		Assert.Contains("Grid/0/0/BuyCostLbl1  \"Bought\"", game.Screen);
		Assert.Contains("Grid/0/0/ReminderDays1  \"30 days left\"", game.Screen);
		Assert.DoesNotContain("ReminderDays2", game.Screen);
		// The card's price is counted into TotalCharge, 250 here, and today's gems arrive as the
		// newest mail.
		Assert.Equal(250, (int)EventsTests.Info(game)["TotalCharge"]);
		var mail = EventsTests.Info(game).Parent["mail"].AsArray().Last();
		Assert.Equal(((int)eMailType.MT_SMALL_MONTH_CARD, 10011101, 30), ((int)mail["Kind"], (int)mail["Content"], (int)mail["Num"]));
		game.AssertNoExceptions();
	}

	[Fact]
	public void AHeldCardsGemsComeByMailOnceAServerDay()
	{
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// The huge card has ten days left and was last paid a day ago, so today's gems are owed.
		// Claiming the mail raises StoreCoin from the seed's 300 by 100.
		using var game = Harness.Start(player => player.Info["HugeMonthCardInfo"] = new JsonObject { ["expireTime"] = now + 10 * 86400, ["lastGotTime"] = now - 86400 });
		game.Click("buttonMail", 2f);
		Assert.Contains("Wrap/3/TitleLbl  \"Month card\"", game.Screen);
		game.Click("Wrap/3/ClaimBtn");
		Assert.Equal(300 + 100, (int)EventsTests.Info(game)["StoreCoin"]);
		Assert.Equal((byte)eMonthCardState.GotReward, RemindManager.instance.GetMonthCardState(DataStore.player.HugeMonthCardInfo));

		var again = new System.Collections.Generic.List<MailInfo>();
		// A second mailbox fetch must hold no card mail, because today's gems were already sent.
		ServerProxy.mailbox((result, mails) => again.AddRange(mails));
		Assert.True(game.RunUntil(() => again.Count > 0), game.Screen);
		Assert.DoesNotContain(again, mail => mail.Kind == eMailType.MT_BIG_MONTH_CARD);
		game.AssertNoExceptions();
	}

	[Fact]
	public void ACardCanBeBoughtUntilHeldAndItsDayBonusMarksItGot()
	{
		using var game = Harness.Start();
		var remind = RemindManager.instance;
		long now = DataStore.serverTime;
		// With no card or an expired one, the card can be bought (Enabel). A running card not yet
		// paid today is HasEffect, and one paid today is GotReward. Reminder days round up: 3600
		// seconds left counts as 1, and 0 left counts as 0.
		Assert.Equal((byte)eMonthCardState.Enabel, remind.GetMonthCardState(null));
		Assert.Equal((byte)eMonthCardState.Enabel, remind.GetMonthCardState(new MonthCardData { expireTime = now - 1 }));
		Assert.Equal((byte)eMonthCardState.HasEffect, remind.GetMonthCardState(new MonthCardData { expireTime = now + 3600, lastGotTime = now - 86400 }));
		Assert.Equal((byte)eMonthCardState.GotReward, remind.GetMonthCardState(new MonthCardData { expireTime = now + 3600, lastGotTime = now }));
		Assert.Equal(1, remind.GetMonthCardReminderDays(new MonthCardData { expireTime = now + 3600 }));
		Assert.Equal(0, remind.GetMonthCardReminderDays(new MonthCardData { expireTime = now }));

		DataStore.player.SmallMonthCardInfo = new MonthCardData { expireTime = now + 86400 };
		DataStore.player.HugeMonthCardInfo = new MonthCardData { expireTime = now + 86400 };
		// With both cards held, no reminder is due. With the huge card gone and the small one
		// ending within a day, a reminder is due.
		Assert.False(remind.CheckMonthCardRemind());
		DataStore.player.HugeMonthCardInfo = null;
		Assert.True(remind.CheckMonthCardRemind());
	}
}
