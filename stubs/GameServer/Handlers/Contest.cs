// The contest: the PvP arena (/PVP/...) and the trial tower (/InfiniteBattle/...). Opponents, trial enemies and
// rankings are the seed's "contest" keys; the player's arena rank and reports are its "pvpRank" and "pvpReports",
// its trial tier (TrialMainView.TrialLevelKind, 1-4) "trialLevel". Daily values (tries, score, crystals, today's
// floor, buffs) count only with an update time on today's date, as PlayerInfo reads them. A battle's outcome is
// the client's: enterPVP/enterBattle hand out a randomKey, setPVPResult/setResult report the win for it, and
// exitPVP/exitBattle settle it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Contest : Area
{
	/// <summary>Battle keys: the same sequence on every start, so a run repeats its battles.</summary>
	readonly Random random = new Random(7);

	public override void Register(Routes routes)
	{
		routes.Add("/PVP/getPVPRankList", RankList);
		routes.Add("/PVP/getPVPReportList", request => new JsonObject { ["reportList"] = Data(request.Player, "pvpReports", new JsonArray()).DeepClone() });
		routes.Add("/PVP/getPVPPlayerTeamInfo", TeamInfo);
		routes.Add("/PVP/enterPVP", EnterPvp);
		routes.Add("/PVP/setPVPResult", SetResult);
		routes.Add("/PVP/exitPVP", ExitPvp);
		routes.Add("/PVP/getPVPLastFinalRank", request => Blocks(request.Player.UpdateInfo(new JsonObject { ["LastFinalRank"] = Info(request.Player, "LastFinalRank"), ["LastFinalRankUpdateTime"] = Now })));
		routes.Add("/PVP/getPVPDailyScorePresents", ScorePresents);
		routes.Add("/PVP/getPVPRankPresents", RankPresents);
		routes.Add("/InfiniteBattle/getMyRank", request => new JsonObject { ["selfRank"] = SelfRank(request) });
		routes.Add("/InfiniteBattle/getRankingList", request => Ranking(request, "today"));
		routes.Add("/InfiniteBattle/getRankingListYesterday", request => Ranking(request, "yesterday"));
		routes.Add("/InfiniteBattle/playInstantly", PlayInstantly);
		routes.Add("/InfiniteBattle/enterBattle", EnterTrial);
		routes.Add("/InfiniteBattle/setResult", SetResult);
		routes.Add("/InfiniteBattle/exitBattle", ExitTrial);
		routes.Add("/InfiniteBattle/buyBuffEffect", BuyBuff);
		routes.Add("/InfiniteBattle/getExtraReward", ExtraReward);
	}

	static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	static bool Today(long time) { return DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime.Date == DateTime.UtcNow.Date; }

	static int Info(Player player, string key, int otherwise = 0) { return player.Info[key] == null ? otherwise : (int)player.Info[key]; }

	/// <summary>A daily value: the stored one when its update time is today, else its new day's value.</summary>
	static int Daily(Player player, string key, string timeKey, int newDay)
	{
		return player.Info[timeKey] != null && Today((long)player.Info[timeKey]) ? Info(player, key) : newDay;
	}

	static JsonNode Data(Player player, string key, JsonNode otherwise) { return player.Data[key] ??= otherwise; }

	static JsonObject Blocks(params JsonObject[] blocks) { return new JsonObject { ["data"] = new JsonArray(blocks) }; }

	static JsonObject Failed(int reason) { var reply = GameServer.Reply(Result.ERR_REQUEST_FAILED); reply["reason"] = reason; return reply; }

	/// <summary>A table of data/ (or data/localization/en/) as the client loads it, by key.</summary>
	static JsonObject Table(Request request, string name)
	{
		bool found = File.Exists(Path.Combine(request.Server.Content.Root, name + ".json"));
		return request.Server.Content.Table(found ? name : "localization/en/" + name);
	}

	static int Constant(Request request, int id) { return (int)Table(request, "ConstantTab")[id.ToString()]["Value"]; }

	static JsonObject Opponent(Request request, string account)
	{
		return request.State.Seed["contest"]["opponents"].AsArray().Select(o => o.AsObject()).FirstOrDefault(o => (string)o["accountID"] == account);
	}

	/// <summary>The player's team as the trial's "playerPVPData" and an opponent's as "enemyPVPData" carry it.</summary>
	static JsonObject Team(Player player)
	{
		var team = player.Info["Team"].AsArray();
		var cards = player.Table(DataType.CARD_LIST);
		return new JsonObject {
			["team"] = team.DeepClone(), ["battlePos"] = player.Info["BattlePos"].DeepClone(),
			["currentShip"] = (player.Table(DataType.SHIP_LIST)[player.Info["ActiveShip"].ToString()] ?? new JsonObject { ["Index"] = 0 }).DeepClone(),
			["teamCards"] = new JsonArray(team.Where(serial => cards[serial.ToString()] != null).Select(serial => cards[serial.ToString()].DeepClone()).ToArray()),
			["cardSharedDatas"] = new JsonArray(player.Table(DataType.CARD_SHARED_DATA).Select(pair => pair.Value.DeepClone()).ToArray()),
		};
	}

	/// <summary>Adds the rewards ({item, amount}) to the player's items; the blocks that tell the client.</summary>
	static JsonObject[] Grant(Player player, JsonArray rewards)
	{
		return rewards.Select(reward => player.GiveItem((int)reward["item"], (int)reward["amount"])).ToArray();
	}

	// ---- PvP arena

	/// <summary>-> otherList (the opponents by rank), selfData, nextUpdateTime (the next full hour).</summary>
	static JsonObject RankList(Request request)
	{
		var player = request.Player;
		var others = request.State.Seed["contest"]["opponents"].AsArray().Select(o => new JsonObject {
			["accountID"] = o["accountID"].DeepClone(), ["Rank"] = o["Rank"].DeepClone(), ["Name"] = o["Name"].DeepClone(),
			["Score"] = o["Score"].DeepClone(), ["Prestige"] = o["Prestige"].DeepClone(), ["fightingPoints"] = o["fightingPoints"].DeepClone() });
		return new JsonObject {
			["otherList"] = new JsonArray(others.OrderBy(o => (int)o["Rank"]).ToArray()),
			["selfData"] = new JsonObject { ["Rank"] = Data(player, "pvpRank", 999).DeepClone(), ["Name"] = player.Info["Name"].DeepClone(),
				["Score"] = Daily(player, "Score", "scoreUpdateTime", 0), ["Prestige"] = Info(player, "Prestige") },
			["nextUpdateTime"] = Now / 3600 * 3600 + 3600,
		};
	}

	/// <summary>{targetAccount} -> TeamCards, CardSharedDatas of an opponent or of the player itself.</summary>
	static JsonObject TeamInfo(Request request)
	{
		var account = (string)request.Body["targetAccount"];
		var team = account == (string)request.Player.Info["accountID"] ? Team(request.Player) : Opponent(request, account);
		if (team == null)
			return GameServer.Reply(Result.ERR_NOT_FOUND);
		return new JsonObject { ["TeamCards"] = team["teamCards"].DeepClone(), ["CardSharedDatas"] = team["cardSharedDatas"].DeepClone() };
	}

	/// <summary>{targetAccount, targetRank} -> enemyPVPData, randomKey; takes one of today's tries (reason -4 with none left).</summary>
	JsonObject EnterPvp(Request request)
	{
		var player = request.Player;
		var opponent = Opponent(request, (string)request.Body["targetAccount"]);
		if (opponent == null)
			return GameServer.Reply(Result.ERR_NOT_FOUND);
		// PlayerInfo.PVPRemainTimes: a new day refills the stored count (pvpRemainTimes) up to the daily tries.
		int tries = Info(player, "pvpRemainTimes"), daily = Constant(request, 30);
		var time = player.Info["PVPRemainTimeUpdateTime"];
		if (tries <= daily && (time == null || !Today((long)time)))
			tries = daily;
		if (tries <= 0)
			return Failed(-4);
		int key = random.Next(1, int.MaxValue);
		player.Data["battle"] = new JsonObject { ["target"] = opponent["accountID"].DeepClone(), ["randomKey"] = key };
		var reply = Blocks(player.UpdateInfo(new JsonObject { ["pvpRemainTimes"] = tries - 1, ["PVPRemainTimeUpdateTime"] = Now }));
		reply["enemyPVPData"] = new JsonObject {
			["team"] = opponent["team"].DeepClone(), ["battlePos"] = opponent["battlePos"].DeepClone(), ["currentShip"] = opponent["currentShip"].DeepClone(),
			["teamCards"] = opponent["teamCards"].DeepClone(), ["cardSharedDatas"] = opponent["cardSharedDatas"].DeepClone(), ["equipments"] = new JsonArray() };
		reply["randomKey"] = key;
		return reply;
	}

	/// <summary>{win, randomKey} (and the trial's deathNum): the result of the battle entered with that key.</summary>
	static JsonObject SetResult(Request request)
	{
		var battle = request.Player.Data["battle"];
		if (battle == null || (int)battle["randomKey"] != (int)request.Body["randomKey"])
			return GameServer.Reply(Result.ERR_INCORRECT_DATA);
		battle["win"] = (bool)request.Body["win"];
		return new JsonObject();
	}

	/// <summary>
	/// Settles the arena battle: a win over a better-ranked opponent swaps the ranks; prestige, today's score and pirate
	/// coins rise (more for a win); ranks reached qualify for PVPRankReward; both sides get a report; the tutorial's
	/// arena chapter (25) leaves ignoreNewbieSteps, so its reward chapter (26) runs next.
	/// -> win, earnPrestige, oldRank, newRank, earnScore, earnPirateCoin, playInPVPResetTime.
	/// </summary>
	static JsonObject ExitPvp(Request request)
	{
		var player = request.Player;
		var battle = player.Data["battle"];
		var opponent = battle == null ? null : Opponent(request, (string)battle["target"]);
		if (opponent == null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		player.Data.Remove("battle");
		bool win = battle["win"] != null && (bool)battle["win"];
		int oldRank = (int)Data(player, "pvpRank", 999), newRank = oldRank;
		if (win && (int)opponent["Rank"] < oldRank)
		{
			newRank = (int)opponent["Rank"];
			opponent["Rank"] = oldRank;
			player.Data["pvpRank"] = newRank;
		}
		int prestige = win ? 10 : 2, score = win ? 20 : 5, coin = win ? 10 : 2;
		var qualified = player.Info["GotRankQualifications"]?.AsArray().Select(r => (int)r).ToList() ?? new List<int>();
		qualified.AddRange(Table(request, "PVPRankReward").Select(pair => int.Parse(pair.Key)).Where(rank => newRank <= rank && !qualified.Contains(rank)));
		((JsonArray)Data(player, "pvpReports", new JsonArray())).Add(new JsonObject {
			["master"] = player.Info["accountID"].DeepClone(), ["masterName"] = player.Info["Name"].DeepClone(),
			["targetName"] = opponent["Name"].DeepClone(), ["win"] = win, ["createTime"] = Now });
		var fields = new JsonObject {
			["Prestige"] = Info(player, "Prestige") + prestige, ["Score"] = Daily(player, "Score", "scoreUpdateTime", 0) + score, ["scoreUpdateTime"] = Now,
			["PirateCoin"] = Info(player, "PirateCoin") + coin, ["GotRankQualifications"] = new JsonArray(qualified.Select(r => JsonValue.Create(r)).ToArray()) };
		var steps = player.Info["ignoreNewbieSteps"]?.AsArray();
		if (steps != null && steps.Any(n => (int)n == 25)) // the tutorial's first arena battle (eNewbieChapter.NBS_PLAY_PVP) is fought
			fields["ignoreNewbieSteps"] = new JsonArray(steps.Where(n => (int)n != 25).Select(n => (JsonNode)(int)n).ToArray());
		var reply = Blocks(player.UpdateInfo(fields));
		reply["win"] = win;
		reply["earnPrestige"] = prestige;
		reply["oldRank"] = oldRank;
		reply["newRank"] = newRank;
		reply["earnScore"] = score;
		reply["earnPirateCoin"] = coin;
		reply["playInPVPResetTime"] = false;
		return reply;
	}

	/// <summary>{score}: PVPDailyScoreReward's reward for that score, once a day, when today's score has reached it.</summary>
	static JsonObject ScorePresents(Request request)
	{
		var player = request.Player;
		int score = (int)request.Body["score"];
		var got = (JsonObject)(player.Info["PVPGotDailyPresents"] ??= new JsonObject());
		var row = Table(request, "PVPDailyScoreReward")[score.ToString()];
		if (row == null || Daily(player, "Score", "scoreUpdateTime", 0) < score || (got[score.ToString()] != null && Today((long)got[score.ToString()])))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		got[score.ToString()] = Now;
		return Blocks(Grant(player, row["Rewards"].AsArray()).Append(player.UpdateInfo(new JsonObject { ["PVPGotDailyPresents"] = got.DeepClone() })).ToArray());
	}

	/// <summary>{rank}: PVPRankReward's one-time reward for a rank the player has qualified for.</summary>
	static JsonObject RankPresents(Request request)
	{
		var player = request.Player;
		int rank = (int)request.Body["rank"];
		var qualified = player.Info["GotRankQualifications"]?.AsArray().Select(r => (int)r) ?? Enumerable.Empty<int>();
		var got = (JsonArray)(player.Info["GotRankPresents"] ??= new JsonArray());
		var row = Table(request, "PVPRankReward")[rank.ToString()];
		if (row == null || !qualified.Contains(rank) || got.Any(r => (int)r == rank))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		got.Add(rank);
		return Blocks(Grant(player, row["Rewards"].AsArray()).Append(player.UpdateInfo(new JsonObject { ["GotRankPresents"] = got.DeepClone() })).ToArray());
	}

	// ---- Trial tower

	static int Tier(Player player) { return (int)Data(player, "trialLevel", 1); }

	static int TopFloor(Player player) { return Daily(player, "InfiniteBattleTopFloor", "InfiniteBattleTopFloorUpdateTime", 0); }

	/// <summary>One tier's ranking: the seed's rows, and today the player's own row by its floor; ranks by floor.</summary>
	static JsonArray RankRows(Request request, string day, int tier)
	{
		var rows = (request.State.Seed["contest"]["trialRanking"][day]["topTenList" + tier]?.AsArray() ?? new JsonArray()).Select(r => r.DeepClone().AsObject()).ToList();
		var player = request.Player;
		if (day == "today" && tier == Tier(player) && TopFloor(player) > 0)
			rows.Add(new JsonObject { ["accountID"] = player.Info["accountID"].DeepClone(), ["Name"] = player.Info["Name"].DeepClone(), ["floor"] = TopFloor(player),
				["updateTime"] = Now, ["continueIn"] = 1, ["fightingPoints"] = Data(player, "fightingPoints", null)?.DeepClone() });
		rows = rows.OrderByDescending(r => (int)r["floor"]).ToList();
		for (int i = 0; i < rows.Count; i++)
			rows[i]["rank"] = i + 1;
		return new JsonArray(rows.ToArray());
	}

	/// <summary>The player's rank in its tier today, 999 when it has no floor today.</summary>
	static int SelfRank(Request request)
	{
		var self = RankRows(request, "today", Tier(request.Player)).FirstOrDefault(r => (string)r["accountID"] == (string)request.Player.Info["accountID"]);
		return self == null ? 999 : (int)self["rank"];
	}

	/// <summary>-> topTenList1..4 (TrialRankData rows) and selfRank.</summary>
	static JsonObject Ranking(Request request, string day)
	{
		var reply = new JsonObject { ["selfRank"] = SelfRank(request) };
		for (int tier = 1; tier <= 4; tier++)
			reply["topTenList" + tier] = RankRows(request, day, tier);
		return reply;
	}

	/// <summary>
	/// A floor cleared: the next floor today, the difficulty's crystals (ConstantTab 37-39) and reward item, the tier's
	/// best floor, and on even floors a bonus chest (InfiniteBattleExtraReward). -> gotItem, gotCrystal and the blocks.
	/// </summary>
	static JsonObject Clear(Request request, int difficulty)
	{
		var player = request.Player;
		int floor = TopFloor(player) + 1, crystal = Constant(request, 37 + difficulty);
		var item = player.Info["InfiniteBattleRewards"][difficulty].DeepClone();
		var records = (JsonObject)(player.Info["InfiniteBattleTopRecordsForever"] ??= new JsonObject());
		var tier = Tier(player).ToString();
		records[tier] = Math.Max(floor, records[tier] == null ? 0 : (int)records[tier]);
		var info = new JsonObject {
			["InfiniteBattleTopFloor"] = floor, ["InfiniteBattleTopFloorUpdateTime"] = Now, ["InfiniteBattleTopRecordsForever"] = records.DeepClone(),
			["Crystal"] = Daily(player, "Crystal", "CrystalUpdateTime", 0) + crystal, ["CrystalUpdateTime"] = Now };
		if (floor % 2 == 0)
			info["InfiniteBattleExtraReward"] = new JsonObject { ["item"] = item["item"].DeepClone(), ["amount"] = 1 };
		var reply = Blocks(Grant(player, new JsonArray(item.DeepClone())).Append(player.UpdateInfo(info)).ToArray());
		reply["win"] = true;
		reply["gotItem"] = item;
		reply["gotCrystal"] = crystal;
		return reply;
	}

	/// <summary>{difficulity}: clears the next floor at once, allowed up to the tier's best floor.</summary>
	static JsonObject PlayInstantly(Request request)
	{
		var records = request.Player.Info["InfiniteBattleTopRecordsForever"];
		var record = records?[Tier(request.Player).ToString()];
		if (record == null || TopFloor(request.Player) + 1 > (int)record)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		return Clear(request, (int)request.Body["difficulity"]);
	}

	/// <summary>
	/// {difficulity} -> currentFloor, resultEnemyIds (the seed's trialEnemies for the difficulty), playerPVPData (the
	/// player's team), randomKey; refused while no continue is left today (ConstantTab 36 a day).
	/// </summary>
	JsonObject EnterTrial(Request request)
	{
		var player = request.Player;
		if (Daily(player, "InfiniteBattleRemainContines", "InfiniteBattleRemainContinesUpdateTime", Constant(request, 36)) <= 0)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		int difficulty = (int)request.Body["difficulity"], key = random.Next(1, int.MaxValue);
		player.Data["battle"] = new JsonObject { ["difficulty"] = difficulty, ["randomKey"] = key };
		return new JsonObject {
			["currentFloor"] = TopFloor(player) + 1, ["resultEnemyIds"] = request.State.Seed["contest"]["trialEnemies"][difficulty].DeepClone(),
			["playerPVPData"] = Team(player), ["randomKey"] = key };
	}

	/// <summary>Settles the trial battle: a win clears the floor (see Clear); a loss takes one of today's continues. -> win, and selfRank on a loss.</summary>
	static JsonObject ExitTrial(Request request)
	{
		var player = request.Player;
		var battle = player.Data["battle"];
		if (battle == null || battle["difficulty"] == null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		player.Data.Remove("battle");
		if (battle["win"] != null && (bool)battle["win"])
			return Clear(request, (int)battle["difficulty"]);
		int continues = Daily(player, "InfiniteBattleRemainContines", "InfiniteBattleRemainContinesUpdateTime", Constant(request, 36)) - 1;
		var reply = Blocks(player.UpdateInfo(new JsonObject { ["InfiniteBattleRemainContines"] = continues, ["InfiniteBattleRemainContinesUpdateTime"] = Now }));
		reply["win"] = false;
		reply["selfRank"] = SelfRank(request);
		return reply;
	}

	/// <summary>{id}: a BuffEffectStoreTab buff for today, paid with today's crystals; its kind (1 HP, 2 STR, 3 INT, 4 AGI) rises by its percentage.</summary>
	static JsonObject BuyBuff(Request request)
	{
		var player = request.Player;
		var buff = Table(request, "BuffEffectStoreTab")[request.Body["id"].ToString()];
		int crystal = Daily(player, "Crystal", "CrystalUpdateTime", 0);
		if (buff == null || crystal < (int)buff["Cost"])
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var old = player.Info["InfiniteBattleBuffEffect"];
		var effect = new JsonObject { ["updateTime"] = Now };
		foreach (var stat in new[] { "HP", "STR", "INT", "AGI" })
			effect[stat] = old != null && old["updateTime"] != null && Today((long)old["updateTime"]) ? (double)old[stat] : 0;
		var name = new[] { "HP", "STR", "INT", "AGI" }[(int)buff["BuffKind"] - 1];
		effect[name] = (double)effect[name] + (double)buff["UpPrecentage"];
		return Blocks(player.UpdateInfo(new JsonObject { ["InfiniteBattleBuffEffect"] = effect, ["Crystal"] = crystal - (int)buff["Cost"], ["CrystalUpdateTime"] = Now }));
	}

	/// <summary>Gives the pending bonus chest (InfiniteBattleExtraReward) and clears it.</summary>
	static JsonObject ExtraReward(Request request)
	{
		var player = request.Player;
		var reward = player.Info["InfiniteBattleExtraReward"];
		if (reward == null || (int)reward["item"] <= 0)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		return Blocks(Grant(player, new JsonArray(reward.DeepClone())).Append(player.UpdateInfo(new JsonObject { ["InfiniteBattleExtraReward"] = new JsonObject { ["item"] = 0, ["amount"] = 0 } })).ToArray());
	}
}
