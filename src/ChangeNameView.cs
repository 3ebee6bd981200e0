/*
 * Drives a rename panel: Start binds the OK and Cancel buttons, shows the player's current name
 * and then hides the panel. OnChangeInput cleans up what the user types. OK checks the label text
 * and closes without a server call when the name is unchanged. Otherwise it sends the name through
 * ServerProxy.chooseName, and only on success does it notify subscribers and hide the panel.
 */
using UnityEngine;

public class ChangeNameView : MonoBehaviour {
    /// <summary>
    /// Raised only after the server accepts a new name, just before the panel is hidden.
    /// </summary>
    public event System.Action ChangeNameAct;

	public UILabel NameLbl = null;
	public UIInput NameInput = null;
	
	public GameObject OkBtn = null;
	public GameObject CancelBtn = null;
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get(OkBtn).onClick = OnOkBtnClick;
		UIEventListener.Get(CancelBtn).onClick = OnCancelBtnClick;
        NameLbl.text = DataStore.player.Name;
        NGUITools.SetActive(this.gameObject, false);
	}

    public void OnChangeInput()
    {
        string inputValue = this.NameInput.value;
        // Strips both ASCII spaces and full-width spaces, so the input never keeps either kind.
        inputValue = inputValue.Replace(" ", string.Empty);
        inputValue = inputValue.Replace("　", string.Empty);
        // An over-long name is shortened to fit the limit of 14 rather than rejected.
        if (DataStore.IsNameLengthOutOfRange(inputValue, 14))
        {
            inputValue = DataStore.GetAutoCurrectNameNewStr(inputValue, 14);
        }
        this.NameInput.value = inputValue;
    }
	
	void OnOkBtnClick(GameObject obj)
	{
		if(this.NameLbl.text.Trim().Length <= 0)
		{
			App.playSound(AudioBox.instance.Error01Sound);
			CentralMsg.ShowMsg(GlobalString.Text_TakeNameEmpty);
			return;
        }
        if (System.String.IsNullOrEmpty(this.NameLbl.text))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_TakeNameEmpty);
            return;
        }
        if (DataStore.IsForbiddenText(this.NameLbl.text))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_ForbiddenText);
            return;
        }
		App.playSound(AudioBox.instance.Sure01Sound);
		
		// Resubmitting the current name just closes the panel with no server round trip.
		if(this.NameLbl.text.Equals(DataStore.player.Name))
		{
			NGUITools.SetActive(this.gameObject, false);
			return;
        }
        ServerProxy.chooseName(this.NameLbl.text, true, (result) =>
        {
            // On any other result the panel stays open and ChangeNameAct is not raised.
            if (result == Result.SUCCESS)
            {
                DataStore.player.notifyChanged();
                if (this.ChangeNameAct != null)
                {
                    this.ChangeNameAct();
                }
                NGUITools.SetActive(this.gameObject, false);
            }
        });
	}
	
	void OnCancelBtnClick(GameObject obj)
	{
		App.playSound(AudioBox.instance.Close01Sound);
        NGUITools.SetActive(this.gameObject, false);
	}
}
