/*
 * Lets the player set a password for an account transfer code, and shows the code and its
 * deadline. Create keeps one shared Instance, reuses it, and overwrites TransferCode and Deadline
 * on every call. Start then fills the labels through UpdateInheritCode. OK runs the deadline check
 * and both password checks in order; if all pass, the password goes to the server, and the
 * deadline it returns refreshes the labels. The copy button puts the shown code on the clipboard.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class InheritSettingView : MonoBehaviour
{
	/// <summary>
	/// Inclusive length bounds: passwords of 6 to 12 characters pass. The same values feed the
	/// placeholder text and the error message.
	/// </summary>
	const int minPasswordCnt = 6;
	const int maxPasswordCnt = 12;

	public UIInput PasswordInput;
	public UIInput ConfirmPasswordInput;
	public GameObject BtnOk;
	public UILabel InheritCodeLbl;
	public UILabel InheritSetupMsgLbl;

	public GameObject copyButton;

	private UIInputPlaceHolder PasswordPlaceHolder;
	private UIInputPlaceHolder ConfirmPasswordPlaceHolder;

	private string TransferCode = string.Empty;

	IView view;

	private static InheritSettingView Instance;
	private int Deadline;

	public static InheritSettingView Create(string setTransferCode, int setDeadline)
	{
		if(Instance == null)
		{
			GameObject root = GameObject.Find("UI Root");
			if (root == null)
			{
				Util.LogError("UI Root not found.");
				return null;
			}
			GameObject prefab = Resources.Load("UI/Menu/InheritSettingView") as GameObject; 
			if(prefab == null)
			{
				Util.LogError("could not load InheritSettingView prefab");
				return null;
			}
			GameObject go = NGUITools.AddChild(root, prefab);
			if(go == null)
			{
				Util.LogError("could not instantiate InheritSettingView");
				return null;
			}

			Instance = go.GetComponent<InheritSettingView>();

		}
		Instance.TransferCode = setTransferCode;
		Instance.Deadline = setDeadline;
		return Instance;
	}

	private void Awake()
	{
		EventDelegate.Add(PasswordInput.onSubmit, OnPasswordSumbit);
		EventDelegate.Add(ConfirmPasswordInput.onSubmit, OnCheckPasswordSumbit);
		UIEventListener.Get(BtnOk).onClick = OnOkClick;
		UIEventListener.Get(copyButton).onClick = onCopyClick;

		view = new View(gameObject, GlobalString.Text_InheritSetting);
		PasswordPlaceHolder = PasswordInput.gameObject.AddComponent<UIInputPlaceHolder>();
		PasswordPlaceHolder.placeHolder = string.Format(GlobalString.Text_InheritPasswordRule, minPasswordCnt, maxPasswordCnt);

		ConfirmPasswordPlaceHolder = ConfirmPasswordInput.gameObject.AddComponent<UIInputPlaceHolder>();
		ConfirmPasswordPlaceHolder.placeHolder = GlobalString.Text_ConfirmPasswordRule;
	}

	void Start()
	{
		UpdateInheritCode();
	}

	/// <summary>
	/// True once server time has reached the deadline. With a Deadline of 0 it is true whenever
	/// serverTime is zero or more.
	/// </summary>
	bool CheckDeadline()
	{
		return DataStore.serverTime >= Instance.Deadline;
	}

	void UpdateInheritCode()
	{
		InheritCodeLbl.text = Instance.TransferCode;
		// A positive deadline still ahead shows the success message with its date and disables OK.
		// One already passed shows the fail message. A deadline of zero or less clears the
		// message.
		if(Instance.Deadline > 0)
		{
			if(CheckDeadline())
			{
				InheritSetupMsgLbl.text = string.Format(GlobalString.InheritSetupFailMessage);
			}
			else
			{
				InheritSetupMsgLbl.text = string.Format(GlobalString.InheritSetupSucceedMessage, Util.longToDateTime(Deadline).ToString());
				Util.enableButton(BtnOk, false);
			}
		}
		else
		{
			InheritSetupMsgLbl.text = string.Empty;
		}
	}

	#region Password
	/// <summary>
	/// Empty input fails without a message; only a wrong length shows one.
	/// </summary>
	bool CheckPasswordInput()
	{
		string password = PasswordInput.value;

		if (string.IsNullOrEmpty(password))
		{
			return false;
		}
		if(password.Length < minPasswordCnt || password.Length > maxPasswordCnt)
		{
			CentralMsg.ShowMsg(string.Format(GlobalString.InheritPasswordInvalidMessage, minPasswordCnt, maxPasswordCnt));
			return false;
		}

		return true;
	}

	void OnPasswordSumbit()
	{
		CheckPasswordInput();
	}
	#endregion

	#region ConfirmPassword
	bool CheckConfirmPassowrdInput()
	{
		string confirmPassowrd = ConfirmPasswordInput.value;

		if(string.IsNullOrEmpty(confirmPassowrd))
		{
			return false;
		}
		// string.Equals compares ordinally, so case and every character must match.
		if(!confirmPassowrd.Equals(PasswordInput.value))
		{
			CentralMsg.ShowMsg(GlobalString.ConfirmPasswordIsDifference);
			return false;
		}

		return true;
	}

	void OnCheckPasswordSumbit()
	{
		CheckConfirmPassowrdInput();
	}
	#endregion

	void OnOkClick(GameObject g)
	{
		// The checks short-circuit in order, so a failed deadline check skips the password checks
		// and their messages. The error sound plays for any failure.
		if( CheckDeadline() && CheckPasswordInput() && CheckConfirmPassowrdInput())
		{//send to server
			App.playSound(AudioBox.instance.Btn03Sound);
			ServerProxy.setTransferSetting(PasswordInput.value, ( Result result, object data ) =>
			{
				if( result == Result.SUCCEEDED ) //succeed
				{
					Dictionary<string, object> dict = data as Dictionary<string, object>;
					object deadlineDate;
					// A success reply without a "deadline" key leaves the labels unchanged.
					// Convert.ToInt32 throws if the value does not fit in an int.
					if(dict.TryGetValue("deadline", out deadlineDate))
					{
						Deadline = Convert.ToInt32(deadlineDate);
						UpdateInheritCode();
					}
				}
			});
		}
		else
		{
			App.playSound(AudioBox.instance.Error01Sound);
		}
	}

	void onCopyClick(GameObject obj)
	{
		AlmeRexUtil.setClipboard(InheritCodeLbl.text);
	}
}
