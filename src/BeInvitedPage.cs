/*
 * Full-screen page listing the friend invitations the player has received. Start refreshes the
 * invitation list from the server when fewer than 20 are cached, then Init wires the sort button,
 * subscribes to the player's friend add and delete events to keep the friend counter current,
 * builds one BeInvitedItem row per invitation, registers with View and slides the page in. Rows
 * remove themselves after the player accepts or refuses; the page only reacts to their events with
 * a sound and a grid re-layout. OnDestroy removes the player subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;


public class BeInvitedPage : MonoBehaviour 
{
	public UILabel friendCountLabel;
	public GameObject sortRuleBtn;
	public UILabel sortRuleLabel;
	
	public UIScrollView myScrollView;
	public UIGrid myGrid;
	
	private GameObject myItemPrefab = null;
	private View myView;
	private List<GameObject> myItems = new List<GameObject>();
	/// <summary>
	/// Static, so the chosen sort order carries over to the next time this page is opened.
	/// </summary>
	private static SortOptionUI.eSortDataType currentSortType = SortOptionUI.eSortDataType.SDT_LAST_ONLINE_TIME;

	// Use this for initialization
	void Start () 
	{
		if (DataStore.player.BeInvitedList.Count < 20)
		{
			// Init runs on every reply whatever the result, so a failed request still opens the
			// page with the cached list.
			ServerProxy.friendPage(eFriendListStatus.FRIEND_INVITED, delegate(Result reqInvitedListResult)
			{
				Init();
			});
		}
		else
		{
			Init();
		}
	}

	void Init()
	{
		UIEventListener.Get(sortRuleBtn).onClick = OnSortRuleBtnClicke;

		PlayerInfo info = DataStore.player;
		// These subscriptions are removed in OnDestroy.
		info.onAddFriend += OnAddFriend;
		info.onDelFriend += OnDelFriend;
		SetFriendCountLabel();

		LoadAllItems();
		
		myView = new View(gameObject, GlobalString.Button_FriendReq, null, null);
		myView.OnBack  += OnClose;

		ShowUI(true);
	}

	/// <summary>
	/// Slides between y = 1280 (off screen) and y = 0 over 0.5 seconds. The start position is set
	/// first so the tween always begins from a known place, and the callback runs only once the
	/// tween completes.
	/// </summary>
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

	/// <summary>
	/// The View is closed only after the slide-out finishes, so the animation is seen before the
	/// page goes.
	/// </summary>
	void OnClose()
	{
		ShowUI (false, 
		        () => 
		        {
					myView.Close();
				}
		        );
	}

	/// <summary>
	/// Only instantiates the prefab under the "UI Root" object; the new page's own Start then loads
	/// the data and shows it.
	/// </summary>
	public static void CreateShowData()
	{
		GameObject root = GameObject.Find("UI Root");
		GameObject obj = Resources.Load("UI/FriendUI/BeInvitedPage") as GameObject;
		if (null == obj)
		{
			Util.LogError("could not load BeInvitedPage prefab");
			return ;
		}
		
		GameObject go = NGUITools.AddChild(root, obj);
		if (null == go)
		{
			Util.LogError("could not instantiate BeInvitedPage");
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
	
	void OnAddFriend(MercenaryData data)
	{
		SetFriendCountLabel ();
	}
	
	void OnDelFriend(MercenaryData data)
	{
		SetFriendCountLabel ();
	}

	void OnDestroy()
	{
		PlayerInfo info = DataStore.player;
		info.onAddFriend -= OnAddFriend;
		info.onDelFriend -= OnDelFriend;
	}

	/// <summary>
	/// Takes the sort type as an int so it can be subscribed directly to
	/// SortOptionUI.onSortTypeChanged. Sorting a copy leaves the player's BeInvitedList in its
	/// stored order; a type not in the switch keeps that order and leaves the sort label unchanged.
	/// </summary>
	void ReLoadItmes(int sortType)
	{
		SortOptionUI.eSortDataType eSortType = (SortOptionUI.eSortDataType)sortType;
		currentSortType = eSortType;
		ClearItems ();
		
		PlayerInfo info = DataStore.player;
		int count = info.BeInvitedList.Count;
		List<MercenaryData> tempList = new List<MercenaryData> ();
		for (int i = 0; i < count; ++i)
		{
			tempList.Add(info.BeInvitedList[i]);
		}
		switch (eSortType)
		{
		case SortOptionUI.eSortDataType.SDT_LAST_ONLINE_TIME:
			tempList.Sort(new BattlePlayCommonDefine.MercenaryLastOnlineTimeComparer());
			sortRuleLabel.text = GlobalString.Text_LastOnlineTime;
			break;
		case SortOptionUI.eSortDataType.SDT_LEVEL:
			tempList.Sort(new BattlePlayCommonDefine.MercenaryLevelComparer());
			sortRuleLabel.text = GlobalString.Button_Level;
			break;
		case SortOptionUI.eSortDataType.SDT_HP:
			tempList.Sort(new BattlePlayCommonDefine.MercenaryHPComparer());
			sortRuleLabel.text = GlobalString.Text_EffectHP;
			break;
		case SortOptionUI.eSortDataType.SDT_STR:
			tempList.Sort(new BattlePlayCommonDefine.MercenarySTRComparer());
			sortRuleLabel.text = GlobalString.Text_EffectStr;
			break;
		case SortOptionUI.eSortDataType.SDT_INT:
			tempList.Sort(new BattlePlayCommonDefine.MercenaryINTComparer());
			sortRuleLabel.text = GlobalString.Text_EffectInt;
			break;
		case SortOptionUI.eSortDataType.SDT_AGI:
			tempList.Sort(new BattlePlayCommonDefine.MercenaryAGIComparer());
			sortRuleLabel.text = GlobalString.Text_EffectSP14;
			break;
		}
		for (int i = 0; i < count; ++i)
		{
			AddItem(tempList[i]);
		}
		// Flags the grid to lay out the rebuilt rows and moves the scroll view back to its start.
		myGrid.repositionNow = true;
		myScrollView.ResetPosition ();
	}

	void AddItem(MercenaryData data)
	{
		GameObject itemGo = NGUITools.AddChild(myGrid.gameObject, myItemPrefab);
		BeInvitedItem item = itemGo.GetComponent<BeInvitedItem> ();
		item.SetData (data);
		// The page subscribes to each row's events; the rows destroy themselves, while their
		// references stay in myItems until the next ClearItems.
		item.OnDelInvited += OnDelInvited;
		item.OnJoinFriend += OnJoinFriend;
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
			myItemPrefab = Resources.Load<GameObject>("UI/FriendUI/BeInvitedItem");
		}
		ReLoadItmes ((int)currentSortType);
	}

	void OnDelInvited(MercenaryData data)
	{
		App.playSound (AudioBox.instance.Close01Sound);
		myGrid.repositionNow = true;
		myScrollView.ResetPosition ();
	}

	void OnJoinFriend(MercenaryData data)
	{
		App.playSound (AudioBox.instance.Sure01Sound);
		myGrid.repositionNow = true;
		myScrollView.ResetPosition ();
	}

	#region button events
	/// <summary>
	/// Each click creates a new SortOptionUI and subscribes ReLoadItmes to it, so a choice rebuilds
	/// the whole list.
	/// </summary>
	void OnSortRuleBtnClicke(GameObject obj)
	{
		App.playSound (AudioBox.instance.Btn04Sound);
		SortOptionUI form = SortOptionUI.CreateShowData (this.gameObject);
		form.onSortTypeChanged += ReLoadItmes;
	}
	#endregion button events

}
