/*
 * Shows one friend as a list row with the same icon, frame, level, stars, name and relative
 * last-online text as an invitation row, but the kind label's look comes from
 * MercenaryData.GetKindColor. Its only button deletes the friend after an OK/Cancel confirmation;
 * on server success the entry leaves the player's friend list and the row destroys itself. It
 * raises no event of its own.
 */
using System;
using UnityEngine;

public class FriendItem : MonoBehaviour 
{
	public UITexture characterIcon;
	public UISprite frameSp;
	public UILabel lvLabel;
	public UILabel kindLabel;
	public UILabel nameLabel;
	public UILabel lastOnlineTimeLabel;
	public GameObject	delBtn;
	public StarGroup RankGroup;

	#region properties
	public MercenaryData mercenaryData;
	#endregion properties

	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get (delBtn).onClick = OnDelBtnClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetData(MercenaryData data)
	{
		mercenaryData = data;
		
		ResourceMgr.SetIconTexture (ResourceMgr.IconKind.IK_CHARACTER, mercenaryData.leaderInfo.data.RoleTextureName, characterIcon);
		CardDataController.SetFrame (eFrameSpKind.card, mercenaryData.leaderInfo.data.Rank, frameSp);
		lvLabel.text = mercenaryData.leaderInfo.Lv.ToString ();
		RankGroup.SetCardRankSp (mercenaryData.leaderInfo.data);
		mercenaryData.GetKindColor (kindLabel);
		nameLabel.text = mercenaryData.playerName;
		
		DateTime now = DateTime.Now;
		DateTime lastOnline = mercenaryData.lastOnlineTime;
		TimeSpan offset = now - lastOnline;
		// Same thresholds as the invitation row: 180 days or more shows 180, exactly one day shows
		// in hours (e.g. 30), one hour shows in minutes (e.g. 90), and under two minutes shows 1.
		if (offset.Days >= 180)
		{
			lastOnlineTimeLabel.text = string.Format(GlobalString.Text_SomeDaysAgo, 180);
		}
		else if (offset.Days > 1)
		{
			lastOnlineTimeLabel.text = string.Format(GlobalString.Text_SomeDaysAgo, offset.Days);
		}
		else if ((int)offset.TotalHours > 1)
		{
			lastOnlineTimeLabel.text = string.Format(GlobalString.Text_SomeHoursAgo, (int)offset.TotalHours);
		}
		else if ((int)offset.TotalMinutes > 1)
		{
			lastOnlineTimeLabel.text = string.Format(GlobalString.Text_SomeMinutesAgo, (int)offset.TotalMinutes);
		}
		else
		{
			lastOnlineTimeLabel.text = string.Format(GlobalString.Text_SomeMinutesAgo, 1);
		}
	}

	void OnDelBtnClicked(GameObject obj)
	{
		// The cancel action is null, so cancelling only closes the box.
		SimpleMsgBox.ShowMsg (GlobalString.Msg_DelFriendConfirm, 
		                      () => 
		                      {
								DoDelFriend();
		                      },
		                      null,
		                      SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
	}
	
	void DoDelFriend()
	{
		ServerProxy.removeFriend(mercenaryData.accountID, delegate(Result result) 
		{
			// On failure nothing is shown and the row stays.
			if (result == Result.SUCCESS)
			{
				//设置数据
				PlayerInfo player = DataStore.player;
				player.DelFriendData(mercenaryData);
				
				//移除界面元素
				GameObject.Destroy(gameObject);
			}
		});
	}
}
