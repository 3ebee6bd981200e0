// Quests, stage detail and the town: the stage tags' clear rewards, the ally list, the
// sweep (instant clear) and sea exploration. Tables are read from data/ as the client reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Quests : Area
{
	/// <summary>ExploreResultKind as the client parses "successLv".</summary>
	static readonly string[] successLvs = { "Regular", "Big", "Super", "SuperBig" };

	public override void Register(Routes routes)
	{
		routes.Add("/questList/getQuestClearPresents", request => ClearPresents(request, false));
		routes.Add("/questList/getPerfectQuestClearPresents", request => ClearPresents(request, true));
		routes.Add("/mapPlay/getAllies", GetAllies);
		routes.Add("/questList/ClearQuestInstantly", ClearQuestInstantly);
		routes.Add("/downtown/explore", Explore);
	}

	/// <summary>A table of data/ (e.g. "localization/en/StageDataTab") as the content server serves it.</summary>
	public static JsonObject Table(Request request, string name)
	{
		return request.Server.Content.Table(name);
	}

	static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	static int Int(JsonNode node) { return node == null ? 0 : (int)node; }

	static IEnumerable<JsonObject> StagesOfTag(Request request, int tagID)
	{
		return Table(request, "localization/en/StageDataTab").Select(pair => pair.Value.AsObject()).Where(stage => Int(stage["TagID"]) == tagID);
	}

	/// <summary>{stageTagIdx}: every stage of the tag cleared (with rank 3 for the perfect reward), the reward
	/// not yet taken -> the tag's FirstRewards or PerfectRewards, and the tag in the player's list of taken ones.</summary>
	static JsonObject ClearPresents(Request request, bool perfect)
	{
		int tagID = Int(request.Body["stageTagIdx"]);
		var tag = Table(request, "localization/en/StageTagTab")[tagID.ToString()];
		var stages = StagesOfTag(request, tagID).ToList();
		if (tag == null || stages.Count == 0)
			return GameServer.Reply(Result.ERR_NOT_FOUND);
		var quests = request.Player.Table(DataType.QUEST_LIST);
		foreach (var stage in stages)
		{
			var quest = quests[stage["ID"].ToString()];
			if (quest == null || Int(quest["state"]) != 2 || (perfect && Int(quest["rank"]) != 3))
				return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		}
		string listName = perfect ? "GotPerfectQuestClearClearPresents" : "GotQuestClearClearPresents";
		var got = (request.Player.Info[listName] ?? new JsonArray()).DeepClone().AsArray();
		if (got.Any(id => Int(id) == tagID))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		got.Add(tagID);
		var blocks = new JsonArray(request.Player.UpdateInfo(new JsonObject { [listName] = got }));
		foreach (var reward in tag[perfect ? "PerfectRewards" : "FirstRewards"].AsArray())
			blocks.Add(request.Player.GiveItem(Int(reward["item"]), Int(reward["amount"])));
		return new JsonObject { ["data"] = blocks };
	}

	/// <summary>The item added to the player's items (a new Serial, or more of one held) -> its block.</summary>

	/// <summary>-> friends and allies, the seed's "allies" (MercenaryData) by kind (0 friend, 1 adventurer), each
	/// last on line its "offlineSeconds" ago.</summary>
	static JsonObject GetAllies(Request request)
	{
		var friends = new JsonArray();
		var allies = new JsonArray();
		foreach (var ally in (request.State.Seed["allies"] ?? new JsonArray()).AsArray())
		{
			var copy = ally.DeepClone().AsObject();
			copy["lastOnLineTimeSec"] = Now - Int(copy["offlineSeconds"]);
			copy.Remove("offlineSeconds");
			(Int(copy["kind"]) == 0 ? friends : allies).Add(copy);
		}
		return new JsonObject { ["friends"] = friends, ["allies"] = allies };
	}

	/// <summary>Points left of a refilling pool: max, less one per recover period (or part) still before
	/// refillTime, as PlayerInfo.SP and ExploreAP count them (their bonus left out).</summary>
	static int PointsLeft(int max, long refillTime, int recover)
	{
		long remain = refillTime - Now;
		if (remain <= 0)
			return max;
		return Math.Max(0, max - (int)((remain + recover - 1) / recover));
	}

	/// <summary>The new refill time after spending points.</summary>
	static long Spend(long refillTime, int points, int recover)
	{
		return Math.Max(refillTime, Now) + (long)points * recover;
	}

	/// <summary>The APRefillTime once cost SP (stamina) is spent, or -1 when the player has less.</summary>
	public static long SpendStamina(Request request, int cost)
	{
		var info = request.Player.Info;
		int recover = request.Server.Content.Constant(55);
		int maxSP = Int(Table(request, "playerBase")[Int(info["Level"]).ToString()]["StaminaMax"]);
		if (PointsLeft(maxSP, Int64(info["APRefillTime"]), recover) + Int(info["BonusAP"]) < cost)
			return -1;
		return Spend(Int64(info["APRefillTime"]), cost, recover);
	}

	/// <summary>Player exp and coins added, levels gained by playerBase's ExpRequired -> the info fields.</summary>
	public static JsonObject Earn(Request request, int exp, int coins)
	{
		var info = request.Player.Info;
		var levels = Table(request, "playerBase");
		int level = Int(info["Level"]);
		int total = Int(info["Exp"]) + exp;
		while (levels[level.ToString()] != null && levels[(level + 1).ToString()] != null && total >= Int(levels[level.ToString()]["ExpRequired"]))
		{
			total -= Int(levels[level.ToString()]["ExpRequired"]);
			level++;
		}
		return new JsonObject { ["Exp"] = total, ["Level"] = level, ["GameCoin"] = Int(info["GameCoin"]) + coins };
	}

	static bool SameDay(long a, long b)
	{
		return DateTimeOffset.FromUnixTimeSeconds(a).Date == DateTimeOffset.FromUnixTimeSeconds(b).Date;
	}

	/// <summary>The stage's runs today, as GetStageChallengeCount counts them (Times of a RefreshTime today).</summary>
	public static int RunsToday(JsonNode quest)
	{
		return quest != null && SameDay(Int64(quest["RefreshTime"]), Now) ? Int(quest["Times"]) : 0;
	}

	/// <summary>exp to each card of the team, a level per 100: their blocks added to blocks -> levelUpCards.</summary>
	public static JsonArray GiveTeamExp(Player player, int exp, JsonArray blocks)
	{
		var levelUpCards = new JsonArray();
		var cards = player.Table(DataType.CARD_LIST);
		foreach (var serial in player.Info["Team"].AsArray().Select(Int).Where(serial => serial > 0))
		{
			var card = cards[serial.ToString()];
			if (card == null)
				continue;
			int oldLv = Int(card["Lv"]);
			int cardExp = Int(card["ExpValue"]) + exp;
			int newLv = oldLv + cardExp / 100;
			blocks.Add(player.Update(DataType.CARD_LIST, new JsonObject { ["Serial"] = serial, ["Lv"] = newLv, ["ExpValue"] = cardExp % 100 }));
			if (newLv > oldLv)
				levelUpCards.Add(new JsonObject { ["CardSerial"] = serial, ["oldLV"] = oldLv, ["newLV"] = newLv });
		}
		return levelUpCards;
	}

	/// <summary>{stageId}: a stage cleared with rank 3, a run left today (DailyCount) and the SP its Cost
	/// needs -> the stage's RaidExp and RaidMoney, one of each of its Rewards, 100 card exp a level to the
	/// team's cards; the run counted (Times, RefreshTime). Replies exitStageAckData.</summary>
	static JsonObject ClearQuestInstantly(Request request)
	{
		int stageID = Int(request.Body["stageId"]);
		var stage = Table(request, "localization/en/StageDataTab")[stageID.ToString()];
		var player = request.Player;
		var quest = player.Table(DataType.QUEST_LIST)[stageID.ToString()];
		if (stage == null || quest == null || Int(quest["state"]) != 2 || Int(quest["rank"]) != 3)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		int times = RunsToday(quest);
		int dailyCount = Int(stage["DailyCount"]);
		if (dailyCount > 0 && times >= dailyCount)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		long refillTime = SpendStamina(request, Int(stage["Cost"]));
		if (refillTime < 0)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);

		int exp = Int(stage["RaidExp"]), coins = Int(stage["RaidMoney"]);
		var fields = Earn(request, exp, coins);
		fields["APRefillTime"] = refillTime;
		var blocks = new JsonArray(player.UpdateInfo(fields));
		blocks.Add(player.Update(DataType.QUEST_LIST, new JsonObject { ["ID"] = stageID, ["Times"] = times + 1, ["RefreshTime"] = Now }));
		var items = new JsonArray();
		foreach (var id in (stage["Rewards"] ?? new JsonArray()).AsArray())
		{
			blocks.Add(player.GiveItem(Int(id), 1));
			items.Add(new JsonObject { ["ID"] = Int(id), ["Num"] = 1 });
		}
		var levelUpCards = GiveTeamExp(player, exp, blocks);
		var ack = new JsonObject
		{
			["items"] = items,
			["realRewards"] = new JsonObject { ["exp"] = exp, ["coins"] = coins, ["cards"] = new JsonArray(), ["clearStageRank"] = 3, ["deathCards"] = new JsonArray(), ["enemies"] = new JsonArray() },
			["playerLv"] = fields["Level"].DeepClone(),
			["levelUpCards"] = levelUpCards,
			["launchFStageCards"] = new JsonArray(),
		};
		return new JsonObject { ["exitStageAckData"] = ack, ["data"] = blocks };
	}

	static long Int64(JsonNode node) { return node == null ? 0 : (long)node; }

	/// <summary>One explore point spent (EPRefillTime) -> Exp, GameCoin, successLv, and by the player's count of
	/// explores ("exploreCount") in turn: an island (Stage, one of the Kind 3 tags' stages, found now in
	/// Explore.Stage), an item (Item [{item, amount}], the seed's "exploreItems" in turn), or nothing more.</summary>
	static JsonObject Explore(Request request)
	{
		var player = request.Player;
		var info = player.Info;
		int level = Int(info["Level"]);
		int recover = request.Server.Content.Constant(54);
		int maxEP = Int(Table(request, "playerBase")[level.ToString()]["EpMax"]);
		if (PointsLeft(maxEP, Int64(info["EPRefillTime"]), recover) + Int(info["BonusEP"]) <= 0)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		int count = Int(player.Data["exploreCount"]);
		player.Data["exploreCount"] = count + 1;

		int successLv = count / 3 % successLvs.Length;
		var fields = Earn(request, 10 * (successLv + 1), 100 * (successLv + 1));
		fields["EPRefillTime"] = Spend(Int64(info["EPRefillTime"]), 1, recover);
		if (Int(info["newbie"]) == 14) fields["newbie"] = Shell.NextChapter(14); // the tutorial's first explore (eNewbieChapter.NBS_TOWN_SYSTEM_EXPLORE) is done
		var reply = new JsonObject { ["Exp"] = 10 * (successLv + 1), ["GameCoin"] = 100 * (successLv + 1), ["successLv"] = successLvs[successLv] };
		var blocks = new JsonArray();
		if (count % 3 == 0)
		{
			var tags = Table(request, "localization/en/StageTagTab").Where(pair => Int(pair.Value["Kind"]) == 3).Select(pair => Int(pair.Value["ID"]));
			var islands = tags.SelectMany(tag => StagesOfTag(request, tag)).Select(stage => Int(stage["ID"])).ToList();
			if (islands.Count > 0)
			{
				int island = islands[count / 3 % islands.Count];
				var explore = (info["Explore"] ?? new JsonObject { ["Stage"] = new JsonObject() }).DeepClone().AsObject();
				explore["Stage"][island.ToString()] = Now;
				fields["Explore"] = explore;
				reply["Stage"] = island;
			}
		}
		else if (count % 3 == 1)
		{
			var found = (request.State.Seed["exploreItems"] ?? new JsonArray()).AsArray();
			if (found.Count > 0)
			{
				var item = found[count / 3 % found.Count].AsObject();
				blocks.Add(player.GiveItem(Int(item["item"]), Int(item["amount"])));
				reply["Item"] = new JsonArray(item.DeepClone());
			}
		}
		blocks.Insert(0, player.UpdateInfo(fields));
		reply["data"] = blocks;
		return reply;
	}
}
