// The start and the shell: login, game server select, /home, and MainUI's and the system menu's calls.
using System;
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
	}

	/// <summary>{loginType, token, rawId, device} -> sessionID, serverList; a new token makes a new player.</summary>
	static JsonObject Login(Request request)
	{
		var token = request.Body["token"];
		if (token == null || token.ToString().Length == 0)
			return GameServer.Reply(Result.ERR_INVALID_TOKEN);
		var sid = request.State.NewSession(request.State.Login(token.ToString()));
		return new JsonObject { ["sessionID"] = sid, ["serverList"] = request.State.Seed["serverList"].DeepClone() };
	}

	/// <summary>{server} -> url, the game server's host without "http://" (this server itself).</summary>
	static JsonObject SelectGameServer(Request request)
	{
		return new JsonObject { ["url"] = "127.0.0.1:" + request.Server.Port };
	}

	/// <summary>The seed's "home" keys (server_config, events, ActivityDataTabs, GameDataTabs, announcements, oldAnnouncements) and the player as data blocks.</summary>
	static JsonObject Home(Request request)
	{
		var reply = request.State.Seed["home"].DeepClone().AsObject();
		reply["content_server"] = request.Server.Url + "/";
		reply["server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		reply["time_offset"] = 0;
		reply["data"] = request.Player.AllBlocks();
		return reply;
	}

	/// <summary>-> mail, the player's "mail" list (MailInfo fields).</summary>
	static JsonObject Mailbox(Request request)
	{
		return new JsonObject { ["mail"] = (request.Player.Data["mail"] ?? new JsonArray()).DeepClone() };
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
