// Partytrack SDK stand-in: analytics that only records what is sent, in order, as text ("start 0 KEY", "event 27891", "payment ITEM 1 NT$ 90").
using System.Collections.Generic;
using System.Globalization;

public static class Partytrack
{
	public static readonly List<string> records = new List<string>();

	public static void start(int appId, string appKey)
	{
		records.Add("start " + appId + " " + appKey);
	}

	public static void sendEvent(int eventId)
	{
		records.Add("event " + eventId);
	}

	public static void sendPayment(string itemName, int itemNum, string currency, double itemPrice)
	{
		records.Add("payment " + itemName + " " + itemNum + " " + currency + " " + itemPrice.ToString(CultureInfo.InvariantCulture));
	}
}
