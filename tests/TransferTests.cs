// Account transfer (InheritSettingView on Main, InheritView on the Login scene) and account binding
// (AccountBindingView through the sign-in stand-in).
using System;
using UnityEngine;
using Xunit;

public class TransferTests
{
	/// <summary>
	/// Path prefix of the cloned transfer-setting view, used for its inputs, button and labels.
	/// </summary>
	const string Setting = "InheritSettingView(Clone)/";

	/// <summary>
	/// Returns the server's record for the harness's finished player, keyed by the hashed device
	/// account id. It is read again on each call, so after a takeover the key may be gone.
	/// </summary>
	static GameServerStandIn.Player Captain(Harness game)
	{
		return game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)];
	}

	/// <summary>
	/// Starts the harness and opens the transfer setting from the system menu, waiting two seconds
	/// after each click.
	/// </summary>
	static Harness OpenTransferSetting()
	{
		var game = Harness.Start();
		game.Click("SmallBtnGroupR/buttonMessage", 2f);
		game.Click("MenuUI(Clone)/Grid/InheritBtn", 2f);
		return game;
	}

	[Fact]
	public void APasswordMakesTheTransferCodeUsableForAWeek()
	{
		using var game = OpenTransferSetting();
		// The transfer code is already on the server before any password is set. It has 10
		// characters and is shown on the label.
		string code = (string)Captain(game).Info["transferCode"];
		Assert.Equal(10, code.Length);
		Assert.Contains(Setting + "InheritCodeLbl  \"" + code + "\"", game.Screen);
		Assert.Contains(Setting + "ConfirmPasswordInput/Lbl  \"" + GlobalString.Text_ConfirmPasswordRule + "\"", game.Screen);
		game.Type(Setting + "PasswordInput", "secret7");
		game.Type(Setting + "ConfirmPasswordInput", "secret7");
		game.Click(Setting + "BtnOk", 1f);
		long deadline = (long)Captain(game).Info["transferDeadline"];
		Assert.Equal("secret7", (string)Captain(game).Info["transferPWD"]);
		// The deadline must lie 6 to 8 days (518400 to 691200 seconds) after DataStore.serverTime,
		// a window around one week.
		Assert.InRange(deadline - DataStore.serverTime, 6 * 86400, 8 * 86400);
		Assert.Contains(string.Format(GlobalString.InheritSetupSucceedMessage, Util.longToDateTime(deadline)), game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AShortOrUnconfirmedPasswordOrACodeStillValidSetsNothing()
	{
		using var game = OpenTransferSetting();
		game.Type(Setting + "PasswordInput", "abc");
		game.Type(Setting + "ConfirmPasswordInput", "abc");
		game.Click(Setting + "BtnOk", 1f);
		// "abc" has 3 characters, below the 6 of the 6–12 rule, so it is refused with the
		// invalid-password message.
		Assert.Contains(string.Format(GlobalString.InheritPasswordInvalidMessage, 6, 12), game.Screen);
		game.Type(Setting + "PasswordInput", "secret7");
		game.Type(Setting + "ConfirmPasswordInput", "secret8");
		game.Click(Setting + "BtnOk", 1f);
		Assert.Contains(GlobalString.ConfirmPasswordIsDifference, game.Screen);
		// Mismatched entries save nothing: transferPWD is still null on the server.
		Assert.Null(Captain(game).Info["transferPWD"]);
		game.Type(Setting + "ConfirmPasswordInput", "secret7");
		game.Click(Setting + "BtnOk", 1f);
		Assert.NotNull(Captain(game).Info["transferPWD"]);
		// With a password set and the code still valid, a new pair is ignored and transferPWD
		// stays "secret7".
		game.Type(Setting + "PasswordInput", "another1");
		game.Type(Setting + "ConfirmPasswordInput", "another1");
		game.Click(Setting + "BtnOk", 1f);
		Assert.Equal("secret7", (string)Captain(game).Info["transferPWD"]);
	}

	/// <summary>
	/// Starts a second device at the logo that has never logged in, and plants a known code,
	/// password and deadline on the captain's record. It then waits for the login screen, opens
	/// InheritView and types the code, leaving the password to the caller.
	/// </summary>
	static Harness NewDeviceWithCaptainsCode(long deadline)
	{
		var game = Harness.StartAtLogo("second-device", loggedInBefore: false);
		var info = Captain(game).Info;
		info["transferCode"] = "AB12CD34EF";
		info["transferPWD"] = "secret7";
		info["transferDeadline"] = deadline;
		Assert.True(game.RunUntil(() => game.Find("UI Root/Login/StartBtn") != null), game.Screen);
		game.Run(0.5f);
		game.Click("InheritView/InheritBtn", 0.5f);
		game.Type("InheritView/InputUI/InheritCode", "AB12CD34EF");
		return game;
	}

	[Fact]
	public void ANewDeviceTakesTheAccountOverWithCodeAndPassword()
	{
		// The deadline is one hour ahead, so only the password decides each case.
		using var game = NewDeviceWithCaptainsCode(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
		game.Type("InheritView/InputUI/InheritPassword", "secret7");
		game.Click("InheritView/InputUI/InputOkBtn", 1f);
		Assert.Contains("InheritView/AccountCheckUI/InheritAccLbl  \"Captain Test LV-5\"", game.Screen);
		game.Click("InheritView/AccountCheckUI/AccountOkBtn", 0.5f);
		Assert.Contains(StaticString.Static_InheritAccMsg, game.Screen);
		game.Click("SimpleMsgBox/OkBtn", 1f);
		Assert.Contains(StaticString.InheritAccountSucceedMessage, game.Screen);
		game.Click("UI Root/Login/StartBtn", 0f);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main" && game.Find("HomeUI(Clone)/missionBtn") != null, 120f), game.Screen);
		Assert.Contains("labelName  \"Captain Test\"", game.Screen);
		// After the takeover the old device's hashed key is gone from the server's players, while
		// the new device plays as "Captain Test".
		Assert.False(game.Server.State.Players.ContainsKey(Login.hashAccountId(Harness.FinishedPlayerDevice)));
	}

	[Fact]
	public void AWrongPasswordOrAnExpiredCodeTakesNothingOver()
	{
		using var game = NewDeviceWithCaptainsCode(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
		game.Type("InheritView/InputUI/InheritPassword", "secret8");
		game.Click("InheritView/InputUI/InputOkBtn", 1f);
		Assert.Contains(StaticString.InheritPasswordErrorMessage, game.Screen);
		// The deadline is moved one second into the past. The correct password then gets the fail
		// message and no account check.
		Captain(game).Info["transferDeadline"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;
		game.Type("InheritView/InputUI/InheritPassword", "secret7");
		game.Click("InheritView/InputUI/InputOkBtn", 1f);
		Assert.Contains(StaticString.InheritFailMessage, game.Screen);
		Assert.Null(game.Find("InheritView/AccountCheckUI/AccountOkBtn"));
	}

	[Fact]
	public void BindingLinksTheSignInAccountSoItLogsInToTheSamePlayer()
	{
		using var game = Harness.Start();
		game.Click("SmallBtnGroupR/buttonMessage", 2f);
		game.Click("MenuUI(Clone)/Grid/accountBindingBtn", 2f);
		Assert.Contains("labelTitle  \"" + GlobalString.AccountBinding + "\"", game.Screen);
		game.Click("AccountBindingView(Clone)/bindFacebookButton", 0.5f);
		Assert.Contains(string.Format(GlobalString.AccountBindingConfirmMessage, "Local Player"), game.Screen);
		game.Click("SimpleMsgBox/OkBtn", 1f);
		Assert.Contains(GlobalString.AccountBindingSuccess, game.Screen);
		Assert.Equal((int)LoginType.Facebook, Preferences.loginType);
		// Assert.Same requires the hashed sign-in id to map to the very same Player object as the
		// device's key. Signing in with either therefore reaches one record.
		Assert.Same(Captain(game), game.Server.State.Players[Login.hashAccountId(FB.UserId)]);
		Assert.NotNull(game.Find("AccountBindingView(Clone)/bindFacebookButton/checkMark"));
	}
}
