// Map play: entering a stage (its enemies and chest items from the stage's table row, its SP charged), the
// items picked up on the map, leaving a cleared stage with its rewards, and giving a stage up.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Map : Area
{
	public override void Register(Routes routes)
	{
		routes.Add("/mapPlay/enterStage", EnterStage);
		routes.Add("/mapPlay/updateItems", UpdateItems);
		routes.Add("/mapPlay/exitStage", ExitStage);
		routes.Add("/battlePlay/giveUp", GiveUp);
	}

	/// <summary>The stage's row of data/localization/en/StageDataTab.json, or null.</summary>
	static JsonObject StageRow(Request request, int stageId)
	{
		return request.Server.Content.Table("localization/en/StageDataTab")[stageId.ToString()] as JsonObject;
	}

	/// <summary>
	/// {stageId, mercenaryAccount} -> EnterStageData: the table's enemy pools as the enemies the map
	/// places (each giving 10 coins and 5 exp a stage level), its treasure lists as the chests' items; its
	/// Cost in SP spent (refused when short). The stage is remembered until exitStage or giveUp; the team's
	/// friend stages launched are shown after it. In the tutorial's second and third battles (chapters 9, 15) it moves the tutorial on (to 10, 16), in its friend-stage chapter (24) to its end (99).
	/// </summary>
	static JsonObject EnterStage(Request request)
	{
		int stageId = (int)request.Body["stageId"];
		var row = StageRow(request, stageId);
		if (row == null)
			return GameServer.Reply(Result.ERR_NOT_FOUND);
		long refillTime = Quests.SpendStamina(request, (int)(row["Cost"] ?? 0));
		if (refillTime < 0)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		int level = (int)(row["LevelNum"] ?? 1) + ((int)(row["LevelRule"] ?? 0) == 1 ? (int)request.Player.Info["Level"] : 0);
		Func<JsonNode, JsonArray> enemies = pool => new JsonArray((pool as JsonArray ?? new JsonArray(pool?.DeepClone())).Where(e => e != null)
			.Select(e => (JsonNode)new JsonObject { ["enemyID"] = e["ID"]?.DeepClone(), ["rewardID"] = e["RewardID"]?.DeepClone() ?? 0, ["giveMoney"] = 10 * level, ["giveExp"] = 5 * level }).ToArray());
		Func<string, JsonArray> items = name => new JsonArray((row[name] as JsonArray ?? new JsonArray())
			.Select(t => (JsonNode)new JsonObject { ["ID"] = t["ItemID"]?.DeepClone(), ["Num"] = 1 }).ToArray());
		var fields = new JsonObject { ["APRefillTime"] = refillTime };
		if ((int)request.Player.Info["newbie"] == 9) fields["newbie"] = 10; // the tutorial's second battle (eNewbieChapter.NBS_SECOND_BATTLE) sets sail
		if ((int)request.Player.Info["newbie"] == 15) fields["newbie"] = 16; // the tutorial's third battle (eNewbieChapter.NBS_THIRD_BATTLE) sets sail
		if ((int)request.Player.Info["newbie"] == 24) fields["newbie"] = 99; // the tutorial's last chapter, the friend stage (eNewbieChapter.NBS_ENTER_FRIENDSHIP_STAGE), sets sail
		var blocks = new JsonArray(request.Player.UpdateInfo(fields));
		var data = new JsonObject {
			["StageLV"] = level,
			["EnemyList"] = enemies(row["Enemys"]),
			["EnemyListFront"] = enemies(row["FrontEnemys"]),
			["EnemyListBack"] = enemies(row["BackEnemys"]),
			["BossList"] = enemies(row["Boss"]),
			["RewardItems"] = new JsonArray(),
			["MapNormalItems"] = items("Treasures"),
			["MapRareItems"] = items("RareTreasures"),
			["MapNPCItems"] = items("NpcTreasures"),
			["launchFStageCards"] = Cards.LaunchedFriendStages(request, blocks),
			["hadInvitedAllay"] = false,
		};
		for (int i = 1; i <= 5; i++)
		{
			data["EnemyListElite" + i] = enemies((row["EliteEnemys"] as JsonArray)?.ElementAtOrDefault(i - 1));
			data["EnemyListEvent" + i] = enemies((row["EventEnemys"] as JsonArray)?.ElementAtOrDefault(i - 1));
		}
		request.Player.Data["stage"] = stageId;
		return new JsonObject { ["EnterStageData"] = data, ["data"] = blocks };
	}

	/// <summary>{addItems, delItems: [{item, amount}]}: the items picked up and used on the map; using more than is held is refused.</summary>
	static JsonObject UpdateItems(Request request)
	{
		var items = request.Player.Table(DataType.ITEM_LIST);
		Func<int, JsonObject> held = id => items.Select(p => p.Value.AsObject()).FirstOrDefault(i => (int)i["ID"] == id);
		var adds = request.Body["addItems"]?.AsArray() ?? new JsonArray();
		foreach (var del in request.Body["delItems"]?.AsArray() ?? new JsonArray())
		{
			// an item picked up on the map may be used there too
			var item = held((int)del["item"]);
			int added = adds.Where(a => (int)a["item"] == (int)del["item"]).Sum(a => (int)a["amount"]);
			if ((int)(item?["Num"] ?? 0) + added < (int)del["amount"])
				return GameServer.Reply(Result.ERR_INCORRECT_DATA);
		}
		var blocks = new JsonArray();
		foreach (var add in adds)
			blocks.Add(request.Player.GiveItem((int)add["item"], (int)add["amount"]));
		foreach (var del in request.Body["delItems"]?.AsArray() ?? new JsonArray())
		{
			var item = held((int)del["item"]);
			int left = (int)item["Num"] - (int)del["amount"];
			blocks.Add(left > 0 ? request.Player.Update(DataType.ITEM_LIST, new JsonObject { ["Serial"] = item["Serial"].DeepClone(), ["Num"] = left })
			                    : request.Player.Remove(DataType.ITEM_LIST, (int)item["Serial"]));
		}
		return new JsonObject { ["data"] = blocks };
	}

	/// <summary>
	/// {exp, coins, cards, clearStageRank, death} for the entered stage, as its win board shows them: the stage's
	/// RewardPlrExp and the coins to the player, exp to each card of the team, each card joins the player's
	/// cards, the stage is cleared with its best rank and the run counted, a story stage past the player's progress becomes
	/// the last cleared (LastClearTagIdx, LastClearTagNum) -> exitStageAckData.
	/// Leaving it in the tutorial's first-battle chapter moves the tutorial on.
	/// </summary>
	static JsonObject ExitStage(Request request)
	{
		var stage = request.Player.Data["stage"];
		if (stage == null)
			return GameServer.Reply(Result.ERR_INCORRECT_DATA);
		request.Player.Data.Remove("stage");
		var body = request.Body;
		int exp = (int)body["exp"], coins = (int)body["coins"], rank = (int)body["clearStageRank"];
		var row = StageRow(request, (int)stage);
		var fields = Quests.Earn(request, (int)(row["RewardPlrExp"] ?? 0), coins);
		int tag = (int)row["TagID"], sort = (int)row["SortIndex"], lastTag = (int)request.Player.Info["LastClearTagIdx"];
		if ((int)(request.Server.Content.Table("localization/en/StageTagTab")[tag.ToString()]?["Kind"] ?? -1) == 0
			&& (tag > lastTag || tag == lastTag && sort > (int)request.Player.Info["LastClearTagNum"]))
		{
			fields["LastClearTagIdx"] = tag; // a story stage past the player's progress: the quest list opens the next one
			fields["LastClearTagNum"] = sort;
		}
		if ((int)request.Player.Info["newbie"] == 3)
			fields["newbie"] = 4; // the tutorial's first battle (chapter 3) ends with its stage; the name entry is next
		var blocks = new JsonArray(request.Player.UpdateInfo(fields));
		foreach (var card in body["cards"]?.AsArray() ?? new JsonArray())
			foreach (var block in Cards.AddCard(request, (int)card))
				blocks.Add(block);
		var levelUpCards = Quests.GiveTeamExp(request.Player, exp, blocks);
		var quests = request.Player.Table(DataType.QUEST_LIST);
		var old = quests[stage.ToString()];
		var quest = new JsonObject { ["ID"] = stage.DeepClone(), ["rank"] = Math.Max(rank, (int)(old?["rank"] ?? 0)), ["state"] = 2,
			["Times"] = Quests.RunsToday(old) + 1, ["RefreshTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
		blocks.Add(old == null ? request.Player.Append(DataType.QUEST_LIST, quest) : request.Player.Update(DataType.QUEST_LIST, quest));
		var ack = new JsonObject {
			["items"] = new JsonArray(),
			["realRewards"] = new JsonObject { ["exp"] = exp, ["coins"] = coins, ["cards"] = body["cards"]?.DeepClone() ?? new JsonArray(), ["clearStageRank"] = rank, ["deathCards"] = body["death"]?.DeepClone() ?? new JsonArray(), ["enemies"] = new JsonArray() },
			["playerLv"] = fields["Level"].DeepClone(),
			["levelUpCards"] = levelUpCards,
			["launchFStageCards"] = new JsonArray(),
		};
		return new JsonObject { ["exitStageAckData"] = ack, ["data"] = blocks };
	}

	/// <summary>{enemies}: the stage is left without rewards; the enemies (card IDs) not yet in the card book
	/// are met (0) there.</summary>
	static JsonObject GiveUp(Request request)
	{
		request.Player.Data.Remove("stage");
		var book = (request.Player.Info["CardBook"] ?? new JsonObject()).DeepClone().AsObject();
		foreach (var enemy in request.Body["enemies"]?.AsArray() ?? new JsonArray())
			book.TryAdd(enemy.ToString(), 0);
		return new JsonObject { ["data"] = new JsonArray(request.Player.UpdateInfo(new JsonObject { ["CardBook"] = book })) };
	}
}
