// The contest: the contest menu, the PvP arena and the trial tower; and the rules they rest on.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own Harness and disposes it. Tests drive the game by clicks on screen paths
/// and runs of game time, then check the screen text, the server's stored player and the client's
/// DataStore.
/// </summary>
public class ContestTests
{
	/// <summary>The seed's player at the contests' levels (ConstantTab 40 and 41).</summary>
	internal const string Device = "contest-device";

	/// <summary>
	/// Reads the server-side record, found by Login.hashAccountId of the device id; tests set it up
	/// and check it alongside the client's DataStore.player.
	/// </summary>
	internal static Player Me(Harness game) { return game.Server.State.Players[Login.hashAccountId(Device)]; }

	/// <summary>The contest player logged in on Home, at noon; setUp may change its server state first.</summary>
	internal static Harness StartContest(Action<Player> setUp = null)
	{
		var game = Harness.StartAtLogo(Device);
		// setUp runs after the harness starts at the logo but before it runs to the main screen,
		// so its changes are already on the server when the login loads the player.
		if (setUp != null) setUp(Me(game));
		game.RunUntilMain();
		// Noon today, so the arena's weekly closing (Sunday from 20:00) is not met whenever the tests run.
		DataStore.serverTime = new DateTimeOffset(DateTime.UtcNow.Date.AddHours(12)).ToUnixTimeSeconds();
		return game;
	}

	/// <summary>The row of a list (an active child of the object at listPath) that shows the text.</summary>
	static GameObject Row(Harness game, string listPath, string text)
	{
		// Looks only at the list's direct children, skips inactive ones, and matches a row when
		// any label anywhere under it shows exactly the text; a missing list or row fails with the
		// screen text in the message.
		var list = game.Find(listPath);
		Assert.True(list != null, "no " + listPath + " on the screen:\n" + game.Screen);
		foreach (Transform row in list.transform)
			if (row.gameObject.activeInHierarchy && row.GetComponentsInChildren<UILabel>().Any(label => label.text == text))
				return row.gameObject;
		throw new Xunit.Sdk.XunitException("no row showing " + text + " in " + listPath + ":\n" + game.Screen);
	}

	static void Click(Harness game, GameObject row, string child)
	{
		// Clicks a child found by its path under the row, then runs one second of game time so the
		// click's replies reach the screen; a wrong child path throws a NullReferenceException
		// here.
		TextScreen.Click(row.transform.Find(child).gameObject);
		game.Run(1f);
	}

	/// <summary>
	/// Wall-clock seconds, unlike DataStore.serverTime, which StartContest pins to noon; tests
	/// stamp the seeded UpdateTime fields with it.
	/// </summary>
	static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	/// <summary>Runs the battle until its result screen shows the text.</summary>
	internal static void FightUntil(Harness game, string text)
	{
		// Fails with the screen text if the text is not shown within the limit of 900 passed to
		// RunUntil; the two more seconds let the result screen finish appearing before the test
		// reads it.
		Assert.True(game.RunUntil(() => game.Screen.Contains(text), 900f), game.Screen);
		game.Run(2f);
	}

	[Fact]
	public void TheContestMenuOpensTheArenaWhereAChallengeIsFoughtToItsResult()
	{
		using var game = StartContest();
		Assert.Contains("MainUI/SPLbl  \"68/68\"", game.Screen); // level 20's stamina (playerBase)
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/PvpBtn", 2f);
		var screen = game.Screen;
		// A fresh day gives 5 arena tries and the player is ranked 12; the opponents' order is
		// checked by where their names fall in the screen text.
		Assert.Contains("\"Tries left today: 5\"", screen);
		Assert.Contains("RankTabTemplate(Clone)/RankLabel  \"Rank 12\"", screen);
		Assert.True(screen.IndexOf("\"Red Beard\"") < screen.IndexOf("\"Sea Witch\"") && screen.IndexOf("\"Sea Witch\"") < screen.IndexOf("\"Old Salt\""), screen);

		game.Click("PvpPanel(Clone)/ReportTab");
		screen = game.Screen;
		// Red Beard's win over the player is listed ahead of the player's win over Sea Witch.
		Assert.True(screen.IndexOf("Ching Shih lost to Red Beard") < screen.IndexOf("Sea Witch lost to Ching Shih"), screen);

		game.Click("PvpPanel(Clone)/RewardBtn");
		game.Click("PvpRewardPanel(Clone)/RankTab");
		var reward = Row(game, "PvpRewardPanel(Clone)/RankTab/RankList", "Reach rank 100");
		// A player at rank 12 can claim the rank-100 reward; claiming it marks the row Received,
		// adds 100 to the server's GotRankPresents and leaves two of item 10201001 on the client.
		Click(game, reward, "GetRewardBtn");
		Assert.Equal("Received", reward.transform.Find("GetRewardLabel").GetComponent<UILabel>().text);
		Assert.Contains(100, Me(game).Info["GotRankPresents"].AsArray().Select(rank => (int)rank));
		Assert.Equal(2, DataStore.player.GetItemNum(10201001));
		game.Click("PvpRewardPanel(Clone)/CloseBtn");
		game.Click("PvpPanel(Clone)/RankTab");

		// Red Beard's team view lists a Deckhand in member slot 1 and a power of 1460.
		Click(game, Row(game, "RankTabTemplate(Clone)/grid", "Red Beard"), "ViewTeamBtn");
		Assert.Contains("Members/memberObjects/1/MemberName  \"Deckhand\"", game.Screen);
		Assert.Contains("PvpMemberPanel(Clone)/BattlePowerLabel  \"Power 1460\"", game.Screen);
		game.Click("PvpMemberPanel(Clone)/CloseBtn");

		// Beating Sea Witch swaps ranks: the player goes from 12 to 7 and Sea Witch's row then
		// shows 12; the win gives 10 prestige and the tries drop from 5 to 4.
		Click(game, Row(game, "RankTabTemplate(Clone)/grid", "Sea Witch"), "ChallengeBtn");
		FightUntil(game, "PvpResult/PirateCoinLabel  \"");
		// The fight runs in the PvpBattle level; OK leaves it, with five seconds to get back to
		// the arena panel.
		Assert.Equal("PvpBattle", Application.loadedLevelName);
		Assert.Contains("PvpResult/PrestigeLabel  \"10\"", game.Screen);
		Assert.Contains("PvpResult/RankLabel  \"7\"", game.Screen);
		game.Click("PvpResult/OkBtn", 5f);
		screen = game.Screen;
		Assert.Contains("\"Tries left today: 4\"", screen);
		Assert.Contains("RankTabTemplate(Clone)/RankLabel  \"Rank 7\"", screen);
		Assert.Equal("12", Row(game, "RankTabTemplate(Clone)/grid", "Sea Witch").transform.Find("RankLabel").GetComponent<UILabel>().text);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheReportTabChosenBeforeTheRankListArrivesShowsOnlyTheReports()
	{
		using var game = StartContest();
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		// The panel opens with no time to run, so after the one frame below the rank list has been
		// asked for but not answered when the Report tab is chosen.
		game.Click("ContestPanel(Clone)/PvpBtn", 0f);
		game.Run(EngineLoop.FrameTime); // the panel's start asks for the rank list
		game.Click("PvpPanel(Clone)/ReportTab", 2f);
		Assert.Contains("Ching Shih lost to Red Beard", game.Screen);
		// The rank list arrives during the two seconds after the tab change, yet none of it is
		// drawn over the reports; it appears only once the Rank tab is chosen again.
		Assert.Null(game.Find("RankTabTemplate(Clone)"));
		game.Click("PvpPanel(Clone)/RankTab");
		Assert.Contains("RankTabTemplate(Clone)/RankLabel  \"Rank 12\"", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheTrialTowerClearsKnownFloorsAtOnceAndFightsTheNextToItsResult()
	{
		using var game = StartContest();
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/TrialBtn", 2f);
		// A fresh day gives the seeded player tier B and 3 tries.
		Assert.Contains("\"Today's tier: B\"", game.Screen);
		Assert.Contains("\"Tries left today: 3\"", game.Screen);

		game.Click("TrialMainPanel(Clone)/StartTrialBtn");
		// Floors the player has cleared before are cleared at once: floor 1 gives 10 crystals,
		// floor 2 brings the total to 30, and a treasure box is then offered.
		Assert.Contains("LevelLable  \"Floor 1\nCleared at once\"", game.Screen);
		game.Click("TrialSelectPanel(Clone)/Easy/StartBtn");
		Assert.Contains("TrialVictory/CrystalAmountLabel  \"10\"", game.Screen);
		game.Click("TrialVictory/OkBtn");
		game.Click("TrialSelectPanel(Clone)/Normal/StartBtn");
		Assert.Contains("CrystalCountLabel  \"Crystals: 30\"", game.Screen);
		game.Click("TrialVictory/OkBtn");
		// Three seconds for the box to open before its item label is read; OK then closes the
		// reward panel.
		game.Click("TrialRewardPanel(Clone)/Box1/treasureCollider", 3f);
		Assert.Contains("GetItemLabel  \"Got Stamina Potion x1\"", game.Screen);
		game.Click("TrialRewardPanel(Clone)/OkBtn");
		Assert.Null(game.Find("TrialRewardPanel(Clone)"));

		// Floor 3 is past the seeded record, so it must be fought; the win gives 30 crystals for
		// 60 in all, moves on to floor 4 and raises the stored record under key "2" to 3.
		Assert.Contains("LevelLable  \"Floor 3\nBattle needed\"", game.Screen);
		game.Click("TrialSelectPanel(Clone)/Hard/StartBtn");
		FightUntil(game, "TrialVictory/OkBtn");
		Assert.Equal("TrialBattle", Application.loadedLevelName);
		Assert.Contains("TrialVictory/CrystalAmountLabel  \"30\"", game.Screen);
		game.Click("TrialVictory/OkBtn", 5f);
		Assert.Contains("LevelLable  \"Floor 4\nBattle needed\"", game.Screen);
		Assert.Contains("CrystalCountLabel  \"Crystals: 60\"", game.Screen);
		Assert.Equal(3, (int)Me(game).Info["InfiniteBattleTopRecordsForever"]["2"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void EachContestStaysLockedBelowItsLevel()
	{
		// At level 15 the trial tower is refused with a level-20 message, but the arena still
		// opens.
		using var game = Harness.Start(player => player.Info["Level"] = 15);
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/TrialBtn");
		Assert.Contains("mMsgLbl  \"Opens at level 20.\"", game.Screen);
		Assert.Null(game.Find("TrialMainPanel(Clone)"));
		game.Click("ContestPanel(Clone)/PvpBtn", 2f);
		Assert.NotNull(game.Find("PvpPanel(Clone)"));
		// Once the arena panel is up, the contest menu's Trial button is no longer on the screen.
		Assert.Null(game.Find("ContestPanel(Clone)/TrialBtn"));
	}

	[Fact]
	public void TheArenaClosesOnSundayEveningAndItsCountdownCountsToThatHour()
	{
		using var game = StartContest();
		// Sunday 2024-01-07 21:00 UTC: past ConstantTab 86 (Sunday) at 87 (20:00).
		DataStore.serverTime = new DateTimeOffset(2024, 1, 7, 21, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds();
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		Assert.Contains("PvPCountDownLbl  \"Arena reset in 6d 22h\"", game.Screen);
		game.Click("ContestPanel(Clone)/PvpBtn", 2f);
		// At 21:00 on a Sunday the arena is past its weekly closing, so its panel shows the closed
		// board and no rank list; switching to the Report tab removes the board.
		Assert.Contains("StopPvpBoard/StopPvpLabel", game.Screen);
		Assert.Null(game.Find("RankTabTemplate(Clone)"));
		game.Click("PvpPanel(Clone)/ReportTab");
		Assert.Null(game.Find("StopPvpBoard"));
	}

	[Fact]
	public void ArenaRewardsFollowTheFinalRankBandTodaysScoreAndTheRanksReached()
	{
		// With 60 points today, stamped now, the 20- and 60-point rewards are open and the
		// 100-point one is not; claiming the 20-point one leaves six of item 10101001 on the
		// client.
		using var game = StartContest(player => { player.Info["Score"] = 60; player.Info["scoreUpdateTime"] = Now; });
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/PvpBtn", 2f);
		game.Click("PvpPanel(Clone)/RewardBtn");
		// A reward counts as open when its button's collider is enabled.
		Func<GameObject, bool> open = row => row.transform.Find("GetRewardBtn").GetComponent<Collider>().enabled;
		Assert.True(open(Row(game, "ScoreList", "60 points today")));
		Assert.False(open(Row(game, "ScoreList", "100 points today")));
		Click(game, Row(game, "ScoreList", "20 points today"), "GetRewardBtn");
		Assert.Equal("Received", Row(game, "ScoreList", "20 points today").transform.Find("GetRewardLabel").GetComponent<UILabel>().text);
		Assert.Equal(6, DataStore.player.GetItemNum(10101001));

		game.Click("PvpRewardPanel(Clone)/PrestigeTab");
		Assert.Contains("\"[00FF00]2-10[-]\"", game.Screen);
		Assert.Contains("\"11-50\"", game.Screen);
		Assert.Contains("\"51 and below\"", game.Screen);

		game.Click("PvpRewardPanel(Clone)/RankTab");
		// Among the ranks-reached rewards, rank 100 is open to the player at rank 12 and rank 10
		// is not; rank 500 is closed as well.
		Assert.False(open(Row(game, "RankList", "Reach rank 500")));
		Assert.True(open(Row(game, "RankList", "Reach rank 100")));
		Assert.False(open(Row(game, "RankList", "Reach rank 10")));
	}

	[Fact]
	public void TheTrialTowerDoesNotStartWithoutATryLeftToday()
	{
		using var game = StartContest(player =>
		{
			// With no tries left, stamped now, the tower's main panel shows 0 and its start is
			// refused with a message, opening no floor panel.
			player.Info["InfiniteBattleRemainContines"] = 0;
			player.Info["InfiniteBattleRemainContinesUpdateTime"] = Now;
		});
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/TrialBtn", 2f);
		Assert.Contains("\"Tries left today: 0\"", game.Screen);
		game.Click("TrialMainPanel(Clone)/StartTrialBtn");
		Assert.Contains("mMsgLbl  \"No tries left today.\"", game.Screen);
		Assert.Null(game.Find("TrialSelectPanel(Clone)"));
	}

	[Fact]
	public void TrialBuffsCostTheirCrystalsAndAreRefusedWithoutEnough()
	{
		// With 12 crystals, Strength is refused and no buff is stored, while Vitality is bought
		// for +5% health, leaving 2 crystals, so it cost 10.
		using var game = StartContest(player => { player.Info["Crystal"] = 12; player.Info["CrystalUpdateTime"] = Now; });
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/TrialBtn", 2f);
		game.Click("TrialMainPanel(Clone)/StartTrialBtn");
		game.Click("TrialSelectPanel(Clone)/AddBuffBtn");
		Click(game, Row(game, "TrialBuffPanel(Clone)/grid", "Strength"), "Background");
		Assert.Contains("mMsgLbl  \"Not enough crystals.\"", game.Screen);
		Assert.Null(Me(game).Info["InfiniteBattleBuffEffect"]);
		Click(game, Row(game, "TrialBuffPanel(Clone)/grid", "Vitality"), "Background");
		Assert.Contains("TrialBuffPanel(Clone)/CrystalLabel  \"Crystals: 2\"", game.Screen);
		Assert.Contains("TrialBuffPanel(Clone)/HpLabel  \"+5%\"", game.Screen);
	}

	[Fact]
	public void TheTrialRankingShowsEachTierTodayOrYesterdayWithThePlayersOwnFloor()
	{
		// A top floor of 4 today ranks the player second on the main panel; the first ranking
		// shown has Old Salt at No.1, and tier B's has the player at No.2 on floor 4.
		using var game = StartContest(player => { player.Info["InfiniteBattleTopFloor"] = 4; player.Info["InfiniteBattleTopFloorUpdateTime"] = Now; });
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/TrialBtn", 2f);
		Assert.Contains("NowRank  \"Rank today: 2\"", game.Screen);
		game.Click("TrialMainPanel(Clone)/RankBtn", 2f);
		Assert.Equal("No.1", Row(game, "TrialRankPanel(Clone)/grid", "Old Salt").transform.Find("RankLabel").GetComponent<UILabel>().text);
		game.Click("TrialRankPanel(Clone)/TabB");
		var self = Row(game, "TrialRankPanel(Clone)/grid", "Ching Shih");
		Assert.Equal("No.2", self.transform.Find("RankLabel").GetComponent<UILabel>().text);
		Assert.Equal("Floor 4", self.transform.Find("FloorLabel").GetComponent<UILabel>().text);
		// Switches to yesterday's ranking, where the player reached floor 2; the button then reads
		// Today, to switch back.
		game.Click("TrialRankPanel(Clone)/LastDayRankBtn");
		Assert.Equal("Floor 2", Row(game, "TrialRankPanel(Clone)/grid", "Ching Shih").transform.Find("FloorLabel").GetComponent<UILabel>().text);
		Assert.Contains("LastDayRankBtn  \"Today\"", game.Screen);
		Click(game, Row(game, "TrialRankPanel(Clone)/grid", "Red Beard"), "ViewPartyBtn");
		Assert.Contains("Members/PlayerLabel  \"Red Beard\"", game.Screen);
	}

	[Fact]
	public void ALostTrialBattleCostsATryAndShowsTheFloorReachedAndTheTriesLeft()
	{
		using var game = StartContest(player =>
		{
			// An empty record means no floor is cleared at once, so floor 1 must be fought, and
			// the team set below loses it.
			player.Info["InfiniteBattleTopRecordsForever"] = new JsonObject();
			player.Info["Team"] = new JsonArray(4, 0, 0, 0, 0, 0); // the cook alone, at level 1
			player.Data["cards"]["4"]["Lv"] = 1;
		});
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/TrialBtn", 2f);
		game.Click("TrialMainPanel(Clone)/StartTrialBtn");
		Assert.Contains("LevelLable  \"Floor 1\nBattle needed\"", game.Screen);
		game.Click("TrialSelectPanel(Clone)/Easy/StartBtn");
		FightUntil(game, "TrialEnd/OkBtn");
		// The loss reaches no floor today and uses one of the three tries, leaving 2; the tower is
		// back at floor 1, and its main panel shows the same 2 tries.
		Assert.Contains("TrialEnd/TitleLabel1  \"Floor today: 0\"", game.Screen);
		Assert.Contains("TrialEnd/TitleLabel3  \"Tries left today: 2\"", game.Screen);
		game.Click("TrialEnd/OkBtn", 5f);
		Assert.Contains("LevelLable  \"Floor 1\nBattle needed\"", game.Screen);
		game.Click("MainUI/backTitleRoot/backBtn");
		Assert.Contains("ChallengeCount  \"Tries left today: 2\"", game.Screen);
	}

	[Fact]
	public void AWinOverALowerRankedOpponentKeepsTheRankButEarnsItsPoints()
	{
		using var game = StartContest();
		game.Click("UI Root/MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/PvpBtn", 2f);
		// Old Salt ranks below the player, so the win keeps rank 12 but gives 20 points today,
		// which opens the 20-point reward.
		Click(game, Row(game, "RankTabTemplate(Clone)/grid", "Old Salt"), "ChallengeBtn");
		// At VIP 2 the fight, once worked out, may be skipped to its result: its Skip, off at the start, comes on.
		Func<bool?> skip = () => game.Find("BattleUI/Commands/SkipBtn")?.GetComponent<UIButton>().isEnabled;
		// Waits up to 60 for Skip to be shown disabled, then up to 60 more for it to be enabled,
		// failing with the screen text.
		Assert.True(game.RunUntil(() => skip() == false, 60f) && game.RunUntil(() => skip() == true, 60f), game.Screen);
		// Zero seconds, so that FightUntil does the waiting for the result screen.
		game.Click("BattleUI/Commands/SkipBtn", 0f);
		FightUntil(game, "PvpResult/PirateCoinLabel  \"");
		Assert.Contains("PvpResult/RankLabel  \"12\"", game.Screen);
		Assert.Contains("PvpResult/ScoreLabel  \"20\"", game.Screen);
		game.Click("PvpResult/OkBtn", 5f);
		Assert.Contains("RankTabTemplate(Clone)/RankLabel  \"Rank 12\"", game.Screen);
		Assert.Contains("RankTabTemplate(Clone)/ScoreLabel  \"Score today 20\"", game.Screen);
		game.Click("PvpPanel(Clone)/RewardBtn");
		Assert.True(Row(game, "ScoreList", "20 points today").transform.Find("GetRewardBtn").GetComponent<Collider>().enabled);
	}
}
