/*
 * Shows one pending friend invitation as a list row and lets the player refuse or accept it.
 * SetData fills the row from a MercenaryData. Each button calls the server, and only on success
 * updates the player's invitation and friend lists, raises OnDelInvited or OnJoinFriend for the
 * owning page, and destroys the row. A failed request leaves the row in place.
 */
using System;
using UnityEngine;


public class BeInvitedItem : MonoBehaviour 
{

	public UITexture characterIcon;
	public UISprite frameSp;
	public UILabel lvLabel;
	public UILabel kindLabel;
	public UILabel nameLabel;
	public UILabel lastOnlineTimeLabel;
	public GameObject	delBtn;
	public GameObject 	joinBtn;
	public StarGroup RankGroup;

	#region properties
	public MercenaryData mercenaryData;
	#endregion properties


	#region events
	/// <summary>
	/// Raised after the entry has left the player's invitation list and before the row is
	/// destroyed; the page uses it to play a sound and re-lay out the grid.
	/// </summary>
	public event DelegateDefine.DelegateMercenaryDataReturnVoid OnDelInvited = null;
	public event DelegateDefine.DelegateMercenaryDataReturnVoid OnJoinFriend = null;
	#endregion events
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get (delBtn).onClick = OnDelBtnClicked;
		UIEventListener.Get (joinBtn).onClick = OnJoinBtnClicked;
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

		// Only the friend and adventurer kinds set text and colour; any other kind leaves whatever
		// the label already shows.
		switch (mercenaryData.kind) 
		{
		case MercenaryData.eMercenaryKind.MK_FRIEND:
			kindLabel.text = GlobalString.Text_Mercenary_Friend;
			kindLabel.color = new Color(0.039f, 0.427f, 0.122f);
			break;
		case MercenaryData.eMercenaryKind.MK_ADVENTURER:
			kindLabel.text = GlobalString.Text_Mercenary_Adventure;
			kindLabel.color = new Color(0.0f, 0.71f, 1.0f);
			break;
		}
		nameLabel.text = mercenaryData.playerName;
		
		DateTime now = DateTime.Now;
		DateTime lastOnline = mercenaryData.lastOnlineTime;
		TimeSpan offset = now - lastOnline;
		// Whole days are checked before hours, so exactly one day (say 30 hours) falls through and
		// shows 30 hours, and 90 minutes shows as 90 minutes. Anything from 180 days up is capped
		// at 180. Under two minutes, including a last-online time ahead of the local clock, shows
		// 1 minute.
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

	/// <summary>
	/// Refuses the invitation through removeFriend with no confirmation step.
	/// </summary>
	void OnDelBtnClicked(GameObject obj)
	{
		ServerProxy.removeFriend(mercenaryData.accountID, delegate(Result result) 
		{
			if (result == Result.SUCCESS)
			{
				//设置数据
				PlayerInfo player = DataStore.player;
				player.DelInvitedData(mercenaryData);
				if (OnDelInvited != null)
				{
					OnDelInvited(mercenaryData);
				}

				//移除界面元素
				GameObject.Destroy(gameObject);
			}
		});
	}

	void OnJoinBtnClicked(GameObject obj)
	{
		PlayerInfo player = DataStore.player;
		// Local check against the cached friend count; the server can still refuse with a
		// full-list reason handled below.
		if (player.FriendDatas.Count < player.MaxFriendNum)
		{
			ServerProxy.replyInvitation(mercenaryData.accountID, true, delegate(Result result, eFRIEND resultReason)
			{
				if (result == Result.SUCCESS) 
				{
					//设置数据
					player.DelInvitedData(mercenaryData);
					// The kind is switched before AddFriendData so the entry enters the friend
					// list already marked as a friend.
					mercenaryData.kind = MercenaryData.eMercenaryKind.MK_FRIEND;
					player.AddFriendData(mercenaryData);
					if (OnJoinFriend != null)
					{
						OnJoinFriend(mercenaryData);
					}
					
					//移除界面元素
					GameObject.Destroy(gameObject);
				}
				else
				{
					// Each failure reason maps to a message box, and the row stays so the player
					// can retry.
					switch (resultReason)
					{
					case eFRIEND.SELF_FRIEND_FULL:
						SimpleMsgBox.ShowMsg(GlobalString.Msg_PlayerFriendListIsFull);
						break;
					case eFRIEND.TARGET_FRIEND_FULL:
						SimpleMsgBox.ShowMsg(GlobalString.Msg_AllyFriendListIsFull);
						break;
					default:
						SimpleMsgBox.ShowMsg(GlobalString.Msg_DelBeInvitedFailed);
						break;
					}
				}
			});
		}
		else
		{
			CentralMsg.ShowMsg(GlobalString.Text_FriendListIsFull);
		}
	}

}
