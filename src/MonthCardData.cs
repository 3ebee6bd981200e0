using UnityEngine;

public class MonthCardData
{
	/// <summary>
	/// Expiry instant stored as a raw long in UTC; convert before comparing with local time.
	/// </summary>
	public long expireTime; //UTC 到期時間	
	/// <summary>
	/// When the card's daily bonus was last sent to the mail box.
	/// </summary>
	public long lastGotTime;
}
