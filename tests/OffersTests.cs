// Job 12, the special offers: the Main scene's meet button, and the offer a stage's end brings.
using System.Linq;
using Xunit;

public class OffersTests
{
	static string Strip(Harness game)
	{
		return string.Join(",", game.Screen.Split('\n').Where(l => l.Contains("/Upper/Grid/") && l.Contains("/IconLbl")).Select(l => l.Split('"')[1]));
	}

	static int Offers(Harness game) { return game.Server.State.Sessions.Values.First().Data["offers"].AsArray().Count; }

	[Fact]
	public void TheMeetButtonShowsTheOffersThatAreBoughtOrTakenThenGo()
	{
		using var game = Harness.Start();
		game.Click("buttonMeet");
		Assert.Equal("Item Offer,Training Offer", Strip(game));
		Assert.Contains("Grid/0/0/IconLbl  \"Stamina Potion\"", game.Screen);
		Assert.Contains("Grid/0/0/PriceLbl  \"20\"", game.Screen);
		game.Click("Grid/0/0/BtnBuy");
		Assert.Equal(280, (int)EventsTests.Info(game)["StoreCoin"]);
		Assert.Equal(8, (int)game.Server.State.Sessions.Values.First().Data["items"]["1"]["Num"]);
		Assert.Equal("Training Offer", Strip(game));

		game.Click("Upper/Grid/0");
		Assert.Contains("Grid/0/0/ExpDoubleExplainLbl  \"Double it with 2 crystals\"", game.Screen);
		game.Click("Grid/0/0/BtnDouble");
		Assert.Equal(1, Offers(game));
		game.Click("Grid/0/0/BtnBuy");
		Assert.Contains("\"Your team gained experience:500\"", game.Screen);
		game.Click("SimpleMsgBox/OkBtn");
		Assert.Contains("LevelUpCardListUI(Clone)/myGrid/LevelUpCardItem(Clone)/newLV", game.Screen);
		game.Click("LevelUpCardListUI(Clone)/myOKBtn");
		Assert.Equal(0, Offers(game));
		Assert.Contains("NoSpecialMeetLbl  \"No special offers right now.\"", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AnOfferAfterAStageOpensOverTheScreenAndIsBoughtThere()
	{
		using var game = Harness.Start();
		PlayDataMgr.Instance.rquireRecommendSale(() => MainUI.instance.ShowActivitiesRecommendSale());
		Assert.True(game.RunUntil(() => game.Find("ActivitiesRecommendSaleItem(Clone)/BtnYes") != null), game.Screen);
		Assert.Contains("ActivitiesRecommendSaleItem(Clone)/IconLbl  \"Stamina Potion\"", game.Screen);
		Assert.Equal(3, Offers(game));
		game.Click("ActivitiesRecommendSaleItem(Clone)/BtnBuy");
		Assert.Null(game.Find("ActivitiesRecommendSaleItem(Clone)"));
		Assert.Equal(2, Offers(game));
		Assert.Equal(280, (int)EventsTests.Info(game)["StoreCoin"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheFriendshipSupportShareAsksAGuestToBindTheAccountFirst()
	{
		using var game = Harness.Start();
		game.Server.State.Seed["home"]["recommendOffers"] = new System.Text.Json.Nodes.JsonArray(System.Text.Json.Nodes.JsonNode.Parse(
			"{ \"Type\": 4, \"Data\": { \"EndTime\": 3600, \"Items\": [ { \"ID\": 10011101, \"Num\": 30 } ] } }"));
		PlayDataMgr.Instance.rquireRecommendSale(() => MainUI.instance.ShowActivitiesRecommendSale());
		Assert.True(game.RunUntil(() => game.Find("ActivitiesFriendshipSupport(Clone)/BtnBuy") != null), game.Screen);
		game.Click("ActivitiesFriendshipSupport(Clone)/BtnBuy");
		Assert.Null(game.Find("ActivitiesFriendshipSupport(Clone)"));
		Assert.NotNull(game.Find("AccountBindingView(Clone)"));
		Assert.Equal(3, Offers(game));
		Assert.Equal(300, (int)EventsTests.Info(game)["StoreCoin"]);
		game.AssertNoExceptions();
	}
}
