// Equipment level-up, refine and rank-up; ships: daily repair items, buy, board and refit.
// Costs come from the client's tables in data/ (equipmentLvUpCost by level, equipmentRefineCost by rank),
// caps from ConstantTab (16 + BaseRank: the highest refine value) and ShipExpTab (ships end at level 10).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Equipment : Area
{
	/// <summary>The ship repair item the refit uses, and how many the first ship screen of a server day hands out.</summary>
	const int RepairItem = 10503003, DailyRepairItems = 3;
	/// <summary>The experience one repair item gives a ship (UpdateResult 1, SUCCESS).</summary>
	const int RefitExp = 100;
	const int MaxShipLevel = 10;

	public override void Register(Routes routes)
	{
		routes.Add("/item/consolidate", Consolidate);
		routes.Add("/item/refine", Refine);
		routes.Add("/item/eqRankUp", RankUp);
		routes.Add("/ship/requestUpdateItem", ShipUpdateItem);
		routes.Add("/ship/buy", BuyShip);
		routes.Add("/ship/take", TakeShip);
		routes.Add("/ship/refit", RefitShip);
	}

	static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	static JsonObject Data(IEnumerable<JsonObject> blocks) { return new JsonObject { ["data"] = new JsonArray(blocks.Select(b => (JsonNode)b).ToArray()) }; }

	static int Info(Request r, string name) { return (int)(r.Player.Info[name] ?? 0); }

	/// <summary>The player's unequipped-or-worn equipment of serial with its equipments row, or nulls.</summary>
	static (JsonObject item, JsonObject row) Equip(Request r, JsonNode serial)
	{
		var item = serial == null ? null : r.Player.Table(DataType.ITEM_LIST)[((int)serial).ToString()]?.AsObject();
		var row = item == null ? null : Cards.Table(r, "localization/en/equipments")[((int)item["ID"]).ToString()]?.AsObject();
		return row == null || item["SubData"] == null ? (null, null) : (item, row);
	}

	static int Sub(JsonObject item, string name) { return (int)item["SubData"][name]; }

	static JsonObject SubData(int level, int rankValue, int holder)
	{
		return new JsonObject { ["Level"] = level, ["RankValue"] = rankValue, ["Holder"] = holder };
	}

	/// <summary>equipmentLvUpCost's cost of a level for a base rank, or -1 past the table.</summary>
	static int LvUpCost(Request r, int level, int rank)
	{
		var costs = Cards.Table(r, "equipmentLvUpCost")[level.ToString()]?["LvUpCost"]?.AsArray();
		return costs == null || rank < 1 || rank > costs.Count ? -1 : (int)costs[rank - 1];
	}

	/// <summary>equipmentRefineCost's cost of a refine value (0-9) for a base rank, or -1 past the table.</summary>
	static int RefineCost(Request r, int rank, int rankValue)
	{
		var costs = Cards.Table(r, "equipmentRefineCost")[rank.ToString()]?["Cost"]?.AsArray();
		return costs == null || rankValue < 0 || rankValue >= costs.Count ? -1 : (int)costs[rankValue];
	}

	static int RefineLimit(Request r, JsonObject row)
	{
		return r.Server.Content.Constant(16 + (int)row["BaseRank"]);
	}

	static JsonObject Coins(Request r, int cost) { return r.Player.UpdateInfo(new JsonObject { ["GameCoin"] = Info(r, "GameCoin") - cost }); }

	/// <summary>
	/// {item, auto} -> step: the levels each paid step gave (one level a step), cost: the coins paid. One step,
	/// or with auto as many as the coins allow, up to the item's LimitLv and the player's level. In the tutorial's
	/// equipment level-up chapter (11) it moves the tutorial on to chapter 12.
	/// </summary>
	static JsonObject Consolidate(Request r)
	{
		var (item, row) = Equip(r, r.Body["item"]);
		if (item == null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		int level = Sub(item, "Level"), cap = Math.Min((int)row["LimitLv"], Info(r, "Level")), coins = Info(r, "GameCoin"), paid = 0;
		var steps = new JsonArray();
		do
		{
			int cost = LvUpCost(r, level, (int)row["BaseRank"]);
			if (level >= cap || cost < 0 || coins - paid < cost)
				break;
			paid += cost;
			level++;
			steps.Add(1);
		} while ((bool?)r.Body["auto"] == true);
		if (steps.Count == 0)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var reply = Data(new[] { Coins(r, paid),
			r.Player.Update(DataType.ITEM_LIST, new JsonObject { ["Serial"] = (int)item["Serial"], ["SubData"] = SubData(level, Sub(item, "RankValue"), Sub(item, "Holder")) }) });
		if (Info(r, "newbie") == 11) reply["data"].AsArray().Add(r.Player.UpdateInfo(new JsonObject { ["newbie"] = 12 })); // the tutorial's equipment level-up (eNewbieChapter.NBS_ENHANCE_EQUIPMENT) is done
		reply["cost"] = paid;
		reply["step"] = steps;
		return reply;
	}

	/// <summary>
	/// {acceptor, material} -> the acceptor's refine value rises by one and the material is used up: an unworn
	/// copy of the same equipment refined no further, or its rank's common material (EqCommonMaterialTab by kind).
	/// </summary>
	static JsonObject Refine(Request r)
	{
		var (item, row) = Equip(r, r.Body["acceptor"]);
		var (material, _) = Equip(r, r.Body["material"]);
		if (item == null || material == null || material == item)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		int rankValue = Sub(item, "RankValue"), cost = RefineCost(r, (int)row["BaseRank"], rankValue);
		var common = Cards.Table(r, "EqCommonMaterialTab")[((int)row["BaseRank"]).ToString()]?.AsArray();
		bool fits = (int)material["ID"] == (int)item["ID"] && Sub(material, "RankValue") <= rankValue
			|| common != null && (int)row["Kind"] < common.Count && (int)material["ID"] == (int)common[(int)row["Kind"]];
		if (!fits || Sub(material, "Holder") > 0 || rankValue >= RefineLimit(r, row) || cost < 0 || Info(r, "GameCoin") < cost)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		return Data(new[] { Coins(r, cost), r.Player.Remove(DataType.ITEM_LIST, (int)material["Serial"]),
			r.Player.Update(DataType.ITEM_LIST, new JsonObject { ["Serial"] = (int)item["Serial"], ["SubData"] = SubData(Sub(item, "Level"), rankValue + 1, Sub(item, "Holder")) }) });
	}

	/// <summary>
	/// {item} -> cost: equipment at its refine limit becomes its RankUpNextID at +0, keeping its level, for its
	/// RankUpProp items and the cost of refine value 9.
	/// </summary>
	static JsonObject RankUp(Request r)
	{
		var (item, row) = Equip(r, r.Body["item"]);
		int next = item == null ? 0 : (int)row["RankUpNextID"];
		int cost = item == null ? -1 : RefineCost(r, (int)row["BaseRank"], 9);
		if (next == 0 || Sub(item, "RankValue") < RefineLimit(r, row) || cost < 0 || Info(r, "GameCoin") < cost)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var blocks = new List<JsonObject> { Coins(r, cost) };
		foreach (var need in row["RankUpProp"]?.AsArray() ?? new JsonArray())
		{
			int left = (int)need["Num"];
			foreach (var stack in r.Player.Table(DataType.ITEM_LIST).Select(p => p.Value.AsObject()).Where(i => (int)i["ID"] == (int)need["ID"]).ToList())
			{
				int take = Math.Min(left, (int)stack["Num"]);
				blocks.Add(Cards.TakeItem(r, (int)stack["Serial"], take));
				left -= take;
				if (left == 0)
					break;
			}
			if (left > 0)
				return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		}
		blocks.Add(r.Player.Update(DataType.ITEM_LIST, new JsonObject { ["Serial"] = (int)item["Serial"], ["ID"] = next,
			["SubData"] = SubData(Sub(item, "Level"), 0, Sub(item, "Holder")) }));
		var reply = Data(blocks);
		reply["cost"] = cost;
		return reply;
	}

	/// <summary>The first call of a server day (UTC) hands out the day's repair items; LastGotShipItemTime records it.</summary>
	static JsonObject ShipUpdateItem(Request r)
	{
		long last = (long?)r.Player.Info["LastGotShipItemTime"] ?? 0;
		if (DateTimeOffset.FromUnixTimeSeconds(last).UtcDateTime.Date == DateTime.UtcNow.Date)
			return new JsonObject();
		var blocks = Cards.AddItem(r, RepairItem, DailyRepairItems);
		blocks.Add(r.Player.UpdateInfo(new JsonObject { ["LastGotShipItemTime"] = Now }));
		return Data(blocks);
	}

	static JsonObject ShipRow(Request r, JsonNode id)
	{
		return id == null ? null : Cards.Table(r, "localization/en/ShipDataTab")[((int)id).ToString()]?.AsObject();
	}

	static JsonObject Ship(Request r, JsonNode id)
	{
		return id == null ? null : r.Player.Table(DataType.SHIP_LIST)[((int)id).ToString()]?.AsObject();
	}

	/// <summary>
	/// {ship} -> Ship, a new level 1 ship, when every unlock condition holds (ShipUI's eUnlockConditionType:
	/// 1 level, 2 coins, 3 pirate coins, 4 an item, 5 a cleared stage); coins, pirate coins and one item are paid.
	/// </summary>
	static JsonObject BuyShip(Request r)
	{
		var row = ShipRow(r, r.Body["ship"]);
		if (row == null || Ship(r, r.Body["ship"]) != null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var blocks = new List<JsonObject>();
		int coins = Info(r, "GameCoin"), pirateCoins = Info(r, "PirateCoin");
		foreach (var condition in row["unlockConditions"]?.AsArray() ?? new JsonArray())
		{
			int value = (int)condition["ConditionVal"];
			var stack = r.Player.Table(DataType.ITEM_LIST).Select(p => p.Value.AsObject()).FirstOrDefault(i => (int)i["ID"] == value);
			bool met = (int)condition["ConditionID"] switch {
				1 => Info(r, "Level") >= value,
				2 => (coins -= value) >= 0,
				3 => (pirateCoins -= value) >= 0,
				4 => stack != null,
				5 => (int?)r.Player.Table(DataType.QUEST_LIST)[value.ToString()]?["state"] == 2,
				_ => false,
			};
			if (!met)
				return GameServer.Reply(Result.ERR_INVALID_REQUEST);
			if ((int)condition["ConditionID"] == 4)
				blocks.Add(Cards.TakeItem(r, (int)stack["Serial"], 1));
		}
		var ship = new JsonObject { ["Index"] = (int)r.Body["ship"], ["Level"] = 1, ["Exp"] = 0 };
		var fields = new JsonObject { ["GameCoin"] = coins, ["PirateCoin"] = pirateCoins };
		if (Info(r, "newbie") == 12) fields["newbie"] = Shell.NextChapter(12); // the tutorial's ship purchase (eNewbieChapter.NBS_SHIP_SYSTEM_BUY) is done
		blocks.Add(r.Player.UpdateInfo(fields));
		blocks.Add(r.Player.Append(DataType.SHIP_LIST, ship));
		var reply = Data(blocks);
		reply["Ship"] = ship.DeepClone();
		return reply;
	}

	/// <summary>{ship} -> an owned ship becomes the one on board (ActiveShip).</summary>
	static JsonObject TakeShip(Request r)
	{
		if (Ship(r, r.Body["ship"]) == null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var fields = new JsonObject { ["ActiveShip"] = (int)r.Body["ship"] };
		if (Info(r, "newbie") == 18) fields["newbie"] = Shell.NextChapter(18); // the tutorial's boarding (eNewbieChapter.NBS_SHIP_SYSTEM_TAKE) is done
		return Data(new[] { r.Player.UpdateInfo(fields) });
	}

	/// <summary>
	/// {ship} -> UpdateResult 1 (SUCCESS): one repair item gives the ship RefitExp experience; the experience
	/// of its ShipExpTab row's level (Exp[Level - 1]) takes it a level up, to level 10.
	/// </summary>
	static JsonObject RefitShip(Request r)
	{
		var ship = Ship(r, r.Body["ship"]);
		var stack = r.Player.Table(DataType.ITEM_LIST).Select(p => p.Value.AsObject()).FirstOrDefault(i => (int)i["ID"] == RepairItem);
		if (ship == null || stack == null || (int)ship["Level"] >= MaxShipLevel)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var exps = Cards.Table(r, "ShipExpTab")[ShipRow(r, ship["Index"])["ExpId"].ToString()].AsArray();
		int level = (int)ship["Level"], exp = (int)ship["Exp"] + RefitExp;
		while (level < MaxShipLevel && exp >= (int)exps[level - 1])
			exp -= (int)exps[level++ - 1];
		if (level == MaxShipLevel)
			exp = 0;
		var blocks = new List<JsonObject> { Cards.TakeItem(r, (int)stack["Serial"], 1),
			r.Player.Update(DataType.SHIP_LIST, new JsonObject { ["Index"] = (int)ship["Index"], ["Level"] = level, ["Exp"] = exp }) };
		if (Info(r, "newbie") == 19) blocks.Add(r.Player.UpdateInfo(new JsonObject { ["newbie"] = Shell.NextChapter(19) })); // the tutorial's refit (eNewbieChapter.NBS_SHIP_SYSTEM_ENHANCE) is done
		var reply = Data(blocks);
		reply["UpdateResult"] = 1;
		return reply;
	}
}
