/*
 * Full-screen friend list page that also hosts an invite-by-code panel and a button to the
 * invitation page. Start hides the invite panel and, when the cached friend count is below the
 * maximum, refreshes the friend list from the server before Init. Init wires all buttons,
 * subscribes to the player's friend add and delete events, builds one FriendItem row per friend in
 * the current sort order, registers with View and slides in. An added friend rebuilds the whole
 * list, while a deleted friend only re-lays out the grid because its FriendItem destroys its own
 * row. Opening the invitation page slides this page off screen without destroying it.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class FriendPage : MonoBehaviour 
{
	public UILabel friendCountLabel;
	public GameObject friendReqBtn;
	public GameObject sortRuleBtn;
	public UILabel sortRuleLabel;

	public UIScrollView myScrollView;
	public UIGrid myGrid;

	public GameObject inviteFriendBtn;
	public UIInput inviteCodeInput;
	public GameObject sendInviteBtn;
	public GameObject cancelInviteBoxCollider;
	public GameObject cancelInviteBtn;
	public GameObject inviteFriendUI;

	private GameObject myItemPrefab = null;
	private View myView;
	private List<GameObject> myItems = new List<GameObject>();
	/// <summary>
	/// Static, so the sort order survives closing and reopening the page; it is kept apart from the
	/// invitation page's own setting.
	/// </summary>
	private static SortOptionUI.eSortDataType currentSortType = SortOptionUI.eSortDataType.SDT_LAST_ONLINE_TIME;

	// Use this for initialization
	void Start () 
	{
		PlayerInfo info = DataStore.player;

		inviteFriendUI.SetActive (false);
		inviteCodeInput.defaultText = GlobalString.Text_InputInviteCodeReq;

		// A full list skips the request and opens with the cached friends.
		if (info.FriendDatas.Count < info.MaxFriendNum)
		{
			ServerProxy.friendPage(eFriendListStatus.FRIEND_ACCEPTED, delegate(Result reqFriendListResult)
			{
				Init ();
			});
		}
		else
		{
			Init ();
		}
	}

	void Init()
	{
		UIEventListener.Get(friendReqBtn).onClick = OnFriendReqBtnClicked;
		UIEventListener.Get(sortRuleBtn).onClick = OnSortRuleBtnClicked;
		UIEventListener.Get(inviteFriendBtn).onClick = OnInviteFriendBtnClicked;
		UIEventListener.Get(sendInviteBtn).onClick = OnSendInviteFriendBtnClicked;
		// The background collider and the cancel button both close the invite panel.
		UIEventListener.Get(cancelInviteBoxCollider).onClick = OnCancelInviteFriendBoxClicked;
		UIEventListener.Get(cancelInviteBtn).onClick = OnCancelInviteFriendBoxClicked;

		PlayerInfo info = DataStore.player;
		info.onAddFriend += OnAddFriend;
		info.onDelFriend += OnDelFriend;
		SetFriendCountLabel();

		LoadAllItems();
		
		myView = new View(gameObject, GlobalString.Text_Mercenary_Friend, null, null);
		// OnShow slides the page in again each time View raises it.
		myView.OnShow += OnShow;
		myView.OnBack += OnClose;
		
		ShowUI(true);
	}
	
	public void ShowUI(bool show, System.Action onCompletedCallBack = null)
	{
		Vector3 from, to;
		if (show)
		{
			from = new Vector3(0.0f, 1280.0f, 0.0f);
			to = Vector3.zero;
		}
		else
		{
			from = Vector3.zero;
			to = new Vector3(0.0f, 1280.0f, 0.0f);
		}
		
		transform.localPosition = from;
		HOTween.To(transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("localPosition",to).Ease(EaseType.EaseInOutBack)
		           .OnComplete(
			()=>{
				if (onCompletedCallBack!=null)
				{
					onCompletedCallBack();
				}
			}
			) );
	}

	void OnDestroy()
	{
		PlayerInfo info = DataStore.player;
		info.onAddFriend -= OnAddFriend;
		info.onDelFriend -= OnDelFriend;
	}
	
	void OnShow()
	{
		ShowUI (true);
	}
	
	void OnClose()
	{
		ShowUI (false, 
		        () => 
		        {
					myView.Close();
				});
	}
	
	public static void CreateShowData()
	{
		GameObject root = GameObject.Find("UI Root");
		GameObject obj = Resources.Load("UI/FriendUI/FriendPage") as GameObject;
		if (null == obj)
		{
			Util.LogError("could not load FriendPage prefab");
			return ;
		}
		
		GameObject go = NGUITools.AddChild(root, obj);
		if (null == go)
		{
			Util.LogError("could not instantiate FriendPage");
			return ;
		}	
	}

	void SetFriendCountLabel()
	{
		PlayerInfo info = DataStore.player;
		friendCountLabel.text = string.Format("{0} {1}/{2}", 
		                                      GlobalString.Text_Mercenary_Friend,
		                                      info.FriendDatas.Count,
		                                      info.MaxFriendNum);
	}
	
	/// <summary>
	/// A new friend needs a new row, so the list is rebuilt and resorted rather than patched.
	/// </summary>
	void OnAddFriend(MercenaryData data)
	{
		SetFriendCountLabel ();
		LoadAllItems ();
	}
	
	/// <summary>
	/// The deleted friend's row has already destroyed itself, so only the layout and the counter
	/// are refreshed.
	/// </summary>
	void OnDelFriend(MercenaryData data)
	{
		myGrid.repositionNow = true;
		myScrollView.ResetPosition ();
		SetFriendCountLabel ();
	}
	
	void ReLoadItmes(int sortType)
	{
		SortOptionUI.eSortDataType eSortType = (SortOptionUI.eSortDataType)sortType;
		currentSortType = eSortType;
		ClearItems ();
		
		PlayerInfo info = DataStore.player;
		// tempList is the player's own list; copying it into tempList2 before sorting keeps the
		// stored order unchanged.
		List<MercenaryData> tempList = info.FriendDatas;
		int count = tempList.Count;
		List<MercenaryData> tempList2 = new List<MercenaryData> ();
		for (int i = 0; i < count; ++i)
		{
			tempList2.Add(tempList[i]);
		}
		switch (eSortType)
		{
		case SortOptionUI.eSortDataType.SDT_LAST_ONLINE_TIME:
			tempList2.Sort(new BattlePlayCommonDefine.MercenaryLastOnlineTimeComparer());
			sortRuleLabel.text = GlobalString.Text_LastOnlineTime;
			break;
		case SortOptionUI.eSortDataType.SDT_LEVEL:
			tempList2.Sort(new BattlePlayCommonDefine.MercenaryLevelComparer());
			sortRuleLabel.text = GlobalString.Button_Level;
			break;
		case SortOptionUI.eSortDataType.SDT_HP:
			tempList2.Sort(new BattlePlayCommonDefine.MercenaryHPComparer());
			sortRuleLabel.text = GlobalString.Text_EffectHP;
			break;
		case SortOptionUI.eSortDataType.SDT_STR:
			tempList2.Sort(new BattlePlayCommonDefine.MercenarySTRComparer());
			sortRuleLabel.text = GlobalString.Text_EffectStr;
			break;
		case SortOptionUI.eSortDataType.SDT_INT:
			tempList2.Sort(new BattlePlayCommonDefine.MercenaryINTComparer());
			sortRuleLabel.text = GlobalString.Text_EffectInt;
			break;
		case SortOptionUI.eSortDataType.SDT_AGI:
			tempList2.Sort(new BattlePlayCommonDefine.MercenaryAGIComparer());
			sortRuleLabel.text = GlobalString.Text_EffectSP14;
			break;
		}
		// count was taken before sorting and the copy has the same length, so every friend gets
		// exactly one row.
		for (int i = 0; i < count; ++i)
		{
			AddItem(tempList2[i]);
		}
		myGrid.repositionNow = true;
		myScrollView.ResetPosition ();
	}
	
	public void AddItem(MercenaryData data)
	{
		GameObject itemGo = NGUITools.AddChild(myGrid.gameObject, myItemPrefab);
		FriendItem item = itemGo.GetComponent<FriendItem>();
		item.SetData (data);
		myItems.Add (itemGo);
	}
	
	void ClearItems()
	{
		foreach (GameObject go in myItems)
		{
			GameObject.Destroy(go);
		}
		myItems.Clear();
	}
	
	public void LoadAllItems()
	{
		if (myItemPrefab == null)
		{
			myItemPrefab = Resources.Load<GameObject>("UI/FriendUI/FriendItem");
		}
		ReLoadItmes ((int)currentSortType);
	}
	#region button events
	void OnFriendReqBtnClicked(GameObject obj)
	{
		App.playSound (AudioBox.instance.Btn04Sound);
		// This page is only moved to y = 1280, not destroyed, so its rows and player subscriptions
		// stay live while the invitation page is open.
		ShowUI (false, 
		       () =>
		       {
					//一定要放在 消失动画播放完毕切换to invited view
					BeInvitedPage.CreateShowData();
				});
	}
	
	void OnSortRuleBtnClicked(GameObject obj)
	{
		App.playSound (AudioBox.instance.Btn04Sound);
		SortOptionUI form = SortOptionUI.CreateShowData (this.gameObject);
		form.onSortTypeChanged += ReLoadItmes;
	}

	void OnInviteFriendBtnClicked(GameObject obj)
	{
		App.playSound (AudioBox.instance.Btn04Sound);
		inviteFriendUI.SetActive (true);
	}

	void OnSendInviteFriendBtnClicked(GameObject obj)
	{
		App.playSound (AudioBox.instance.Btn04Sound);
		// The typed code is sent as is, an empty string included; whether it is valid is left to
		// the server.
		string inviteCode = inviteCodeInput.value;

		ServerProxy.inviteFriend (inviteCode, delegate(Result result, eFRIEND resultReason) 
		{
			// Success and the two full-list reasons hide the invite panel when their message box
			// closes; a duplicate or other failure leaves it open so the code can be edited.
			if (result == Result.SUCCESS)
			{
				SimpleMsgBox.ShowMsg(GlobalString.Msg_HadSentInvite, HideInviteUI);
			}
			else
			{
				// ERR_HANDLED shows no message here.
				if (result != Result.ERR_HANDLED)
				{
					switch (resultReason)
					{
					case eFRIEND.SELF_FRIEND_FULL:
						SimpleMsgBox.ShowMsg(GlobalString.Msg_PlayerFriendListIsFull, HideInviteUI);
						break;
					case eFRIEND.TARGET_FRIEND_FULL:
						SimpleMsgBox.ShowMsg(GlobalString.Msg_AllyFriendListIsFull, HideInviteUI);
						break;
					case eFRIEND.INVITATION_DUPLICATE:
						SimpleMsgBox.ShowMsg(GlobalString.Msg_Duplivate_Invitation);
						break;
					default:
						SimpleMsgBox.ShowMsg(GlobalString.Msg_InviteFailed);
						break;
					}
				}
			}
		});
	}

	void OnCancelInviteFriendBoxClicked(GameObject obj)
	{
		HideInviteUI ();
	}

	void HideInviteUI()
	{
		inviteFriendUI.SetActive (false);
	}
	#endregion button events
}
