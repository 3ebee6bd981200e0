// The store and the shops: gacha, item shop, charge (store info and receipt check), refills, contest coin shop,
// tavern and equipment vendor. Prices, limits and refill tiers come from data/ as the client reads them; the gacha
// pool, the charge products and the tavern and vendor stock from the seed's "store" key.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Store : Area
{
	/// <summary>The item that pays for a tavern or vendor reset; without one a reset costs ResetCoins store coin.</summary>
	const int ResetItem = 10503001;
	const int ResetCoins = 10;
	/// <summary>Seconds a tavern or vendor stock lasts (ServerConfig's default).</summary>
	const int StockSeconds = 7200;

	public override void Register(Routes routes)
	{
		routes.Add("/drawCard", DrawCard);
		routes.Add("/store/buyStoreItem", BuyStoreItem);
		routes.Add("/store/info", Info);
		routes.Add("/store/verifyPurchase", VerifyPurchase);
		routes.Add("/store/buySP", r => Refill(r, "AP", 46, 1, "SP", info => Add(info, "BonusAP", Const(r, 62))));
		routes.Add("/store/buyExploreTimes", r => Refill(r, "EP", 47, 3, "EP", info => Add(info, "BonusEP", Const(r, 64))));
		routes.Add("/store/buyPVPTimes", r => Refill(r, "PVP", 31, 2, "PVP", info => AddPvpTimes(r, info)));
		routes.Add("/store/resetSkillPoint", r => Refill(r, "SkillPoint", 83, 11, "SkillPoint", info => new JsonObject { ["SkillPTRefillTime"] = 0 }));
		routes.Add("/questList/buyQuestRemainTimes", BuyQuestRemainTimes);
		routes.Add("/store/buyCoinShopItem", BuyCoinShopItem);
		routes.Add("/store/resetCoinShopBuyTimes", ResetCoinShopBuyTimes);
		routes.Add("/downtown/tavern", r => Stock(r, "Tavern", "Mercenary", "Recruited", "tavernPool"));
		routes.Add("/downtown/tavern/recruit", Recruit);
		routes.Add("/downtown/smith", r => Stock(r, "Smith", "Equipments", "Bought", "smithPool"));
		routes.Add("/downtown/smith/buy", SmithBuy);
	}

	// ---- tables and player helpers ----

	public static JsonObject Table(Request r, string name)
	{
		return r.Server.Content.Table(name);
	}

	static int Const(Request r, int id) { return r.Server.Content.Constant(id); }

	static JsonNode Seed(Request r, string key) { return r.State.Seed["store"][key]; }

	static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

	static int Today() { return DateTime.UtcNow.DayOfYear; }

	static int Int(JsonObject o, string key)
	{
		return o[key] == null ? 0 : (int)double.Parse(o[key].ToJsonString(), System.Globalization.CultureInfo.InvariantCulture);
	}

	static JsonObject Add(JsonObject info, string key, int amount) { return new JsonObject { [key] = Int(info, key) + amount }; }

	static readonly string[] Coins = { "GameCoin", "StoreCoin", "PirateCoin", "PVPCoin", "InfiBTCoin" };

	/// <summary>The VIP level of a total charge: the last VIPTab row whose Cost it reaches (DataStore.GetVIPLv).</summary>
	static int VipLevel(Request r)
	{
		if (Const(r, 10) != 1) return Const(r, 60);
		int lv = 0, charge = Int(r.Player.Info, "TotalCharge");
		foreach (var row in Table(r, "VIPTab"))
		{
			if (charge < (int)row.Value["Cost"]) break;
			lv = int.Parse(row.Key);
		}
		return lv;
	}

	/// <summary>DataStore.GetVIPFuncNum: the base plus the function's values of every level up to the player's.</summary>
	static int VipFuncNum(Request r, int baseNum, int function)
	{
		int lv = VipLevel(r), num = baseNum;
		foreach (var row in Table(r, "VIPTab"))
			if (int.Parse(row.Key) <= lv)
				foreach (var sub in row.Value["SubData"].AsArray())
					if ((int)sub["Function"] == function) num += (int)sub["Value"];
		return num;
	}

	/// <summary>The RecoverTab row of a tier, or the last row past the table (DataStore.GetRecoverDataMax).</summary>
	static int RecoverCost(Request r, int tier, string field)
	{
		var table = Table(r, "RecoverTab");
		var row = table[tier.ToString()] ?? table.Last().Value;
		return (int)row[field];
	}

	static JsonObject RecoverTimes(Request r)
	{
		return (JsonObject)(r.Player.Info["RecoverTimes"] ??= new JsonObject());
	}

	/// <summary>Takes a price from a coin (CurrencyKind numbering) into fields; false when the player has too little.</summary>
	static bool Pay(Request r, int currency, int price, JsonObject fields)
	{
		string coin = Coins[currency];
		int have = Int(r.Player.Info, coin);
		if (have < price) return false;
		fields[coin] = have - price;
		return true;
	}

	static JsonObject Refused() { return GameServer.Reply(Result.ERR_REQUEST_FAILED); }

	static JsonObject Data(params JsonObject[] blocks) { return new JsonObject { ["data"] = new JsonArray(blocks) }; }

	/// <summary>One more of an item: its stack grows, or a new row (equipment is one row each).</summary>
	static JsonObject GiveItem(Request r, int id, int num, bool stack = true)
	{
		if (stack)
			return r.Player.GiveItem(id, num);
		return r.Player.Append(DataType.ITEM_LIST, new JsonObject { ["Serial"] = r.Player.NextSerial(DataType.ITEM_LIST), ["ID"] = id, ["Num"] = num });
	}

	/// <summary>A new card of the id, marked owned in the card book (fields gets the book).</summary>
	static JsonObject GiveCard(Request r, int id, JsonObject fields)
	{
		var book = (fields["CardBook"] ?? r.Player.Info["CardBook"]?.DeepClone() ?? new JsonObject()).AsObject();
		book[id.ToString()] = 1;
		fields["CardBook"] = book;
		return r.Player.Append(DataType.CARD_LIST, new JsonObject {
			["Serial"] = r.Player.NextSerial(DataType.CARD_LIST), ["ID"] = id, ["Lv"] = 1, ["ExpValue"] = 0, ["RankValue"] = 0, ["Equipment"] = new JsonArray(0, 0, 0, 0, 0, 0) });
	}

	// ---- gacha, item shop, charge ----

	/// <summary>{kind, amount} -> Cards: constant 1 store coin for one draw, constant 2 for any other count; the cards come
	/// from the seed's gacha pool in turn.</summary>
	static JsonObject DrawCard(Request r)
	{
		int amount = (int)r.Body["amount"];
		var fields = new JsonObject();
		if (amount <= 0 || !Pay(r, 1, Const(r, amount == 1 ? 1 : 2), fields)) return Refused();
		var pool = Seed(r, "gachaPool").AsArray();
		int drawn = Int(r.Player.Info, "DrawTimes");
		var cards = new JsonArray();
		var blocks = new JsonArray();
		for (int i = 0; i < amount; i++)
		{
			int id = (int)pool[(drawn + i) % pool.Count];
			cards.Add(id);
			blocks.Add(GiveCard(r, id, fields));
		}
		fields["DrawTimes"] = drawn + amount;
		fields["FirstDrawCard"] = false;
		if (Int(r.Player.Info, "newbie") == 5) fields["newbie"] = 6; // the tutorial's draw (eNewbieChapter.NBS_FIRST_DWAW_CARD) is done
		blocks.Insert(0, r.Player.UpdateInfo(fields));
		return new JsonObject { ["Cards"] = cards, ["data"] = blocks };
	}

	/// <summary>{shopInfoIdx}: a ShopInfoTab row on the shelf, within the VIP level and the purchase limit, paid in its
	/// money kind (its discount price when it has one).</summary>
	static JsonObject BuyStoreItem(Request r)
	{
		var row = Table(r, "localization/en/ShopInfoTab")[r.Body["shopInfoIdx"].ToString()]?.AsObject();
		if (row == null || Int(row, "Shelf") != 1 || Int(row, "VIPLevel") > VipLevel(r)) return Refused();
		string idx = Int(row, "Idx").ToString();
		var bought = (r.Player.Info["PurchaseProducts"]?.DeepClone() ?? new JsonObject()).AsObject();
		int times = bought[idx] == null ? 0 : (int)bought[idx];
		if (Int(row, "PurchaseAmount") > 0 && times >= Int(row, "PurchaseAmount")) return Refused();
		var fields = new JsonObject();
		int price = Int(row, "DiscountPrice") > 0 ? Int(row, "DiscountPrice") : Int(row, "Price");
		if (!Pay(r, Int(row, "MoneyKind"), price, fields)) return Refused();
		bought[idx] = times + 1;
		fields["PurchaseProducts"] = bought;
		return Data(r.Player.UpdateInfo(fields), GiveItem(r, Int(row, "ItemIdx"), 1));
	}

	/// <summary>-> products: the seed's charge packs and month cards by product id ({Price, NTCoin, FreeNTCoin}).</summary>
	static JsonObject Info(Request r)
	{
		var products = Seed(r, "products").DeepClone().AsObject();
		foreach (var card in Seed(r, "monthCards").AsObject())
			products[card.Key] = card.Value.DeepClone();
		return new JsonObject { ["products"] = products };
	}

	/// <summary>{productId, orderId, purchaseToken}: a receipt of a known product, never seen before, credits the pack's
	/// coins (the NTCoin twice on the first charge) and its price to TotalCharge, a month card (store.monthCards) to
	/// the player's cards (Events.BuyMonthCard); a second use of an order is
	/// ERR_RECEIPT_PAID, an unknown product ERR_INVALID_RECEIPT.</summary>
	static JsonObject VerifyPurchase(Request r)
	{
		var id = r.Body["productId"]?.ToString();
		var product = id == null ? null : (Seed(r, "products")[id] ?? Seed(r, "monthCards")?[id])?.AsObject();
		if (product == null || r.Body["orderId"] == null) return GameServer.Reply(Result.ERR_INVALID_RECEIPT);
		var orders = (JsonArray)(r.Player.Data["orders"] ??= new JsonArray());
		string order = r.Body["orderId"].ToString();
		if (orders.Any(o => o.ToString() == order)) return GameServer.Reply(Result.ERR_RECEIPT_PAID);
		orders.Add(order);
		var info = r.Player.Info;
		int charged = Int(info, "TotalCharge");
		int coins = Int(product, "NTCoin") * (charged == 0 ? 2 : 1) + Int(product, "FreeNTCoin");
		var reply = Data(r.Player.UpdateInfo(new JsonObject {
			["StoreCoin"] = Int(info, "StoreCoin") + coins, ["TotalCharge"] = charged + Int(product, "Price") }));
		if (product["Card"] != null) Events.BuyMonthCard(r, product, reply["data"].AsArray());
		return reply;
	}

	// ---- refills ----

	/// <summary>A refill bought with store coin: left today is RecoverTimes[key].Times on its day, else the VIP maximum
	/// (constant baseConst plus the VIP function); the price is the RecoverTab tier of the refills used today plus one.</summary>
	static JsonObject Refill(Request r, string key, int baseConst, int function, string costField, Func<JsonObject, JsonObject> give)
	{
		var info = r.Player.Info;
		var entry = RecoverTimes(r)[key]?.AsObject();
		int max = VipFuncNum(r, Const(r, baseConst), function);
		int left = entry != null && Int(entry, "LastUse") == Today() ? Int(entry, "Times") : max;
		var fields = new JsonObject();
		if (left <= 0 || !Pay(r, 1, RecoverCost(r, max - left + 1, costField), fields)) return Refused();
		foreach (var field in give(info))
			fields[field.Key] = field.Value?.DeepClone();
		var times = RecoverTimes(r).DeepClone().AsObject();
		times[key] = new JsonObject { ["LastUse"] = Today(), ["Times"] = left - 1 };
		fields["RecoverTimes"] = times;
		return Data(r.Player.UpdateInfo(fields));
	}

	/// <summary>PvP plays: today's left (constant 30 on a new day, as PlayerInfo.PVPRemainTimes reads) plus constant 63.</summary>
	static JsonObject AddPvpTimes(Request r, JsonObject info)
	{
		int left = Int(info, "pvpRemainTimes");
		var day = DateTimeOffset.FromUnixTimeSeconds(info["PVPRemainTimeUpdateTime"] == null ? 0 : (long)info["PVPRemainTimeUpdateTime"]).UtcDateTime.Date;
		if (left <= Const(r, 30) && day != DateTime.UtcNow.Date) left = Const(r, 30);
		return new JsonObject { ["pvpRemainTimes"] = left + Const(r, 63), ["PVPRemainTimeUpdateTime"] = Now() };
	}

	/// <summary>{stageIdx}: more tries of a stage today (constant 65 fewer played), up to the stage's Price a day, priced
	/// by the RecoverTab Stage tier.</summary>
	static JsonObject BuyQuestRemainTimes(Request r)
	{
		int stage = (int)r.Body["stageIdx"];
		var data = Table(r, "localization/en/StageDataTab")[stage.ToString()]?.AsObject();
		var quest = r.Player.Table(DataType.QUEST_LIST)[stage.ToString()]?.AsObject();
		if (data == null || quest == null) return Refused();
		bool today = DateTimeOffset.FromUnixTimeSeconds(Int(quest, "lastBuyTime")).UtcDateTime.Date == DateTime.UtcNow.Date;
		int bought = today ? Int(quest, "buyTimes") : 0;
		var fields = new JsonObject();
		if (bought >= Int(data, "Price") || !Pay(r, 1, RecoverCost(r, bought + 1, "Stage"), fields)) return Refused();
		return Data(r.Player.UpdateInfo(fields), r.Player.Update(DataType.QUEST_LIST, new JsonObject {
			["ID"] = stage, ["buyTimes"] = bought + 1, ["lastBuyTime"] = Now(), ["Times"] = Math.Max(0, Int(quest, "Times") - Const(r, 65)) }));
	}

	// ---- contest coin shop ----

	static string CoinShopCoin(int kind) { return kind == 1 ? "PVPCoin" : "InfiBTCoin"; }

	static string CoinShopReset(int kind) { return kind == 1 ? "PVPShopReset" : "InfiBTShopReset"; }

	/// <summary>{index}: a CoinShopTab row once a day (CoinShopTimes[index] on today's day of year), paid in the shop's coin.</summary>
	static JsonObject BuyCoinShopItem(Request r)
	{
		string index = r.Body["index"].ToString();
		var row = Table(r, "CoinShopTab")[index]?.AsObject();
		if (row == null) return Refused();
		var shopTimes = (r.Player.Info["CoinShopTimes"]?.DeepClone() ?? new JsonObject()).AsObject();
		var times = shopTimes[index]?.AsObject();
		if (times != null && Int(times, "LastBuyDay") == Today() && Int(times, "BuyTimes") > 0) return Refused();
		var fields = new JsonObject();
		if (!Pay(r, Int(row, "Kind") == 1 ? 3 : 4, Int(row, "price"), fields)) return Refused();
		shopTimes[index] = new JsonObject { ["BuyTimes"] = 1, ["LastBuyDay"] = Today() };
		fields["CoinShopTimes"] = shopTimes;
		return Data(r.Player.UpdateInfo(fields), GiveItem(r, Int(row, "ItemID"), Int(row, "Amount")));
	}

	/// <summary>{kind}: today's buys of that shop are cleared; the price is the RecoverTab tier of the resets made today
	/// (1 on the first), as the client shows it, and the reset count grows by one.</summary>
	static JsonObject ResetCoinShopBuyTimes(Request r)
	{
		int kind = (int)r.Body["kind"];
		var entry = RecoverTimes(r)[CoinShopReset(kind)]?.AsObject();
		int resets = entry != null && Int(entry, "LastUse") == Today() ? Int(entry, "Times") : 1;
		var fields = new JsonObject();
		if (!Pay(r, kind == 1 ? 3 : 4, RecoverCost(r, resets, kind == 1 ? "PvpReset" : "InfiniteReset"), fields)) return Refused();
		var table = Table(r, "CoinShopTab");
		var shopTimes = (r.Player.Info["CoinShopTimes"]?.DeepClone() ?? new JsonObject()).AsObject();
		foreach (var pair in shopTimes.ToList())
			if (table[pair.Key] != null && Int(table[pair.Key].AsObject(), "Kind") == kind)
				shopTimes.Remove(pair.Key);
		var times = RecoverTimes(r).DeepClone().AsObject();
		times[CoinShopReset(kind)] = new JsonObject { ["LastUse"] = Today(), ["Times"] = resets + 1 };
		fields["CoinShopTimes"] = shopTimes;
		fields["RecoverTimes"] = times;
		return Data(r.Player.UpdateInfo(fields));
	}

	// ---- tavern and equipment vendor ----

	/// <summary>The tavern's or the vendor's stock (Data[name]: {StartTime, list}), new from the seed's pool when none is
	/// kept or it is older than StockSeconds. A body with useItem resets it: with the reset item (one used) or
	/// ResetCoins store coin.</summary>
	static JsonObject Stock(Request r, string name, string list, string doneKey, string pool)
	{
		var blocks = new JsonArray();
		var stock = r.Player.Data[name]?.AsObject();
		bool reset = r.Body["useItem"] != null;
		if (reset)
		{
			if ((bool)r.Body["useItem"])
			{
				var item = r.Player.Table(DataType.ITEM_LIST).Select(p => p.Value.AsObject()).FirstOrDefault(i => (int)i["ID"] == ResetItem && Int(i, "Num") > 0);
				if (item == null) return Refused();
				blocks.Add(Int(item, "Num") == 1 ? r.Player.Remove(DataType.ITEM_LIST, Int(item, "Serial"))
					: r.Player.Update(DataType.ITEM_LIST, new JsonObject { ["Serial"] = Int(item, "Serial"), ["Num"] = Int(item, "Num") - 1 }));
			}
			else
			{
				var fields = new JsonObject();
				if (!Pay(r, 1, ResetCoins, fields)) return Refused();
				blocks.Add(r.Player.UpdateInfo(fields));
			}
		}
		if (reset || stock == null || Int(stock, "StartTime") + StockSeconds <= Now())
		{
			var offers = Seed(r, pool).AsArray();
			int turn = Int(r.Player.Info, name + "Turns");
			r.Player.Info[name + "Turns"] = turn + 1;
			var picked = new JsonArray();
			for (int i = 0; i < 3; i++)
			{
				var offer = offers[(turn * 3 + i) % offers.Count].DeepClone().AsObject();
				offer[doneKey] = false;
				picked.Add(offer);
			}
			stock = new JsonObject { ["StartTime"] = Now(), [list] = picked };
			r.Player.Data[name] = stock;
		}
		return new JsonObject { [name] = stock.DeepClone(), ["data"] = blocks };
	}

	/// <summary>The offer at idx of the kept stock, if not taken yet and paid in its currency; then it is taken.</summary>
	static JsonObject TakeOffer(Request r, string name, string list, string doneKey, Func<JsonObject, JsonObject, JsonObject> give)
	{
		var offers = r.Player.Data[name]?[list]?.AsArray();
		int idx = (int)r.Body["idx"];
		if (offers == null || idx < 0 || idx >= offers.Count) return Refused();
		var offer = offers[idx].AsObject();
		var fields = new JsonObject();
		if ((bool)offer[doneKey] || !Pay(r, Int(offer, "Currency"), Int(offer, "Price"), fields)) return Refused();
		offer[doneKey] = true;
		var given = give(offer, fields);
		return Data(r.Player.UpdateInfo(fields), given);
	}

	/// <summary>{idx}: the tavern's character joins as a new card.</summary>
	static JsonObject Recruit(Request r)
	{
		return TakeOffer(r, "Tavern", "Mercenary", "Recruited", (offer, fields) => GiveCard(r, Int(offer, "ID"), fields));
	}

	/// <summary>{idx}: the vendor's equipment goes to the bag.</summary>
	static JsonObject SmithBuy(Request r)
	{
		return TakeOffer(r, "Smith", "Equipments", "Bought", (offer, fields) => GiveItem(r, Int(offer, "ID"), 1, false));
	}
}
