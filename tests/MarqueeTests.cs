// The marquee ticker (MarqueeCreate, MarqueeView, UpdateManager.UpdateMarqueeList, /getMarquee) and the login
// notification (LoginNotificationUI).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MarqueeTests
{
	[Fact]
	public void TheTickerShowsTheOfficialMessagesThenThePlayersFeats()
	{
		using var game = Harness.Start();
		var shown = new HashSet<string>();
		var label = MainUI.instance.marqueeCreate.view.ShowLbl;
		// The official messages come back every gap (60) seconds, the feats in between.
		game.RunUntil(() => { shown.Add(label.text); return shown.Count > 4; }, 200f);
		Assert.Contains("Welcome to the harbour, captains!", shown);
		Assert.Contains("Treasure week: double finds on every island.", shown);
		Assert.Contains(shown, text => text.StartsWith("Anne got ") && text.Contains("Deckhand"));
		Assert.Contains(string.Format(GlobalString.getString("Marquee_Contest"), "Mary", 3), shown);
		game.AssertNoExceptions();
	}

	[Fact]
	public void APlayerHiredWhileAwayIsToldAtLoginOnceAndOkClosesTheNotice()
	{
		using var game = Harness.StartAtLogo();
		Assert.True(game.RunUntil(() => game.Find("LoginNotificationUI(Clone)/okBtn") != null, 120f), game.Screen);
		game.Run(0.5f);
		// The seed player was hired twice while away; the server tells it once.
		Assert.Contains(string.Format(GlobalString.LoginNotifyMercenaryGotMoney, 2, 40, GlobalString.PirateCoin), game.Screen);
		Assert.Equal(0, (int)EventsTests.Info(game)["BeMercenaryCount"]);
		Assert.Contains(string.Format(GlobalString.LoginNotifyFriendInvited, DataStore.player.BeInvitedList.Count), game.Screen);
		Assert.NotNull(game.Find("LoginNotificationUI(Clone)/confirmFriendInvitedBtn"));
		game.Click("LoginNotificationUI(Clone)/okBtn", 0.5f);
		Assert.Null(game.Find("LoginNotificationUI(Clone)/okBtn"));
	}
}
