// The quest list and its rewards, a stage's detail (allies, battle preparation, items,
// sweep), the town and sea exploration, story playback and weather, the level-up and battle power popups;
// and the rules they rest on.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own game, drives it only by clicking printed screen paths, and then checks
/// two things: the printed screen, and the server's own record of the player. A passing test
/// therefore shows that the client and the server agree.
/// </summary>
public class QuestTests
{
	/// <summary>
	/// This is the printed-path prefix of the quest panel's page buttons. It is joined with a
	/// button name such as StoryBtn, SpecialBtn or ActivityBtn to give a full path for
	/// Harness.Click.
	/// </summary>
	const string Pages = "UI Root/QuestPanel(Clone)/PagesRoot/";

	/// <summary>
	/// Current Unix time in seconds, used to place server timestamps relative to the moment the
	/// test runs. For example, Now - 43200 - 600 is twelve hours and ten minutes ago.
	/// </summary>
	static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	/// <summary>
	/// Looks up the server's record of the finished-tutorial player by the same hashed device id
	/// the game logs in with. Tests read and change this record directly, without going through the
	/// client.
	/// </summary>
	static Player SeedPlayer(Harness game) { return game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)]; }

	/// <summary>The finished player with its server state changed before it logs in, on the Main scene.</summary>
	static Harness StartWith(Action<JsonObject> change)
	{
		// Starting at the Logo scene runs nothing yet, so the change below reaches the server
		// state before the client logs in and downloads it.
		var game = Harness.StartAtLogo();
		change(SeedPlayer(game).Info);
		// This is the wait from Harness.RunUntilMain without its MainUI.instance check, allowed up
		// to 120 seconds. The assert prints the screen if the Main scene never settles.
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main" && ViewManager.instance.GetTopView() != null && !ViewManager.instance.GetTopView().IsLoading, 120f), game.Screen);
		// As in RunUntilMain, one more second runs before the test's first click.
		game.Run(1f);
		return game;
	}

	/// <summary>
	/// Goes from the Main scene's Home page to a story chapter's stage list in three clicks: the
	/// activity button, the story page, then the chapter tag, which is found by its id as its
	/// printed name.
	/// </summary>
	static void OpenChapter(Harness game, string tagID)
	{
		game.Click("buttonGoActivity", 3f);
		game.Click(Pages + "StoryBtn", 2f);
		game.Click(tagID, 2f);
	}

	/// <summary>
	/// Returns the server's quest-list entry for a stage. The entry is keyed by the stage id as a
	/// string, such as "1001005", and holds fields like Times.
	/// </summary>
	static JsonObject Quest(Harness game, int stageID) { return SeedPlayer(game).Table(GameServerStandIn.DataType.QUEST_LIST)[stageID.ToString()].AsObject(); }

	static int ItemNum(Harness game, int itemID)
	{
		// Adds up Num over every server item entry with this ID, so an item split over several
		// entries counts as one total. An item the player lacks gives 0.
		return SeedPlayer(game).Table(GameServerStandIn.DataType.ITEM_LIST).Where(pair => (int)pair.Value["ID"] == itemID).Sum(pair => (int)pair.Value["Num"]);
	}

	[Fact]
	public void TheQuestListShowsItsPagesChaptersAndStagesAndAChapterClearRewardIsClaimedOnce()
	{
		using var game = Harness.Start();
		game.Click("buttonGoActivity", 3f);
		Assert.Contains("ActivityGrid/3001/NameLabel  \"Weekend Regatta\"", game.Screen);
		Assert.Contains("ActivityGrid/3002/NameLabel  \"Treasure Hunt\"", game.Screen);
		// The activity list is filtered: this activity exists in the test's expectations but is
		// not shown.
		Assert.DoesNotContain("Winter Festival", game.Screen);

		game.Click(Pages + "StoryBtn", 2f);
		// Chapter 1001 carries the cleared mark and 1002 the new-stage mark; the chapter ids
		// double as the tags' printed names.
		Assert.Contains("TagGrid/1001/ClearSprite  sprite icon_stageclean_on", game.Screen);
		Assert.Contains("TagGrid/1002/NewStageSprite  sprite icon_new", game.Screen);
		game.Click("1001", 2f);
		// Stage 1-5 shows its stamina cost and one run left today, which the sweep test then
		// spends.
		Assert.Contains("QuestGrid/1001005/LevelLabel  \"SP 5  Runs left today: 1\"", game.Screen);
		Assert.Contains("QuestGrid/1001004/PerfectSprite  sprite icon_flag_off", game.Screen);

		game.Click("ClearRewardBtn");
		Assert.Contains("TitleLabel  \"Chapter Clear Reward\"", game.Screen);
		Assert.Contains("ItemGrid/0/Amount  \"x2\"", game.Screen);
		// Claiming writes chapter 1001 into the server's list of claimed clear rewards and brings
		// item 10901001 to 5. The button then switches to its claimed sprite and the claim button
		// is disabled.
		game.Click("GetRewardBtn");
		Assert.Equal(new[] { 1001 }, SeedPlayer(game).Info["GotQuestClearClearPresents"].AsArray().Select(id => (int)id));
		Assert.Equal(5, ItemNum(game, 10901001));
		Assert.Contains("ClearRewardBtn  sprite icon_clear_reward_got", game.Screen);
		Assert.False(game.Find("GetRewardBtn").GetComponent<UIButton>().isEnabled);
		game.AssertNoExceptions();
	}

	[Fact]
	public void ARewardIsOnlyOfferedWhenTheChapterQualifies()
	{
		using var game = Harness.Start();
		OpenChapter(game, "1001");
		// Stage 1-4 is cleared with rank 2: chapter 1 is cleared, not perfect.
		game.Click("PerfectClearRewardBtn");
		Assert.Contains("TitleLabel  \"Perfect Clear Reward\"", game.Screen);
		Assert.False(game.Find("GetRewardBtn").GetComponent<UIButton>().isEnabled);
		// The perfect reward stays out of reach. Chapter 1002 is not cleared, so its clear reward
		// can't be claimed either.
		game.Click("CloseBtn");
		game.Click("backBtn", 2f);
		game.Click("1002", 2f);
		game.Click("ClearRewardBtn");
		Assert.False(game.Find("GetRewardBtn").GetComponent<UIButton>().isEnabled);
		// Neither claimed-reward list exists on the server, so nothing was granted.
		Assert.Null(SeedPlayer(game).Info["GotPerfectQuestClearClearPresents"]);
		Assert.Null(SeedPlayer(game).Info["GotQuestClearClearPresents"]);
	}

	[Fact]
	public void TheServerGrantsAChapterRewardOnlyOnceAndOnlyForAClearedChapter()
	{
		using var game = Harness.Start();
		// These requests call the server directly, bypassing the disabled buttons, so the server's
		// own checks are what is tested. A perfect reward for an imperfect chapter and a clear
		// reward for an uncleared chapter both grant nothing.
		ServerProxy.getQuestPerfectClearReward(1001, (result, data) => { });
		// Each request gets a second of engine time for its reply before the state is read.
		game.Run(1f);
		ServerProxy.getQuestClearReward(1002, (result, data) => { });
		game.Run(1f);
		Assert.Null(SeedPlayer(game).Info["GotPerfectQuestClearClearPresents"]);
		Assert.Null(SeedPlayer(game).Info["GotQuestClearClearPresents"]);
		// Two claims for the cleared chapter 1001 leave the item at 5, the same as after the
		// single claim in the first test, so the second claim adds nothing.
		ServerProxy.getQuestClearReward(1001, (result, data) => { });
		game.Run(1f);
		ServerProxy.getQuestClearReward(1001, (result, data) => { });
		game.Run(1f);
		Assert.Equal(5, ItemNum(game, 10901001));
	}

	[Fact]
	public void TheNextChapterOpensOnlyOnceTheLastStageOfTheCurrentOneIsCleared()
	{
		// LastClearTagNum is set to 4 on the server before login. Chapter 1001 still lists its
		// stage 5, and no second chapter appears.
		using var game = StartWith(info => info["LastClearTagNum"] = 4);
		OpenChapter(game, "1001");
		Assert.Contains("QuestGrid/1001005", game.Screen);
		game.Click("backBtn", 2f);
		Assert.Contains("TagGrid/1001/NewStageSprite  sprite icon_new", game.Screen);
		Assert.DoesNotContain("Chapter 2", game.Screen);
	}

	[Fact]
	public void ALockedChapterAndAChapterAboveThePlayersLevelStayClosed()
	{
		using var game = Harness.Start();
		game.Click("buttonGoActivity", 3f);
		game.Click(Pages + "SpecialBtn", 2f);
		Assert.Contains("TagGrid/2002/LevelLabel  \"This chapter is locked.\"", game.Screen);
		// Clicking the locked tag only repeats the lock message, and no stage grid opens.
		game.Click("2002", 1f);
		Assert.Contains("\"This chapter is locked.\"", game.Screen);
		Assert.DoesNotContain("QuestGrid/2002001", game.Screen);
		game.Click("2001", 2f);
		Assert.Contains("QuestGrid/2001002/NameLabel  \"Ghost Ship 2\"", game.Screen);

		game.Click(Pages + "ActivityBtn", 2f);
		// The player is below level 10, so activity 3002 refuses with the level message, while
		// 3001 opens.
		game.Click("3002", 1f);
		Assert.Contains("\"You must be level 10.\"", game.Screen);
		Assert.DoesNotContain("Hunt: Beach", game.Screen);
		game.Click("3001", 2f);
		Assert.Contains("ActivityGrid/3001002/NameLabel  \"Regatta Final\"", game.Screen);
	}

	[Fact]
	public void SweepingAClearedStageGrantsItsRewardsLevelsUpAndUsesTheDaysRun()
	{
		using var game = Harness.Start();
		OpenChapter(game, "1001");
		game.Click("1001005", 2f);
		// One run remains today before the sweep.
		Assert.Contains("ChallengeCountLabel  \"Runs left today: 1\"", game.Screen);
		game.Click("SweepBtn", 1f);
		var screen = game.Screen;
		// A single sweep shows several results together: 200 exp, one reward item, the level-up
		// from 5 to 6, and a power-gain popup. The server records one run, level 6 and one of item
		// 10901002.
		Assert.Contains("SweepRewardPanel(Clone)/Exp  \"200\"", screen);
		Assert.Contains("SweepRewardPanel(Clone)/rewardGrid/ItemPrefab(Clone)/Amount  \"1\"", screen);
		Assert.Contains("LevelUp(Clone)/myOldLv  \"5\"", screen);
		Assert.Contains("LevelUp(Clone)/myNewLv  \"6\"", screen);
		Assert.Contains("BattlePowerValueUI(Clone)/InfoLbl  \"[ffdd55]Power +", screen);
		Assert.Equal(1, (int)Quest(game, 1001005)["Times"]);
		Assert.Equal(6, (int)SeedPlayer(game).Info["Level"]);
		Assert.Equal(1, ItemNum(game, 10901002));
		// The power popup is gone three seconds later.
		game.Run(3f);
		Assert.DoesNotContain("BattlePowerValueUI", game.Screen);

		// The day's only run is used: the server refuses a second sweep and the stage shows no run left.
		game.Click("okBtn");
		// With the day's run spent, the sweep opens the quest-tries refill dialog instead, and
		// Times on the server stays at 1.
		game.Click("SweepBtn", 1f);
		Assert.Equal(1, (int)Quest(game, 1001005)["Times"]);
		game.Click("RecoverDialogQuestCnt(Clone)/CloseBtn");
		game.Click("CloseBtn", 1f);
		Assert.Contains("ChallengeCountLabel  \"Runs left today: 0\"", game.Screen);
		game.Click("UI Root/QuestStageDetailPanel(Clone)/CloseBtn", 2f);
		// Clicking a stage with no runs left opens the refill dialog, not the stage detail.
		game.Click("1001005", 2f);
		Assert.Contains("RecoverDialogQuestCnt(Clone)/RecoverCountLbl", game.Screen);
		Assert.Null(game.Find("QuestStageDetailPanel(Clone)"));
	}

	[Fact]
	public void AStageNeedsTheStaminaItCostsAndSweepNeedsRankThree()
	{
		using var game = Harness.Start();
		OpenChapter(game, "1001");
		// Stage 1-4 costs more stamina than the player has, so the stamina refill dialog opens
		// instead of the detail panel.
		game.Click("1001004", 2f);
		Assert.Contains("RecoverDialogSp(Clone)/ChargeCountLbl", game.Screen);
		Assert.Null(game.Find("QuestStageDetailPanel(Clone)"));
		game.Click("UI Root/RecoverDialogSp(Clone)/CloseBtn");
		game.Click("1001003", 2f);
		// Cleared stage 1-3 can be swept, but 1002001, in the uncleared chapter 1002, has its
		// sweep button disabled.
		Assert.True(game.Find("SweepBtn").GetComponent<UIButton>().isEnabled);
		game.Click("UI Root/QuestStageDetailPanel(Clone)/CloseBtn", 1f);
		game.Click("backBtn", 2f);
		game.Click("1002", 2f);
		game.Click("1002001", 2f);
		Assert.False(game.Find("SweepBtn").GetComponent<UIButton>().isEnabled);
	}

	[Fact]
	public void BattlePreparationHiresAnAllyLeavesAnItemBehindAndPlaysTheStoryBeforeTheStage()
	{
		using var game = Harness.Start();
		OpenChapter(game, "1002");
		game.Click("1002001", 2f);
		// Battle preparation opens with the leader skill and the default ally, Mara Reed.
		game.Click("MercenaryBtn", 3f);
		Assert.Contains("BattlePrepareUI(Clone)/LeaderSkillNameLabel  \"Captain's Resolve\"", game.Screen);
		Assert.Contains("MercenaryPosObj/CharacterItemObj(Clone)/nameLabel  \"Mara Reed\"", game.Screen);

		game.Click("mercenaryBtn", 3f);
		Assert.Contains("myGrid/0/nameLabel  \"Mara Reed\"", game.Screen);
		Assert.Contains("myGrid/1/lastOnlineTimeLabel  \"3 days ago\"", game.Screen);
		// Hiring the second listed ally replaces the ally skill with that ally's own skill.
		game.Click("UI Root/MercenaryUI(Clone)/myGrid/1/hireBtn", 2f);
		Assert.Contains("MercenarySkillNameLabel  \"Deckhand's Grit\"", game.Screen);

		game.Click("ItemBtn", 2f);
		Assert.Contains("itemGrid/10102001/IconNum  \"3/3\"", game.Screen);
		// Toggling item 10102001 off leaves it behind. After going back, only 10901001 remains in
		// the battle's item grid.
		game.Click("UI Root/BattleItemUI(Clone)/itemGrid/10102001/Toggle");
		game.Click("backBtn", 2f);
		Assert.Contains("itemUIController/itemGrid/10901001", game.Screen);
		Assert.DoesNotContain("itemUIController/itemGrid/10102001", game.Screen);

		// The three story lines play before the stage. The server records the stage only after the
		// last line is clicked, so Data["stage"] stays null while any line is still showing.
		game.Click("goToBattleBtn", 3f);
		foreach (var line in new[] { "Captain, the fog is thick as soup.", "Keep her steady, we sail on.", "Somewhere in the fog, a bell tolls." })
		{
			Assert.Contains("StoryPanel(Clone)/StoryLabel  \"" + line + "\"", game.Screen);
			Assert.Null(SeedPlayer(game).Data["stage"]);
			game.Click("StoryPanel(Clone)");
		}
		Assert.True(game.RunUntil(() => SeedPlayer(game).Data["stage"] != null), game.Screen);
		Assert.Equal(1002001, (int)SeedPlayer(game).Data["stage"]);
	}

	[Fact]
	public void TheTownExploresTheSeaFindingAnIslandAnItemAndCoinsAndTheIslandIsListed()
	{
		using var game = Harness.Start();
		game.Click("UI Root/MainUI/FuncBtns/Town", 3f);
		Assert.Contains("ExplorePanel(Clone)/ExploreApLabel  \"Explore 12/12\"", game.Screen);
		Assert.Contains("WeatherRoot(Clone)/MistRootObj/Mist0  sprite Mist_Sea", game.Screen);
		// The mist takes its own colour from the weather table, not the overlay's.
		Assert.Equal(new Color32(220, 225, 235, 120), (Color32)game.Find("MistRootObj/Mist0").GetComponent<UISprite>().color);
		// The found-island button is absent until an island has been found.
		Assert.Null(game.Find("Myst"));
		game.Click("Explore", 2f);
		// The test expects a fixed order of finds from three clicks: an island, then one Black
		// Pearl on the server, then coins. The server's exploreCount reaches 3.
		game.Click("ExploreBtnObj", 2f);
		Assert.Contains("ExploreQuestPanel(Clone)/QuestName  \"Misty Isle\"", game.Screen);
		game.Click("OkBtn");
		game.Click("ExploreBtnObj", 2f);
		Assert.Contains("ExploreItemPanel(Clone)/ItemName  \"[238CEB]Black Pearl[-]\"", game.Screen);
		Assert.Equal(1, ItemNum(game, 10901003));
		game.Click("OkBtn");
		game.Click("ExploreBtnObj", 1.5f);
		Assert.Contains("ExploreResultPanel(Clone)/TitleLabel  \"Found a little\"", game.Screen);
		Assert.Equal(3, (int)SeedPlayer(game).Data["exploreCount"]);
		game.Run(2f);

		game.Click("backBtn", 2f);
		// The found island now marks the Myst button. Its stage lists at SP 3, and its detail has
		// no sweep button.
		Assert.Contains("ExplorePanel(Clone)/MystRemind  sprite Remind", game.Screen);
		game.Click("Myst", 3f);
		Assert.Contains("QuestGrid/4001001/LevelLabel  \"SP 3\"", game.Screen);
		game.Click("4001001", 2f);
		Assert.Contains("QuestStageDetailPanel(Clone)/StageNameLabel  \"Misty Isle\"", game.Screen);
		Assert.DoesNotContain("SweepBtn", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AnIslandStaysListedForTwelveHoursAfterItIsFound()
	{
		// Two islands were found just over and just under twelve hours (43200 seconds) ago.
		// 4001001, found 12h10m ago, has dropped off the list; 4001002, found 11h50m ago, remains.
		using var game = StartWith(info => info["Explore"] = new JsonObject { ["Stage"] = new JsonObject { ["4001001"] = Now - 43200 - 600, ["4001002"] = Now - 43200 + 600 } });
		game.Click("UI Root/MainUI/FuncBtns/Town", 3f);
		game.Click("Myst", 3f);
		Assert.Contains("QuestGrid/4001002/NameLabel  \"Whispering Isle\"", game.Screen);
		Assert.DoesNotContain("Misty Isle", game.Screen);
	}

	[Fact]
	public void AutoExploreGoesOnUntilTheExplorePointsRunOut()
	{
		// The refill time is 9×600−300 = 5,100 seconds ahead, which the explore label reads as 3
		// of 12 points.
		using var game = StartWith(info => info["EPRefillTime"] = Now + 9 * 600 - 300);
		game.Click("UI Root/MainUI/FuncBtns/Town", 3f);
		game.Click("Explore", 2f);
		Assert.Contains("ExploreApLabel  \"Explore 3/12\"", game.Screen);
		game.Click("AllExploreToggleObj");
		// With the auto toggle on, one click keeps exploring until the points run out. That makes
		// three explorations, a 0/12 label, and no island panel left open.
		game.Click("ExploreBtnObj", 20f);
		Assert.Equal(3, (int)SeedPlayer(game).Data["exploreCount"]);
		Assert.Contains("ExploreApLabel  \"Explore 0/12\"", game.Screen);
		Assert.DoesNotContain("ExploreQuestPanel", game.Screen);
		// A further click with no points opens the explore refill dialog and explores nothing.
		game.Click("ExploreBtnObj", 2f);
		Assert.Contains("RecoverDialogExplore(Clone)/RecoverCountLbl", game.Screen);
		Assert.Equal(3, (int)SeedPlayer(game).Data["exploreCount"]);
	}

	[Fact]
	public void GoingToAFoundIslandDuringAutoExploreSpendsNoMorePointsAndTheScreenIsFreeOnReturn()
	{
		using var game = Harness.Start();
		game.Click("UI Root/MainUI/FuncBtns/Town", 3f);
		game.Click("Explore", 2f);
		game.Click("AllExploreToggleObj");
		// Zero seconds after the click, so the wait below can catch the auto run as soon as an
		// island is found.
		game.Click("ExploreBtnObj", 0f);
		Assert.True(game.RunUntil(() => game.Find("ExploreQuestPanel(Clone)/StageBtn") != null), game.Screen);
		// Going to the island stops the auto run at one exploration. After closing the detail, the
		// explore button is back, the mask is gone, and the count is still 1.
		game.Click("ExploreQuestPanel(Clone)/StageBtn", 3f);
		Assert.Contains("QuestStageDetailPanel(Clone)/StageNameLabel  \"Misty Isle\"", game.Screen);
		Assert.Equal(1, (int)SeedPlayer(game).Data["exploreCount"]);
		game.Click("CloseBtn", 2f);
		Assert.NotNull(game.Find("ExploreSeaPanel(Clone)/ExploreBtnObj"));
		Assert.Null(game.Find("ExploreSeaPanel(Clone)/MaskObj"));
		Assert.Equal(1, (int)SeedPlayer(game).Data["exploreCount"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AClaimedGiftsItemsShowInTheRewardHintUntilItIsClosed()
	{
		using var game = Harness.Start();
		game.Click("buttonPresent", 0f);
		Assert.True(game.RunUntil(() => game.Screen.Contains("Grid/0/Title  \"Today's gift\"")), game.Screen);
		// Claiming today's login gift lists its items in the reward hint: 1500 coins first, then a
		// stamina potion.
		game.Click("Grid/0/Btn", 2f);
		Assert.Contains("RewardHintUI(Clone)/List/Grid/0/Name  \"[FFFFFF]Coins[-]\"", game.Screen);
		Assert.Contains("RewardHintUI(Clone)/List/Grid/0/RankValue  \"1500\"", game.Screen);
		Assert.Contains("RewardHintUI(Clone)/List/Grid/1/Name  \"[FFFFFF]Stamina Potion[-]\"", game.Screen);
		game.Click("RewardHintUI(Clone)/CloseBtn");
		Assert.DoesNotContain("RewardHintUI", game.Screen);
	}

	[Fact]
	public void LeavingAStageReopensTheNewestChapterAndTheQuestListEndsTheSceneChange()
	{
		using var game = Harness.Start();
		OpenChapter(game, "1001");
		game.Click("1001001", 2f);
		game.Click("MercenaryBtn", 3f);
		// Zero seconds after the click, because loading the map play can take up to 60 seconds.
		game.Click("goToBattleBtn", 0f);
		Assert.True(game.RunUntil(() => MapPlayController.Instance != null && MapPlayController.Instance.gameObject.activeSelf, 60f), game.Screen);
		game.Click("MapPlay/UI/MapPlayUI/Menu/MenuButton");
		game.Click("PlayMenuUI(Clone)/ExitBtn");
		game.Click("SimpleMsgBox/OkBtn", 0f);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main" && game.Find("QuestPanel(Clone)") != null), game.Screen);
		// Back on Main, the quest panel is open but App.ChangingUI is still true. It becomes false
		// within three seconds.
		Assert.True(App.ChangingUI);
		game.Run(3f);
		Assert.False(App.ChangingUI);
		// The newest chapter opens again, not the one last picked: 1002 is past the last cleared tag.
		Assert.Contains("QuestGrid/1002001/NameLabel  \"Stage 2-1\"", game.Screen);
	}

	[Fact]
	public void WithoutTheVipLevelThereIsNoSweepAndNoAutoExplore()
	{
		// With a total charge of 0 there is no VIP level: the stage's sweep button is disabled,
		// and the explore panel has no auto toggle.
		using var game = StartWith(info => info["TotalCharge"] = 0);
		OpenChapter(game, "1001");
		game.Click("1001001", 2f);
		Assert.False(game.Find("SweepBtn").GetComponent<UIButton>().isEnabled);
		game.Click("UI Root/MainUI/FuncBtns/Town", 3f);
		game.Click("Explore", 2f);
		Assert.Contains("ExploreSeaPanel(Clone)/ExploreBtnObj", game.Screen);
		Assert.DoesNotContain("AllExploreToggleObj", game.Screen);
	}
}
