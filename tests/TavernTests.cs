// The tavern and the equipment vendor from the town menu, and their rules: each offer taken once,
// paid in its own coin, a restock paid with a ticket first and else ten gems, the tavern's and the vendor's stock
// renewed when its time runs out.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using GameServerStandIn;
using Xunit;

public class TavernTests
{
	/// <summary>
	/// Scene paths of the cloned tavern and vendor panels. The slot assertions are built on these
	/// roots.
	/// </summary>
	const string Tavern = "UI Root/TavernPanel(Clone)";
	const string Vendor = "UI Root/EquipVendorPanel(Clone)";

	/// <summary>
	/// Passes setUp to Shops.Start, then opens the town and the named function button in its
	/// explore panel, waiting after each click so the next panel exists.
	/// </summary>
	static Harness OpenTown(Action<Player> setUp, string function)
	{
		var game = Shops.Start(setUp);
		game.Click("MainUI/FuncBtns/Town", 3f);
		game.Click("ExplorePanel(Clone)/" + function, 2f);
		return game;
	}


	[Fact]
	public void TheTavernRecruitsACharacterWhoJoinsAfterTheCardShow()
	{
		using var game = OpenTown(player => { }, "Tavern");
		var player = Shops.Player(game);
		// The card count is taken first, so the later checks are relative to it: exactly one card
		// more after the recruit, none more after the failed one.
		int cards = player.Table(GameServerStandIn.DataType.CARD_LIST).Count;
		Shops.Shows(game, Tavern + "/Slot1/Price/PriceLabel  \"200\"");
		Shops.Shows(game, Tavern + "/Slot1/Price/CurrencySprite  sprite market_coin");
		game.Click(Tavern + "/Slot1/Price", 2f);
		game.Click("GetCardAniView(Clone)/TouchTrigger", 2f);
		Shops.Shows(game, Tavern + "/Slot1/Price/PriceLabel  \"Joined\"");
		Shops.Shows(game, "CentralMsg(Clone)/mMsgObj/mMsgLbl  \"" + GlobalString.Text_BuySuccess + "\"");
		Assert.Equal(100, Shops.Int(player, "StoreCoin"));
		Assert.Equal(cards + 1, player.Table(GameServerStandIn.DataType.CARD_LIST).Count);
		Assert.Equal(1, (int)player.Info["CardBook"]["1022001"]);

		// A second tap on the recruited slot must not recruit again. Slot 2 is priced in pirate
		// coin, which the player can't afford, so it only shows the NoMoney message, and the card
		// count and PirateCoin (50) stay unchanged.
		game.Click(Tavern + "/Slot1/Price");
		game.Click(Tavern + "/Slot2/Price");
		Shops.Shows(game, "CentralMsg(Clone)/mMsgObj/mMsgLbl  \"" + string.Format(GlobalString.NoMoney, GlobalString.PirateCoin) + "\"");
		Assert.Equal(cards + 1, player.Table(GameServerStandIn.DataType.CARD_LIST).Count);
		Assert.Equal(50, Shops.Int(player, "PirateCoin"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void ATavernRestockUsesATicketFirstThenTenGemsThenSendsToTheStore()
	{
		using var game = OpenTown(player =>
		{
			// StoreCoin 12 and one reset ticket (item 10503001) set up three restocks. The first
			// uses the ticket, so coins stay at 12. The second costs ten, 12 → 2. The third finds
			// 2 too few and offers the jump to the store.
			player.Info["StoreCoin"] = 12;
			player.Table(GameServerStandIn.DataType.ITEM_LIST)["9"] = new JsonObject { ["Serial"] = 9, ["ID"] = 10503001, ["Num"] = 1 };
		}, "Tavern");
		var player = Shops.Player(game);
		game.AssertNoExceptions();
		Shops.Shows(game, Tavern + "/ResetItemInfoLabel  \"Reset Ticket: 1\"");
		game.Click(Tavern + "/GetNewCharacter");
		Shops.Shows(game, Tavern + "/Slot0/Price/PriceLabel  \"8000\"");
		Shops.Shows(game, Tavern + "/ResetItemInfoLabel  \"Reset Ticket: 0\"");
		Assert.Equal(0, Shops.ItemNum(player, 10503001));
		Assert.Equal(12, Shops.Int(player, "StoreCoin"));

		game.Click(Tavern + "/GetNewCharacter");
		Shops.Shows(game, Tavern + "/Slot0/Price/PriceLabel  \"5000\"");
		Assert.Equal(2, Shops.Int(player, "StoreCoin"));

		game.Click(Tavern + "/GetNewCharacter");
		Shops.Shows(game, "SimpleMsgBox/MsgLbl  \"" + GlobalString.Text_JumpToSavePoint + "\"");
		// OK on the jump message opens the store's charge page. The purchase isn't made, so
		// StoreCoin stays at 2.
		game.Click("SimpleMsgBox/OkBtn", 3f);
		Shops.Shows(game, "UI Root/StoreView(Clone)/ChargePage/Grid/coins_60/CostLbl  \"NT$ 30\"");
		Assert.Equal(2, Shops.Int(player, "StoreCoin"));
	}

	/// <summary>
	/// The town's shop (function) open on a stock (Data[name], its offers in list) of one offer taken, shown as taken, whose
	/// time ends five seconds on; the stock's time is the server's clock: it is waited out, then the screen counts down to it.
	/// </summary>
	static Harness RunOutAStock(string function, string name, string list, JsonObject taken, string shown)
	{
		var game = Shops.Start();
		// Expiry is real Unix time five seconds from now. StartTime lies 7200 seconds before it,
		// so the stock reads as started two hours ago and ending at expiry.
		long expiry = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5;
		// The taken offer is the only entry in the stock's list.
		Shops.Player(game).Data[name] = new JsonObject { ["StartTime"] = expiry - 7200, [list] = new JsonArray(taken) };
		game.Click("MainUI/FuncBtns/Town", 3f);
		game.Click("ExplorePanel(Clone)/" + function, 2f);
		Shops.Shows(game, shown);
		// The loop sleeps in real time, 100 ms at a time, until the clock has passed expiry. Only
		// then does game.Run(2f) give the screen frames to reach the end of its countdown and
		// renew the stock.
		while (DateTimeOffset.UtcNow.ToUnixTimeSeconds() <= expiry)
			System.Threading.Thread.Sleep(100);
		game.Run(2f);
		return game;
	}

	[Fact]
	public void TheTavernsOffersAreRenewedWhenTheirTimeRunsOutOnScreen()
	{
		// Before the wait, slot 0 shows "Joined". After renewal the tavern lists fresh offers:
		// 5000 in slot 0 and 80 in slot 2.
		using var game = RunOutAStock("Tavern", "Tavern", "Mercenary", new JsonObject { ["ID"] = 1022001, ["Currency"] = 1, ["Price"] = 200, ["Recruited"] = true },
			Tavern + "/Slot0/Price/PriceLabel  \"Joined\"");
		Shops.Shows(game, Tavern + "/Slot0/Price/PriceLabel  \"5000\"");
		Shops.Shows(game, Tavern + "/Slot2/Price/PriceLabel  \"80\"");
	}

	[Fact]
	public void TheVendorSellsEachWareOnceAndARestockBringsNewWares()
	{
		using var game = OpenTown(player => { }, "EquipmentVendor");
		var player = Shops.Player(game);
		// Both item counts are taken before buying, so the checks are relative to them.
		int cutlasses = Shops.ItemNum(player, 20101001), hats = Shops.ItemNum(player, 20201001);
		Shops.Shows(game, Vendor + "/Slot0/NameLbl  \"[FFFFFF]Cutlass[-]\"");
		Shops.Shows(game, Vendor + "/Slot1/NameLbl  \"[FFFFFF]Tricorn Hat[-]\"");
		game.Click(Vendor + "/Slot0/Price");
		Shops.Shows(game, Vendor + "/Slot0/Price/PriceLabel  \"Bought\"");
		// 12345 − 3000: the gold left after the cutlass. The repeated click below leaves gold
		// unchanged because each ware sells once.
		Assert.Equal(12345 - 3000, Shops.Int(player, "GameCoin"));
		Assert.Equal(cutlasses + 1, Shops.ItemNum(player, 20101001));
		game.Click(Vendor + "/Slot0/Price");
		Assert.Equal(12345 - 3000, Shops.Int(player, "GameCoin"));

		game.Click(Vendor + "/Slot1/Price");
		// The hat costs more gold than is left, so a dialog offers a gem exchange. Cancel must
		// leave the hat count as it was.
		Shops.Shows(game, "SimpleMsgBox/MsgLbl  \"Not enough gold. Exchange gems for gold?\"");
		game.Click("SimpleMsgBox/CancelBtn");
		Assert.Equal(hats, Shops.ItemNum(player, 20201001));

		// The restock is paid from StoreCoin, leaving 290. The new wares put a Cutlass in slot 1
		// at 60.
		game.Click(Vendor + "/ResetBtn");
		Shops.Shows(game, Vendor + "/Slot1/NameLbl  \"[FFFFFF]Cutlass[-]\"");
		Shops.Shows(game, Vendor + "/Slot1/Price/PriceLabel  \"60\"");
		Assert.Equal(290, Shops.Int(player, "StoreCoin"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheVendorsWaresAreRenewedWhenTheirTimeRunsOutOnScreen()
	{
		// The vendor's stock lives under Data["Smith"], with its wares in "Equipments". After
		// renewal, the zeroed countdown text must no longer show.
		using var game = RunOutAStock("EquipmentVendor", "Smith", "Equipments", new JsonObject { ["ID"] = 20201001, ["Currency"] = 2, ["Price"] = 30, ["Bought"] = true },
			Vendor + "/Slot0/Price/PriceLabel  \"Bought\"");
		Shops.Shows(game, Vendor + "/Slot0/NameLbl  \"[FFFFFF]Cutlass[-]\"");
		Shops.Shows(game, Vendor + "/Slot2/NameLbl  \"[FFFFFF]Boarding Axe[-]\"");
		Assert.DoesNotContain("New wares in 00:00:00", game.Screen);
	}
}
