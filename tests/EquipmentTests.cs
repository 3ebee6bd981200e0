// Equipment level-up, refine and rank-up; the ship screen; the upgrade hints after a
// stage; and the rules they rest on (costs by level and rank, refine materials and caps, ship level effects).
using System.Linq;
using System.Text.Json.Nodes;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class EquipmentTests
{
	/// <summary>
	/// Path prefix of the bag's scroll-view rows; Row appends the row index 0 to 6.
	/// </summary>
	const string Bag = "BagView(Clone)/NormalRoot/ScrollView/Wrap/";

	static Player Me(Harness game) { return game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)]; }

	/// <summary>
	/// The server-side JSON of the item with that serial, or null once the item is gone, as a
	/// consumed refine or rank-up material is; the Assert.Null checks rely on that.
	/// </summary>
	static JsonNode Item(Harness game, int serial) { return Me(game).Data["items"][serial.ToString()]; }

	static int Info(Harness game, string name) { return (int)Me(game).Info[name]; }

	/// <summary>
	/// The failure message carries the whole screen and any exceptions the engine loop logged, so a
	/// missing text shows what was there instead.
	/// </summary>
	static void Shows(Harness game, string text)
	{
		var screen = game.Screen;
		Assert.True(screen.Contains(text), "no " + text + " on the screen:\n" + screen + string.Join("\n", EngineLoop.Exceptions));
	}

	/// <summary>
	/// Find's result is dereferenced, so a path that is not on the screen throws instead of
	/// returning null.
	/// </summary>
	static string Label(Harness game, string path) { return game.Find(path).GetComponent<UILabel>().text; }

	/// <summary>The equipment bag from the team menu, as a player opens it.</summary>
	static void OpenBag(Harness game)
	{
		game.Click("MainUI/FuncBtns/Team", 2f);
		game.Click("TeamMenu(Clone)/EquipmentObj", 3f);
	}

	/// <summary>The bag's row of the item with that serial.</summary>
	static string Row(Harness game, int serial)
	{
		// Only the first seven rows are searched, so an item under test must sit among them; an
		// index with no row gives null through ?. and never matches the serial.
		for (int i = 0; i < 7; i++)
			if (game.Find(Bag + i)?.GetComponent<EquipCardListChild>().Serial == serial)
				return Bag + i + "/ChildObj/";
		// Assert.Fail throws, so the return after it is never reached and only satisfies the
		// return type.
		Assert.Fail("no item " + serial + " in the bag:\n" + game.Screen);
		return null;
	}

	/// <summary>
	/// Both sides of the link are written in the server data: the card's equipment slot gets the
	/// serial and the item's Holder gets the card, so the item counts as worn.
	/// </summary>
	static void Equip(Player me, int card, int slot, int serial)
	{
		me.Data["cards"][card.ToString()]["Equipment"][slot] = serial;
		me.Data["items"][serial.ToString()]["SubData"]["Holder"] = card;
	}

	// ---- equipment level-up, refine and rank-up ----

	[Fact]
	public void EquipmentIsLevelledRefinedAndRankedUpFromTheEquipmentBag()
	{
		using var game = Harness.Start();
		OpenBag(game);
		// Btn1 of a row opens the level-up screen and Btn2 the refine screen, as the later steps
		// use them.
		game.Click(Row(game, 111) + "Btn1", 2f);
		Assert.Equal("1/20", Label(game, "EquipLvUp(Clone)/LvLbl"));
		// 100 is GetEquipLvUpCost(1, 1), the level-1 cost for base rank 1 checked in
		// CostsGoByLevelAndBaseRankAndByRefineValue.
		Assert.Equal("100", Label(game, "EquipLvUp(Clone)/CostLbl"));
		game.Click("EquipLvUp(Clone)/LvUpBtnObj", 2f);
		Assert.Equal("2/20", Label(game, "EquipLvUp(Clone)/LvLbl"));
		// To the player's level 5 at 200, 300 and 400 coins.
		game.Click("EquipLvUp(Clone)/AutoLvUpBtnObj", 2f);
		Assert.Equal("5/20", Label(game, "EquipLvUp(Clone)/LvLbl"));
		// The same 18 that GetEquipEffectValue gives the Cutlass at level 5 with no refine: 10 at
		// level 1 plus 2 for each of the four levels gained.
		Assert.Equal("18", Label(game, "EquipLvUp(Clone)/EffectLbl"));
		Assert.Equal(5, (int)Item(game, 111)["SubData"]["Level"]);
		// 12345 starting coins, less 100 for the single level and 200 + 300 + 400 = 900 for the
		// automatic ones.
		Assert.Equal(12345 - 100 - 900, Info(game, "GameCoin"));
		// No wait follows this click; the refusal at the player's level shows at once.
		game.Click("EquipLvUp(Clone)/LvUpBtnObj");
		Shows(game, "\"" + GlobalString.Text_EquipmentLevelLimit12 + "\"");

		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		Assert.Equal(GlobalString.EquipmentBag, Label(game, "MainUI/backTitleRoot/labelTitle"));
		game.Click(Row(game, 112) + "Btn2", 2f);
		// The material list offers an unworn Cutlass copy first and the Whetstone second.
		game.Click("EquipRefine(Clone)/RefineNObj/MaterialObj", 2f);
		Shows(game, "Wrap/0/ChildObj/Name  \"[FFFFFF]Cutlass[-]\"");
		Shows(game, "Wrap/1/ChildObj/Name  \"[FFFFFF]Whetstone[-]\"");
		// Picks the Whetstone, item 115, which the refine then consumes whole.
		game.Click("MaterialList(Clone)/ScrollView/Wrap/1/ChildObj/BtnObj", 2f);
		game.Click("EquipRefine(Clone)/RefineNObj/RefineBtn", 0.5f);
		Shows(game, "EquipmentCommonAni(Clone)/EffectObj/EffectInfo  \"Refined!\"");
		// Lets the refine animation finish before the labels are read.
		game.Run(3f);
		Assert.Equal("+1", Label(game, "EquipRefine(Clone)/IconLv"));
		Assert.Equal("1000", Label(game, "EquipRefine(Clone)/RefineNObj/Cost"));
		Assert.Null(Item(game, 115));
		// The 1000 spent on levelling above, plus 500 for refine value 0 of base rank 1.
		Assert.Equal(12345 - 1000 - 500, Info(game, "GameCoin"));

		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		// Item 119's refine screen shows the rank-up part, RefineSpObj, instead of a normal
		// refine.
		game.Click(Row(game, 119) + "Btn2", 2f);
		Shows(game, "RefineSpObj/RefineSpInfoLbl  \"" + GlobalString.EquipmentRefineGodMsg + "\"");
		game.Click("EquipRefine(Clone)/RefineSpObj/RefineSpBtnObj", 2f);
		Shows(game, "ResEquip/ResName  \"[00FF00]Brass Spyglass[-]\"");
		// Each RankValue label is held over needed: 2 of 2 for the first material, 5 of 3 for the
		// second.
		Shows(game, "MaterialObj/0/RankValue  \"2/2\"");
		Shows(game, "MaterialObj/1/RankValue  \"5/3\"");
		Assert.Equal("5000", Label(game, "RefineSp(Clone)/CostLbl"));
		game.Click("RefineSp(Clone)/RefineSpObj", 0.5f);
		Shows(game, "EffectInfo  \"Ranked up!\"");
		game.Run(2.5f);
		// The ID moves from 10130002, as the refused rank-up keeps it, to 10130003.
		Assert.Equal(10130003, (int)Item(game, 119)["ID"]);
		Assert.Equal((0, 3), ((int)Item(game, 119)["SubData"]["RankValue"], (int)Item(game, 119)["SubData"]["Level"]));
		// Item 117 had exactly the 2 needed, so its entry is removed; item 107 keeps 5 - 3 = 2.
		Assert.Null(Item(game, 117));
		Assert.Equal(2, (int)Item(game, 107)["Num"]);
		// 1500 spent on levelling and refining, then 5000 for the rank-up.
		Assert.Equal(12345 - 1500 - 5000, Info(game, "GameCoin"));
		// OK leaves the player back in the bag, as a card's rank-up does.
		game.Click("EquipmentCommonAni(Clone)/BtnObj", 2f);
		Assert.Null(game.Find("EquipmentCommonAni(Clone)"));
		Assert.Null(game.Find("RefineSp(Clone)"));
		Assert.Equal(GlobalString.EquipmentBag, Label(game, "MainUI/backTitleRoot/labelTitle"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void CostsGoByLevelAndBaseRankAndByRefineValue()
	{
		using var game = Harness.Start();
		// A column per base rank 1..7 of a level's row; a column per refine value 0..9 of a base rank's row.
		Assert.Equal((100, 300, 1200), (DataStore.GetEquipLvUpCost(1, 1), DataStore.GetEquipLvUpCost(2, 2), DataStore.GetEquipLvUpCost(2, 7)));
		// Base rank 0 or 8 and level 99 fall outside the table, and -1 is returned instead of
		// throwing.
		Assert.Equal((-1, -1, -1), (DataStore.GetEquipLvUpCost(1, 0), DataStore.GetEquipLvUpCost(1, 8), DataStore.GetEquipLvUpCost(99, 1)));
		Assert.Equal((500, 5000, 1600), (DataStore.GetEquipRefineCost(1, 0), DataStore.GetEquipRefineCost(1, 9), DataStore.GetEquipRefineCost(2, 1)));
		// Refine value 10 and base rank 0 are out of range and also give -1.
		Assert.Equal((-1, -1), (DataStore.GetEquipRefineCost(1, 10), DataStore.GetEquipRefineCost(0, 0)));
		// The effect grows by AddGrow a level and by a tenth a refine value: Cutlass 10 + 2 a level.
		var cutlass = DataStore.GetEquipmentData(10110001);
		// 10 at level 1, 18 at level 5, and 22 at level 5 with refine value 2: 18 raised by two
		// tenths is 21.6 before it becomes the whole number 22.
		Assert.Equal((10, 18, 22), (CardDataController.GetEquipEffectValue(cutlass, 1, 0), CardDataController.GetEquipEffectValue(cutlass, 5, 0), CardDataController.GetEquipEffectValue(cutlass, 5, 2)));
	}

	[Fact]
	public void ALevelStopsAtThePlayersLevelThenTheItemsCapThenTheCoins()
	{
		using var game = Harness.Start();
		// Built without a view; only CheckCanLvUp is called, on the client's own copies of items
		// 111 and 114, which these lines edit directly.
		var presenter = new EquipLvUpPresenter(null, 111);
		var item = DataStore.player.GetItemInfo(111);
		// Level 5 is the player's level, where the main test was refused a further level.
		item.SubData.Level = 5;
		Assert.Equal(2, presenter.CheckCanLvUp(item, 100));
		var seaDog = DataStore.player.GetItemInfo(114);
		Assert.Equal(3, presenter.CheckCanLvUp(seaDog, 100));
		item.SubData.Level = 1;
		Assert.Equal((4, 5, 1), (presenter.CheckCanLvUp(item, 99999, true), presenter.CheckCanLvUp(item, 99999), presenter.CheckCanLvUp(item, 100)));
	}

	[Fact]
	public void TooFewCoinsForALevelShowTheCostInRedAndOfferTheExchangeAndNothingIsSent()
	{
		// Start's action edits the server player before the game opens; 50 coins is under the 100
		// the first level costs.
		using var game = Harness.Start(me => me.Info["GameCoin"] = 50);
		OpenBag(game);
		game.Click(Row(game, 111) + "Btn1", 2f);
		// The cost is wrapped in red colour markup when the coins fall short.
		Assert.Equal("[ff0000]100[-]", Label(game, "EquipLvUp(Clone)/CostLbl"));
		game.Click("EquipLvUp(Clone)/LvUpBtnObj");
		Shows(game, "\"" + GlobalString.Text_NoMoney + "\"");
		game.Click("SimpleMsgBox/CancelBtn");
		// Both items are still at level 1 on the server, so no level-up reached it.
		Assert.Equal(1, (int)Item(game, 111)["SubData"]["Level"]);
		Assert.Equal(1, (int)Item(game, 112)["SubData"]["Level"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void ARefineTakesAnUnwornCopyRefinedNoFurtherOrItsRanksCommonMaterial()
	{
		// 112 is refined further than 111: only the whetstone is left.
		using (var game = Harness.Start(me => me.Data["items"]["112"]["SubData"]["RankValue"] = 1))
		{
			OpenBag(game);
			game.Click(Row(game, 111) + "Btn2", 2f);
			game.Click("EquipRefine(Clone)/RefineNObj/MaterialObj", 2f);
			Shows(game, "Wrap/0/ChildObj/Name  \"[FFFFFF]Whetstone[-]\"");
			// Only one material row exists, since the copy refined further is left out.
			Assert.DoesNotContain("Wrap/1/ChildObj/Name", game.Screen);
		}
		// Without the whetstone the worn copy is named as the reason; without any copy, that there is no material.
		using (var game = Harness.Start(me => { Equip(me, 1, 0, 112); me.Data["items"].AsObject().Remove("115"); }))
		{
			OpenBag(game);
			game.Click(Row(game, 111) + "Btn2", 2f);
			// The red reminder sprite marks the material slot while no material can be used.
			Shows(game, "MaterialObj/MaterialRedSp  sprite icon_remind");
			game.Click("EquipRefine(Clone)/RefineNObj/RefineBtn");
			Shows(game, "\"" + GlobalString.Text_EquipRefineMaterialInTeam + "\"");
			game.Click("MainUI/backTitleRoot/backBtn", 2f);
			game.Click(Row(game, 113) + "Btn2", 2f);
			game.Click("EquipRefine(Clone)/RefineNObj/RefineBtn");
			Shows(game, "\"" + GlobalString.Text_NoMaterial + "\"");
			// The server still holds refine value 0, so nothing was refined.
			Assert.Equal(0, (int)Item(game, 113)["SubData"]["RankValue"]);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void ARefineStopsAtItsRanksCapWhereOnlyANextRankGoesFurther()
	{
		// ConstantTab 16 + base rank: 3 refine values for rank 1, 5 for rank 2 (the compass, which has no next rank).
		using var game = Harness.Start(me => me.Data["items"]["113"]["SubData"]["RankValue"] = 5);
		OpenBag(game);
		game.Click(Row(game, 111) + "Btn2", 2f);
		// Item 111, base rank 1, shows three of the five refine value markers.
		Assert.Equal(3, Enumerable.Range(0, 5).Count(i => game.Find("EquipRefine(Clone)/RankValueSp/" + i) != null));
		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		game.Click(Row(game, 113) + "Btn2", 2f);
		// Item 113 at refine value 5 shows all five markers with that sprite.
		Assert.Equal(5, Enumerable.Range(0, 5).Count(i => game.Screen.Contains("RankValueSp/" + i + "  sprite refine_blank_blue")));
		Shows(game, "RefineSpInfoLbl  \"" + GlobalString.EquipmentRefineLimitMsg + "\"");
		// At the cap with no next rank, neither the rank-up button nor the normal refine part
		// exists.
		Assert.Null(game.Find("EquipRefine(Clone)/RefineSpObj/RefineSpBtnObj"));
		Assert.Null(game.Find("EquipRefine(Clone)/RefineNObj"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void ARankUpShortOfItsCoinsOrItemsIsRefusedBeforeAnythingIsSent()
	{
		// The coins are checked first, then the items.
		foreach (var (coins, shown) in new[] { (4999, GlobalString.Text_NoMoney), (12345, GlobalString.Text_NoMaterial) })
		{
			// One of item 117 is short of the 2 the rank-up needs; 4999 coins is one short of
			// 5000.
			using var game = Harness.Start(me => { me.Data["items"]["117"]["Num"] = 1; me.Info["GameCoin"] = coins; });
			OpenBag(game);
			game.Click(Row(game, 119) + "Btn2", 2f);
			game.Click("EquipRefine(Clone)/RefineSpObj/RefineSpBtnObj", 2f);
			Shows(game, "MaterialObj/0/RankValue  \"[ff0000]1/2[-]\"");
			Shows(game, "ArrowSp/0  sprite arrows_off");
			// The cost turns red only in the case with too few coins.
			Assert.Equal(coins < 5000 ? "[ff0000]5000[-]" : "5000", Label(game, "RefineSp(Clone)/CostLbl"));
			game.Click("RefineSp(Clone)/RefineSpObj");
			Shows(game, "\"" + shown + "\"");
			// The ID is unchanged on the server, so no rank-up was sent.
			Assert.Equal(10130002, (int)Item(game, 119)["ID"]);
			game.AssertNoExceptions();
		}
	}

	// ---- the ship screen ----

	static void OpenShips(Harness game)
	{
		game.Click("MainUI/FuncBtns/Team", 2f);
		game.Click("TeamMenu(Clone)/BoatObj", 3f);
	}

	/// <summary>
	/// Path prefix of the ship screen's children.
	/// </summary>
	const string Ships = "ShipUI(Clone)/";

	[Fact]
	public void TheShipScreenHandsOutTheDaysTimberRefitsBuysAndBoardsAShip()
	{
		using var game = Harness.Start();
		OpenShips(game);
		// Opening state: the Sloop, 3 timber, level 1 and 0 of 100 refit points.
		Assert.Equal(("Sloop", "3", "1", "0/100"), (Label(game, Ships + "shipName"), Label(game, Ships + "shipItemNum"), Label(game, Ships + "myShipInfo/lvLabel"), Label(game, Ships + "myShipInfo/expLabel")));
		// The day's 3 timber (item ID 10503003) are already in the server data, and
		// LastGotShipItemTime is set, once the screen opens.
		Assert.Equal(3, (int)Me(game).Data["items"].AsObject().Single(p => (int)p.Value["ID"] == 10503003).Value["Num"]);
		Assert.NotEqual(0L, (long)Me(game).Info["LastGotShipItemTime"]);

		game.Click(Ships + "myShipInfo/updateBtn", 1f);
		// One refit costs one timber and moves to level 2, whose bar needs 200.
		Assert.Equal(("2", "0/200", "2"), (Label(game, Ships + "myShipInfo/lvLabel"), Label(game, Ships + "myShipInfo/expLabel"), Label(game, Ships + "shipItemNum")));
		// The boarded ship's level raises the team's power.
		Shows(game, "BattlePowerValueUI(Clone)/InfoLbl  \"[ffdd55]Power +3[-]\"");
		game.Run(1f);
		// The server has level 2 after a further second of running.
		Assert.Equal(2, (int)Me(game).Data["ships"]["1"]["Level"]);

		// Dragging left by 600 moves to the next ship, which the player does not own.
		game.Drag(Ships + "myShipRoot/shipCollider", -600, 0, 2f);
		Assert.Equal("Brigantine", Label(game, Ships + "shipName"));
		Shows(game, "condition0  \"" + string.Format(GlobalString.Text_LevelNeedsToBe, 5) + "\"");
		Shows(game, "condition1  \"Pay 3000 Coins\"");
		game.Click(Ships + "notMyShipInfo/buyBtn", 3f);
		// The bought ship starts at level 1 and is not yet boarded.
		Assert.Equal(("1", "Board"), (Label(game, Ships + "myShipInfo/lvLabel"), Label(game, Ships + "myShipInfo/boardBtn/borarBtnLabel")));
		Assert.NotNull(Me(game).Data["ships"]["2"]);
		Assert.Equal(12345 - 3000, Info(game, "GameCoin"));
		game.Click(Ships + "myShipInfo/boardBtn", 2f);
		Assert.Equal("On board", Label(game, Ships + "myShipInfo/boardBtn/borarBtnLabel"));
		// Boarding sets ActiveShip on the server to the bought ship's number.
		Assert.Equal(2, Info(game, "ActiveShip"));

		// Clicking the ship opens its detail page with skills and post bonuses.
		game.Click(Ships + "myShipRoot/shipCollider", 2f);
		Assert.Equal(("Broadside", "STR+8%"), (Label(game, "DetailPage(Clone)/shipSkillNames"), Label(game, "DetailPage(Clone)/jobAttributes/0")));
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheShipScreenOpensOnceTag1001IsClearedFiveTimesAndAsksForTimberOnceAServerDay()
	{
		// 4 clears is one short of the five the ship screen needs, so only the notice opens.
		using (var game = Harness.Start(me => me.Info["LastClearTagNum"] = 4))
		{
			OpenShips(game);
			Shows(game, "\"" + GlobalString.Msg_OpenShipSystem + "\"");
			Assert.Null(game.Find("ShipUI(Clone)"));
		}
		// Setting LastGotShipItemTime to now counts today's timber as already given, so none is
		// added.
		using (var game = Harness.Start(me => me.Info["LastGotShipItemTime"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds()))
		{
			OpenShips(game);
			Assert.Equal("0", Label(game, Ships + "shipItemNum"));
			Assert.DoesNotContain(Me(game).Data["items"].AsObject(), p => (int)p.Value["ID"] == 10503003);
			// Without timber the refit offers the store instead.
			game.Click(Ships + "myShipInfo/updateBtn");
			Shows(game, "\"" + GlobalString.Msg_NotEnoughItems + "\"");
			// OK on the timber notice opens the store; the level stays 1.
			game.Click("SimpleMsgBox/OkBtn", 3f);
			Assert.NotNull(game.Find("StoreView(Clone)"));
			Assert.Equal(1, (int)Me(game).Data["ships"]["1"]["Level"]);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void AShipLevelRaisesItsPostBonusesAndUnlocksItsSkillsAtFiveSevenAndTen()
	{
		// Each case gives a ship level, its first HP bonus, and how many of the three skill masks
		// still show.
		foreach (var (level, bonus, locked) in new[] { (1, "HP+5%", 3), (5, "HP+9%", 2), (7, "HP+11%", 1), (10, "HP+14%", 0) })
		{
			using var game = Harness.Start(me => me.Data["ships"]["1"]["Level"] = level);
			OpenShips(game);
			game.Click(Ships + "myShipRoot/shipCollider", 2f);
			Assert.Equal(bonus, Label(game, "DetailPage(Clone)/jobAttributes/0"));
			Assert.Equal(locked, new[] { "skillBtn2/shipSkillBlackMask", "baseSkillBtn1/baseSkillBlackMask1", "baseSkillBtn2/baseSkillBlackMask2" }.Count(m => game.Find("DetailPage(Clone)/" + m) != null));
			// ShipINT is 100 plus 10 a level above 1, e.g. 190 at level 10.
			Assert.Equal(100 + 10 * (level - 1), DataStore.player.GetShip(1).ShipINT);
		}
	}

	[Fact]
	public void AShipAtLevelTenIsRefitNoFurtherAndShowsItsBarFull()
	{
		using var game = Harness.Start(me => me.Data["ships"]["1"]["Level"] = 10);
		OpenShips(game);
		// At level 10 the bar reads 900/900 and no reminder badge is shown on the refit button.
		Assert.Equal("900/900", Label(game, Ships + "myShipInfo/expLabel"));
		Assert.Null(game.Find(Ships + "myShipInfo/updateBtn/updateRemind"));
		game.Click(Ships + "myShipInfo/updateBtn");
		Shows(game, "\"" + GlobalString.Text_MaxLevel + "\"");
		// The refused refit leaves all 3 timber.
		Assert.Equal(3, (int)Me(game).Data["items"].AsObject().Single(p => (int)p.Value["ID"] == 10503003).Value["Num"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void KeepRefittingGoesOnUntilTheTimberRunsOutAndEachResultShowsItsEffect()
	{
		using (var game = Harness.Start())
		{
			OpenShips(game);
			// The toggle makes a single click keep refitting until the timber runs out.
			game.Click(Ships + "myShipInfo/fixToggle", 0.5f);
			game.Click(Ships + "myShipInfo/updateBtn", 0.5f);
			Assert.NotNull(game.Find("UpdateSuccess(Clone)"));
			// Three refits of 100: level 2 at 100, level 3 at 200 more; then no timber is left.
			Assert.True(game.RunUntil(() => game.Screen.Contains(GlobalString.Msg_NotEnoughItems), 10f), game.Screen);
			Assert.Equal(("3", "0/300", "0"), (Label(game, Ships + "myShipInfo/lvLabel"), Label(game, Ships + "myShipInfo/expLabel"), Label(game, Ships + "shipItemNum")));
			Assert.Equal(3, (int)Me(game).Data["ships"]["1"]["Level"]);
		}
		// A big and a super refit (UpdateResult 2 and 3) show their own effects.
		using (var game = Harness.Start())
		{
			OpenShips(game);
			foreach (var result in new[] { 2, 3 })
			{
				// Each handler answers the refit with a fixed UpdateResult, bypassing the normal
				// refit.
				game.Server.Routes.Add("/ship/refit", request => new JsonObject { ["UpdateResult"] = result });
				game.Click(Ships + "myShipInfo/updateBtn", 0.5f);
				// Results 2 and 3 open UpdateSuccess2 and UpdateSuccess3; result 1 opens the plain
				// UpdateSuccess.
				Assert.NotNull(game.Find("UpdateSuccess" + result + "(Clone)"));
				game.Run(1.5f);
			}
			game.AssertNoExceptions();
		}
	}

	// A refit turned away for maintenance leaves the button usable once the notice is closed with the back key.
	[Fact]
	public void ARefitTurnedAwayForMaintenanceCanBeTriedAgain()
	{
		using var game = Harness.Start();
		OpenShips(game);
		// The refit answer carries ERR_MAINTENANCE and a message, which the notice shows.
		game.Server.Routes.Add("/ship/refit", request => new JsonObject { ["res"] = (int)GameServerStandIn.Result.ERR_MAINTENANCE, ["msg"] = "back at noon" });
		game.Click(Ships + "myShipInfo/updateBtn", 0.5f);
		Assert.Contains("back at noon", game.Screen);
		// Escape closes the notice before the next refit is tried.
		Input.PressKey(KeyCode.Escape);
		game.Run(0.5f);
		game.Server.Routes.Add("/ship/refit", request => new JsonObject { ["UpdateResult"] = 1 });
		game.Click(Ships + "myShipInfo/updateBtn", 0.5f);
		Assert.NotNull(game.Find("UpdateSuccess(Clone)"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void AShipIsBoughtOnlyWhenEveryConditionHolds()
	{
		using var game = Harness.Start();
		OpenShips(game);
		game.Drag(Ships + "myShipRoot/shipCollider", -600, 0, 2f);
		// Two drags reach the third ship, the Galleon.
		game.Drag(Ships + "myShipRoot/shipCollider", -600, 0, 2f);
		Assert.Equal("Galleon", Label(game, Ships + "shipName"));
		// A cleared stage 1-1 holds; 500 pirate coins with 50 do not.
		Assert.Equal(Color.green, game.Find(Ships + "notMyShipInfo/condition0").GetComponent<UILabel>().color);
		Assert.Equal(Color.red, game.Find(Ships + "notMyShipInfo/condition1").GetComponent<UILabel>().color);
		// No reminder badge on the buy button while a condition fails.
		Assert.Null(game.Find(Ships + "notMyShipInfo/buyBtn/buyBtnRemind"));
		game.Click(Ships + "notMyShipInfo/buyBtn", 2f);
		Assert.Null(Me(game).Data["ships"]["3"]);
		// PirateCoin is still 50 on both the server and the client, so nothing was paid.
		Assert.Equal((50, 50), (Info(game, "PirateCoin"), (int)DataStore.player.PirateCoin));
		game.AssertNoExceptions();
	}

	// ---- the upgrade hints after a stage ----

	/// <summary>The hint titles in their order, or none when no hint view is open.</summary>
	static string[] Hints(Harness game)
	{
		var grid = game.Find("UpgradeHintView(Clone)/HintGrid");
		// An absent grid gives an empty array, so callers can wait on its length.
		return grid == null ? new string[0] : grid.GetComponentsInChildren<UpgradeHintChild>().Select(hint => hint.Title.text).ToArray();
	}

	static void ClickHint(Harness game, string title)
	{
		// Single throws unless exactly one hint has that title; the click goes to the hint's own
		// object.
		TextScreen.Click(game.Find("UpgradeHintView(Clone)/HintGrid").GetComponentsInChildren<UpgradeHintChild>().Single(hint => hint.Title.text == title).gameObject);
		game.Run(3f);
	}

	[Fact]
	public void AStageLostAndGivenUpEndsWithTheUpgradeHintsWhoseButtonsOpenTheirScreens()
	{
		using var game = MapPlayTests.EnterStage(stageId: 1001002, team: "[1, 2, 0, 0, 0, 0]"); // the Gunner free to join
		game.Drag(MapPlayTests.Screen, 100, 0);
		// Waits for the battle to be ready for commands, then auto-battle runs it to the end.
		Assert.True(game.RunUntil(() => game.Find("BattleUI/arrowToRole") != null && game.Find("BattleUI/Commands/AttackBtn").GetComponent<UIButton>().isEnabled, 60f), game.Screen);
		game.Click("BattleUI/Commands/AutoBtn", 0f);
		// The loss board with a rebirth price must show before giving up.
		Assert.True(game.RunUntil(() => game.Screen.Contains("Board/Top  sprite UI_BASE_lose") && game.Screen.Contains("RebornMsg/Price"), 120f), game.Screen);
		game.Click("RankingBoard(Clone)/Board/GiveUpBtn", 0f);
		Assert.True(game.RunUntil(() => Hints(game).Length > 0, 60f), game.Screen);
		game.Run(1f);
		// The first three that hold by AdvanceTab's priority: a free team slot, a free equipment slot, explore points.
		Assert.Equal(new[] { GlobalString.Text_HintFormation, GlobalString.Text_HintEquip, GlobalString.Text_HintExplore }, Hints(game));
		ClickHint(game, GlobalString.Text_HintExplore);
		// The hint view closes as the explore panel opens.
		Assert.Null(game.Find("UpgradeHintView(Clone)"));
		Assert.NotNull(game.Find("ExploreSeaPanel(Clone)"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheHintsForEquipmentAndShipsComeFirstAndOpenTheirScreens()
	{
		// Worn equipment below the player's level, with a material, and timber for the ship.
		using var game = Harness.Start(me => { Equip(me, 1, 0, 111); me.Data["items"]["90"] = new JsonObject { ["Serial"] = 90, ["ID"] = 10503003, ["Num"] = 1, ["SubData"] = new JsonObject { ["Level"] = 0, ["RankValue"] = 0, ["Holder"] = 0 } }; });
		var opened = new[] { (GlobalString.Text_HintShipUpgrade, "ShipUI(Clone)/shipName"), (GlobalString.Text_HintItemStrengthen, "EquipLvUp(Clone)/LvLbl"), (GlobalString.Text_HintItemBreakthrough, "EquipRefine(Clone)/IconLv") };
		UpgradeHintView.ShowUpgradeHint = true; // as a lost battle leaves it
		foreach (var (title, shown) in opened)
		{
			// Clicking a hint closes the view, so it is created again each round.
			UpgradeHintView.CheckCreate();
			game.Run(2f);
			// Each round shows the same three hints in the order of opened.
			Assert.Equal(opened.Select(o => o.Item1), Hints(game));
			ClickHint(game, title);
			Assert.NotNull(game.Find(shown));
			game.Click("MainUI/backTitleRoot/backBtn", 2f);
		}
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheTeamHintsOpenTheFormationAtTheMemberToChange()
	{
		using var game = Harness.Start(me => me.Info["Team"] = JsonNode.Parse("[1, 2, 0, 0, 0, 0]")); // the Gunner free to join
		UpgradeHintView.ShowUpgradeHint = true; // as a lost battle leaves it
		// The first empty slot (2) for a member to join; the captain (0) for a free weapon.
		foreach (var (title, slot) in new[] { (GlobalString.Text_HintFormation, 2), (GlobalString.Text_HintEquip, 0) })
		{
			UpgradeHintView.CheckCreate();
			game.Run(2f);
			ClickHint(game, title);
			// The flash sprite marks the formation slot the hint chose.
			Shows(game, "CardDetail(Clone)/Upper/Grid/" + slot + "/FlashObj  sprite icon_select");
			game.Click("MainUI/backTitleRoot/backBtn", 2f);
		}
		game.AssertNoExceptions();
	}

	[Fact]
	public void NoHintsShowDuringTheTutorialOrAfterAWonStage()
	{
		using var game = Harness.Start();
		// With the flag cleared no view is created.
		UpgradeHintView.ShowUpgradeHint = false;
		UpgradeHintView.CheckCreate();
		game.Run(2f);
		Assert.Null(game.Find("UpgradeHintView(Clone)"));
		UpgradeHintView.ShowUpgradeHint = true;
		// With the flag set, newbie 22 on the client player still keeps the view from opening.
		DataStore.player.newbie = 22;
		UpgradeHintView.CheckCreate();
		game.Run(2f);
		Assert.Null(game.Find("UpgradeHintView(Clone)"));
	}
}
