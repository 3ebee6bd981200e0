// The store: gacha with its result screens, item shop, VIP info and charge through the billing stand-in; and
// the rules it rests on (gacha and shop prices, VIP gates, purchase limits, the unpaid charge, a receipt counted once).
using System;
using System.Linq;
using System.Text.Json.Nodes;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>What the shop tests share: the finished player started with changed fields, the server's view of it.</summary>
public static class Shops
{
	/// <summary>
	/// Looks up the server's record of the finished player by its hashed device id.
	/// </summary>
	public static Player Player(Harness game)
	{
		return game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)];
	}

	/// <summary>The finished player on Home with the purses the shop tests count on, never charged (VIP 0), other areas'
	/// seed values aside; setUp may change its state further before it logs in.</summary>
	public static Harness Start(Action<Player> setUp = null)
	{
		// Sets StoreCoin 300, GameCoin 12345, PirateCoin 50, PVPCoin 150, InfiBTCoin 130 and
		// TotalCharge 0 on the seed player, then runs setUp. Because setUp runs last, its values
		// win over these.
		return Harness.Start(player =>
		{
			foreach (var (field, amount) in new[] { ("StoreCoin", 300), ("GameCoin", 12345), ("PirateCoin", 50), ("PVPCoin", 150), ("InfiBTCoin", 130), ("TotalCharge", 0) })
				player.Info[field] = amount;
			if (setUp != null) setUp(player);
		});
	}

	/// <summary>As Start, with fields of its info changed before it logs in.</summary>
	public static Harness StartWith(Action<JsonObject> edit)
	{
		// Passes only the player's Info object to edit.
		return Start(player => edit(player.Info));
	}

	public static void Shows(Harness game, string text)
	{
		var screen = game.Screen;
		// On failure, the message carries the whole screen dump.
		Assert.True(screen.Contains(text), "not shown: " + text + "\n" + screen);
	}

	public static int Int(Player player, string field) { return (int)player.Info[field]; }

	public static int ItemNum(Player player, int id)
	{
		// Takes the first item row whose ID matches; if there is no such row, the player holds 0.
		var row = player.Table(GameServerStandIn.DataType.ITEM_LIST).Select(p => p.Value).FirstOrDefault(i => (int)i["ID"] == id);
		return row == null ? 0 : (int)row["Num"];
	}
}

public class StoreTests
{
	/// <summary>
	/// Root path of the store view in the screen dump.
	/// </summary>
	const string Store = "UI Root/StoreView(Clone)";

	/// <summary>The store of a player who never charged (VIP 0), with more changes to its info.</summary>
	static Harness OpenStore(Action<JsonObject> edit = null)
	{
		// A null edit changes nothing beyond the purses that Shops.Start sets.
		var game = Shops.StartWith(info => { if (edit != null) edit(info); });
		game.Click("MainUI/FuncBtns/Store", 2f);
		// Waits until the top view exists and has finished loading. A failure shows the screen and
		// every engine exception.
		Assert.True(game.RunUntil(() => ViewManager.instance.GetTopView() != null && !ViewManager.instance.GetTopView().IsLoading), game.Screen + string.Join("\n", EngineLoop.Exceptions));
		return game;
	}

	/// <summary>Drags the gacha cup past its range and lets go, as the player reveals a card.</summary>
	static void DragCup(Harness game)
	{
		var cup = game.Find("GachaResultPanel(Clone)/CupObj");
		Assert.True(cup != null, game.Screen);
		// Sends a press, a 200-pixel drag along x and a release as messages, then runs two seconds
		// so the reveal can play.
		cup.SendMessage("OnPress", true);
		cup.SendMessage("OnDrag", new Vector2(200f, 0f));
		cup.SendMessage("OnPress", false);
		game.Run(2f);
	}

	[Fact]
	public void ADrawFromTheStoreRevealsTheCardThenListsItAndTheServerAddsIt()
	{
		using var game = OpenStore();
		int cards = Shops.Player(game).Table(GameServerStandIn.DataType.CARD_LIST).Count;
		// A draw costs 30, and the info line counts down the draws left before a sure rare hand.
		Shops.Shows(game, Store + "/EggPage/EggSelect1Btn/Cost  \"30\"");
		Shops.Shows(game, Store + "/EggPage/Info1  \"A rare hand is sure within 10 draws.\"");
		game.Click(Store + "/EggPage/EggSelect1Btn", 3f);
		DragCup(game);
		Shops.Shows(game, "GachaResultPanel(Clone)/gemSprites  sprite Loty_GET03");
		game.Click("GachaResultPanel(Clone)/touchTrigger", 1f);
		Assert.DoesNotContain("GachaResultPanel", game.Screen);
		Shops.Shows(game, "GachaResultMsg(Clone)/ScrollView/Grid/0");
		game.Click("GachaResultMsg(Clone)/CloseBtn", 1f);
		// After the draw, 300 less 30 leaves 270 and the count drops from 10 to 9. The server
		// holds one more card and DrawTimes is 1.
		Shops.Shows(game, Store + "/EggPage/OwnNum  \"270\"");
		Shops.Shows(game, Store + "/EggPage/Info1  \"A rare hand is sure within 9 draws.\"");
		var player = Shops.Player(game);
		Assert.Equal(270, Shops.Int(player, "StoreCoin"));
		Assert.Equal(cards + 1, player.Table(GameServerStandIn.DataType.CARD_LIST).Count);
		Assert.Equal(1, Shops.Int(player, "DrawTimes"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void TooFewGemsForADrawSendsThePlayerToTheChargePage()
	{
		// With 20 gems, below the draw's 30, the purse shows in red and the gacha tab has no
		// badge.
		using var game = OpenStore(info => info["StoreCoin"] = 20);
		Assert.DoesNotContain(Store + "/GachaTabBtn/Num", game.Screen);
		Shops.Shows(game, Store + "/EggPage/OwnNum  \"[ff0000]20[-]\"");
		game.Click(Store + "/EggPage/EggSelect1Btn");
		// The draw asks the player to go charge, and OK opens the charge page. No gems are spent
		// and DrawTimes is never written.
		Shops.Shows(game, "SimpleMsgBox/MsgLbl  \"" + GlobalString.Text_JumpToSavePoint + "\"");
		game.Click("SimpleMsgBox/OkBtn");
		Shops.Shows(game, Store + "/ChargePage/Grid/coins_60/CostLbl  \"NT$ 30\"");
		Assert.Equal(20, Shops.Int(Shops.Player(game), "StoreCoin"));
		Assert.Null(Shops.Player(game).Info["DrawTimes"]);
	}

	[Fact]
	public void TheShopSellsAtTheDiscountPriceWithinTheVipLevelAndThePurchaseLimit()
	{
		using var game = OpenStore();
		var player = Shops.Player(game);
		int potions = Shops.ItemNum(player, 10101001), cutlasses = Shops.ItemNum(player, 20101001), tickets = Shops.ItemNum(player, 10503001);
		game.Click(Store + "/StoreTabBtn");
		const string Grid = Store + "/ShopPage/ScrollView/Grid/";
		// Row 201 sells at 40 gems, so a buy takes StoreCoin from 300 to 260. Its CountLbl shows
		// 50, while row 202 has no count.
		Shops.Shows(game, Grid + "201/PriceLbl  \"40\"");
		Shops.Shows(game, Grid + "201/CountObj/CountLbl  \"50\"");
		Assert.DoesNotContain(Grid + "202/CountObj", game.Screen);
		game.Click(Grid + "201/BtnComp");
		Shops.Shows(game, "CentralMsg(Clone)/mMsgObj/mMsgLbl  \"" + GlobalString.Text_BuySuccess + "\"");
		Assert.Equal(260, Shops.Int(player, "StoreCoin"));
		Assert.Equal(potions + 1, Shops.ItemNum(player, 10101001));

		// Row 203 needs VIP 1 and this player is VIP 0, so the buy is refused and nothing is
		// added.
		Shops.Shows(game, Grid + "203/CanBuyNumLbl  \"VIP 1 only\"");
		game.Click(Grid + "203/BtnComp");
		Shops.Shows(game, "CentralMsg(Clone)/mMsgObj/mMsgLbl  \"Your VIP level is too low for this.\"");
		Assert.Equal(cutlasses, Shops.ItemNum(player, 20101001));

		// Row 202 allows one more purchase. One buy drops it to 0 and the next is refused; that
		// one ticket cost 2000 gold.
		Shops.Shows(game, Grid + "202/CanBuyNumLbl  \"Left: 1\"");
		game.Click(Grid + "202/BtnComp");
		Shops.Shows(game, Grid + "202/CanBuyNumLbl  \"Left: 0\"");
		game.Click(Grid + "202/BtnComp");
		Shops.Shows(game, "CentralMsg(Clone)/mMsgObj/mMsgLbl  \"You have bought all of these you can.\"");
		Assert.Equal(tickets + 1, Shops.ItemNum(player, 10503001));
		Assert.Equal(12345 - 2000, Shops.Int(player, "GameCoin"));
	}

	[Fact]
	public void AChargeEndsUnpaidAndNothingIsCredited()
	{
		using var game = OpenStore();
		game.Click(Store + "/ChargeTabBtn");
		// With TotalCharge 0, a charge of 100 more reaches VIP 1.
		Shops.Shows(game, Store + "/ChargePage/VIP/Next  \"Charge 100 more to reach VIP 1\"");
		game.Click(Store + "/ChargePage/VIP/VIPInfoBtn");
		Shops.Shows(game, Store + "/ChargePage/VIPList/Grid/1/ContentLbl/0  \"Stamina refills a day: 4\"");
		// Without test payments the charge ends unpaid: gems and TotalCharge are unchanged and the
		// server stores no orders.
		game.Click(Store + "/ChargePage/Grid/coins_330/BtnObj");
		Shops.Shows(game, "SimpleMsgBox/MsgLbl  \"The purchase did not go through. Nothing was charged.\"");
		var player = Shops.Player(game);
		Assert.Equal(300, Shops.Int(player, "StoreCoin"));
		Assert.Equal(0, Shops.Int(player, "TotalCharge"));
		Assert.Null(player.Data["orders"]);
	}

	[Fact]
	public void AChargeTheTestPaysForIsVerifiedAndCreditedByTheServerOnce()
	{
		using var game = OpenStore();
		game.Click(Store + "/ChargeTabBtn");
		// The shared flag is cleared in finally so that later cases stay unpaid.
		Iap.testPaymentsAllowed = true;
		try
		{
			game.Click(Store + "/ChargePage/Grid/coins_60/BtnObj");
			// The first charge doubles the pack, so coins_60 gives 120 gems and StoreCoin becomes
			// 420. TotalCharge becomes 30, leaving 70 more to reach VIP 1, and the first-charge
			// note leaves the pack.
			Shops.Shows(game, "SimpleMsgBox/MsgLbl  \"Your first charge doubles the gems: the biggest pack gives 600, this one 120.\"");
			game.Click("SimpleMsgBox/OkBtn", 2f);
		}
		finally
		{
			Iap.testPaymentsAllowed = false;
		}
		Shops.Shows(game, "SimpleMsgBox/MsgLbl  \"" + GlobalString.Text_BuySuccess + "\"");
		var player = Shops.Player(game);
		Assert.Equal(300 + 120, Shops.Int(player, "StoreCoin"));
		Assert.Equal(30, Shops.Int(player, "TotalCharge"));
		Shops.Shows(game, Store + "/ChargePage/VIP/Next  \"Charge 70 more to reach VIP 1\"");
		Assert.DoesNotContain("coins_60/InfoLbl", game.Screen);

		var results = new System.Collections.Generic.List<ReceiptVerifyResult>();
		// The order id the server stored for this charge.
		var order = player.Data["orders"][0].ToString();
		// Sending the same order again is answered Paid but credits nothing, so StoreCoin stays at
		// 420. An unknown product is answered Invalid.
		ServerProxy.verifyPurchase(new System.Collections.Generic.Dictionary<string, string> { { "productId", "coins_60" }, { "orderId", order } }, true, results.Add);
		ServerProxy.verifyPurchase(new System.Collections.Generic.Dictionary<string, string> { { "productId", "coins_9999" }, { "orderId", "new" } }, true, results.Add);
		// Waits for both callbacks; the results are then compared in the order they arrived.
		Assert.True(game.RunUntil(() => results.Count == 2), game.Screen);
		Assert.Equal(new[] { ReceiptVerifyResult.Paid, ReceiptVerifyResult.Invalid }, results);
		Assert.Equal(300 + 120, Shops.Int(player, "StoreCoin"));
	}
}
