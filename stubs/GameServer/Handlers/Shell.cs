// The start and the shell: login, game server select, /home, and MainUI's and the system menu's calls.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Shell : Area
{
	public override void Register(Routes routes)
	{
		routes.Add("/login", Login, session: false);
		routes.Add("/selectGameServer", SelectGameServer);
		routes.Add("/home", Home);
		routes.Add("/mailbox", Mailbox);
		routes.Add("/updateFightingPoints", UpdateFightingPoints);
		routes.Add("/delPlayerAllGameDatas", DelPlayerAllGameDatas);
		routes.Add("/newBie/ChooseRole", ChooseRole);
		routes.Add("/newBie/ChooseName", ChooseName);
		routes.Add("/newBie/finish", FinishChapter);
		routes.Add("/achievement/mission", Mission);
		routes.Add("/achievement/progress", Achievement);
		routes.Add("/transfer/setting", TransferSetting);
		routes.Add("/transfer/getAccInfo", TransferAccInfo, session: false);
		routes.Add("/transfer", Transfer, session: false);
		routes.Add("/binding", Binding);
		routes.Add("/getMarquee", request => request.State.Seed["marquee"].DeepClone().AsObject());
	}

	const long TransferDays = 7;

	/// <summary>
	/// No body: the player's transfer code (10 characters, made once) and its deadline (0 before a password was set).
	/// {password} (6 to 12 characters): sets it; the code can be used for TransferDays days -> deadline.
	/// </summary>
	static JsonObject TransferSetting(Request request)
	{
		var info = request.Player.Info;
		info["transferCode"] ??= Convert.ToHexString(Guid.NewGuid().ToByteArray()).Substring(0, 10);
		var password = (string)request.Body["password"];
		if (password == null)
			return new JsonObject { ["transferCode"] = (string)info["transferCode"], ["deadline"] = (long?)info["transferDeadline"] ?? 0 };
		if (password.Length < 6 || password.Length > 12)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		info["transferPWD"] = password;
		info["transferDeadline"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + TransferDays * 86400;
		return new JsonObject { ["deadline"] = (long)info["transferDeadline"] };
	}

	/// <summary>The player a transfer code names while it is valid; wrong is set when the password doesn't match.</summary>
	static Player TransferPlayer(Request request, out bool wrong)
	{
		var code = (string)request.Body["transferCode"];
		var player = request.State.Players.Values.FirstOrDefault(p => code != null && (string)p.Info["transferCode"] == code
			&& ((long?)p.Info["transferDeadline"] ?? 0) > DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		wrong = player != null && (string)player.Info["transferPWD"] != (string)request.Body["transferPWD"];
		return wrong ? null : player;
	}

	/// <summary>{transferCode, transferPWD} -> name, level; ERR_INCORRECT_DATA for a wrong password, ERR_NOT_FOUND for no valid code.</summary>
	static JsonObject TransferAccInfo(Request request)
	{
		bool wrong;
		var player = TransferPlayer(request, out wrong);
		if (player == null)
			return GameServer.Reply(wrong ? Result.ERR_INCORRECT_DATA : Result.ERR_NOT_FOUND);
		return new JsonObject { ["name"] = (string)player.Info["Name"], ["level"] = (int)player.Info["Level"] };
	}

	/// <summary>{token, rawId, transferCode, transferPWD, device}: the account moves to this login token; the code is used up.</summary>
	static JsonObject Transfer(Request request)
	{
		bool wrong;
		var player = TransferPlayer(request, out wrong);
		if (player == null)
			return GameServer.Reply(wrong ? Result.ERR_INCORRECT_DATA : Result.ERR_NOT_FOUND);
		request.State.Delete(player);
		player.Token = (string)request.Body["token"];
		player.Info["transferDeadline"] = 0;
		request.State.Players[player.Token] = player;
		return new JsonObject();
	}

	/// <summary>{loginType, token, rawId}: the account can also log in with that sign-in's token; a token already in use is ERR_TOKEN_DUPLICATED.</summary>
	static JsonObject Binding(Request request)
	{
		var token = (string)request.Body["token"];
		if (string.IsNullOrEmpty(token))
			return GameServer.Reply(Result.ERR_INVALID_TOKEN);
		if (request.State.Players.ContainsKey(token))
			return GameServer.Reply(Result.ERR_TOKEN_DUPLICATED);
		request.State.Players[token] = request.Player;
		return new JsonObject();
	}

	/// <summary>No body: the player's MissionReward and ProgressReward. {missionId}: claims a daily mission.</summary>
	static JsonObject Mission(Request request)
	{
		if (request.Body["missionId"] == null)
			return new JsonObject { ["data"] = new JsonArray(request.Player.UpdateInfo(new JsonObject {
				["MissionReward"] = request.Player.Info["MissionReward"]?.DeepClone() ?? new JsonObject(),
				["ProgressReward"] = request.Player.Info["ProgressReward"]?.DeepClone() ?? new JsonObject() })) };
		return Claim(request, "MissionReward", (int)request.Body["missionId"]);
	}

	/// <summary>{achievementId}: claims an achievement.</summary>
	static JsonObject Achievement(Request request)
	{
		return Claim(request, "ProgressReward", (int)request.Body["achievementId"]);
	}

	/// <summary>
	/// A questdata row whose Count reached its Value and not yet claimed: marks it Got and gives its RewardEXP and
	/// Amount of RewardID; else ERR_INVALID_REQUEST.
	/// </summary>
	static JsonObject Claim(Request request, string list, int id)
	{
		var row = request.Server.Content.Table("questdata")[id.ToString()];
		var units = (request.Player.Info[list] ?? new JsonObject()).DeepClone().AsObject();
		var unit = units[id.ToString()];
		if (row == null || unit == null || (bool)unit["Got"] || (int)unit["Count"] < (int)row["Value"])
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		unit["Got"] = true;
		var blocks = new JsonArray(request.Player.UpdateInfo(new JsonObject { [list] = units, ["Exp"] = (int)request.Player.Info["Exp"] + (int)row["RewardEXP"] }));
		if ((int)row["Amount"] > 0)
			blocks.Add(AddItem(request.Player, (int)row["RewardID"], (int)row["Amount"]));
		return new JsonObject { ["data"] = blocks };
	}

	static JsonObject AddItem(Player player, int id, int num)
	{
		return player.Append(DataType.ITEM_LIST, new JsonObject { ["Serial"] = player.NextSerial(DataType.ITEM_LIST), ["ID"] = id, ["Num"] = num });
	}

	/// <summary>The tutorial's main chapters in the order NewbiePresenter.Run takes them (8 is skipped; 19 ends by running
	/// chapter 13's step -1, 21's town leads to 15's home), then 99, finished.</summary>
	static readonly int[] chapters = { 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 18, 19, 13, 14, 20, 21, 15, 16, 17, 22, 23, 24, 99 };

	internal static int NextChapter(int chapter)
	{
		int i = Array.IndexOf(chapters, chapter);
		return i < 0 || i + 1 >= chapters.Length ? 99 : chapters[i + 1];
	}

	/// <summary>{gender: 1 male, 2 female} -> the captain card of that gender joins the team's first slot; the first battle is next.</summary>
	static JsonObject ChooseRole(Request request)
	{
		int gender = (int)request.Body["gender"];
		if (gender != 1 && gender != 2 || (int)request.Player.Info["newbie"] != 2)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var cards = request.Player.Table(DataType.CARD_LIST);
		int serial = cards.Count + 1;
		var card = new JsonObject { ["Serial"] = serial, ["ID"] = gender == 1 ? 1014003 : 1014004, ["Lv"] = 1, ["ExpValue"] = 0, ["RankValue"] = 0, ["Equipment"] = new JsonArray(0, 0, 0, 0, 0, 0) };
		var team = request.Player.Info["Team"].DeepClone().AsArray();
		team[0] = serial;
		return new JsonObject { ["data"] = new JsonArray(request.Player.Append(DataType.CARD_LIST, card),
			request.Player.UpdateInfo(new JsonObject { ["Gender"] = gender, ["Team"] = team, ["newbie"] = NextChapter(2) })) };
	}

	/// <summary>{name, reset}: the tutorial's name entry (reset false) moves on to the next chapter; a rename (reset true) only renames.</summary>
	static JsonObject ChooseName(Request request)
	{
		string name = ((string)request.Body["name"] ?? "").Trim();
		if (name.Length == 0)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var fields = new JsonObject { ["Name"] = name };
		int newbie = (int)request.Player.Info["newbie"];
		if (request.Body["reset"]?.GetValue<bool>() != true && newbie == 4)
			fields["newbie"] = NextChapter(newbie);
		return new JsonObject { ["data"] = new JsonArray(request.Player.UpdateInfo(fields)) };
	}

	/// <summary>
	/// {step}: an optional chapter (in ignoreNewbieSteps: PvP, trial) is done, or else the current main chapter;
	/// -> gotItems, the seed's "newbieRewards" for that step, added to the player's items (a card's id to its cards).
	/// </summary>
	static JsonObject FinishChapter(Request request)
	{
		int step = (int)request.Body["step"];
		var player = request.Player;
		var ignored = (player.Info["ignoreNewbieSteps"] ?? new JsonArray()).AsArray();
		var blocks = new JsonArray();
		var optional = ignored.FirstOrDefault(n => (int)n == step);
		if (optional != null)
		{
			var rest = new JsonArray(ignored.Where(n => (int)n != step).Select(n => (JsonNode)(int)n).ToArray());
			blocks.Add(player.UpdateInfo(new JsonObject { ["ignoreNewbieSteps"] = rest }));
		}
		else
		{
			blocks.Add(player.UpdateInfo(new JsonObject { ["newbie"] = NextChapter((int)player.Info["newbie"]) }));
		}
		var got = (request.State.Seed["newbieRewards"]?[step.ToString()] ?? new JsonArray()).DeepClone().AsArray();
		foreach (var item in got)
			if (request.Server.Content.Table("localization/en/CharacterDataTab")[item["ID"].ToString()] == null)
				blocks.Add(AddItem(player, (int)item["ID"], (int)item["Num"]));
			else // a card: it joins the player's cards
				for (int i = 0; i < (int)item["Num"]; i++)
					foreach (var block in Cards.AddCard(request, (int)item["ID"]))
						blocks.Add(block);
		return new JsonObject { ["gotItems"] = got, ["data"] = blocks };
	}

	/// <summary>{loginType, token, rawId, device} -> sessionID, serverList; a new token makes a new player; the login counts into the login events.</summary>
	static JsonObject Login(Request request)
	{
		var token = request.Body["token"];
		if (token == null || token.ToString().Length == 0)
			return GameServer.Reply(Result.ERR_INVALID_TOKEN);
		var player = request.State.Login(token.ToString());
		Events.CountLogin(player);
		var sid = request.State.NewSession(player);
		return new JsonObject { ["sessionID"] = sid, ["serverList"] = request.State.Seed["serverList"].DeepClone() };
	}

	/// <summary>{server} -> url, the game server's host without "http://" (this server itself).</summary>
	static JsonObject SelectGameServer(Request request)
	{
		return new JsonObject { ["url"] = "127.0.0.1:" + request.Server.Port };
	}

	/// <summary>The seed's "home" keys (server_config, events, ActivityDataTabs, GameDataTabs, announcements, oldAnnouncements) and the player as data blocks; its hires while away are then cleared.</summary>
	static JsonObject Home(Request request)
	{
		var reply = request.State.Seed["home"].DeepClone().AsObject();
		reply["content_server"] = request.Server.Url + "/";
		reply["server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		reply["time_offset"] = 0;
		reply["data"] = request.Player.AllBlocks();
		// The hires while away are told once (LoginNotificationUI).
		request.Player.Info["BeMercenaryCount"] = 0;
		request.Player.Info["GotMercenaryPirateCoin"] = 0;
		return reply;
	}

	/// <summary>-> mail, the player's "mail" list (MailInfo fields), with today's month-card mails.</summary>
	static JsonObject Mailbox(Request request)
	{
		var cards = Events.MonthCardMails(request);
		return new JsonObject { ["mail"] = (request.Player.Data["mail"] ?? new JsonArray()).DeepClone(), ["data"] = cards };
	}

	/// <summary>{fightingPoints: [6 ints]} recorded as the player's "fightingPoints".</summary>
	static JsonObject UpdateFightingPoints(Request request)
	{
		request.Player.Data["fightingPoints"] = request.Body["fightingPoints"]?.DeepClone();
		return new JsonObject();
	}

	/// <summary>Forgets the session's player; the same token then logs in as a new player.</summary>
	static JsonObject DelPlayerAllGameDatas(Request request)
	{
		request.State.Delete(request.Player);
		return new JsonObject();
	}
}
