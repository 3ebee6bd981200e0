// The events area: the events screen's pages (/activities/*), the special offers (/recommendation/*), the mail
// box (/mailbox/get, /mailbox/delete, a month card's daily mail) and the gift box (/achievement/daily, /achievement/level). The event tables
// are the seed's home.ActivityDataTabs, the gift codes home.giftCodes, the offers /recommendation/require hands
// out home.recommendOffers; the player's progress is in its info (PlayerInfo fields) and its "mail" and "offers".
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Events : Area
{
	// Item ids that stand for a currency in rewards and prices (the client's icons for them).
	const int GameCoinItem = 10011001, StoreCoinItem = 10011101, PirateCoinItem = 10011201;
	static readonly string[] currencies = { "GameCoin", "StoreCoin", "PirateCoin" };
	// The events' Function (SaleEventTabData) whose totals the server counts: gems spent, days logged in.
	public const int ConsumeEvent = 7, LoginEvent = 9;

	public override void Register(Routes routes)
	{
		routes.Add("/mailbox/get", MailClaim);
		routes.Add("/mailbox/delete", MailDelete);
		routes.Add("/achievement/daily", DailyReward);
		routes.Add("/achievement/level", LevelReward);
		routes.Add("/activities/gameCoinExchange", GameCoinExchange);
		routes.Add("/activities/itemExchange", ItemExchange);
		routes.Add("/activities/getAccDaysChargePresents", r => ProgressReward(r, "AccumulationDays", "AccumulationDaysChargeTab", "Days", "days"));
		routes.Add("/activities/getAccChargePresents", r => ProgressReward(r, "AccumulationChargeNum", "AccumulationChargeTab", "Charge", "charge"));
		routes.Add("/activities/getAccConsumePresents", r => ProgressReward(r, "AccumulationConsumeNum", "ConsumeTab", "Consume", "consume"));
		routes.Add("/activities/getAccDailyLoginPresents", r => ProgressReward(r, "AccumulationLoginNum", "AccumulationLoginTab", "Days", "days"));
		routes.Add("/activities/getChargeAmountPresents", ChargeAmountReward);
		routes.Add("/activities/acceptInviteCode", AcceptInviteCode);
		routes.Add("/activities/getInviteCodePresent", InviteCodePresent);
		routes.Add("/activities/eatChickenToday", EatChicken);
		routes.Add("/activities/getGiftCodePresents", GiftCode);
		routes.Add("/recommendation", Offers);
		routes.Add("/recommendation/require", RequireOffer);
		routes.Add("/recommendation/buy", BuyOffer);
		routes.Add("/recommendation/getExp", ExpOffer);
		routes.Add("/recommendation/getFBShareItem", ShareOffer);
	}

	static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	/// <summary>Same UTC day as now (the server's time offset is 0).</summary>
	static bool Today(JsonNode seconds)
	{
		return seconds != null && DateTimeOffset.FromUnixTimeSeconds((long)seconds).UtcDateTime.Date == DateTime.UtcNow.Date;
	}

	static int Int(JsonNode node) { return node == null ? 0 : (int)node; }
	static long Long(JsonNode node) { return node == null ? 0 : (long)node; }

	/// <summary>A sale event running now (StartTime passed, EndTime 0 or ahead).</summary>
	static bool Open(JsonNode sale)
	{
		return Long(sale["StartTime"]) <= Now && (Long(sale["EndTime"]) == 0 || Long(sale["EndTime"]) > Now);
	}

	/// <summary>The player's totals info[field] by EventIdx, n added to the progress (Consume, Days) of each running event of the function.</summary>
	public static JsonObject Count(Player player, string field, int function, string progress, int n)
	{
		var all = (player.Info[field]?.DeepClone() ?? new JsonObject()).AsObject();
		foreach (var sale in player.Seed["home"]["events"].AsArray().Where(e => Int(e["Function"]) == function && Open(e)))
		{
			var mine = (all[Int(sale["EventIdx"]).ToString()] ??= new JsonObject { [progress] = 0, ["GotRewards"] = new JsonArray() }).AsObject();
			mine[progress] = Int(mine[progress]) + n;
		}
		return all;
	}

	/// <summary>A login on a new server day (Data.lastLogin the last counted) counts one more day into the login events.</summary>
	public static void CountLogin(Player player)
	{
		if (Today(player.Data["lastLogin"])) return;
		player.Data["lastLogin"] = Now;
		player.Info["AccumulationLoginNum"] = Count(player, "AccumulationLoginNum", LoginEvent, "Days", 1);
	}

	static JsonObject Failed(int reason)
	{
		var reply = GameServer.Reply(Result.ERR_REQUEST_FAILED);
		reply["reason"] = reason;
		return reply;
	}

	static JsonObject Table(Request request, string name)
	{
		return request.State.Seed["home"]["ActivityDataTabs"][name]?.AsObject();
	}

	/// <summary>Adds (or with a negative count takes) {ID, Num} rewards: currencies to the info, the rest to item stacks.</summary>
	static JsonArray Give(Player player, JsonArray items, int sign = 1)
	{
		var blocks = new JsonArray();
		var info = new JsonObject();
		foreach (var item in items)
		{
			int id = Int(item["ID"]), num = sign * Int(item["Num"]);
			int coin = Array.IndexOf(new[] { GameCoinItem, StoreCoinItem, PirateCoinItem }, id);
			if (coin >= 0)
			{
				info[currencies[coin]] = Int(info[currencies[coin]] ?? player.Info[currencies[coin]]) + num;
				continue;
			}
			blocks.Add(player.GiveItem(id, num));
		}
		if (info.Count > 0) blocks.Add(player.UpdateInfo(info));
		return blocks;
	}

	static int Owned(Player player, int id)
	{
		int coin = Array.IndexOf(new[] { GameCoinItem, StoreCoinItem, PirateCoinItem }, id);
		if (coin >= 0) return Int(player.Info[currencies[coin]]);
		return player.Table(DataType.ITEM_LIST).Select(pair => pair.Value).Where(row => Int(row["ID"]) == id).Sum(row => Int(row["Num"]));
	}

	static JsonArray Price(int currency, int price)
	{
		return new JsonArray(new JsonObject { ["ID"] = new[] { GameCoinItem, StoreCoinItem, PirateCoinItem }[currency], ["Num"] = price });
	}

	// ---- mail box

	static JsonArray Mails(Player player) { return (JsonArray)(player.Data["mail"] ??= new JsonArray()); }

	/// <summary>{mailID} claims that mail, mailID 0 every mail with an item; the claimed mails leave the box -> gotItems.</summary>
	static JsonObject MailClaim(Request request)
	{
		var mails = Mails(request.Player);
		var id = request.Body["mailID"];
		var claimed = mails.Where(m => Int(m["Num"]) > 0 && Int(m["Content"]) != 0
			&& (id.GetValueKind() == System.Text.Json.JsonValueKind.Number ? Int(id) == 0 : (string)m["_id"] == (string)id)).ToList();
		if (claimed.Count == 0) return GameServer.Reply(Result.ERR_NOT_FOUND);
		var got = new JsonArray();
		foreach (var mail in claimed)
		{
			got.Add(new JsonObject { ["ID"] = Int(mail["Content"]), ["Num"] = Int(mail["Num"]) });
			mails.Remove(mail);
		}
		return new JsonObject { ["gotItems"] = got.DeepClone(), ["data"] = Give(request.Player, got) };
	}

	/// <summary>{mailID} deletes a mail with nothing attached.</summary>
	static JsonObject MailDelete(Request request)
	{
		var mails = Mails(request.Player);
		var mail = mails.FirstOrDefault(m => (string)m["_id"] == (string)request.Body["mailID"]);
		if (mail == null || Int(mail["Num"]) > 0) return GameServer.Reply(Result.ERR_INVALID_REQUEST);
		mails.Remove(mail);
		return new JsonObject();
	}

	// ---- month cards: bought as a charge (Store.VerifyPurchase), their daily store coins come by mail

	static readonly (string card, int kind, string constant)[] monthCards = { ("SmallMonthCardInfo", 3, "240"), ("HugeMonthCardInfo", 4, "241") };

	/// <summary>A month card bought (the seed's store.monthCards {Card, Days}): held Days more from now or from its end; today's coins come at once.</summary>
	public static void BuyMonthCard(Request request, JsonObject product, JsonArray blocks)
	{
		string card = (string)product["Card"];
		var held = request.Player.Info[card];
		long end = Math.Max(Now, Long(held?["expireTime"])) + Int(product["Days"]) * 86400L;
		blocks.Add(request.Player.UpdateInfo(new JsonObject { [card] = new JsonObject { ["expireTime"] = end, ["lastGotTime"] = Long(held?["lastGotTime"]) } }));
		foreach (var block in MonthCardMails(request)) blocks.Add(block.DeepClone());
	}

	/// <summary>
	/// Each month card held and not yet paid today: a mail of its kind (eMailType 3 small, 4 big) with the day's store
	/// coins (constant 240 or 241), the card marked paid today (lastGotTime). The client asks /mailbox as Main starts.
	/// </summary>
	public static JsonArray MonthCardMails(Request request)
	{
		var blocks = new JsonArray();
		foreach (var (card, kind, constant) in monthCards)
		{
			var held = request.Player.Info[card];
			if (held == null || Long(held["expireTime"]) <= Now || Today(held["lastGotTime"])) continue;
			Mails(request.Player).Add(new JsonObject { ["_id"] = "card" + kind + "-" + Now, ["Title"] = "Month card", ["SendTime"] = Now,
				["Content"] = StoreCoinItem, ["Num"] = Int(DataTable(request, "ConstantTab")[constant]?["Value"]), ["Kind"] = kind, ["Expire"] = 0,
				["Desc"] = "Today's gems of your month card." });
			blocks.Add(request.Player.UpdateInfo(new JsonObject { [card] = new JsonObject { ["expireTime"] = Long(held["expireTime"]), ["lastGotTime"] = Now } }));
		}
		return blocks;
	}

	// ---- gift box

	static JsonObject DataTable(Request request, string name)
	{
		return request.Server.Content.Table(name);
	}

	/// <summary>Today's login gift, once a day (DailyReward.LastGain is the day of the year): the next day's row of DailyLoginRewardTab.</summary>
	static JsonObject DailyReward(Request request)
	{
		var daily = request.Player.Info["DailyReward"]?.AsObject() ?? new JsonObject { ["LastGain"] = 0, ["Day"] = 0 };
		if (Int(daily["LastGain"]) == DateTime.UtcNow.DayOfYear) return Failed(1);
		int day = Int(daily["Day"]) + 1;
		var row = DataTable(request, "DailyLoginRewardTab")[(day <= 30 ? day : 30 + (day % 30 == 0 ? 30 : day % 30)).ToString()];
		if (row == null) return GameServer.Reply(Result.ERR_NOT_FOUND);
		var blocks = Give(request.Player, row["Item"].AsArray());
		blocks.Add(request.Player.UpdateInfo(new JsonObject { ["DailyReward"] = new JsonObject { ["LastGain"] = DateTime.UtcNow.DayOfYear, ["Day"] = day } }));
		return new JsonObject { ["data"] = blocks };
	}

	/// <summary>{level} the level gift, once, when the player has reached the level.</summary>
	static JsonObject LevelReward(Request request)
	{
		int level = Int(request.Body["level"]);
		var got = request.Player.Info["LevelReward"]?.AsArray() ?? new JsonArray();
		var row = DataTable(request, "LevelRewardTab").Select(pair => pair.Value).FirstOrDefault(r => Int(r["Level"]) == level);
		if (row == null || Int(request.Player.Info["Level"]) < level || got.Any(l => Int(l) == level)) return Failed(1);
		var blocks = Give(request.Player, row["Item"].AsArray());
		var levels = got.DeepClone().AsArray();
		levels.Add(level);
		blocks.Add(request.Player.UpdateInfo(new JsonObject { ["LevelReward"] = levels }));
		return new JsonObject { ["data"] = blocks };
	}

	// ---- events screen

	/// <summary>Store coins (RecoverTab's Exchange for the next exchange today) for the level's game coins, up to the VIP's daily count.</summary>
	static JsonObject GameCoinExchange(Request request)
	{
		var info = request.Player.Info;
		int used = Today(info["ActivityDailyChargeLastUpdateTime"]) ? Int(info["ActivityDailyChargeNum"]) : 0;
		int max = DataTable(request, "VIPTab")["0"]["SubData"].AsArray().Where(f => Int(f["Function"]) == 9).Sum(f => Int(f["Value"]));
		var recover = DataTable(request, "RecoverTab");
		var row = recover[(used + 1).ToString()] ?? recover.Select(pair => pair.Value).LastOrDefault();
		int cost = row == null ? 0 : Int(row["Exchange"]);
		if (used >= max || Int(info["StoreCoin"]) < cost) return Failed(1);
		var values = Table(request, "GameCoinExchangeTab")["Values"].AsArray();
		int coins = Int(values[Math.Min(Int(info["Level"]), values.Count) - 1]);
		var blocks = new JsonArray(request.Player.UpdateInfo(new JsonObject {
			["StoreCoin"] = Int(info["StoreCoin"]) - cost, ["GameCoin"] = Int(info["GameCoin"]) + coins,
			["ActivityDailyChargeNum"] = used + 1, ["ActivityDailyChargeLastUpdateTime"] = Now }));
		return new JsonObject { ["data"] = blocks };
	}

	/// <summary>{eventIdx, itemIdx} one limited-sale exchange within its quota (a Reset offer's quota comes back each day) -> updateEventIdx, updateDataList.</summary>
	static JsonObject ItemExchange(Request request)
	{
		int eventIdx = Int(request.Body["eventIdx"]), num = Int(request.Body["itemIdx"]);
		var offer = Table(request, "LimitedSaleTab")[eventIdx.ToString()]?.AsArray().FirstOrDefault(o => Int(o["Num"]) == num);
		if (offer == null) return GameServer.Reply(Result.ERR_NOT_FOUND);
		var all = (request.Player.Info["LimitedSaleExchangeNum"] ??= new JsonObject()).AsObject();
		var mine = (all[eventIdx.ToString()] ??= new JsonObject()).AsObject();
		var done = mine[num.ToString()];
		int times = done == null || Int(offer["Reset"]) > 0 && !Today(done["updateTime"]) ? 0 : Int(done["times"]);
		int coinType = Int(offer["CoinType"]), price = Int(offer["Price"]);
		var pay = coinType < 3 ? Price(coinType, price) : new JsonArray(new JsonObject { ["ID"] = coinType, ["Num"] = price });
		if (times >= Int(offer["Quota"]) || Owned(request.Player, Int(pay[0]["ID"])) < price) return Failed(1);
		var blocks = Give(request.Player, pay, -1);
		foreach (var block in Give(request.Player, offer["SaleItem"].AsArray())) blocks.Add(block.DeepClone());
		mine[num.ToString()] = new JsonObject { ["times"] = times + 1, ["updateTime"] = Now };
		return new JsonObject { ["updateEventIdx"] = eventIdx,
			["updateDataList"] = new JsonArray(new JsonObject { ["Idx"] = num, ["times"] = times + 1, ["updateTime"] = Now }), ["data"] = blocks };
	}

	/// <summary>{eventIdx, key} a row's reward of an accumulated days/charge/consume/login event, once, when the progress reaches it.</summary>
	static JsonObject ProgressReward(Request request, string field, string table, string progress, string key)
	{
		int eventIdx = Int(request.Body["eventIdx"]), need = Int(request.Body[key]);
		var row = Table(request, table)[eventIdx.ToString()]?.AsArray().FirstOrDefault(r => Int(r[progress]) == need);
		var all = (request.Player.Info[field] ??= new JsonObject()).AsObject();
		var mine = (all[eventIdx.ToString()] ??= new JsonObject { [progress] = 0, ["GotRewards"] = new JsonArray() }).AsObject();
		var got = (mine["GotRewards"] ??= new JsonArray()).AsArray();
		if (row == null || Int(mine[progress]) < need || got.Any(g => Int(g) == need)) return Failed(1);
		got.Add(need);
		var blocks = Give(request.Player, row["Reward"].AsArray());
		blocks.Add(request.Player.UpdateInfo(new JsonObject { [field] = all.DeepClone() }));
		return new JsonObject { ["data"] = blocks };
	}

	/// <summary>{charge, eventIdx} one of today's earned charge-amount rewards, up to the row's Quota.</summary>
	static JsonObject ChargeAmountReward(Request request)
	{
		int eventIdx = Int(request.Body["eventIdx"]), charge = Int(request.Body["charge"]);
		var row = Table(request, "ChargeAmountTab")[eventIdx.ToString()]?.AsArray().FirstOrDefault(r => Int(r["Charge"]) == charge);
		var all = (request.Player.Info["ChargeAmount"] ??= new JsonObject()).AsObject();
		var mine = all[eventIdx.ToString()]?.AsObject();
		var reward = mine != null && Today(mine["updateTime"]) ? mine["rewards"]?[charge.ToString()]?.AsObject() : null;
		if (row == null || reward == null || Int(reward["remainTimes"]) <= 0 || Int(reward["gotTimes"]) >= Int(row["Quota"])) return Failed(1);
		reward["remainTimes"] = Int(reward["remainTimes"]) - 1;
		reward["gotTimes"] = Int(reward["gotTimes"]) + 1;
		var blocks = Give(request.Player, row["Reward"].AsArray());
		blocks.Add(request.Player.UpdateInfo(new JsonObject { ["ChargeAmount"] = all.DeepClone() }));
		return new JsonObject { ["data"] = blocks };
	}

	/// <summary>{inviteCode} another player's account id or a seed captain's, entered once; that player's InviteCodeNum counts it.</summary>
	static JsonObject AcceptInviteCode(Request request)
	{
		var code = (string)request.Body["inviteCode"];
		var host = request.State.Players.Values.FirstOrDefault(p => (string)p.Info["accountID"] == code);
		bool captain = request.State.Seed["captains"].AsArray().Any(c => (string)c["accountID"] == code);
		if (request.Player.Info["EnterInviteCode"]?.GetValue<bool>() == true || host == null && !captain || host == request.Player) return Failed(1);
		if (host != null) host.Info["InviteCodeNum"] = Int(host.Info["InviteCodeNum"]) + 1;
		return new JsonObject { ["data"] = new JsonArray(request.Player.UpdateInfo(new JsonObject { ["EnterInviteCode"] = true })) };
	}

	/// <summary>{idx} an InviteTab row's reward, once, when its condition holds.</summary>
	static JsonObject InviteCodePresent(Request request)
	{
		int id = Int(request.Body["idx"]);
		var info = request.Player.Info;
		var row = request.State.Seed["home"]["ActivityDataTabs"]["InviteTab"]?.AsArray().FirstOrDefault(r => Int(r["ID"]) == id);
		var got = info["inviteCodeReward"]?.AsArray() ?? new JsonArray();
		bool met = row != null && (Int(row["Condition"]) == 1 ? info["EnterInviteCode"]?.GetValue<bool>() == true : Int(info["InviteCodeNum"]) >= Int(row["Value"]));
		if (!met || got.Any(g => Int(g) == id)) return Failed(1);
		var blocks = Give(request.Player, new JsonArray(new JsonObject { ["ID"] = Int(row["RewardItemID"]), ["Num"] = Int(row["RewardItemAmount"]) }));
		var ids = got.DeepClone().AsArray();
		ids.Add(id);
		blocks.Add(request.Player.UpdateInfo(new JsonObject { ["inviteCodeReward"] = ids }));
		return new JsonObject { ["data"] = blocks };
	}

	/// <summary>Once a server day: constant 257's stamina as BonusAP.</summary>
	static JsonObject EatChicken(Request request)
	{
		var info = request.Player.Info;
		if (Today(info["LastGotChickenTime"])) return Failed(1);
		int sp = Int(DataTable(request, "ConstantTab")["257"]?["Value"]);
		return new JsonObject { ["data"] = new JsonArray(request.Player.UpdateInfo(new JsonObject {
			["LastGotChickenTime"] = Now, ["BonusAP"] = Int(info["BonusAP"]) + sp })) };
	}

	/// <summary>
	/// {eventIdx, giftCode} the seed's home.giftCodes[code] {eventIdx, items, expire (0 none), usedBy (account id of a
	/// one-player code)} -> GotItems; res -7 with reason -1 used, -2 wrong, -3 expired, -4 event not open, -5 used by another.
	/// </summary>
	static JsonObject GiftCode(Request request)
	{
		var code = (string)request.Body["giftCode"];
		var gift = request.State.Seed["home"]["giftCodes"]?[code ?? ""]?.AsObject();
		var used = (request.Player.Data["giftCodes"] ??= new JsonArray()).AsArray();
		if (gift == null || Int(gift["eventIdx"]) != Int(request.Body["eventIdx"])) return Failed(-2);
		var sale = request.State.Seed["home"]["events"].AsArray().FirstOrDefault(e => Int(e["EventIdx"]) == Int(gift["eventIdx"]) && Int(e["Function"]) == 11);
		if (sale == null || !Open(sale)) return Failed(-4);
		if (used.Any(u => (string)u == code)) return Failed(-1);
		if (Long(gift["expire"]) != 0 && Long(gift["expire"]) <= Now) return Failed(-3);
		if (gift["usedBy"] != null && (string)gift["usedBy"] != (string)request.Player.Info["accountID"]) return Failed(-5);
		used.Add(code);
		gift["usedBy"] = gift["single"]?.GetValue<bool>() == true ? request.Player.Info["accountID"]?.DeepClone() : gift["usedBy"]?.DeepClone();
		var items = gift["items"].AsArray();
		return new JsonObject { ["GotItems"] = items.DeepClone(), ["data"] = Give(request.Player, items) };
	}

	// ---- special offers: the player's "offers", each {Type, Data} as PlayDataMgr.AnalysisRecommendSaleData reads it

	static JsonArray PlayerOffers(Player player) { return (JsonArray)(player.Data["offers"] ??= new JsonArray()); }

	static JsonObject Offers(Request request)
	{
		return new JsonObject { ["list"] = PlayerOffers(request.Player).DeepClone() };
	}

	/// <summary>After a stage: the next of home.recommendOffers joins the player's offers -> {Type, Data}.</summary>
	static JsonObject RequireOffer(Request request)
	{
		var pool = request.State.Seed["home"]["recommendOffers"]?.AsArray();
		if (pool == null || pool.Count == 0) return GameServer.Reply(Result.ERR_NOT_FOUND);
		int next = Int(request.Player.Data["offerCount"]);
		request.Player.Data["offerCount"] = next + 1;
		var offer = pool[next % pool.Count].DeepClone().AsObject();
		var data = offer["Data"].AsObject();
		foreach (var end in new[] { "EndTime", "FinishTime" })
			if (data[end] != null) data[end] = Now + Int(data[end]);
		PlayerOffers(request.Player).Add(offer.DeepClone());
		return offer;
	}

	static JsonObject Offer(Request request, int type)
	{
		var offers = PlayerOffers(request.Player);
		int idx = Int(request.Body["idx"]);
		return idx >= 0 && idx < offers.Count && Int(offers[idx]["Type"]) == type ? offers[idx].AsObject() : null;
	}

	/// <summary>{idx} buys an item (Type 1) or hero (Type 2) offer still running, paid in its Currency.</summary>
	static JsonObject BuyOffer(Request request)
	{
		var offer = Offer(request, 1) ?? Offer(request, 2);
		if (offer == null) return GameServer.Reply(Result.ERR_NOT_FOUND);
		var data = offer["Data"];
		if (Long(data["EndTime"]) <= Now || Owned(request.Player, Int(Price(Int(data["Currency"]), 0)[0]["ID"])) < Int(data["Price"])) return Failed(1);
		var blocks = Give(request.Player, Price(Int(data["Currency"]), Int(data["Price"])), -1);
		if (Int(offer["Type"]) == 1)
			foreach (var block in Give(request.Player, new JsonArray(new JsonObject { ["ID"] = Int(data["Item"]), ["Num"] = Math.Max(1, Int(data["Amount"])) }))) blocks.Add(block.DeepClone());
		else
		{
			blocks.Add(request.Player.Append(DataType.CARD_LIST, new JsonObject { ["Serial"] = request.Player.NextSerial(DataType.CARD_LIST), ["ID"] = Int(data["Card"]), ["Lv"] = 1,
				["ExpValue"] = 0, ["RankValue"] = 0, ["Equipment"] = new JsonArray(0, 0, 0, 0, 0, 0) }));
		}
		PlayerOffers(request.Player).Remove(offer);
		return new JsonObject { ["data"] = blocks };
	}

	/// <summary>
	/// {idx, double} a training offer (Type 3) once its time is up: its Exp (doubled for ItemAmountNeeded of item 10503002,
	/// those the player lacks paid as shop row 101006 prices one) to the team -> levelUpCards.
	/// </summary>
	static JsonObject ExpOffer(Request request)
	{
		var offer = Offer(request, 3);
		if (offer == null) return GameServer.Reply(Result.ERR_NOT_FOUND);
		var blocks = new JsonArray();
		if (request.Body["double"]?.GetValue<bool>() == true)
		{
			int need = Int(offer["Data"]["ItemAmountNeeded"]), held = Math.Min(need, Owned(request.Player, 10503002));
			var row = DataTable(request, "localization/en/ShopInfoTab")["101006"];
			var pay = Price(Int(row["MoneyKind"]), (need - held) * Int(row["Price"]));
			if (Owned(request.Player, Int(pay[0]["ID"])) < Int(pay[0]["Num"])) return Failed(1);
			if (held > 0) pay.Add(new JsonObject { ["ID"] = 10503002, ["Num"] = held });
			blocks = Give(request.Player, pay, -1);
		}
		PlayerOffers(request.Player).Remove(offer);
		int exp = Int(offer["Data"]["Exp"]) * (request.Body["double"]?.GetValue<bool>() == true ? 2 : 1);
		return new JsonObject { ["levelUpCards"] = Quests.GiveTeamExp(request.Player, exp, blocks), ["data"] = blocks };
	}

	/// <summary>{idx} the friendship-support offer (Type 4) after a share -> gotItems, its Data.Items.</summary>
	static JsonObject ShareOffer(Request request)
	{
		var offer = Offer(request, 4);
		if (offer == null) return GameServer.Reply(Result.ERR_NOT_FOUND);
		var items = offer["Data"]["Items"]?.AsArray() ?? new JsonArray();
		PlayerOffers(request.Player).Remove(offer);
		return new JsonObject { ["gotItems"] = items.DeepClone(), ["data"] = Give(request.Player, items) };
	}
}
