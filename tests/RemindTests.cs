// The badge rules of the Main shell (RemindManager), on the logged-in player's state.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// Each case sets fields on the logged-in player, or on the server seed before login, and then
/// calls a RemindManager check directly.
/// </summary>
public class RemindTests
{
	[Fact]
	public void MailCountsOnlyWhileNotExpired()
	{
		using var game = Harness.Start();
		var now = DataStore.serverTime;
		Assert.False(RemindManager.instance.CheckMail(new List<MailInfo> { new MailInfo { Expire = now - 1 } }));
		// An Expire of 0 counts as never expiring, so one such mail lights the badge even next to
		// an expired mail. A null list gives no badge.
		Assert.True(RemindManager.instance.CheckMail(new List<MailInfo> { new MailInfo { Expire = now - 1 }, new MailInfo { Expire = 0 } }));
		Assert.True(RemindManager.instance.CheckMail(new List<MailInfo> { new MailInfo { Expire = now + 60 } }));
		Assert.False(RemindManager.instance.CheckMail(null));
	}

	[Fact]
	public void PresentsWaitForTodaysLoginGiftOrALevelGiftReachedAndNotTakenButNotForLevelsAhead()
	{
		using var game = Harness.Start();
		var player = DataStore.player;
		// Setting LastGain to today's day of the year marks today's login gift as taken. With
		// LevelReward empty a present is still waiting; with LevelReward holding 5, none is.
		player.DailyReward = new DailyRewardData { Day = 3, LastGain = Util.longToDateTime(DataStore.serverTime).DayOfYear };
		player.LevelReward = new int[0];
		Assert.True(RemindManager.instance.CheckPresent());
		player.LevelReward = new[] { 5 };
		Assert.False(RemindManager.instance.CheckPresent());
		// Moving LastGain back one day makes today's login gift wait again.
		player.DailyReward.LastGain -= 1;
		Assert.True(RemindManager.instance.CheckPresent());
	}

	[Fact]
	public void OffersAndFoundIslandsCountUntilTheyRunOut()
	{
		using var game = Harness.Start();
		var player = DataStore.player;
		var now = DataStore.serverTime;
		player.RecommendSaleList = new List<RecommendSaleInfo> { new RecommendSaleInfo { EndTime = now - 1 } };
		Assert.False(RemindManager.instance.CheckRecommendSale());
		// An EndTime of 0 counts as an offer that never ends.
		player.RecommendSaleList.Add(new RecommendSaleInfo { EndTime = 0 });
		Assert.True(RemindManager.instance.CheckRecommendSale());

		// Island 9001 was found 43201 seconds ago, one second past twelve hours, and no longer
		// counts. Island 9002 was found now and does count.
		player.Explore.Stage = new Dictionary<int, long> { { 9001, now - 43201 }, { 9002, now } };
		player.RemindExplore = new List<int> { 9001 };
		Assert.False(RemindManager.instance.CheckTownRemind());
		player.RemindExplore.Add(9002);
		Assert.True(RemindManager.instance.CheckTownRemind());
		player.saveExploreRemind();
		UpdateManager.instance.UpdateExploreRemind();
		// Saving and then updating drops the island that ran out from RemindExplore.
		Assert.Equal(new List<int> { 9002 }, player.RemindExplore);
	}

	[Fact]
	public void AnEventsBadgeCountsOnlyTheEventsTheScreenLists()
	{
		using var game = Harness.StartAtLogo();
		var meal = game.Server.State.Seed["home"]["events"].AsArray().Single(e => (int)e["Function"] == 10);
		meal["EndTime"] = 1000;
		// The seed's only event becomes the Function 10 one, ended at time 1000. Its energy badge
		// still shows, but the events badge stays off until a copy with EndTime 0 is listed.
		game.Server.State.Seed["home"]["events"] = new JsonArray(meal.DeepClone());
		game.RunUntilMain();
		Assert.True(RemindManager.instance.CheckAddEnergyRemind());
		Assert.False(RemindManager.instance.CheckAllActivitiesRemind());
		DataStore.saleEventTab.Add(Util.convertObject<SaleEventTabData>(MiniJSON.Json.Deserialize(meal.ToJsonString().Replace("1000", "0"))));
		Assert.True(RemindManager.instance.CheckAllActivitiesRemind());
	}
}
