/*
 * Runs the account-transfer dialog. A button opens an input panel for a code and a password. Every
 * frame, length checks enable or disable its OK button. OK asks the server for that account's name
 * and level, then swaps to a confirmation panel. That panel's OK shows a confirm box, and only
 * that box's OK sends the transfer with this device's token and id. The code and password fields
 * keep their values across these steps and are read again for the final request. Closing either
 * panel clears only the password.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InheritView : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// The code must be exactly 10 characters. The password must be 6 to 12 characters inclusive.
	/// </summary>
	private const int InheritCodeCnt = 10;
	private const int minPasswordCnt = 6;
	private const int maxPasswordCnt = 12;

	public GameObject InheritBtn;

	public UIPanel InputUI;
	public GameObject InputCloseBtn;
	public GameObject InputOkBtn;
	public UIInput InheritCode;
	public UIInput InheritPassword;
	
	public UIPanel AccountCheckUI;
	public GameObject AccountCloseBtn;
	public GameObject AccountOkBtn;
	public UILabel InheritAccLbl;
	
	public AudioClip InheritBtnClip;
	public AudioClip OKBtnClip;
	public AudioClip CloseBtnClip;
	public AudioClip ErrorClip;
	private UIInputPlaceHolder InheritCodePlaceHolder;
	private UIInputPlaceHolder InheritPasswordPlaceHolder;

	#endregion
	#region Methods

	void Awake()
	{
		UIEventListener.Get(InheritBtn).onClick				= OnInheritBtnClick;

		UIEventListener.Get(InputCloseBtn).onClick			= OnInputCloseBtnClick;
		UIEventListener.Get(InputOkBtn).onClick				= OnInputOkBtnClick;
		EventDelegate.Add (InheritCode.onSubmit, OnCodeSubmit);
		InheritCodePlaceHolder = InheritCode.gameObject.AddComponent<UIInputPlaceHolder>();
		// The placeholder hint is formatted from the same constants the checks use, so the hint
		// and the rule stay in step.
		InheritCodePlaceHolder.placeHolder = string.Format(StaticString.InheritCodeRule, InheritCodeCnt);

		EventDelegate.Add (InheritPassword.onSubmit, OnPasswordSubmit);
		InheritPasswordPlaceHolder = InheritPassword.gameObject.AddComponent<UIInputPlaceHolder>();
		InheritPasswordPlaceHolder.placeHolder = string.Format(StaticString.InheritPasswordRule, minPasswordCnt, maxPasswordCnt);

		UIEventListener.Get(AccountCloseBtn).onClick		= OnAccountCloseBtnClick;
		UIEventListener.Get(AccountOkBtn).onClick			= OnAccountOkBtnClick;

		NGUITools.SetActive(InputUI.cachedGameObject, false);
		NGUITools.SetActive(AccountCheckUI.cachedGameObject, false);
	}

	void Update()
	{
		// Example: a 10-character code with a 5-character password disables OK; a 6-character
		// password enables it. The state is recomputed every frame, so it follows each keystroke.
		string inheritCode		= InheritCode.value;
		string inheritPassword	= InheritPassword.value;
		bool isEnableBtn		= true;
		
		if(inheritCode == null || inheritCode.Length != InheritCodeCnt || inheritPassword == null
		   || inheritPassword.Length < minPasswordCnt || inheritPassword.Length > maxPasswordCnt)
		{
			isEnableBtn			= false;
		}
		Util.enableButton(InputOkBtn, isEnableBtn);
	}

	bool CheckInheritCode()
	{
		string inheritCode		= InheritCode.value;
		// An empty field fails silently. Only a non-empty value of the wrong length shows a
		// message.
		if(string.IsNullOrEmpty(inheritCode)){
			return false;
		}
			
		if(inheritCode.Length != InheritCodeCnt){
			CentralMsg.ShowMsg(string.Format(StaticString.InheritInvalidMessage, InheritCodeCnt), null);
			return false;
		}
		return true;
	}

	bool CheckInheritPassword()
	{
		string inheritPassword	= InheritPassword.value;
		if(string.IsNullOrEmpty(inheritPassword)){
			return false;
		}
		
		if(inheritPassword.Length < minPasswordCnt || inheritPassword.Length > maxPasswordCnt){
			CentralMsg.ShowMsg(string.Format(StaticString.InheritPasswordInvalidMessage, minPasswordCnt, maxPasswordCnt), null);
			return false;
		}
		return true;
	}
	
	//HACK: EnterKeyを押したときの対策
	private void OnCodeSubmit()
	{
		// Pressing Enter only runs the check so its message can appear. The result is discarded
		// and no request is sent.
		CheckInheritCode();
	}

	private void OnPasswordSubmit()
	{
		CheckInheritPassword();
	}

	void OnInheritBtnClick(GameObject g)
	{
		App.playSound(InheritBtnClip);
		NGUITools.SetActive(InputUI.cachedGameObject, true);
	}

	void OnInputCloseBtnClick(GameObject g)
	{
		App.playSound(CloseBtnClip);
		NGUITools.SetActive(InputUI.cachedGameObject, false);
		// Clearing the password makes the next Update disable OK, while the code is kept for the
		// next attempt.
		InheritPassword.value = string.Empty;
	}

	void OnInputOkBtnClick(GameObject g)
	{
		// The && short-circuits: when the code fails, the password check and its message are
		// skipped, so at most one message shows.
		if(CheckInheritCode() && CheckInheritPassword())
		{
			App.playSound(OKBtnClip);
			ServerProxy.getTransferAccInfo (InheritCode.value, InheritPassword.value, (result, data) => {
				switch (result)
				{
				case Result.OK:
					Dictionary<string, object> result_data = data as Dictionary<string, object>;
					object tmpObj;
					string name = string.Empty;
					int level = 0;
					if(result_data.TryGetValue ("name", out tmpObj ))
					{
						name = tmpObj.ToString();
					}

					if(result_data.TryGetValue ("level", out tmpObj ))
					{
						// Convert.ToInt32 accepts whichever boxed numeric type the response holds;
						// a boxed long 12, for example, becomes 12.
						level = Convert.ToInt32(tmpObj);
					}

					// A missing name or a level of 0 counts as failure and shows the generic fail
					// message. Otherwise the label reads, for example, "Hero LV-12".
					if( !string.IsNullOrEmpty(name) && level != 0)
					{
						InheritAccLbl.text = name + " LV-" + level;
						NGUITools.SetActive(InputUI.cachedGameObject, false);
						NGUITools.SetActive(AccountCheckUI.cachedGameObject, true);
					}
					else
					{
						CentralMsg.ShowMsg(string.Format(StaticString.InheritFailMessage), null);
					}
					break;
				case Result.ERR_INCORRECT_DATA:
					// ERR_INCORRECT_DATA is reported as a password error. Every other non-OK
					// result gets the generic failure text.
					CentralMsg.ShowMsg(string.Format(StaticString.InheritPasswordErrorMessage), null);
					break;
				default:
					CentralMsg.ShowMsg(string.Format(StaticString.InheritFailMessage), null);
					break;
				}
			});	
		}
		else
		{
			App.playSound(ErrorClip);
		}
	}
	
	void OnAccountCloseBtnClick(GameObject g)
	{
		App.playSound(CloseBtnClip);
		NGUITools.SetActive(AccountCheckUI.cachedGameObject, false);
		InheritPassword.value = string.Empty;
	}
	
	void OnAccountOkBtnClick(GameObject g)
	{
		App.playSound(OKBtnClip);

		// The transfer request is sent only from the confirm box's OK callback. Cancel passes
		// null, so nothing is sent.
		SimpleMsgBox.ShowMsg(StaticString.Static_InheritAccMsg,
		() => {
			// The code and password are read again here. They still hold the values checked
			// earlier, because only the close buttons clear the password.
			ServerProxy.setTransferAccInfo(Login.deviceToken, Login.deviceId, InheritCode.value, InheritPassword.value, (result, data) => {
				switch (result)
				{
				case Result.OK:
					CentralMsg.ShowMsg(string.Format(StaticString.InheritAccountSucceedMessage), null);
					NGUITools.SetActive(InputUI.cachedGameObject, false);
					break;
				case Result.ERR_INCORRECT_DATA:
					CentralMsg.ShowMsg(string.Format(StaticString.InheritPasswordErrorMessage), null);
					break;
				default:
					CentralMsg.ShowMsg(string.Format(StaticString.InheritFailMessage), null);
					break;
				}
			});
		}
		, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
	}
	#endregion
}
