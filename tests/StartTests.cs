// The start: logo, login, server selection, /home, the tables, the Main scene; and what it rests on.
using System.IO;
using System.Text.Json.Nodes;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the start from the logo scene through login to Main. It checks how failed requests,
/// timeouts, invalid sessions, server error codes and bad tables end.
/// </summary>
public class StartTests
{
	[Fact]
	public void LogoFadesIntoTheLoginSceneWhereANewDeviceWaitsForStart()
	{
		using var game = Harness.StartAtLogo("new-device", loggedInBefore: false);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Login"), game.Screen);
		game.Run(2f);
		Assert.Contains("UI Root/Login/StartBtn", game.Screen);
		// While waiting at StartBtn, a new device has opened no session on the server.
		Assert.Empty(game.Server.State.Sessions);
		game.AssertNoExceptions();
	}

	[Fact]
	public void StartShowsThePlayersNameLevelAndCoinsFromTheServer()
	{
		using var game = Harness.Start();
		var screen = game.Screen;
		Assert.Contains("[Main]", screen);
		Assert.Contains("\"Captain Test\"", screen);
		Assert.Contains("\"12345\"", screen);
		Assert.Equal(DataStore.GetConstantTabData(55), DataStore.serverConfig.ApRecoverTime);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AFailedRequestShowsTheMessageBeforeItsCallbackThenLoginOffersToRetry()
	{
		using var game = Harness.StartAtLogo();
		game.Server.Stop();
		// With the server stopped, the first request fails. ConnectionFailed shows first, and
		// LoadingFailedMessage appears only after OK, when the request's callback has run.
		Assert.True(game.RunUntil(() => SimpleMsgBox.IsShow, 60f), game.Screen);
		Assert.Contains(StaticString.ConnectionFailed, game.Screen);
		Assert.DoesNotContain(StaticString.LoadingFailedMessage, game.Screen);
		game.Click("SimpleMsgBox/OkBtn");
		Assert.Contains(StaticString.LoadingFailedMessage, game.Screen);
		Assert.Equal("Login", Application.loadedLevelName);
	}

	[Fact]
	public void ARequestThatNeverAnswersTimesOutIntoTheSameMessage()
	{
		// A listener on a free loopback port accepts connections but never answers, so requests to
		// it can only time out.
		var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		silent.Start();
		try
		{
			using var game = Harness.StartAtLogo();
			// HttpWait is shared through the type. Half a second makes the timeout quick, and
			// finally restores 10 and stops the listener.
			EngineLoop.HttpWait = 0.5f;
			Login.loginServer = "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port;
			Assert.True(game.RunUntil(() => SimpleMsgBox.IsShow, 90f), game.Screen);
			Assert.Contains(StaticString.ConnectionFailed, game.Screen);
		}
		finally
		{
			EngineLoop.HttpWait = 10f;
			silent.Stop();
		}
	}

	[Fact]
	public void AnInvalidSessionAsksToLogInAgainAndGoesBackToLogin()
	{
		using var game = Harness.Start();
		// Clearing the server's sessions makes the next request's session invalid.
		game.Server.State.Sessions.Clear();
		game.Click("buttonMail");
		Assert.Contains(StaticString.InvalidSessionMessage, game.Screen);
		game.Click("SimpleMsgBox/OkBtn", 0f);
		// Back at Login, the session id has been cleared.
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Login" && DataStore.session.sid == null), game.Screen);
	}

	[Fact]
	public void AServersErrorCodeIsKeptAsSent()
	{
		using var game = Harness.StartAtLogo();
		// Makes /selectGameServer answer with the maintenance code and a message. Only the second
		// line of the formatted message is compared.
		game.Server.Routes.Add("/selectGameServer", request => new JsonObject { ["res"] = (int)GameServerStandIn.Result.ERR_MAINTENANCE, ["msg"] = "back at noon" });
		Assert.True(game.RunUntil(() => SimpleMsgBox.IsShow), game.Screen);
		Assert.Contains(string.Format(StaticString.InMaintainanceMessage, "back at noon").Split('\n')[1], game.Screen);
	}

	static string CopyOfData()
	{
		// Copies every file under the project's data folder into a fresh temp folder, keeping the
		// same relative paths. A case can then damage a table without touching the project's
		// files.
		var copy = Path.Combine(Path.GetTempPath(), "game-data-" + System.Guid.NewGuid().ToString("N"));
		var data = Path.Combine(Scenes.ProjectRoot(), "data");
		foreach (var file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
		{
			var target = Path.Combine(copy, Path.GetRelativePath(data, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		return copy;
	}

	[Fact]
	public void ATableWhoseHashDoesNotMatchTheManifestIsNotLoaded()
	{
		var data = CopyOfData();
		using var game = Harness.StartAtLogo(dataDir: data);
		// One appended space changes the file's hash, so it no longer matches the manifest and
		// loading stops before Main.
		File.AppendAllText(Path.Combine(data, "ConstantTab.json"), " ");
		Assert.True(game.RunUntil(() => SimpleMsgBox.IsShow, 60f), game.Screen);
		Assert.Contains(StaticString.LoadingFailedMessage, game.Screen);
		Assert.NotEqual("Main", Application.loadedLevelName);
	}

	[Fact]
	public void ATableThatDoesNotParseFailsTheLoad()
	{
		var data = CopyOfData();
		// Here the table is broken before the start, and the parse failure ends the load the same
		// way.
		File.WriteAllText(Path.Combine(data, "ConstantTab.json"), "{ not json");
		using var game = Harness.StartAtLogo(dataDir: data);
		Assert.True(game.RunUntil(() => SimpleMsgBox.IsShow, 60f), game.Screen);
		Assert.Contains(StaticString.LoadingFailedMessage, game.Screen);
		Assert.NotEqual("Main", Application.loadedLevelName);
	}
}
