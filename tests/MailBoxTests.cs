// The mail box from the Main scene's mail button: list, claim, claim all, delete.
using System.Linq;
using Xunit;

/// <summary>
/// A single test covers the mail box: it lists mails, claims one, deletes one, claims the rest, and
/// closes.
/// </summary>
public class MailBoxTests
{
	static string Titles(Harness game)
	{
		// Collects the title of each printed mail row in display order, comma-joined. It returns
		// "" once the list is empty or not yet printed.
		return string.Join(",", game.Screen.Split('\n').Where(l => l.Contains("MailBoxView(Clone)/") && l.Contains("/TitleLbl")).Select(l => l.Split('"')[1]));
	}

	[Fact]
	public void TheMailButtonAfterAnotherPageListsMailsThatAreClaimedOrDeletedAndBackCloses()
	{
		using var game = Harness.Start();
		// Visits Team and then Home first, so the mail box is opened after another page has been
		// shown.
		game.Click("MainUI/FuncBtns/Team", 3f);
		game.Click("MainUI/FuncBtns/Home", 3f);
		game.Click("buttonMail", 0f);
		Assert.True(game.RunUntil(() => Titles(game) != ""), game.Screen);
		Assert.Equal("Welcome aboard,Crew notice,Harbour bonus", Titles(game));
		Assert.Contains("Wrap/0/TimeLbl  \"Never expires\"", game.Screen);
		Assert.Null(game.Find("Wrap/0/DeleteBtn"));
		// The welcome mail has only a claim button, and the crew notice has only a delete button.
		Assert.Null(game.Find("Wrap/1/ClaimBtn"));

		game.Click("Wrap/0/ClaimBtn");
		Assert.Equal("Crew notice,Harbour bonus", Titles(game));
		// Claiming the welcome mail removes it from the list and brings the gems from 300 to 400.
		Assert.Equal(400, (int)EventsTests.Info(game)["StoreCoin"]);

		game.Click("Wrap/0/DeleteBtn");
		Assert.Equal("Harbour bonus", Titles(game));
		game.Click("ClaimAllBtn");
		Assert.Equal("", Titles(game));
		Assert.Empty(game.Server.State.Sessions.Values.First().Data["mail"].AsArray());
		// Once everything is claimed, the server's mail array is empty and the claim-all button's
		// collider is turned off.
		Assert.False(game.Find("ClaimAllBtn").GetComponent<UnityEngine.Collider>().enabled);
		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		Assert.Null(game.Find("MailBoxView(Clone)"));
		game.AssertNoExceptions();
	}
}
