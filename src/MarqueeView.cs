/*
 * Scrolls one line of news across a panel. Announcements, the player's own events from
 * AddMarqueeMySelf and other players' events filled in by UpdateManager are kept in static
 * storage, so they outlive any single view. Each time the label passes the left edge,
 * ShowNextMarquee chooses the next text: announcements first while the replay timer has expired,
 * then the player's own queue, then the shared queue without the player's own entries. The panel
 * is visible only while display is on and the label has text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarqueeInfo
{
	public string accountID;
	public int type;
	public string name;
	public int rank;
	public System.DateTime time;
	public int card = 0;
	public int item = 0;
}

public class MarqueeOfficialInfo
{
	public List<string> message;
	public int gap;
}

public class MarqueeView : MonoBehaviour
{
	public float Speed = 250f;
	public UIPanel PanelLink;
	public UILabel ShowLbl;

	/// <summary>
	/// Counts seconds until announcements may run again. FixedUpdate keeps decreasing it below
	/// zero, and only the test against &lt;= 0 matters.
	/// </summary>
	private static float ReplayAnnouncementTime = 0;
	public static MarqueeOfficialInfo AnnouncementInfo = new MarqueeOfficialInfo();
	public static Queue<MarqueeInfo> MarqueeMySelf = new Queue<MarqueeInfo>();
	public static Queue<MarqueeInfo> MarqueeQueue = new Queue<MarqueeInfo>();

	bool isShowMarquee = false;

	float StartX = 0;
	float EndX = 0;

	int ShowAnnouncementIdx = 0;

	public static void AddMarqueeMySelf(MarqueeType setType, int rank = 0, int cardID = 0)
	{
		MarqueeInfo info = new MarqueeInfo();
		info.accountID = DataStore.player.accountID;
		info.type = (int)setType;
		info.name = DataStore.player.Name;
		info.rank = rank;
		info.card = cardID;
		// The card argument also serves as the item ID for EquipRankUp.
		info.item = cardID;

		switch (setType)
		{
			case MarqueeType.GetCard:
				CardData rankData = DataStore.GetCardData(cardID);
				// A GetCard event is queued only for rank 4 or higher and only when the
				// RankDownIdx card is not a main role.
				if (rankData == null || rankData.Rank < 4 || CardDataController.CheckIsMainRole(rankData.RankDownIdx) == true)
				{
					return;
				}
				break;
			case MarqueeType.CardRankUp:
				CardData cardData = DataStore.GetCardData(cardID);
				if (cardData == null)
				{
					return;
				}
				// Stores the rank after the rank-up, so a rank-3 card is announced as rank 4.
				info.rank = cardData.Rank + 1;
				break;
			case MarqueeType.EquipRankUp:
				ItemData itemData = DataStore.GetItemData(cardID);
				if (itemData == null)
				{
					return;
				}
				EquipmentData equipmentData = DataStore.GetEquipmentData(cardID);
				if (equipmentData == null)
				{
					return;
				}
				info.rank = equipmentData.BaseRank + 1;
				break;
		}

		MarqueeMySelf.Enqueue(info);
	}

	void ShowNextMarquee()
	{
		if (null == gameObject)
		{
			return;
		}
		
		string text = string.Empty;

		if (null != AnnouncementInfo.message && AnnouncementInfo.message.Count > 0 && ReplayAnnouncementTime <= 0)
		{
			if (ShowAnnouncementIdx < AnnouncementInfo.message.Count)
			{
				text = AnnouncementInfo.message[ShowAnnouncementIdx++];
			}
			else
			{
				// After the last message, one call resets the index and starts the gap without
				// showing an announcement. With 2 messages and a gap of 30, the calls show message
				// 0, then message 1, then hand over to events for about 30 seconds.
				ShowAnnouncementIdx = 0;
				ReplayAnnouncementTime = AnnouncementInfo.gap;
			}
		}

		if (text == string.Empty)
		{
			MarqueeInfo info = null;

			if (MarqueeMySelf.Count > 0)
			{
				info = MarqueeMySelf.Dequeue();
			}
			else if (MarqueeQueue.Count > 0)
			{
				// Drops shared entries from the player's own account. If only such entries remain,
				// info ends as null and the text stays empty.
				while (MarqueeQueue.Count > 0)
				{
					info = MarqueeQueue.Dequeue();
					if (info != null && info.accountID == DataStore.player.accountID)
					{
						info = null;
					}
					else
					{
						break;
					}
				}
			}
			if (info != null)
			{
				// The type is stored as an int and parsed back to MarqueeType through its string
				// form.
				switch ((MarqueeType)System.Enum.Parse(typeof(MarqueeType), info.type.ToString()))
				{
					case MarqueeType.GetCard:
						CardData cardData = DataStore.GetCardData(info.card);
						if (cardData != null && cardData != CardData.Null)
						{
							text = string.Format(GlobalString.getString("Marquee_GetCard"), info.name, CardDataController.GetNameColor(cardData.Rank, cardData.Name));
						}
						break;
					case MarqueeType.CardRankUp:
						CardData bCardData = DataStore.GetCardData(info.card);
						if (bCardData != null && bCardData != CardData.Null)
						{
							CardData aCardData = DataStore.GetCardData(bCardData.RankUpIdx);
							if (aCardData != null && aCardData != CardData.Null)
							{
								text = string.Format(GlobalString.getString("Marquee_CardRankUp"), info.name, CardDataController.GetNameColor(bCardData.Rank, bCardData.Name), CardDataController.GetNameColor(aCardData.Rank, aCardData.Name));
							}
						}
						break;
					case MarqueeType.EquipRankUp:
						ItemData itemData = DataStore.GetItemData(info.item);
						EquipmentData bEquipData = DataStore.GetEquipmentData(info.item);
						if (itemData != null && bEquipData != null)
						{
							ItemData aItemData = DataStore.GetItemData(bEquipData.RankUpNextID);
							EquipmentData aEquipData = DataStore.GetEquipmentData(bEquipData.RankUpNextID);
							text = string.Format(GlobalString.getString("Marquee_EquipRankUp"), info.name, CardDataController.GetNameColor(bEquipData.BaseRank, CardDataController.GetStarNameColor(bEquipData.BaseRank)),
								CardDataController.GetNameColor(bEquipData.BaseRank, itemData.Name),
								CardDataController.GetNameColor(aEquipData.BaseRank, CardDataController.GetStarNameColor(aEquipData.BaseRank)),
								CardDataController.GetNameColor(aEquipData.BaseRank, aItemData.Name));
						}
						break;
					case MarqueeType.ContestRank10:
						// The contest entry shows info.rank as received, without a table lookup.
						text = string.Format(GlobalString.getString("Marquee_Contest"), info.name, info.rank);
						break;
				}
			}
		}
		
		ShowLbl.text = text;
		ShowLbl.AssumeNaturalSize();
		// Every pick, including an empty one, restarts the label at StartX, the right edge of the
		// panel.
		ShowLbl.cachedTransform.localPosition = new Vector3(StartX, 0, 0);
		
		if(text.Equals(string.Empty))
		{
			ShowMarqueeView(false);
		}
		else
		{
			ShowMarqueeView(true);
		}
	}

	public void SetShowMarquee(bool isShow)
	{
		isShowMarquee = isShow;
		ShowMarqueeView(isShow);
	}

	void ShowMarqueeView(bool isShow)
	{
		if (isShowMarquee && !ShowLbl.text.Equals(string.Empty))
		{
			// Fades alpha to 1 or 0 over 0.2 seconds, and fades out whenever display is off or the
			// label is empty.
			Holoville.HOTween.HOTween.To (PanelLink, 0.2f, new Holoville.HOTween.TweenParms ().Prop ("alpha", 1.0f).Ease (Holoville.HOTween.EaseType.EaseOutSine).AutoKill(true));
		}
		else
		{
			Holoville.HOTween.HOTween.To (PanelLink, 0.2f, new Holoville.HOTween.TweenParms ().Prop ("alpha", 0).Ease (Holoville.HOTween.EaseType.EaseInSine).AutoKill(true));
		}
	}

	private void Start()
	{
		ShowLbl.text = string.Empty;
		// For an 800-wide panel, StartX is 400 and EndX is -400.
		StartX = PanelLink.width / 2;
		EndX = -StartX;

		// Scrolling starts only after UpdateMarqueeList calls back with the filled lists.
		UpdateManager.instance.UpdateMarqueeList(AnnouncementInfo, MarqueeQueue, () => {
			isShowMarquee = true;
			ShowNextMarquee();
		});
	}

	void FixedUpdate()
	{
		ReplayAnnouncementTime -= Time.fixedDeltaTime;

		if (isShowMarquee)
		{
			// Speed is applied once per fixed step without time scaling, so at a 0.02 s step the
			// label moves 250 × 50 = 12500 units per second.
			ShowLbl.cachedTransform.localPosition = new Vector3(ShowLbl.cachedTransform.localPosition.x - Speed, ShowLbl.cachedTransform.localPosition.y, ShowLbl.cachedTransform.localPosition.z);
			// The next text is picked once the whole label has left the panel: a 300-wide label
			// with EndX of -400 triggers at x = -700.
			if (ShowLbl.cachedTransform.localPosition.x <= EndX - ShowLbl.width)
			{
				ShowNextMarquee();
			}
		}
	}
}
