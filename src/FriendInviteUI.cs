using UnityEngine;

/// <summary>
/// After a won stage, offers to send a friend invite to the ally who fought along; either button
/// closes the popup and reports the choice.
/// </summary>
public class FriendInviteUI : MonoBehaviour
{
	public UILabel playerNameLabel;
	public UILabel leaderNameLabel;
	public UITexture leaderIcon;
	public UISprite leaderFrame;
	public GameObject inviteBtn;
	public GameObject abortBtn;

	public event DelegateDefine.DelegateMercenaryDataReturnVoid OnInvite;
	public event DelegateDefine.DelegateVoidReturnVoid OnAbort;

	private MercenaryData myMercenaryData;

	void Start()
	{
		UIEventListener.Get(inviteBtn).onClick = OnInviteBtnClicked;
		UIEventListener.Get(abortBtn).onClick = OnAbortBtnClicked;
	}

	/// <summary>
	/// Returns null when the prefab cannot be loaded or instantiated.
	/// </summary>
	public static FriendInviteUI CreateShowData(GameObject parent)
	{
		GameObject prefab = Resources.Load("UI/BattlePlay/FriendInviteUI") as GameObject;
		if (prefab == null)
		{
			Util.LogError("could not load FriendInviteUI prefab");
			return null;
		}
		GameObject obj = NGUITools.AddChild(parent, prefab);
		if (obj == null)
		{
			Util.LogError("could not instantiate FriendInviteUI");
			return null;
		}
		return obj.GetComponent<FriendInviteUI>();
	}

	public void SetData(MercenaryData data, RoleData leaderData)
	{
		myMercenaryData = data;
		playerNameLabel.text = data.playerName;
		if (leaderData != null)
		{
			leaderNameLabel.text = leaderData.Name;
			ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, leaderData.m_CardInfo.data.RoleTextureName, leaderIcon);
			CardDataController.SetFrame(eFrameSpKind.card, leaderData.m_CardInfo.data.Rank, leaderFrame);
		}
	}

	private void OnInviteBtnClicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn03Sound);
		if (OnInvite != null)
		{
			OnInvite(myMercenaryData);
		}
		Destroy(gameObject);
	}

	private void OnAbortBtnClicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn03Sound);
		if (OnAbort != null)
		{
			OnAbort();
		}
		Destroy(gameObject);
	}
}
