/*
 * Shows a login notice that summarizes pending friend invitations and mercenary earnings. Create
 * instantiates the prefab under the UI root and starts a coroutine that loads a character texture
 * into the panel. Start composes the message text. The confirm button opens the invitation page
 * before the panel is destroyed, and OK only destroys it.
 */
using UnityEngine;
using System.Collections;

public class LoginNotificationUI : MonoBehaviour {
	public UILabel msgLabel;
    public GameObject confirmFriendInvitedBtn;
    public GameObject okBtn;
	public UITexture myTexture;

	// Use this for initialization
	void Start () {
		this.msgLabel.text = string.Empty;
		PlayerInfo myself = DataStore.player;
        // The invitation confirm button is shown only when at least one invitation is pending.
        if (myself.BeInvitedList.Count > 0)
        {
            this.msgLabel.text += string.Format(GlobalString.LoginNotifyFriendInvited, myself.BeInvitedList.Count);
            this.confirmFriendInvitedBtn.SetActive(true);
        }
        else
        {
            this.confirmFriendInvitedBtn.SetActive(false);
        }
		if(myself.BeMercenaryCount > 0)
		{
			// Inserts a blank line only when invitation text came first, so a mercenary-only
			// notice has no leading gap.
			if(this.msgLabel.text.Length > 0)
			{
				this.msgLabel.text += "\n\n";
			}
			this.msgLabel.text += string.Format(GlobalString.LoginNotifyMercenaryGotMoney, myself.BeMercenaryCount, myself.GotMercenaryPirateCoin, GlobalString.PirateCoin);
		}
	}

    private IEnumerator LoadingData(System.Action onLoadCompleted)
    {
		CallbackGroup group = new CallbackGroup ();

		group.add<string, Texture2D>(AssetLoader.loadCardTexture, "StoryCharacter_03",
		          delegate (Texture2D texture)
		          {
			Texture tex = texture;
			myTexture.mainTexture = tex;
			return tex;
		});

		// Steps the group's wait enumerator by hand and yields each value, so this coroutine
		// continues only after the group reports completion.
		IEnumerator wait = AssetLoader.waitGroupComplete (group);
		while (wait.MoveNext ())
		{
			yield return wait.Current;
		}

		if (onLoadCompleted != null)
		{
			onLoadCompleted();
		}
    }
	
	// Update is called once per frame
	void Update () {
	}
	
	public static void Create(){
		GameObject parent = GameObject.Find("UI Root");	

		GameObject prefab = Resources.Load("UI/Main/LoginNotificationUI") as GameObject;
		if(prefab == null) {
			Util.LogError("could not load LoginNotificationUI prefab");
			return;
		}

		GameObject obj = NGUITools.AddChild(parent, prefab);
		if(obj == null) {
			Util.LogError("could not instantiate LoginNotificationUI");
			return;
		}

		var comp = obj.GetComponent<LoginNotificationUI>();
        // Null is passed for the completion callback, so loading the texture is the coroutine's
        // only effect.
        comp.StartCoroutine(comp.LoadingData(null));
	}
	
    public void OnConfirmFriendInvitedClicked()
    {
        MainUI.ShowSmallBtn(false);
        BeInvitedPage.CreateShowData();
        Destroy(gameObject);
    }
    public void OnOKBtnClicked()
	{
       Destroy(gameObject);	
    }
}
