// The special offers: the Main scene's meet button, and the offer a stage's end brings.
using System.Linq;
using Xunit;

/// <summary>
/// Checks offers in two places: the screen dump, and the offers array the server keeps in the first
/// session's data.
/// </summary>
public class OffersTests
{
	static string Strip(Harness game)
	{
		// Keeps each dump line under /Upper/Grid/ that names an IconLbl and takes the text between
		// its first pair of quotes. The texts are joined with commas, giving the offer tabs in
		// screen order.
		return string.Join(",", game.Screen.Split('\n').Where(l => l.Contains("/Upper/Grid/") && l.Contains("/IconLbl")).Select(l => l.Split('"')[1]));
	}

	/// <summary>
	/// Reads only the first session, which relies on the harness having made a single logged-in
	/// session.
	/// </summary>
	static int Offers(Harness game) { return game.Server.State.Sessions.Values.First().Data["offers"].AsArray().Count; }

	[Fact]
	public void TheMeetButtonShowsTheOffersThatAreBoughtOrTakenThenGo()
	{
		using var game = Harness.Start();
		game.Click("buttonMeet");
		Assert.Equal("Item Offer,Training Offer,Friendship Support", Strip(game));
		Assert.Contains("Grid/0/0/IconLbl  \"Stamina Potion\"", game.Screen);
		Assert.Contains("Grid/0/0/PriceLbl  \"20\"", game.Screen);
		// Buying the 20-gem potion takes StoreCoin from 300 to 280, and the bought offer leaves
		// the strip.
		game.Click("Grid/0/0/BtnBuy");
		Assert.Equal(280, (int)EventsTests.Info(game)["StoreCoin"]);
		Assert.Equal(8, (int)game.Server.State.Sessions.Values.First().Data["items"]["1"]["Num"]);
		Assert.Equal("Training Offer,Friendship Support", Strip(game));

		// Doubled with no crystals: the two missing are bought at shop row 101006's price.
		game.Click("Upper/Grid/0");
		Assert.Contains("Grid/0/0/ExpDoubleExplainLbl  \"Double it with 2 crystals\"", game.Screen);
		game.Click("Grid/0/0/BtnDouble");
		// The two missing crystals are priced at 20 gems, and the offer stays on the server until
		// OK is pressed.
		Assert.Contains("SimpleMsgBox/Cost/PriceLabel  \"20\"", game.Screen);
		Assert.Equal(2, Offers(game));
		game.Click("SimpleMsgBox/OkBtn");
		Assert.Contains("\"Your team gained experience:1000\"", game.Screen);
		// After OK, 280 less 20 leaves 260.
		Assert.Equal(260, (int)EventsTests.Info(game)["StoreCoin"]);
		game.Click("SimpleMsgBox/OkBtn");
		Assert.Contains("LevelUpCardListUI(Clone)/myGrid/LevelUpCardItem(Clone)/newLV", game.Screen);
		game.Click("LevelUpCardListUI(Clone)/myOKBtn");
		// Closing the level-up list removes the training offer from the server, so one offer is
		// left.
		Assert.Equal(1, Offers(game));
		Assert.Equal("Friendship Support", Strip(game));
		game.AssertNoExceptions();
	}

	[Fact]
	public void AnOfferAfterAStageOpensOverTheScreenAndIsBoughtThere()
	{
		using var game = Harness.Start();
		// Asks for the stage-end offer and shows it when the answer comes. The server then holds
		// four offers.
		PlayDataMgr.Instance.rquireRecommendSale(() => MainUI.instance.ShowActivitiesRecommendSale());
		Assert.True(game.RunUntil(() => game.Find("ActivitiesRecommendSaleItem(Clone)/BtnYes") != null), game.Screen);
		Assert.Contains("ActivitiesRecommendSaleItem(Clone)/IconLbl  \"Stamina Potion\"", game.Screen);
		Assert.Equal(4, Offers(game));
		game.Click("ActivitiesRecommendSaleItem(Clone)/BtnBuy");
		Assert.Null(game.Find("ActivitiesRecommendSaleItem(Clone)"));
		Assert.Equal(3, Offers(game));
		Assert.Equal(280, (int)EventsTests.Info(game)["StoreCoin"]);
		// The hero offer, then the training offer, which runs an hour: its Yes button closes it.
		foreach (var kind in new[] { "Hero", "Teach" })
		{
			// Each kind needs its own request: the hero offer comes first, then the training
			// offer.
			PlayDataMgr.Instance.rquireRecommendSale(() => MainUI.instance.ShowActivitiesRecommendSale());
			Assert.True(game.RunUntil(() => game.Find("ActivitiesRecommendSale" + kind + "(Clone)/BtnYes") != null), game.Screen);
		}
		// The training offer's Yes button only closes it.
		game.Click("ActivitiesRecommendSaleTeach(Clone)/BtnYes");
		Assert.Null(game.Find("ActivitiesRecommendSaleTeach(Clone)"));
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheFriendshipSupportShareAsksAGuestToBindTheAccountFirst()
	{
		using var game = Harness.Start();
		game.Click("buttonMeet");
		game.Click("Upper/Grid/2", 2f);
		game.Click("Grid/2/2/BtnBuy");
		// A guest is asked to bind the account first, so no offer is used and the 300 gems stay.
		Assert.NotNull(game.Find("AccountBindingView(Clone)"));
		Assert.Equal(3, Offers(game));
		Assert.Equal(300, (int)EventsTests.Info(game)["StoreCoin"]);
		game.AssertNoExceptions();
	}
}
