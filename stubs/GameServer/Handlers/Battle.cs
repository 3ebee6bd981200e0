// The stage battle's call: buying the party back after a lost battle (giving the stage up is the map's, Map.cs).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Battle : Area
{
	public override void Register(Routes routes)
	{
		routes.Add("/battlePlay/rebornAll", RebornAll);
	}

	/// <summary>
	/// Charges the StoreCoin price of RecoverTab's row BuyRebornTimes + 1 (its last row beyond the table), counts the
	/// purchase and sends both back in the player info; too few coins leave the player as is.
	/// </summary>
	static JsonObject RebornAll(Request request)
	{
		var info = request.Player.Info;
		int times = (int?)info["BuyRebornTimes"] ?? 0;
		var table = request.Server.Content.Table("RecoverTab");
		var row = table[(times + 1).ToString()] ?? table.OrderBy(pair => int.Parse(pair.Key)).Last().Value;
		int price = (int)row["Reborn"];
		int coins = (int?)info["StoreCoin"] ?? 0;
		if (coins < price)
			return GameServer.Reply(Result.ERR_INCORRECT_DATA);
		var block = request.Player.UpdateInfo(new JsonObject { ["StoreCoin"] = coins - price, ["BuyRebornTimes"] = times + 1 });
		return new JsonObject { ["data"] = new JsonArray(block) };
	}
}
