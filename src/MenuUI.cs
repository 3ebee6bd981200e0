/*
 * Runs the system menu panel, which slides in from above and slides out before opening any
 * sub-screen. Start wires the buttons and hides the delete-all-data button unless the player
 * qualifies. It also disables the transfer button for non-guest logins, builds the View and slides
 * the panel in. Most buttons play a sound, slide the menu out with ShowUI(false) and create their
 * screen in the completion callback. The transfer button first fetches its settings from the
 * server. OnClose, bound to the View's back event, slides the menu out and then closes the View.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

public class MenuUI : MonoBehaviour
{
	public GameObject announcementBtn;
    public GameObject boxCollider;

    public GameObject SettingBtn;
    public GameObject InheritBtn;
    public GameObject accountBindingBtn;
    public GameObject thankListBtn;
    public GameObject returnToLoginBtn;
    public GameObject downloadAllFilesBtn;
    public GameObject delAllGameDatasBtn;

    public UIGrid myGrid;

    private IView myView;

	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(announcementBtn).onClick = OnAnnouncementClicked;
        UIEventListener.Get(boxCollider).onClick = OnCloseBtnClicked;
        UIEventListener.Get(SettingBtn).onClick = OnSettingClicked;
        UIEventListener.Get(InheritBtn).onClick = OnInheritClicked;
        UIEventListener.Get(accountBindingBtn).onClick = onAccountBindingClicked;
        UIEventListener.Get(thankListBtn).onClick = onThankListClicked;
        UIEventListener.Get(returnToLoginBtn).onClick = onReturnToLoginClicked;
		UIEventListener.Get(downloadAllFilesBtn).onClick = onDownloadAllFilesClicked;

        //debug test
        PlayerInfo nPlayer = DataStore.player;
        // The delete button stays only when newbie is 99 and the level is at or below the constant
        // table value with ID 88. Otherwise the button is hidden and the grid repositions to close
        // the gap.
        if(nPlayer.newbie == 99 && nPlayer.Level <= DataStore.GetConstantTabData(88))
        {
            UIEventListener.Get(delAllGameDatasBtn).onClick = onDelAllGameDatasClicked;
        }
        else
        {
            delAllGameDatasBtn.SetActive(false);
            myGrid.repositionNow = true;
        }

        // Any login type above Guest disables the transfer button.
        if(Preferences.loginType > (int)LoginType.Guest)
        {
            Util.enableButton(InheritBtn, false);
        }

		myView = new View(gameObject, GlobalString.Text_SystemMenu);
		myView.OnShow += OnShow;
        myView.OnBack += OnClose;
        myView.ShowSmallBtn(false);

        ShowUI(true);
	}

    /// <summary>
    /// Showing moves the panel from y 1280 down to 0, and hiding moves it from 0 up to 1280, both
    /// over 0.5 seconds. The optional callback runs when the tween completes.
    /// </summary>
    public void ShowUI(bool show, System.Action onCompletedCallBack = null)
    {
        Vector3 startPos;
        Vector3 endPos;
        if(show)
        {
            startPos = new Vector3(0.0f, 1280.0f, 0.0f);
            endPos = Vector3.zero;
		} 
        else
        {
			startPos = Vector3.zero;
			endPos = new Vector3(0.0f, 1280.0f, 0.0f);
		}
        
        // Snapping to the start position first means each slide begins from the fixed point, even
        // if an earlier tween stopped halfway.
        transform.localPosition = startPos;
		HOTween.To
        (
		 	transform, 0.5f, new TweenParms()
            .Prop("localPosition", endPos)
			.Ease(EaseType.EaseInOutBack)
            .OnComplete(() => 
            {
				if(null != onCompletedCallBack)
					onCompletedCallBack();
			})
		);
    }

	void OnShow() 
	{
        ShowUI(true);
	}
	
	void OnClose() 
	{
        // Brings back the small button hidden in Start before the slide out begins.
        myView.ShowSmallBtn(true);

        ShowUI(false, () => 
        {
            myView.Close();
        });
	}


	/// <summary>
	/// Adds the menu under "UI Root" and hands nothing back. The instance's Start then plays the
	/// slide in.
	/// </summary>
	public static void CreateShowData()
	{
		GameObject root = GameObject.Find("UI Root");
		GameObject prefab = Resources.Load("UI/Menu/MenuUI") as GameObject; 
		if(prefab == null)
		{
			Util.LogError("could not load MenuUI prefab");
			return;
		}
		GameObject go = NGUITools.AddChild(root, prefab);
		if(go == null)
		{
			Util.LogError("could not instantiate MenuUI");
			return;
		}
	}

	void OnAnnouncementClicked(GameObject obj)
	{
        App.playSound(AudioBox.instance.Btn04Sound);

        ShowUI(false, () =>
        {
            AnnouncementView.Create();
        });
	}

    private void OnSettingClicked(GameObject obj)
	{
        App.playSound(AudioBox.instance.Btn04Sound);

        ShowUI(false, () =>
        {
            SettingView.Create();
        });
	}

    private void OnInheritClicked(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        ShowUI(false, () =>
        {
            // The transfer screen opens only on success when both "transferCode" and "deadline"
            // are present. Otherwise the menu slides back in.
            ServerProxy.getTransferSetting((Result result, object data ) => 
            {
                bool opened = false;
                if( result == Result.SUCCEEDED ) //succeed
                {
                    Dictionary<string, object> dict = data as Dictionary<string, object>;
                    object transferCode;
                    string tfCode = string.Empty;
                    int deadline = 0;

                    if(dict.TryGetValue("transferCode", out transferCode))
                    {
                        tfCode = transferCode.ToString();

                        if(dict.TryGetValue("deadline", out transferCode))
                        {
                            deadline = Convert.ToInt32(transferCode);
                            InheritSettingView.Create(tfCode, deadline);
                            opened = true;
                        }
                    }
                }
                if(!opened)
                    ShowUI(true);
            });
        });
    }

    private void onAccountBindingClicked(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        ShowUI(false, () =>
        {
            AccountBindingView.Create();
        });
    }

    private void onThankListClicked(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        ShowUI(false, () =>
        {
            ThankListView.Create();
        });
    }

    private void onReturnToLoginClicked(GameObject obj)
    {
        // Goes back to login at once, with no slide out and no confirmation.
        App.returnToLogin();
    }

    private void onDownloadAllFilesClicked(GameObject obj)
    {
        DownloadDialog.createDialog();
    }

    private void onDelAllGameDatasClicked(GameObject obj)
    {
        // Data is deleted only after OK in the confirm box; Cancel does nothing.
        SimpleMsgBox.ShowMsg(GlobalString.Msg_DelAllGameDataWarnning, doDelAllGameDatas, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
    }

    /// <summary>
    /// On success the player goes back to login. On failure a message is shown and the menu stays
    /// open.
    /// </summary>
    private void doDelAllGameDatas()
    {
        ServerProxy.delPlayerAllGameDatas((Result result) =>
        {
            if(result == Result.SUCCEEDED)
            {
                App.returnToLogin();
            }
            else
            {
                SimpleMsgBox.ShowMsg(GlobalString.Msg_CannotDelAllGameDataNow);
            }
        });
    }

    /// <summary>
    /// A tap on the backdrop collider closes the View at once. Unlike OnClose, it has no slide out
    /// and does not restore the small button.
    /// </summary>
    void OnCloseBtnClicked(GameObject obj)
    {
        myView.Close();
    }
}
