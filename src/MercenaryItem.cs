/*
 * Fills one list row with a mercenary leader's icon, frame, level, rank stars, kind color, player
 * name and time since last online, then raises OnHireMercenary with that data when the hire button
 * is clicked. The click passes whatever mercenaryData holds at that moment, so the latest SetData
 * call decides what is hired.
 */
using UnityEngine;

public class MercenaryItem : MonoBehaviour
{
	public UITexture characterIcon;
	public UISprite characterFrame;
	public UILabel lvLabel;
	public UILabel kindLabel;
	public UILabel nameLabel;
	public UILabel lastOnlineTimeLabel;
	public GameObject hireBtn;
	public StarGroup RankGroup;

	public MercenaryData mercenaryData;

	public event DelegateDefine.DelegateMercenaryDataReturnVoid OnHireMercenary;

	void Start() {
		// Assigning onClick replaces any handler already on this button's listener.
		UIEventListener.Get(hireBtn).onClick = OnHireBtnClicked;
	}

	public void SetData(MercenaryData data) {
		mercenaryData = data;
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, mercenaryData.leaderInfo.data.RoleTextureName, characterIcon);
		CardDataController.SetFrame(eFrameSpKind.card, mercenaryData.leaderInfo.data.Rank, characterFrame);
		lvLabel.text = mercenaryData.leaderInfo.Lv.ToString();
		RankGroup.SetCardRankSp(mercenaryData.leaderInfo.data);
		mercenaryData.GetKindColor(kindLabel);
		nameLabel.text = mercenaryData.playerName;

		// Elapsed time is measured against server time, not the device clock.
		System.DateTime curTime = Util.longToDateTime(DataStore.serverTime);
		System.DateTime lastOnlineTime = mercenaryData.lastOnlineTime;
		System.TimeSpan distanceTime = curTime - lastOnlineTime;
		// Capped, so 400 days offline still shows 180 days.
		if (distanceTime.Days >= 180) {
			lastOnlineTimeLabel.text = string.Format(GlobalString.Text_SomeDaysAgo, 180);
		} else if (distanceTime.Days >= 1) {
			lastOnlineTimeLabel.text = string.Format(GlobalString.Text_SomeDaysAgo, distanceTime.Days);
		} else {
			// Under a day only the Hours part counts, so 5h20m shows 5 hours.
			if (distanceTime.Hours >= 1) {
				lastOnlineTimeLabel.text = string.Format(GlobalString.Text_SomeHoursAgo, distanceTime.Hours);
			} else {
				if (distanceTime.Minutes > 1) {
					lastOnlineTimeLabel.text = string.Format(GlobalString.Text_SomeMinutesAgo, distanceTime.Minutes);
				} else {
					lastOnlineTimeLabel.text = string.Format(GlobalString.Text_SomeMinutesAgo, 1);
				}
			}
		}
	}

	void OnHireBtnClicked(GameObject obj) {
		// Skipped when nothing has subscribed.
		if(OnHireMercenary != null) {
			OnHireMercenary(mercenaryData);
		}
	}
}
