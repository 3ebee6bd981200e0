// The refill dialogs (stamina, quest tries, explore, PvP, skill points), and their rules: a day's refills by
// VIP level, the price of each refill by the refills bought today, and the way to the charge page when gems or
// refills run out.
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test opens a refill dialog either through the game's own paths or directly through
/// RecoverDialogView's Create methods. It then checks the printed labels, the gems spent and the
/// server's RecoverTimes record.
/// </summary>
public class RecoverDialogTests
{
	/// <summary>
	/// Day of the year in UTC, shifted by days, so Today(-1) is yesterday. RecoverTimes entries
	/// store their day in this form.
	/// </summary>
	static int Today(int days = 0) { return DateTime.UtcNow.AddDays(days).DayOfYear; }

	/// <summary>
	/// Builds a RecoverTimes entry holding the day it was last used and the refills left on that
	/// day. Used(Today(), 0) means none are left today.
	/// </summary>
	static JsonObject Used(int day, int left) { return new JsonObject { ["LastUse"] = day, ["Times"] = left }; }

	static void OpenChapterOne(Harness game)
	{
		game.Click("buttonGoActivity", 3f);
		game.Click("UI Root/QuestPanel(Clone)/PagesRoot/StoryBtn", 2f);
		game.Click("1001", 2f);
	}

	[Fact]
	public void AStageNeedingMoreStaminaOffersARefillThatCostsMoreTheNextTime()
	{
		using var game = Shops.Start();
		const string Dialog = "UI Root/RecoverDialogSp(Clone)";
		OpenChapterOne(game);
		game.Click("1001004");
		// The first refill costs 10 gems, leaves 3 refills for today, and restores 30.
		Shops.Shows(game, Dialog + "/CostLbl  \"10\"");
		Shops.Shows(game, Dialog + "/ChargeCountLbl  \"Stamina refills left today: 3\"");
		Shops.Shows(game, Dialog + "/RecoverCountLbl  \"Restores: 30\"");
		game.Click(Dialog + "/OKBtn");
		Assert.DoesNotContain(Dialog, game.Screen);
		// After OK, stamina shows 68/38, which is 38 plus the 30 restored. Gems fall from 300 to
		// 290, and the server's AP Times drops from 3 to 2.
		Shops.Shows(game, "UI Root/MainUI/SPLbl  \"68/38\"");
		var player = Shops.Player(game);
		Assert.Equal(290, Shops.Int(player, "StoreCoin"));
		Assert.Equal(2, (int)player.Info["RecoverTimes"]["AP"]["Times"]);
		game.Click("1001004", 2f);
		Shops.Shows(game, "QuestStageDetailPanel(Clone)");

		// Opening the dialog again shows the second refill at 20 gems, with 2 left.
		RecoverDialogView.CreateRecoerSp();
		game.Run(1f);
		Shops.Shows(game, Dialog + "/CostLbl  \"20\"");
		Shops.Shows(game, Dialog + "/ChargeCountLbl  \"Stamina refills left today: 2\"");
		game.AssertNoExceptions();
	}

	[Fact]
	public void AStageWithNoRunsLeftTodaySellsMoreRunsUpToItsDailyLimit()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// The stage starts with its one run used and one try already bought today.
		using var game = Shops.Start(player => player.Table(GameServerStandIn.DataType.QUEST_LIST)["1001005"] = new JsonObject {
			["ID"] = 1001005, ["rank"] = 3, ["state"] = 2, ["Times"] = 1, ["RefreshTime"] = now, ["buyTimes"] = 1, ["lastBuyTime"] = now });
		const string Dialog = "UI Root/RecoverDialogQuestCnt(Clone)";
		OpenChapterOne(game);
		game.Click("1001005");
		Shops.Shows(game, Dialog + "/ChargeCountLbl  \"Tries you can buy today: 1\"");
		Shops.Shows(game, Dialog + "/CostLbl  \"20\"");
		Shops.Shows(game, Dialog + "/RecoverCountLbl  \"Tries: 3\"");
		// Buying sets Times to 0 and buyTimes to 2, and gems fall from 300 to 280.
		game.Click(Dialog + "/OKBtn");
		var quest = Shops.Player(game).Table(GameServerStandIn.DataType.QUEST_LIST)["1001005"];
		Assert.Equal(0, (int)quest["Times"]);
		Assert.Equal(2, (int)quest["buyTimes"]);
		Assert.Equal(280, Shops.Int(Shops.Player(game), "StoreCoin"));
		game.Click("1001005", 2f);
		Shops.Shows(game, "ChallengeCountLabel  \"Runs left today: 1\"");
		game.Click("CloseBtn", 1f);

		// Marks the run as used on both the server record and the client's DataStore copy, so the
		// next stage click finds no runs left without a reload.
		Shops.Player(game).Table(GameServerStandIn.DataType.QUEST_LIST)["1001005"]["Times"] = 1;
		DataStore.player.GetQuestInfo(1001005).Times = 1;
		game.Click("1001005");
		// With buyTimes at 2 the daily limit is reached, and OK spends nothing.
		Shops.Shows(game, Dialog + "/ChargeCountLbl  \"No more tries can be bought for this stage today.\"");
		game.Click(Dialog + "/OKBtn");
		Assert.Equal(280, Shops.Int(Shops.Player(game), "StoreCoin"));

		// The dialog shown again with tries to buy (a new day's) takes OK back.
		DataStore.player.GetQuestInfo(1001005).lastBuyTime = 0;
		RecoverDialogView.CreateRecoverQuestCnt(1001005);
		game.Run(1f);
		Shops.Shows(game, Dialog + "/ChargeCountLbl  \"Tries you can buy today: 2\"");
		// The OK button's collider is enabled again, so it can be pressed.
		Assert.True(game.Find(Dialog + "/OKBtn").GetComponent<Collider>().enabled);
	}

	[Fact]
	public void NoRefillsLeftTodaySendsThePlayerToTheChargePage()
	{
		using var game = Shops.StartWith(info => info["RecoverTimes"] = new JsonObject { ["AP"] = Used(Today(), 0) });
		const string Dialog = "UI Root/RecoverDialogSp(Clone)";
		RecoverDialogView.CreateRecoerSp();
		game.Run(1f);
		Shops.Shows(game, Dialog + "/ChargeCountLbl  \"No stamina refills left today.\"");
		// The message box offers the charge page. OK opens the store's charge page and closes the
		// refill dialog, and gems stay at 300.
		Shops.Shows(game, "SimpleMsgBox/MsgLbl  \"No Stamina refills left today; a higher VIP level gives more. Go to the charge page?\"");
		game.Click("SimpleMsgBox/OkBtn", 3f);
		Shops.Shows(game, "UI Root/StoreView(Clone)/ChargePage/Grid/coins_60/CostLbl  \"NT$ 30\"");
		Assert.DoesNotContain(Dialog, game.Screen);
		Assert.Equal(300, Shops.Int(Shops.Player(game), "StoreCoin"));
	}

	[Fact]
	public void TooFewGemsAsksForTheChargePageAndBuysNothing()
	{
		using var game = Shops.StartWith(info =>
		{
			info["StoreCoin"] = 5;
			info["TotalCharge"] = 0;
			// Only 5 gems, no charge total, and an empty explore bar whose refill time is twelve
			// 600-second steps ahead.
			info["EPRefillTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 12 * 600;
		});
		const string Dialog = "UI Root/RecoverDialogExplore(Clone)";
		game.Click("MainUI/FuncBtns/Town", 3f);
		game.Click("ExplorePanel(Clone)/Explore", 2f);
		game.Click("ExploreBtnObj");
		// The message asks for 5 more gems than the player's 5, so the explore refill costs 10.
		Shops.Shows(game, "SimpleMsgBox/MsgLbl  \"Explore tries needs 5 more gems. Go to the charge page?\"");
		game.Click("SimpleMsgBox/CancelBtn");
		// OK in the dialog after Cancel only asks again. No RecoverTimes record is created, and
		// gems stay at 5.
		game.Click(Dialog + "/OKBtn");
		Shops.Shows(game, "SimpleMsgBox/MsgLbl  \"Explore tries needs 5 more gems. Go to the charge page?\"");
		Assert.Null(Shops.Player(game).Info["RecoverTimes"]);
		Assert.Equal(5, Shops.Int(Shops.Player(game), "StoreCoin"));
	}

	[Fact]
	public void AHigherVipLevelGivesMoreRefillsAndYesterdaysCountStartsAfresh()
	{
		using var game = Shops.StartWith(info =>
		{
			info["TotalCharge"] = 500;
			info["Level"] = 20;
			info["pvpRemainTimes"] = 0;
			info["PVPRemainTimeUpdateTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// Yesterday's AP and PVP entries had nothing left, but they start afresh today. The
			// skill-point entry from today keeps its 1 left.
			info["RecoverTimes"] = new JsonObject { ["AP"] = Used(Today(-1), 0), ["PVP"] = Used(Today(-1), 0), ["SkillPoint"] = Used(Today(), 1) };
		});
		RecoverDialogView.CreateRecoerSp();
		game.Run(1f);
		// At this VIP level, the new day gives 6 stamina refills.
		Shops.Shows(game, "UI Root/RecoverDialogSp(Clone)/ChargeCountLbl  \"Stamina refills left today: 6\"");
		game.Click("UI Root/RecoverDialogSp(Clone)/CloseBtn");

		RecoverDialogView.CreateSkillPoint();
		game.Run(1f);
		Shops.Shows(game, "UI Root/RecoverDialogSkillPoint(Clone)/ChargeCountLbl  \"Skill point refills left today: 1\"");
		Shops.Shows(game, "UI Root/RecoverDialogSkillPoint(Clone)/CostLbl  \"20\"");
		game.Click("UI Root/RecoverDialogSkillPoint(Clone)/CloseBtn");

		const string Dialog = "UI Root/RecoverDialogPVP(Clone)";
		game.Click("MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/PvpBtn", 2f);
		// With no arena challenges left, a challenge opens the PVP refill dialog: 3 refills left
		// at 10 gems. Buying one adds 5 challenges, leaves 2 refills and 290 gems, and the client
		// copy also shows 5.
		game.Click("RankTabTemplate(Clone)/grid/RowTemplate(Clone)/ChallengeBtn");
		Shops.Shows(game, Dialog + "/ChargeCountLbl  \"Arena refills left today: 3\"");
		Shops.Shows(game, Dialog + "/CostLbl  \"10\"");
		game.Click(Dialog + "/OKBtn");
		var player = Shops.Player(game);
		Assert.Equal(0 + 5, Shops.Int(player, "pvpRemainTimes"));
		Assert.Equal(2, (int)player.Info["RecoverTimes"]["PVP"]["Times"]);
		Assert.Equal(290, Shops.Int(player, "StoreCoin"));
		Assert.Equal(5, DataStore.player.PVPRemainTimes);
	}
}
