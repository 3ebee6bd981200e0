// What every job rests on: scene changes behind the loading transition, cancelable coroutines, and the mapping of
// the server's JSON onto the game's classes.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests cover three things: scene changes, cancelable coroutines, and the conversion of
/// parsed server JSON into the game's classes.
/// </summary>
public class FoundationTests
{
	/// <summary>
	/// Records three steps: the first, then a one-second wait, the second, then one frame, the
	/// third. A test can read the list to see exactly how far a coroutine got.
	/// </summary>
	static IEnumerator Steps(List<string> steps, string name)
	{
		steps.Add(name + " 1");
		yield return new WaitForSeconds(1f);
		steps.Add(name + " 2");
		yield return null;
		steps.Add(name + " 3");
	}

	[Fact]
	public void ASceneChangeRunsThePreloadBeforeOnLoadedAndKeepsOnlyWhatOutlivesScenes()
	{
		using var game = Harness.StartAtLogo("new-device", loggedInBefore: false);
		// A device that never logged in stops at the Login scene. The extra two seconds let the
		// logo fade out first.
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Login"));
		game.Run(2f);
		var app = GameObject.Find("App");
		var login = GameObject.Find("UI Root");
		Assert.Null(GameObject.Find("FadingLogo"));
		var steps = new List<string>();
		// Reloads Login with a load callback and a preload coroutine. The recorded steps show that
		// the whole preload, including its one-second wait, finishes before the callback runs.
		App.changeScene("Login", () => steps.Add("loaded"), () => Steps(steps, "preload"));
		Assert.True(game.RunUntil(() => steps.Contains("loaded")), game.Screen);
		Assert.Equal(new[] { "preload 1", "preload 2", "preload 3", "loaded" }, steps);
		// The App object survives the change as the same instance. The old UI Root compares equal
		// to null, since it was destroyed, while a new one exists.
		Assert.True(app == GameObject.Find("App"));
		Assert.True(login == null && GameObject.Find("UI Root") != null);
		game.AssertNoExceptions();
	}

	[Fact]
	public void ACancelledCoroutineStopsAtItsWaitAndSaysItWasCancelled()
	{
		using var game = Harness.StartAtLogo("new-device", loggedInBefore: false);
		game.Run(0.1f);
		var steps = new List<string>();
		var left = new List<bool>();
		// Each coroutine reports to left.Add once it stops: true when it ran to its end, and false
		// when it was cancelled.
		App.startCancelableCoroutine(Steps(steps, "done"), left.Add);
		var cancelled = App.startCancelableCoroutine(Steps(steps, "cancelled"), left.Add);
		game.Run(0.5f);
		// The cancel comes at 0.5 seconds, in the middle of the one-second wait. As a result the
		// cancelled coroutine never records its second step.
		cancelled.cancel();
		game.Run(2f);
		Assert.Equal(new[] { "done 1", "cancelled 1", "done 2", "done 3" }, steps);
		Assert.Equal(new[] { true, false }, left);
	}

	[Fact]
	public void AServerReplyMapsOntoTheGamesClassesByName()
	{
		// The reply includes a key no class declares ("unknown") and an empty array. Both must
		// convert without error.
		var reply = MiniJSON.Json.Deserialize(@"{""items"": [{""ID"": 10101001, ""Num"": 2}], ""playerLv"": 6,
			""realRewards"": {""exp"": 120, ""coins"": 300, ""cards"": [1014003], ""unknown"": true},
			""levelUpCards"": [{""cardserial"": 7, ""oldLV"": 4, ""newLV"": 5}], ""launchFStageCards"": []}");
		var ack = Util.convertObject<ExitStageAckData>(reply);
		Assert.Equal(10101001, ack.items[0].ID);
		Assert.Equal(2, ack.items[0].Num);
		Assert.Equal(6, ack.playerLv);
		Assert.Equal(300, ack.realRewards.coins);
		Assert.Equal(new List<int> { 1014003 }, ack.realRewards.cards);
		Assert.Null(ack.realRewards.enemies);
		// "cardserial" in the reply fills CardSerial, so names are matched without regard to
		// letter case.
		Assert.Equal(7, ack.levelUpCards[0].CardSerial);
		Assert.Empty(ack.launchFStageCards);
		// A boxed long converts to the enum value with that number, and a list of objects converts
		// to a typed array.
		Assert.Equal(Result.ERR_INVALID_SESSION, Util.convertObject<Result>(-4L));
		Assert.Equal(new[] { 3, 4 }, ((List<object>)MiniJSON.Json.Deserialize("[3, 4]")).toObjectArray<int[]>());
	}
}
