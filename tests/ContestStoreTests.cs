// The contest coin shop (PvP and trial tower), and its rules: one buy of a slot a day, restock prices by the
// restocks made today, each shop paid in its own coin.
using System;
using System.Text.Json.Nodes;
using Xunit;

public class ContestStoreTests
{
	const string Shop = "UI Root/ContestStoreView(Clone)";

	/// <summary>
	/// Day of the year in UTC, shifted by the given days, in the same form as the LastBuyDay and
	/// LastUse fields the seed writes; on the first day of a year, Today(-1) gives 365 or 366.
	/// </summary>
	static int Today(int days = 0) { return DateTime.UtcNow.AddDays(days).DayOfYear; }

	[Fact]
	public void ThePvpCoinShopSellsASlotOnceADayUntilARestock()
	{
		using var game = ContestTests.StartContest();
		var player = ContestTests.Me(game);
		// Counted before buying, so the check at the end holds whatever the seed's stock of this
		// item is; one buy of slot 0 adds two.
		int potions = Shops.ItemNum(player, 10101001);
		game.Click("MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/PvpBtn", 2f);
		game.Click("PvpPanel(Clone)/StoreBtn");
		// The shop starts with 150 arena coins and slot 0 costs 100, so the buy leaves 50, as
		// checked below.
		Shops.Shows(game, Shop + "/NowCoinNumLbl  \"150\"");
		Shops.Shows(game, Shop + "/Item0/BtnNum  \"100\"");
		Shops.Shows(game, Shop + "/Item1/ItemNameLbl  \"[FFFFFF]Reset Ticket[-]\"");
		game.Click(Shop + "/Item0/BtnObj");
		Shops.Shows(game, "CentralMsg(Clone)/mMsgObj/mMsgLbl  \"" + GlobalString.Text_BuySuccess + "\"");
		Shops.Shows(game, Shop + "/Item0/BtnNum  \"Bought\"");
		Shops.Shows(game, Shop + "/NowCoinNumLbl  \"50\"");
		// A second click on the bought slot and a click on slot 1, which 50 coins can't pay for,
		// must both fail: the item count rises only by the first buy's two, and the coins stay at
		// 50.
		game.Click(Shop + "/Item0/BtnObj");
		game.Click(Shop + "/Item1/BtnObj");
		Shops.Shows(game, "CentralMsg(Clone)/mMsgObj/mMsgLbl  \"Not enough arena coins.\"");
		Assert.Equal(potions + 2, Shops.ItemNum(player, 10101001));
		Assert.Equal(50, Shops.Int(player, "PVPCoin"));

		// The restock price climbs with each restock made today, from 20 to 40; paying 20 of the
		// 50 coins leaves 30, and the bought slot is for sale again at 100.
		Shops.Shows(game, Shop + "/ResetBtn/CoinNum  \"20\"");
		game.Click(Shop + "/ResetBtn");
		Shops.Shows(game, "SimpleMsgBox/MsgLbl  \"Restock the shop?\"");
		game.Click("SimpleMsgBox/OkBtn");
		Shops.Shows(game, Shop + "/Item0/BtnNum  \"100\"");
		Shops.Shows(game, Shop + "/ResetBtn/CoinNum  \"40\"");
		Shops.Shows(game, Shop + "/NowCoinNumLbl  \"30\"");
		Assert.Equal(30, Shops.Int(player, "PVPCoin"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void YesterdaysBuysAndRestocksCountNoMoreAndTheTrialShopPaysInTowerCoins()
	{
		// Slot 3 gets a buy dated yesterday and slot 4 one dated today; the tower shop gets three
		// restocks today, while the PvP shop's three are dated yesterday.
		using var game = ContestTests.StartContest(player =>
		{
			var info = player.Info;
			info["CoinShopTimes"] = new JsonObject {
				["3"] = new JsonObject { ["BuyTimes"] = 1, ["LastBuyDay"] = Today(-1) },
				["4"] = new JsonObject { ["BuyTimes"] = 1, ["LastBuyDay"] = Today() } };
			info["RecoverTimes"] = new JsonObject {
				["InfiBTShopReset"] = new JsonObject { ["LastUse"] = Today(), ["Times"] = 3 },
				["PVPShopReset"] = new JsonObject { ["LastUse"] = Today(-1), ["Times"] = 3 } };
		});
		game.Click("MainUI/FuncBtns/Contest", 2f);
		game.Click("ContestPanel(Clone)/TrialBtn", 2f);
		game.Click("TrialMainPanel(Clone)/ShopBtn");
		// Only yesterday's buy is forgotten: slot 0 is for sale at 120 while slot 1 shows Bought,
		// and three restocks today put the tower restock price at 80.
		Shops.Shows(game, Shop + "/Item0/BtnNum  \"120\"");
		Shops.Shows(game, Shop + "/Item1/BtnNum  \"Bought\"");
		Shops.Shows(game, Shop + "/ResetBtn/CoinNum  \"80\"");
		game.Click(Shop + "/Item0/BtnObj");
		// The buy is paid in tower coins, leaving 10, too few for the 80 restock below.
		Assert.Equal(10, Shops.Int(ContestTests.Me(game), "InfiBTCoin"));
		game.Click(Shop + "/ResetBtn");
		Shops.Shows(game, "CentralMsg(Clone)/mMsgObj/mMsgLbl  \"Not enough tower coins.\"");
		// A restock refused for want of coins opens no confirmation box.
		Assert.DoesNotContain("SimpleMsgBox", game.Screen);

		// The back button leaves the trial shop, then the tower, to reach the PvP shop; its three
		// restocks were yesterday, so its price is back at the first one's 20.
		game.Click("MainUI/backTitleRoot/backBtn");
		Assert.DoesNotContain(Shop, game.Screen);
		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		game.Click("ContestPanel(Clone)/PvpBtn", 2f);
		game.Click("PvpPanel(Clone)/StoreBtn");
		Shops.Shows(game, Shop + "/ResetBtn/CoinNum  \"20\"");
	}
}
