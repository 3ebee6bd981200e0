// Team, cards, bags and friends: the calls of the team menu's screens.
// Friends: the seed's "captains" are the other players an invite code (an accountID) can reach; a
// player's "friends" list and its info's "BeInvitedList" hold them as MercenaryData, "sentInvites" the
// codes it invited.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Cards : Area
{
	/// <summary>The client's MaxFriendNum without VIP.</summary>
	const int MaxFriends = 20;

	// eFRIEND
	const int SelfFriendFull = 2, InvitationCanceled = 3, InvitationDuplicate = 4;

	public override void Register(Routes routes)
	{
		routes.Add("/friend/friendPage", FriendPage);
		routes.Add("/friend/inviteFriend", InviteFriend);
		routes.Add("/friend/replyInvitation", ReplyInvitation);
		routes.Add("/friend/removeFriend", RemoveFriend);
		routes.Add("/card/sell", CardSell);
		routes.Add("/combine/card", CombineCard);
		routes.Add("/combine/item", CombineItem);
		routes.Add("/combine/stage", CombineStage);
		routes.Add("/item/commonUse", ItemUse);
		routes.Add("/item/chestUse", ChestUse);
		routes.Add("/item/sell", ItemSell);
		routes.Add("/item/decompose", ItemDecompose);
		routes.Add("/card/editTeam", EditTeam);
		routes.Add("/card/equipment", EquipItem);
		routes.Add("/card/editTeamJob", EditTeamJob);
		routes.Add("/card/sendGift", SendGift);
		routes.Add("/card/consolidate", Consolidate);
		routes.Add("/card/refine", Refine);
		routes.Add("/card/rankUp", RankUp);
		routes.Add("/cardbook", CardBook);
		routes.Add("/cardbook/reward", CardBookReward);
	}

	// --- tables and the player's cards and items

	/// <summary>A table of data/ by its path without ".json", keyed by id.</summary>
	public static JsonObject Table(Request r, string name)
	{
		return r.Server.Content.Table(name);
	}

	static JsonObject Row(Request r, string table, int id) { return Table(r, table)[id.ToString()]?.AsObject(); }

	static JsonObject Item(Request r, int serial)
	{
		return r.Player.Table(DataType.ITEM_LIST)[serial.ToString()]?.AsObject();
	}

	/// <summary>num of item id: equipment (category 1) as one new item each, anything else onto its stack.</summary>
	public static List<JsonObject> AddItem(Request r, int id, int num)
	{
		var blocks = new List<JsonObject>();
		if ((int?)Row(r, "localization/en/itemBase", id)?["Category"] == 1)
		{
			for (int i = 0; i < num; i++)
				blocks.Add(r.Player.Append(DataType.ITEM_LIST, new JsonObject { ["Serial"] = r.Player.NextSerial(DataType.ITEM_LIST), ["ID"] = id, ["Num"] = 1,
					["SubData"] = new JsonObject { ["Level"] = 1, ["RankValue"] = 0, ["Holder"] = 0 } }));
			return blocks;
		}
		blocks.Add(r.Player.GiveItem(id, num));
		return blocks;
	}

	/// <summary>num of the item with serial, gone when none is left; null when there are fewer.</summary>
	public static JsonObject TakeItem(Request r, int serial, int num)
	{
		var item = Item(r, serial);
		if (item == null || num <= 0 || (int)item["Num"] < num)
			return null;
		int left = (int)item["Num"] - num;
		return left == 0 ? r.Player.Remove(DataType.ITEM_LIST, serial)
			: r.Player.Update(DataType.ITEM_LIST, new JsonObject { ["Serial"] = serial, ["Num"] = left });
	}

	/// <summary>A new level 1 card of id, marked owned (1) in the card book.</summary>
	public static List<JsonObject> AddCard(Request r, int id)
	{
		var book = (r.Player.Info["CardBook"] ?? new JsonObject()).DeepClone().AsObject();
		book[id.ToString()] = 1;
		return new List<JsonObject> {
			r.Player.Append(DataType.CARD_LIST, new JsonObject { ["Serial"] = r.Player.NextSerial(DataType.CARD_LIST), ["ID"] = id, ["Lv"] = 1, ["ExpValue"] = 0, ["RankValue"] = 0,
				["Equipment"] = new JsonArray(0, 0, 0, 0, 0, 0) }),
			r.Player.UpdateInfo(new JsonObject { ["CardBook"] = book }) };
	}

	static JsonObject Data(IEnumerable<JsonObject> blocks) { return new JsonObject { ["data"] = new JsonArray(blocks.Select(b => (JsonNode)b).ToArray()) }; }

	static JsonArray Groups(Dictionary<int, int> got)
	{
		return new JsonArray(got.Select(pair => (JsonNode)new JsonObject { ["ID"] = pair.Key, ["Num"] = pair.Value }).ToArray());
	}

	static bool IsTeamMember(Request r, int serial) { return r.Player.Info["Team"].AsArray().Any(s => (int)s == serial); }

	// --- bags

	/// <summary>
	/// {cards: serials} -> Items: the rewards of each card's SellIdx row of SellCharDataTab, one of each;
	/// a team member or an unknown card refuses the sale.
	/// </summary>
	static JsonObject CardSell(Request r)
	{
		var cards = r.Player.Table(DataType.CARD_LIST);
		var serials = r.Body["cards"].AsArray().Select(s => (int)s).ToList();
		if (serials.Count == 0 || serials.Any(s => cards[s.ToString()] == null || IsTeamMember(r, s)))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var got = new Dictionary<int, int>();
		var blocks = new List<JsonObject>();
		foreach (int serial in serials)
		{
			var data = Row(r, "localization/en/CharacterDataTab", (int)cards[serial.ToString()]["ID"]);
			var reward = Row(r, "SellCharDataTab", (int?)data?["SellIdx"] ?? 0);
			foreach (var id in reward?["RewardID"]?.AsArray() ?? new JsonArray())
				got[(int)id] = got.GetValueOrDefault((int)id) + 1;
			blocks.Add(r.Player.Remove(DataType.CARD_LIST, serial));
		}
		foreach (var pair in got)
			blocks.AddRange(AddItem(r, pair.Key, pair.Value));
		var reply = Data(blocks);
		reply["Items"] = Groups(got);
		return reply;
	}

	/// <summary>The fragment stack of id with its fragmentData row, when it holds enough pieces to combine.</summary>
	static (JsonObject stack, JsonObject fragment) Fragment(Request r, int id, int kind)
	{
		var fragment = Row(r, "fragmentData", id);
		var stack = r.Player.Table(DataType.ITEM_LIST).Select(pair => pair.Value.AsObject()).FirstOrDefault(item => (int)item["ID"] == id);
		if (fragment == null || stack == null || (int)fragment["FragmentKind"] != kind || (int)stack["Num"] < (int)fragment["CombinationNum"])
			return (null, null);
		return (stack, fragment);
	}

	/// <summary>{item: a card fragment's id} -> CombinationNum pieces become a new card.</summary>
	static JsonObject CombineCard(Request r)
	{
		var (stack, fragment) = Fragment(r, (int)r.Body["item"], 0);
		if (stack == null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var blocks = new List<JsonObject> { TakeItem(r, (int)stack["Serial"], (int)fragment["CombinationNum"]) };
		blocks.AddRange(AddCard(r, (int)fragment["CombinationID"]));
		return Data(blocks);
	}

	/// <summary>{item: an equipment or item fragment's id} -> CombinationNum pieces become one item.</summary>
	static JsonObject CombineItem(Request r)
	{
		int id = (int)r.Body["item"];
		var (stack, fragment) = Fragment(r, id, 1);
		if (stack == null)
			(stack, fragment) = Fragment(r, id, 2);
		if (stack == null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var blocks = new List<JsonObject> { TakeItem(r, (int)stack["Serial"], (int)fragment["CombinationNum"]) };
		blocks.AddRange(AddItem(r, (int)fragment["CombinationID"], 1));
		return Data(blocks);
	}

	/// <summary>{item: a stage fragment's id} -> CombinationNum pieces open the special chapter CombinationID.</summary>
	static JsonObject CombineStage(Request r)
	{
		var (stack, fragment) = Fragment(r, (int)r.Body["item"], 3);
		var stages = (r.Player.Info["SpecialStage"] ?? new JsonArray()).DeepClone().AsArray();
		if (stack == null || stages.Any(s => (int)s["stage"] == (int)fragment["CombinationID"]))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		stages.Add(new JsonObject { ["stage"] = (int)fragment["CombinationID"], ["card"] = 0, ["curr"] = 0 });
		return Data(new[] { TakeItem(r, (int)stack["Serial"], (int)fragment["CombinationNum"]), r.Player.UpdateInfo(new JsonObject { ["SpecialStage"] = stages }) });
	}

	/// <summary>{item: serial} -> a stamina item (ItemInfoTab Function 12) adds its Values[0] to BonusAP.</summary>
	static JsonObject ItemUse(Request r)
	{
		int serial = (int)r.Body["item"];
		var item = Item(r, serial);
		var info = item == null ? null : Row(r, "ItemInfoTab", (int)item["ID"]);
		if (info == null || (int)info["Function"] != 12 || (int)info["BFAmount"] != 0)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var bonus = (int)(r.Player.Info["BonusAP"] ?? 0) + (int)info["Values"][0];
		return Data(new[] { TakeItem(r, serial, 1), r.Player.UpdateInfo(new JsonObject { ["BonusAP"] = bonus }) });
	}

	/// <summary>
	/// {chest[, key]} -> newItems, every entry of the chest's chestData row; a closed chest (Open 0)
	/// needs the key item its LockLevel names, which is used up with it.
	/// </summary>
	static JsonObject ChestUse(Request r)
	{
		int serial = (int)r.Body["chest"];
		var item = Item(r, serial);
		var chest = item == null ? null : Row(r, "chestData", (int)item["ID"]);
		if (chest == null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var blocks = new List<JsonObject>();
		if ((int)chest["Open"] == 0 && (int)chest["LockLevel"] > 0)
		{
			var key = r.Body["key"] == null ? null : Item(r, (int)r.Body["key"]);
			if (key == null || (int)key["ID"] != (int)chest["LockLevel"])
				return GameServer.Reply(Result.ERR_INVALID_REQUEST);
			blocks.Add(TakeItem(r, (int)key["Serial"], 1));
		}
		blocks.Add(TakeItem(r, serial, 1));
		var got = new Dictionary<int, int>();
		foreach (var entry in chest["SubData"].AsArray())
			if ((int)entry["ID"] != 0)
				got[(int)entry["ID"]] = got.GetValueOrDefault((int)entry["ID"]) + (int)entry["Num"];
		foreach (var pair in got)
			blocks.AddRange(AddItem(r, pair.Key, pair.Value));
		var reply = Data(blocks);
		reply["newItems"] = Groups(got);
		return reply;
	}

	/// <summary>{sellList: [{serial, amount}]} -> income, the items' Price times the amounts, added to GameCoin.</summary>
	static JsonObject ItemSell(Request r)
	{
		var sells = new List<(int serial, int amount, int price)>();
		foreach (var entry in r.Body["sellList"].AsArray())
		{
			int serial = (int)entry["serial"], amount = (int)entry["amount"];
			var item = Item(r, serial);
			int price = item == null ? 0 : (int?)Row(r, "localization/en/itemBase", (int)item["ID"])?["Price"] ?? 0;
			if (price <= 0 || amount <= 0 || (int)item["Num"] < amount)
				return GameServer.Reply(Result.ERR_INVALID_REQUEST);
			sells.Add((serial, amount, price));
		}
		var blocks = sells.Select(sell => TakeItem(r, sell.serial, sell.amount)).ToList();
		int income = sells.Sum(sell => sell.price * sell.amount);
		blocks.Add(r.Player.UpdateInfo(new JsonObject { ["GameCoin"] = (int)r.Player.Info["GameCoin"] + income }));
		var reply = Data(blocks);
		reply["income"] = income;
		return reply;
	}

	/// <summary>{list: serials} -> newItems, each equipment's SellIdx row of SellEqDataTab; worn equipment refuses.</summary>
	static JsonObject ItemDecompose(Request r)
	{
		var serials = r.Body["list"].AsArray().Select(node => (int)node).ToList();
		var got = new Dictionary<int, int>();
		foreach (int serial in serials)
		{
			var item = Item(r, serial);
			var equipment = item == null ? null : Row(r, "localization/en/equipments", (int)item["ID"]);
			if (equipment == null || (int)(item["SubData"]?["Holder"] ?? 0) > 0)
				return GameServer.Reply(Result.ERR_INVALID_REQUEST);
			foreach (var id in Row(r, "SellEqDataTab", (int)equipment["SellIdx"])?["RewardID"]?.AsArray() ?? new JsonArray())
				got[(int)id] = got.GetValueOrDefault((int)id) + 1;
		}
		var blocks = serials.Select(serial => r.Player.Remove(DataType.ITEM_LIST, serial)).ToList();
		foreach (var pair in got)
			blocks.AddRange(AddItem(r, pair.Key, pair.Value));
		var reply = Data(blocks);
		reply["newItems"] = Groups(got);
		return reply;
	}

	static JsonArray Friends(Player player) { return (JsonArray)(player.Data["friends"] ??= new JsonArray()); }

	static JsonArray Invitations(Player player) { return (JsonArray)(player.Info["BeInvitedList"] ??= new JsonArray()); }

	static JsonNode Find(JsonArray list, string accountID)
	{
		return list.FirstOrDefault(m => m["accountID"]?.ToString() == accountID);
	}

	static JsonObject Failed(Result res, int reason)
	{
		var reply = GameServer.Reply(res);
		reply["reason"] = reason;
		return reply;
	}

	/// <summary>{kind: 2 friends, 1 invitations received} -> list (MercenaryData).</summary>
	static JsonObject FriendPage(Request request)
	{
		var list = (int)request.Body["kind"] == 2 ? Friends(request.Player) : Invitations(request.Player);
		return new JsonObject { ["list"] = list.DeepClone() };
	}

	/// <summary>
	/// {guest: a captain's accountID} -> the invitation is recorded in "sentInvites"; a code of no
	/// captain, one already a friend or invited, or a full friend list answers a reason.
	/// </summary>
	static JsonObject InviteFriend(Request request)
	{
		var guest = request.Body["guest"]?.ToString();
		var captains = (JsonArray)request.State.Seed["captains"];
		if (guest == null || Find(captains, guest) == null)
			return Failed(Result.ERR_NOT_FOUND, InvitationCanceled);
		var sent = (JsonArray)(request.Player.Data["sentInvites"] ??= new JsonArray());
		if (Find(Friends(request.Player), guest) != null || sent.Any(code => code.ToString() == guest))
			return Failed(Result.ERR_REQUEST_FAILED, InvitationDuplicate);
		if (Friends(request.Player).Count >= MaxFriends)
			return Failed(Result.ERR_REQUEST_FAILED, SelfFriendFull);
		sent.Add(guest);
		return new JsonObject { ["reason"] = 0 };
	}

	/// <summary>{host, accept} -> an accepted invitation's captain becomes a friend.</summary>
	static JsonObject ReplyInvitation(Request request)
	{
		var host = request.Body["host"]?.ToString();
		var invitation = Find(Invitations(request.Player), host);
		if (invitation == null)
			return Failed(Result.ERR_NOT_FOUND, InvitationCanceled);
		if ((bool)request.Body["accept"])
		{
			if (Friends(request.Player).Count >= MaxFriends)
				return Failed(Result.ERR_REQUEST_FAILED, SelfFriendFull);
			var friend = invitation.DeepClone();
			friend["kind"] = 0;
			Friends(request.Player).Add(friend);
		}
		Invitations(request.Player).Remove(invitation);
		return new JsonObject { ["reason"] = 0 };
	}

	/// <summary>{friend} -> the friend, or a declined invitation, is gone.</summary>
	static JsonObject RemoveFriend(Request request)
	{
		var account = request.Body["friend"]?.ToString();
		foreach (var list in new[] { Friends(request.Player), Invitations(request.Player) })
		{
			var found = Find(list, account);
			if (found != null)
			{
				list.Remove(found);
				return new JsonObject();
			}
		}
		return GameServer.Reply(Result.ERR_NOT_FOUND);
	}

	// --- team formation

	static JsonObject Card(Request r, int serial) { return r.Player.Table(DataType.CARD_LIST)[serial.ToString()]?.AsObject(); }

	/// <summary>{index, card} -> the card takes team slot index; a card already in another slot refuses.</summary>
	static JsonObject EditTeam(Request r)
	{
		int index = (int)r.Body["index"], serial = (int)r.Body["card"];
		var team = r.Player.Info["Team"].DeepClone().AsArray();
		if (index < 0 || index >= team.Count || Card(r, serial) == null
			|| team.Select((s, i) => (serial: (int)s, i)).Any(slot => slot.serial == serial && slot.i != index))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		team[index] = serial;
		var fields = new JsonObject { ["Team"] = team };
		if ((int)r.Player.Info["newbie"] == 6) fields["newbie"] = 7; // the tutorial's team edit (eNewbieChapter.NBS_EDIT_TEAM) is done
		return Data(new[] { r.Player.UpdateInfo(fields) });
	}

	/// <summary>
	/// {card, pos, equipment} -> the equipment goes on slot pos (slots 0 to 2 take the kind of the same
	/// number, 3 to 5 kind 3); it leaves the card that wore it and the slot's old item is taken off. In the tutorial's
	/// equipment chapter (10) it moves the tutorial on to chapter 11.
	/// </summary>
	static JsonObject EquipItem(Request r)
	{
		int serial = (int)r.Body["card"], pos = (int)r.Body["pos"], equipment = (int)r.Body["equipment"];
		var card = Card(r, serial);
		var item = Item(r, equipment);
		var data = item == null ? null : Row(r, "localization/en/equipments", (int)item["ID"]);
		if (card == null || data == null || pos < 0 || pos > 5 || (int)data["Kind"] != Math.Min(pos, 3))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var blocks = new List<JsonObject>();
		int holder = (int)item["SubData"]["Holder"];
		var wearer = holder > 0 ? Card(r, holder) : null;
		if (wearer != null && holder != serial)
		{
			var worn = wearer["Equipment"].DeepClone().AsArray();
			for (int i = 0; i < worn.Count; i++)
				if ((int)worn[i] == equipment) worn[i] = 0;
			blocks.Add(r.Player.Update(DataType.CARD_LIST, new JsonObject { ["Serial"] = holder, ["Equipment"] = worn }));
		}
		var slots = Card(r, serial)["Equipment"].DeepClone().AsArray();
		for (int i = 0; i < slots.Count; i++)
			if ((int)slots[i] == equipment) slots[i] = 0;
		int old = (int)slots[pos];
		if (old > 0 && Item(r, old) != null)
			blocks.Add(SetHolder(r, old, 0));
		slots[pos] = equipment;
		blocks.Add(r.Player.Update(DataType.CARD_LIST, new JsonObject { ["Serial"] = serial, ["Equipment"] = slots }));
		blocks.Add(SetHolder(r, equipment, serial));
		if ((int)r.Player.Info["newbie"] == 10) blocks.Add(r.Player.UpdateInfo(new JsonObject { ["newbie"] = 11 })); // the tutorial's equipment (eNewbieChapter.NBS_EQUIPMENT) is put on
		return Data(blocks);
	}

	static JsonObject SetHolder(Request r, int serial, int holder)
	{
		var sub = Item(r, serial)["SubData"].DeepClone().AsObject();
		sub["Holder"] = holder;
		return r.Player.Update(DataType.ITEM_LIST, new JsonObject { ["Serial"] = serial, ["SubData"] = sub });
	}

	/// <summary>{team, battlePos} -> the same members on other posts; any other card refuses.</summary>
	static JsonObject EditTeamJob(Request r)
	{
		var team = r.Body["team"].AsArray();
		var pos = r.Body["battlePos"].AsArray();
		var before = r.Player.Info["Team"].AsArray().Select(s => (int)s).Where(s => s > 0).OrderBy(s => s);
		var after = team.Select(s => (int)s).Where(s => s > 0).OrderBy(s => s);
		if (!before.SequenceEqual(after) || pos.Select(p => (int)p).OrderBy(p => p).SequenceEqual(Enumerable.Range(0, pos.Count)) == false)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		return Data(new[] { r.Player.UpdateInfo(new JsonObject { ["Team"] = team.DeepClone(), ["BattlePos"] = pos.DeepClone() }) });
	}

	// --- card upgrades

	static JsonObject CardData(Request r, JsonObject card) { return Row(r, "localization/en/CharacterDataTab", (int)card["ID"]); }

	/// <summary>
	/// {acceptor, materials: card serials} -> the materials' CompoundExp go to the acceptor, which levels by its
	/// ExpModel's cardExpData row up to its LevelLimit; the materials are gone. A team member, a main role
	/// (ConstantTab 50 to 53) or the acceptor as material, or an acceptor at the player's level refuses. In the
	/// tutorial's level-up chapter (7) it moves the tutorial on to chapter 9.
	/// </summary>
	static JsonObject Consolidate(Request r)
	{
		var acceptor = Card(r, (int)r.Body["acceptor"]);
		var materials = r.Body["materials"].AsArray().Select(s => (int)s).ToList();
		var mainRoles = MainRoles(r);
		if (acceptor == null || materials.Count == 0 || (int)acceptor["Lv"] >= (int)r.Player.Info["Level"]
			|| materials.Any(m => m == (int)acceptor["Serial"] || Card(r, m) == null || IsTeamMember(r, m) || mainRoles.Contains((int)CardData(r, Card(r, m))["RankDownIdx"])))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var data = CardData(r, acceptor);
		var need = Table(r, "cardExpData")[data["ExpModel"].ToString()].AsArray().Select(n => (int)n).ToList();
		int lv = (int)acceptor["Lv"], exp = (int)acceptor["ExpValue"] + materials.Sum(m => (int?)CardData(r, Card(r, m))["CompoundExp"] ?? 0);
		while (lv < (int)data["LevelLimit"] && lv <= need.Count && exp >= need[lv - 1])
			exp -= need[lv++ - 1];
		if (lv >= (int)data["LevelLimit"])
			exp = 0;
		var blocks = materials.Select(m => r.Player.Remove(DataType.CARD_LIST, m)).ToList();
		blocks.Add(r.Player.Update(DataType.CARD_LIST, new JsonObject { ["Serial"] = (int)acceptor["Serial"], ["Lv"] = lv, ["ExpValue"] = exp }));
		if ((int)r.Player.Info["newbie"] == 7) blocks.Add(r.Player.UpdateInfo(new JsonObject { ["newbie"] = 9 })); // the tutorial's level-up (eNewbieChapter.NBS_ENHANCE_CARD) is done
		return Data(blocks);
	}

	/// <summary>The main roles' cards (ConstantTab 50 to 53).</summary>
	static List<int> MainRoles(Request r)
	{
		return Enumerable.Range(50, 4).Select(r.Server.Content.Constant).ToList();
	}

	/// <summary>The card's rank value limit (ConstantTab CRV1Limit 10 + its Rank; 1 for a main role's first card) and its
	/// cardRefineCost row's costs.</summary>
	static (int limit, JsonArray costs) RefineRule(Request r, JsonObject data)
	{
		int limit = MainRoles(r).Contains((int)data["ID"]) ? 1 : r.Server.Content.Constant(10 + (int)data["Rank"]);
		return (limit, Table(r, "cardRefineCost")[data["Rank"].ToString()]?["Cost"]?.AsArray() ?? new JsonArray());
	}

	/// <summary>The coins spent, or null when the player has fewer.</summary>
	static JsonObject Spend(Request r, int coins)
	{
		int held = (int)r.Player.Info["GameCoin"];
		return coins < 0 || held < coins ? null : r.Player.UpdateInfo(new JsonObject { ["GameCoin"] = held - coins });
	}

	/// <summary>
	/// {acceptor, material: a copy of the same card outside the team, or the growth material of its rank
	/// (CharacterCommonMaterialTab)} -> the acceptor's RankValue rises by one for the cost of its rank and rank value;
	/// the material is gone. At the limit, or short of coins, refuses. In the tutorial's break chapter (16) it moves
	/// the tutorial on to chapter 17.
	/// </summary>
	static JsonObject Refine(Request r)
	{
		var acceptor = Card(r, (int)r.Body["acceptor"]);
		var material = Card(r, (int)r.Body["material"]);
		var data = acceptor == null ? null : CardData(r, acceptor);
		bool growth = material != null && data != null && (int?)Table(r, "CharacterCommonMaterialTab")[data["Rank"].ToString()]?["Idx"] == (int)material["ID"];
		if (acceptor == null || material == null || material == acceptor || !growth && ((int)material["ID"] != (int)acceptor["ID"] || IsTeamMember(r, (int)material["Serial"])))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var (limit, costs) = RefineRule(r, data);
		int value = (int)acceptor["RankValue"];
		var paid = value < limit && value < costs.Count ? Spend(r, (int)costs[value]) : null;
		if (paid == null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var blocks = TakeOffEquipment(r, material);
		blocks.Add(r.Player.Remove(DataType.CARD_LIST, (int)material["Serial"]));
		blocks.Add(r.Player.Update(DataType.CARD_LIST, new JsonObject { ["Serial"] = (int)acceptor["Serial"], ["RankValue"] = value + 1 }));
		blocks.Add(paid);
		if ((int)r.Player.Info["newbie"] == 16) blocks.Add(r.Player.UpdateInfo(new JsonObject { ["newbie"] = 17 })); // the tutorial's break (eNewbieChapter.NBS_CARD_REFINE) is done
		return Data(blocks);
	}

	/// <summary>The card's equipment taken off (Holder 0), as blocks.</summary>
	static List<JsonObject> TakeOffEquipment(Request r, JsonObject card)
	{
		return card["Equipment"].AsArray().Select(e => (int)e).Where(e => e > 0 && Item(r, e) != null).Select(e => SetHolder(r, e, 0)).ToList();
	}

	/// <summary>
	/// {card} -> a card at its rank value limit becomes its RankUpIdx at rank value 0, for the cardRefinePropData
	/// items of its RankUpItem and its rank's tenth cost (cost); the new card is owned in the card book. Below the
	/// limit, without a next rank, short of the items or the coins, refuses. In the tutorial's rank-up chapter (17) it
	/// moves the tutorial on to chapter 22.
	/// </summary>
	static JsonObject RankUp(Request r)
	{
		var card = Card(r, (int)r.Body["card"]);
		var data = card == null ? null : CardData(r, card);
		var props = data == null ? null : Row(r, "cardRefinePropData", (int?)data["RankUpItem"] ?? 0);
		if (props == null || (int)card["RankValue"] < RefineRule(r, data).limit || ((int?)data["RankUpIdx"] ?? 0) == 0)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var items = r.Player.Table(DataType.ITEM_LIST).Select(pair => pair.Value.AsObject()).ToList();
		var taken = new List<JsonObject>();
		foreach (var prop in props["Prop"].AsArray())
		{
			var stack = items.FirstOrDefault(item => (int)item["ID"] == (int)prop["ID"] && (int)item["Num"] >= (int)prop["Num"]);
			if (stack == null)
				return GameServer.Reply(Result.ERR_INVALID_REQUEST);
			taken.Add(stack);
		}
		var costs = RefineRule(r, data).costs;
		int cost = costs.Count > 9 ? (int)costs[9] : -1;
		var paid = Spend(r, cost);
		if (paid == null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var blocks = props["Prop"].AsArray().Select((prop, i) => TakeItem(r, (int)taken[i]["Serial"], (int)prop["Num"])).ToList();
		int id = (int)data["RankUpIdx"];
		var book = (r.Player.Info["CardBook"] ?? new JsonObject()).DeepClone().AsObject();
		book[id.ToString()] = 1;
		blocks.Add(r.Player.Update(DataType.CARD_LIST, new JsonObject { ["Serial"] = (int)card["Serial"], ["ID"] = id, ["RankValue"] = 0 }));
		blocks.Add(paid);
		var fields = new JsonObject { ["CardBook"] = book };
		if ((int)r.Player.Info["newbie"] == 17) fields["newbie"] = 22; // the tutorial's rank-up (eNewbieChapter.NBS_CARD_RANK_UP) is done
		blocks.Add(r.Player.UpdateInfo(fields));
		var reply = Data(blocks);
		reply["cost"] = cost;
		return reply;
	}

	// --- gifts and friend stages

	/// <summary>The friendship points a card series reaches at most.</summary>
	const int MaxFriendship = 1000;

	// GiftDataKind
	const int StoryA = 0, FriendStage = 3;

	/// <summary>
	/// The friend stage (CharacterDataTab FriendStage, a special stage tag) of card id, opened when not open
	/// yet: the block telling the client, or null.
	/// </summary>
	static JsonObject LaunchFriendStage(Request r, int id)
	{
		int tag = (int?)Row(r, "localization/en/CharacterDataTab", id)?["FriendStage"] ?? 0;
		var stages = (r.Player.Info["SpecialStage"] ?? new JsonArray()).DeepClone().AsArray();
		if (tag == 0 || stages.Any(s => (int)s["stage"] == tag))
			return null;
		stages.Add(new JsonObject { ["stage"] = tag, ["card"] = id, ["curr"] = 0 });
		return r.Player.UpdateInfo(new JsonObject { ["SpecialStage"] = stages });
	}

	/// <summary>
	/// On entering a stage (shown after it): the friend stages of the team's cards whose series friendship is at its most, opened ->
	/// launchFStageCards ({card, stage}); their blocks go to blocks.
	/// </summary>
	public static JsonArray LaunchedFriendStages(Request r, JsonArray blocks)
	{
		var launched = new JsonArray();
		foreach (int serial in r.Player.Info["Team"].AsArray().Select(s => (int)s).Where(s => s > 0))
		{
			int id = (int)Card(r, serial)["ID"];
			var shared = r.Player.Table(DataType.CARD_SHARED_DATA)[Row(r, "localization/en/CharacterDataTab", id)["RankDownIdx"].ToString()];
			var block = (int)(shared?["FriendshipPoint"] ?? 0) >= MaxFriendship ? LaunchFriendStage(r, id) : null;
			if (block == null)
				continue;
			blocks.Add(block);
			launched.Add(new JsonObject { ["card"] = id, ["stage"] = (int)Row(r, "localization/en/CharacterDataTab", id)["FriendStage"] });
		}
		return launched;
	}

	/// <summary>
	/// {card, gift: an item serial with a giftData row} -> the gift's FriendshipValue is added to the card
	/// series' friendship (CardSharedData, up to 1000) and one gift used; reaching 1000 opens the card's friend
	/// stage: situation Stage (3) and launched its tag, else situation A (0). A series at its most with its key
	/// gift refuses.
	/// </summary>
	static JsonObject SendGift(Request r)
	{
		var card = Card(r, (int)r.Body["card"]);
		var item = Item(r, (int)r.Body["gift"]);
		var gift = item == null ? null : Row(r, "giftData", (int)item["ID"]);
		if (card == null || gift == null)
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		int id = (int)card["ID"];
		int series = (int)Row(r, "localization/en/CharacterDataTab", id)["RankDownIdx"];
		var shared = r.Player.Table(DataType.CARD_SHARED_DATA)[series.ToString()]?.AsObject();
		int points = (int)(shared?["FriendshipPoint"] ?? 0);
		if (points >= MaxFriendship && (bool)(shared?["HasKeyGift"] ?? false))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		var row = new JsonObject { ["CardSeriesID"] = series, ["FriendshipPoint"] = Math.Min(MaxFriendship, points + (int)gift["FriendshipValue"]) };
		var blocks = new List<JsonObject> { TakeItem(r, (int)item["Serial"], 1) };
		if (shared == null)
		{
			row["HasKeyGift"] = false;
			row["HasFSkill"] = false;
			row["SkillLevels"] = new JsonArray();
			blocks.Add(r.Player.Append(DataType.CARD_SHARED_DATA, row));
		}
		else
			blocks.Add(r.Player.Update(DataType.CARD_SHARED_DATA, row));
		var stage = (int)row["FriendshipPoint"] >= MaxFriendship ? LaunchFriendStage(r, id) : null;
		if (stage != null)
			blocks.Add(stage);
		int newbie = (int)r.Player.Info["newbie"];
		if (newbie == 22 || newbie == 23 && stage != null) // the tutorial's first gift (chapter 22), the gift opening a friend stage (23)
			blocks.Add(r.Player.UpdateInfo(new JsonObject { ["newbie"] = Shell.NextChapter(newbie) }));
		var reply = Data(blocks);
		reply["situation"] = stage == null ? StoryA : FriendStage;
		reply["launched"] = stage == null ? 0 : (int)Row(r, "localization/en/CharacterDataTab", id)["FriendStage"];
		return reply;
	}

	// --- card book

	/// <summary>-> the player's card book (card id: 1 owned, 0 met) and the point rewards claimed.</summary>
	static JsonObject CardBook(Request r)
	{
		return Data(new[] { GameServer.Block(DataType.PLAYER_INFO, DataMode.UPDATE, new JsonObject {
			["CardBook"] = (r.Player.Info["CardBook"] ?? new JsonObject()).DeepClone(), ["CardBookReward"] = (r.Player.Info["CardBookReward"] ?? new JsonArray()).DeepClone() }) });
	}

	/// <summary>
	/// {point} -> the DictionaryTab reward of point, once the owned cards' DictionaryPoint sum reaches it; a
	/// reward claimed before or not reached refuses.
	/// </summary>
	static JsonObject CardBookReward(Request r)
	{
		int point = (int)r.Body["point"];
		var reward = Row(r, "DictionaryTab", point);
		var book = (r.Player.Info["CardBook"] ?? new JsonObject()).AsObject();
		var claimed = (r.Player.Info["CardBookReward"] ?? new JsonArray()).DeepClone().AsArray();
		var cards = Table(r, "localization/en/CharacterDataTab");
		int points = book.Where(pair => (int)pair.Value == 1).Sum(pair => (int?)cards[pair.Key]?["DictionaryPoint"] ?? 0);
		if (reward == null || points < point || claimed.Any(p => (int)p == point))
			return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		claimed.Add(point);
		var blocks = AddItem(r, (int)reward["ItemIdx"], (int)reward["Amount"]);
		blocks.Add(r.Player.UpdateInfo(new JsonObject { ["CardBookReward"] = claimed }));
		return Data(blocks);
	}
}
