// The game server's player state, seeded from seed.json: "players" by login token, "newPlayer" the
// template for a token never seen before, plus server content the handlers read ("serverList", "home").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class PlayerState
{
	/// <summary>seed.json as read at start.</summary>
	public JsonObject Seed { get; private set; }
	/// <summary>Players by login token (the device token, or the hashed account id of a bound login).</summary>
	public Dictionary<string, Player> Players = new Dictionary<string, Player>();
	/// <summary>Players by session id, the "sid" cookie.</summary>
	public Dictionary<string, Player> Sessions = new Dictionary<string, Player>();

	public PlayerState(JsonObject seed)
	{
		Seed = seed;
		foreach (var pair in seed["players"].AsObject())
			Players[pair.Key] = new Player(pair.Key, pair.Value.DeepClone().AsObject(), seed);
	}

	/// <summary>The token's player; a token never seen before gets a new player from "newPlayer".</summary>
	public Player Login(string token)
	{
		Player player;
		if (!Players.TryGetValue(token, out player))
		{
			player = Players[token] = new Player(token, Seed["newPlayer"].DeepClone().AsObject(), Seed);
			player.Info["accountID"] = "new-" + Players.Count;
		}
		return player;
	}

	public string NewSession(Player player)
	{
		var sid = Guid.NewGuid().ToString("N");
		Sessions[sid] = player;
		return sid;
	}

	public Player Session(string sid)
	{
		Player player;
		return sid != null && Sessions.TryGetValue(sid, out player) ? player : null;
	}

	/// <summary>Forgets the player and its sessions; its token then logs in as a new player.</summary>
	public void Delete(Player player)
	{
		Players.Remove(player.Token);
		foreach (var sid in Sessions.Where(pair => pair.Value == player).Select(pair => pair.Key).ToList())
			Sessions.Remove(sid);
	}
}

/// <summary>
/// One player: Data holds "info" (PlayerInfo fields by name) and the lists the client keeps, each an
/// object keyed by id as a REPLACE block carries it: "cards", "items", "quests", "ships", "cardShared".
/// Areas may keep more keys in Data (e.g. "mail").
/// </summary>
public class Player
{
	public string Token;
	public JsonObject Data;
	/// <summary>The server's seed, whose home.events the player's event totals count into.</summary>
	public readonly JsonObject Seed;

	private static readonly Dictionary<DataType, (string name, string key)> tables = new Dictionary<DataType, (string, string)> {
		{ DataType.CARD_LIST, ("cards", "Serial") },
		{ DataType.CARD_SHARED_DATA, ("cardShared", "CardSeriesID") },
		{ DataType.ITEM_LIST, ("items", "Serial") },
		{ DataType.QUEST_LIST, ("quests", "ID") },
		{ DataType.SHIP_LIST, ("ships", "Index") },
	};

	public Player(string token, JsonObject data, JsonObject seed)
	{
		Token = token;
		Data = data;
		Seed = seed;
		foreach (var row in Table(DataType.ITEM_LIST))
			WithSubData(DataType.ITEM_LIST, row.Value.AsObject());
	}

	/// <summary>An item row carries SubData, as the game server's do: a stack's (not equipment) is all zero.</summary>
	private static JsonObject WithSubData(DataType type, JsonObject row)
	{
		if (type == DataType.ITEM_LIST && row["SubData"] == null)
			row["SubData"] = new JsonObject { ["Level"] = 0, ["RankValue"] = 0, ["Holder"] = 0 };
		return row;
	}

	public JsonObject Info { get { return (JsonObject)(Data["info"] ??= new JsonObject()); } }

	public JsonObject Table(DataType type) { return (JsonObject)(Data[tables[type].name] ??= new JsonObject()); }

	/// <summary>The whole player as REPLACE blocks; player info first, since its REPLACE makes the new PlayerInfo the lists go into.</summary>
	public JsonArray AllBlocks()
	{
		var blocks = new JsonArray(GameServer.Block(DataType.PLAYER_INFO, DataMode.REPLACE, Info));
		foreach (var type in tables.Keys)
			blocks.Add(GameServer.Block(type, DataMode.REPLACE, Table(type)));
		return blocks;
	}

	// Each helper below changes the state and returns the block that tells the client.

	/// <summary>Store coins spent also count into the consume events' totals (AccumulationConsumeNum), in the same block.</summary>
	public JsonObject UpdateInfo(JsonObject fields)
	{
		int spent = ((int?)Info["StoreCoin"] ?? 0) - ((int?)(fields["StoreCoin"] ?? Info["StoreCoin"]) ?? 0);
		if (spent > 0)
			fields["AccumulationConsumeNum"] = Events.Count(this, "AccumulationConsumeNum", Events.ConsumeEvent, "Consume", spent);
		foreach (var field in fields)
			Info[field.Key] = field.Value == null ? null : field.Value.DeepClone();
		return GameServer.Block(DataType.PLAYER_INFO, DataMode.UPDATE, fields);
	}

	public JsonObject Append(DataType type, JsonObject row)
	{
		Table(type)[Key(type, row)] = WithSubData(type, row).DeepClone();
		return GameServer.Block(type, DataMode.APPEND, new JsonArray(row.DeepClone()));
	}

	/// <summary>row carries the id key and the changed fields.</summary>
	public JsonObject Update(DataType type, JsonObject row)
	{
		var old = Table(type)[Key(type, row)].AsObject();
		foreach (var field in row)
			old[field.Key] = field.Value == null ? null : field.Value.DeepClone();
		return GameServer.Block(type, DataMode.UPDATE, new JsonArray(row.DeepClone()));
	}

	/// <summary>The serial a new row of a list keyed by Serial (cards, items) takes.</summary>
	public int NextSerial(DataType type)
	{
		return Table(type).Select(pair => int.Parse(pair.Key)).DefaultIfEmpty(0).Max() + 1;
	}

	/// <summary>num of item id onto its stack, or a new row when the player has none.</summary>
	public JsonObject GiveItem(int id, int num)
	{
		var stack = Table(DataType.ITEM_LIST).Select(pair => pair.Value.AsObject()).FirstOrDefault(row => (int)row["ID"] == id);
		if (stack != null)
			return Update(DataType.ITEM_LIST, new JsonObject { ["Serial"] = (int)stack["Serial"], ["Num"] = (int)stack["Num"] + num });
		return Append(DataType.ITEM_LIST, new JsonObject { ["Serial"] = NextSerial(DataType.ITEM_LIST), ["ID"] = id, ["Num"] = num });
	}

	public JsonObject Remove(DataType type, int id)
	{
		Table(type).Remove(id.ToString());
		return GameServer.Block(type, DataMode.REMOVE, new JsonArray(id));
	}

	private static string Key(DataType type, JsonObject row) { return row[tables[type].key].ToString(); }
}
