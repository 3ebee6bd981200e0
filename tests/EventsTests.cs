// The events screen (every page from the Main scene's events button), and the event rules it rests on.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the events screen the way a player does, through Harness clicks and waits, and
/// then checks two things: the printed screen, and the server's copy of the player in the session
/// Info JSON.
/// </summary>
public class EventsTests
{
	/// <summary>
	/// Returns the Info object of the first session the server holds. These tests log in one
	/// player, so that session is theirs. GiftBoxTests and MailBoxTests call this too. First()
	/// throws if no session exists yet.
	/// </summary>
	internal static JsonObject Info(Harness game) { return game.Server.State.Sessions.Values.First().Info; }

	/// <summary>
	/// Starts the logged-in player, presses the events button without running any extra time, and
	/// then waits until the first page's title label (grid index 0) is printed. If it never
	/// appears, the assert message is the whole screen.
	/// </summary>
	static Harness OpenEvents()
	{
		var game = Harness.Start();
		game.Click("FuncBtns/Activity", 0f);
		Assert.True(game.RunUntil(() => game.Screen.Contains("Below/Grid/0/0/TitleLbl")), game.Screen);
		return game;
	}

	/// <summary>Clicks the strip's icon of the event named so and waits for its page.</summary>
	static string Page(Harness game, string name)
	{
		// A printed line looks like `path  "text"`, so the strip icon is found by its path ending
		// in /IconLbl followed by the quoted event name. First() throws if no event has that name.
		var line = game.Screen.Split('\n').First(l => l.EndsWith("/IconLbl  \"" + name + "\""));
		var icon = line.Substring(0, line.IndexOf("/IconLbl"));
		// Takes the last path segment as the event's index. For example, "…/Upper/Grid/1/IconLbl"
		// gives the icon path "…/Upper/Grid/1" and the index "1".
		var index = icon.Substring(icon.LastIndexOf('/') + 1);
		game.Click(icon, 0f);
		// The page of strip index i is printed under Below/Grid/i/i/. The page path is built from
		// that pattern, so later lookups can add a child path such as "CostLbl".
		var page = "Below/Grid/" + index + "/" + index + "/";
		Assert.True(game.RunUntil(() => game.Screen.Contains(page)), game.Screen);
		// After the page first shows, the game runs half a second more before any of the page's
		// labels are read.
		game.Run(0.5f);
		return page;
	}

	static string Line(Harness game, string path)
	{
		// Compares only the path part of each line, which is the text before the first double
		// space, against the suffix. The first printed match wins. When nothing matches, the
		// method returns "" instead of null, so a later Assert.Contains fails and names the
		// missing text.
		return game.Screen.Split('\n').FirstOrDefault(l => l.Split("  ")[0].EndsWith(path)) ?? "";
	}

	[Fact]
	public void TheEventsButtonListsTheOpenEventsAndTheExchangePageTradesGemsForCoins()
	{
		using var game = OpenEvents();
		// Joins the text between the first pair of quotes on every IconLbl line, in printed order.
		// This order is the strip order that the remind-dot indices refer to.
		var strip = string.Join(",", game.Screen.Split('\n').Where(l => l.Contains("/IconLbl")).Select(l => l.Split('"')[1]));
		Assert.Equal("Month Card,Coin Exchange,Limited Sale,Charge Days,Charge Rewards,Daily Charge,Big Spender,Invite Friends,Login Bonus,Crew Meal,Gift Code", strip);
		Assert.Contains("\"Month Card\"", Line(game, "0/0/TitleLbl"));

		var page = Page(game, "Coin Exchange");
		// A fresh day allows three exchanges, and the first one costs 10 gems.
		Assert.Contains("\"Exchanges left today: 3/3\"", Line(game, page + "DailyExchangeInfoLbl"));
		Assert.Contains("\"10\"", Line(game, page + "CostLbl"));
		game.Click(page + "ExchangeBtn");
		Assert.Contains("\"Exchanges left today: 2/3\"", Line(game, page + "DailyExchangeInfoLbl"));
		// The cost climbs with each exchange made today: 10 with none made, 20 after one, and 40
		// after two (DailyCountsStartAgainOnANewServerDay checks that last value).
		Assert.Contains("\"20\"", Line(game, page + "CostLbl"));
		// The player starts with 300 gems, and one exchange at 10 leaves 290.
		Assert.Equal(290, (int)Info(game)["StoreCoin"]);
		// The player starts with 12345 game coins, and this exchange adds 1400. The 10 gems paid
		// are also why the Big Spender total reads 160 below: the seed had 150 spent.
		Assert.Equal(12345 + 1400, (int)Info(game)["GameCoin"]);
		// The 10 gems count into the consume total; today's login into the login days.
		Assert.Contains("\"Spent so far: 160\"", Line(game, Page(game, "Big Spender") + "DaysLbl"));
		Assert.Contains("\"Days so far: 3\"", Line(game, Page(game, "Login Bonus") + "DaysLbl"));
		// The engine logs script exceptions and keeps running, so the test checks here that none
		// was thrown at any point in it.
		game.AssertNoExceptions();
	}

	[Fact]
	public void ListPagesClaimWhatTheProgressReachesOnce()
	{
		using var game = OpenEvents();
		var page = Page(game, "Charge Days");
		Assert.Contains("\"Days so far: 3\"", Line(game, page + "DaysLbl"));
		// The short suffix matches the first printed row-1 button. Day 1 was already claimed in
		// the seed, which is why GotRewards below also holds 1.
		Assert.Contains("\"Claimed\"", Line(game, "Grid/1/Btn"));
		// With only 3 login-charge days, the day-7 reward is out of reach and its button is
		// disabled.
		Assert.False(game.Find(page + "Scroll/Grid/7/Btn").GetComponent<UIButton>().isEnabled);
		game.Click(page + "Scroll/Grid/3/Btn");
		// The game runs one second so the server's reply arrives and the row is redrawn.
		game.Run(1f);
		Assert.Contains("\"Claimed\"", Line(game, page + "Scroll/Grid/3/Btn"));
		// Claiming day 3 adds 60 gems to the starting 300.
		Assert.Equal(300 + 60, (int)Info(game)["StoreCoin"]);
		// The server keeps the claimed days of event 201 in the order they were taken: 1 from the
		// seed, then 3.
		Assert.Equal(new[] { 1, 3 }, Info(game)["AccumulationDays"]["201"]["GotRewards"].AsArray().Select(n => (int)n));

		page = Page(game, "Limited Sale");
		// Item 2's target is unmet, so its count 0/3 is wrapped in red colour markup and its
		// button stays disabled.
		Assert.Contains("\"[ff0000]0/3[-]\"", Line(game, page + "Scroll/Grid/2/TargetNumLbl"));
		Assert.False(game.Find(page + "Scroll/Grid/2/Btn").GetComponent<UIButton>().isEnabled);
		game.Click(page + "Scroll/Grid/1/Btn");
		game.Run(1f);
		Assert.Contains("\"1 left\"", Line(game, page + "Scroll/Grid/1/NumInfoLbl"));
		// Buying item 1 costs 50 of the 360 gems, which leaves 310.
		Assert.Equal(360 - 50, (int)Info(game)["StoreCoin"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AGiftCodeIsTakenOnceAndAWrongOrExpiredCodeSaysWhy()
	{
		using var game = OpenEvents();
		var page = Page(game, "Gift Code");
		// Pressing submit before any code is typed leaves the gems untouched.
		game.Click(page + "SubmitBtn");
		Assert.Equal(300, (int)Info(game)["StoreCoin"]);
		// Each pair is a code to type and the message it must produce. WELCOME appears twice: it
		// is accepted the first time and refused the second.
		foreach (var (code, message) in new[] { ("NOPE", "Wrong code."), ("SUMMER", "This code has expired."), ("CREW42", "This code was already used by someone else."),
			("WELCOME", "Gift code accepted!"), ("WELCOME", "You already used this code.") })
		{
			game.Type(page + "GiftCode", code, 0.2f);
			Assert.Contains("\"" + message + "\"", Line(game, "mMsgLbl"));
			game.Run(3f);
		}
		// Only the one accepted WELCOME pays: 300 + 100 = 400 gems.
		Assert.Equal(400, (int)Info(game)["StoreCoin"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AnInviteCodeIsEnteredOnceThenItsRewardsAreTaken()
	{
		using var game = OpenEvents();
		var page = Page(game, "Invite Friends");
		// The page shows the player's own invite code, captain-1.
		Assert.Contains("\"captain-1\"", Line(game, page + "InviteCodeLbl"));
		Assert.Contains("\"Enter a code\"", Line(game, "Grid/1/Btn"));
		game.Click(page + "Scroll/Grid/1/Btn");
		game.Type(page + "SubUI/CodeInput", "captain-1");
		game.Click(page + "SubUI/OkBtn", 0.2f);
		// Entering one's own code fails. The code sub-panel stays open, and the server flag stays
		// false.
		Assert.Contains("\"" + GlobalString.Msg_InviteFailed + "\"", Line(game, "mMsgLbl"));
		Assert.NotNull(game.Find(page + "SubUI"));
		Assert.False((bool)Info(game)["EnterInviteCode"]);
		// A captain of the seed, not logged in.
		game.Type(page + "SubUI/CodeInput", "captain-2");
		game.Click(page + "SubUI/OkBtn");
		// A valid code closes the sub-panel, and row 1 turns from entering a code into a claim.
		Assert.Null(game.Find(page + "SubUI"));
		Assert.Contains("\"Claim\"", Line(game, "Grid/1/Btn"));
		game.Click(page + "Scroll/Grid/1/Btn");
		game.Click(page + "Scroll/Grid/2/Btn");
		// Both claims are sent back to back, then one second lets their replies land before the
		// rows are read.
		game.Run(1f);
		Assert.Contains("\"Claimed\"", Line(game, "Grid/1/Btn"));
		Assert.Contains("\"Claimed\"", Line(game, "Grid/2/Btn"));
		Assert.False(game.Find(page + "Scroll/Grid/3/Btn").GetComponent<UIButton>().isEnabled);
		// The two invite rewards together bring the starting 300 gems to 350.
		Assert.Equal(350, (int)Info(game)["StoreCoin"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheCrewMealIsTakenOnceAServerDay()
	{
		using var game = OpenEvents();
		var page = Page(game, "Crew Meal");
		Assert.Contains("30 SP", Line(game, page + "ExplainLbl"));
		game.Click(page + "OKBtn");
		Assert.Equal(30, (int)Info(game)["BonusAP"]);
		// After the meal is taken, the OK button's collider is turned off, so it cannot be pressed
		// again.
		Assert.False(game.Find(page + "OKBtn").GetComponent<Collider>().enabled);
		game.AssertNoExceptions();
	}

	[Fact]
	public void RemindDotsShowWhereARewardCanBeTakenNow()
	{
		using var game = OpenEvents();
		// For each RemindObj line, keeps the strip index after "/Upper/Grid/". For example,
		// "…/Upper/Grid/3/RemindObj" gives "3". In the strip order above, 0 is Month Card, 3
		// Charge Days, 4 Charge Rewards, 6 Big Spender, 7 Invite Friends, 8 Login Bonus and 9 Crew
		// Meal.
		string Dots() => string.Join(",", game.Screen.Split('\n').Where(l => l.Contains("/RemindObj")).Select(l => l.Split("/Upper/Grid/")[1].Split('/')[0]));
		// Month card (none held), charge days (3 days), charge rewards (600 charged), big spender (150 spent),
		// invite (1 friend), login bonus (2 days), the meal; not the daily charge (nothing charged today).
		Assert.Equal("0,3,4,6,7,8,9", Dots());
		var page = Page(game, "Big Spender");
		// Claims the Big Spender row keyed 100, and then the meal. This removes the dots at 6 and
		// 9.
		game.Click(page + "Scroll/Grid/100/Btn");
		page = Page(game, "Crew Meal");
		game.Click(page + "OKBtn");
		Assert.Equal("0,3,4,7,8", Dots());
		// Other dots remain, so the overall events badge is still due.
		Assert.True(RemindManager.instance.CheckAllActivitiesRemind());
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheChargePagesClaimRewardsEarnedAndTodaysChargeRewardsOnlyToday()
	{
		using var game = Harness.Start();
		// The charge record of event 601 is stamped with the current server time, on both the
		// server's Info and the client's DataStore, before the screen opens. This makes the
		// charges count as today's on both sides.
		long now = DataStore.serverTime;
		Info(game)["ChargeAmount"]["601"]["updateTime"] = now;
		DataStore.player.ChargeAmount[601].updateTime = now;
		game.Click("FuncBtns/Activity", 0f);
		Assert.True(game.RunUntil(() => game.Screen.Contains("Below/Grid/0/0/TitleLbl")), game.Screen);
		var page = Page(game, "Daily Charge");
		// Daily Charge row 300 allows two claims today.
		Assert.Contains("\"2 left/2\"", Line(game, page + "Scroll/Grid/300/NumInfo"));
		Assert.False(game.Find(page + "Scroll/Grid/1000/Btn").GetComponent<UIButton>().isEnabled);
		game.Click(page + "Scroll/Grid/300/Btn");
		Assert.Contains("\"1 left/2\"", Line(game, page + "Scroll/Grid/300/NumInfo"));
		// After one of the two claims is taken, the count drops to 1 left/2 and the row's button
		// turns off.
		Assert.False(game.Find(page + "Scroll/Grid/300/Btn").GetComponent<UIButton>().isEnabled);

		page = Page(game, "Charge Rewards");
		Assert.Contains("\"Charged so far: 600\"", Line(game, page + "DaysLbl"));
		game.Click(page + "Scroll/Grid/300/Btn");
		Assert.Contains("\"Claimed\"", Line(game, page + "Scroll/Grid/300/Btn"));
		// 600 has been charged, so the 1000 reward stays disabled while the 300 one can be
		// claimed.
		Assert.False(game.Find(page + "Scroll/Grid/1000/Btn").GetComponent<UIButton>().isEnabled);
		page = Page(game, "Login Bonus");
		game.Click(page + "Scroll/Grid/1/Btn");
		Assert.Contains("\"Claimed\"", Line(game, page + "Scroll/Grid/1/Btn"));
		// The claims on this screen bring the game coins from 12345 to 12845.
		Assert.Equal(12345 + 500, (int)Info(game)["GameCoin"]);
		game.AssertNoExceptions();

		// Yesterday's charges earn nothing today.
		DataStore.player.ChargeAmount[601].updateTime = now - 86400;
		// Once the record is stamped a day back, row 300 has no claims left, and event 601 (looked
		// up in saleEventTab) stops showing a dot.
		Assert.Equal(0, RemindManager.instance.GetChargeAmountRemainTimes(601, 300));
		Assert.False(RemindManager.instance.CheckChargeAmountRemind(DataStore.saleEventTab.Find(e => e.EventIdx == 601)));
	}

	[Fact]
	public void DailyCountsStartAgainOnANewServerDay()
	{
		using var game = Harness.Start();
		var remind = RemindManager.instance;
		long now = DataStore.serverTime, yesterday = now - 86400;
		// Records two exchanges made at the current server time.
		DataStore.player.ActivityDailyChargeNum = 2;
		DataStore.player.ActivityDailyChargeLastUpdateTime = now;
		Assert.Equal(2, remind.GetChargeDailyExchangeNum());
		Assert.Equal(40, remind.GetExchangeCoinNum());
		// With two used, the count reads 2 and the next exchange costs 40, out of a daily maximum
		// of 3.
		Assert.Equal(3, remind.GetMaxChargeDailyExchangeNum());
		DataStore.player.ActivityDailyChargeLastUpdateTime = yesterday;
		// The same count stamped a day earlier reads 0, and the cost is back to 10. The getters
		// judge by the server day of the last update, not by the stored number alone.
		Assert.Equal(0, remind.GetChargeDailyExchangeNum());
		Assert.Equal(10, remind.GetExchangeCoinNum());

		// Limited-sale event 401, item 1: two purchases stamped yesterday.
		DataStore.player.LimitedSaleExchangeNum[401] = new System.Collections.Generic.Dictionary<int, LimitedSaleInfo> { { 1, new LimitedSaleInfo { times = 2, updateTime = yesterday } } };
		Assert.Equal(2, remind.GetLimitedSaleExchangeNum(401, 1));
		// The stored count still reads 2. CheckLimitedSaleResetQuota reports true with the flag
		// set and false with it clear, and once the stamp is moved to today it reports false even
		// with the flag set.
		Assert.True(remind.CheckLimitedSaleResetQuota(401, 1, true));
		Assert.False(remind.CheckLimitedSaleResetQuota(401, 1, false));
		DataStore.player.LimitedSaleExchangeNum[401][1].updateTime = now;
		Assert.False(remind.CheckLimitedSaleResetQuota(401, 1, true));

		DataStore.player.LastGotChickenTime = yesterday;
		// The meal's remind is due when it was last taken yesterday, and not when it was taken
		// today.
		Assert.True(remind.CheckAddEnergyRemind());
		DataStore.player.LastGotChickenTime = now;
		Assert.False(remind.CheckAddEnergyRemind());
	}
}
