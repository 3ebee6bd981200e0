/*
 * Shows a panel that lets a guest account be bound to a Facebook account. Create instantiates the
 * prefab under the UI root. Awake wires the bind button and calls updateUi, which draws the state
 * from Preferences.loginType. A click runs bindFacebook, which gets the Facebook id and name from
 * getFacebookAccount and then shows a confirm box. Its OK calls bindAccount, and on server success
 * the new login type is stored and updateUi runs again. The loading icon is turned on before the
 * Facebook query, and both the success and failure paths turn it off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class AccountBindingView : MonoBehaviour
{
    public GameObject checkMark;
    public GameObject bindFacebookButton;

    IView view;

    /// <summary>
    /// Logs and returns null when the UI root, the prefab or the instance is missing. Each call
    /// adds a new instance, since nothing here reuses an earlier one.
    /// </summary>
    public static AccountBindingView Create()
    {
        GameObject root = GameObject.Find("UI Root");
        if (root == null)
        {
            Util.LogError("UI Root not found.");
            return null;
        }
        GameObject prefab = Resources.Load("UI/Menu/AccountBindingView") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load AccountBindingView prefab");
            return null;
        }
        GameObject go = NGUITools.AddChild(root, prefab);
        if (go == null)
        {
            Util.LogError("could not instantiate AccountBindingView");
            return null;
        }
        return go.GetComponent<AccountBindingView>();
    }

    void Awake()
    {
        view = new View(gameObject, GlobalString.AccountBinding);
        UIEventListener.Get(bindFacebookButton).onClick = bindFacebook;
        updateUi();
    }

    /// <summary>
    /// Only the Guest and Facebook cases change anything; any other login type leaves the button as
    /// the prefab set it. For Facebook the check mark is reparented onto the button and placed 230
    /// units to the right of its centre.
    /// </summary>
    void updateUi()
    {
        switch (Preferences.loginType)
        {
            case (int)LoginType.Guest:
                Util.enableButton(bindFacebookButton, true);
                break;
            case (int)LoginType.Facebook:
                Util.enableButton(bindFacebookButton, false);
                checkMark.SetActive(true);
                checkMark.transform.parent = bindFacebookButton.transform;
                checkMark.transform.localPosition = new Vector3(230, 0, 0);
                break;
        }
    }

    /// <summary>
    /// The server callback always hides the loading icon and shows a message. loginType changes
    /// only on SUCCEEDED, so a failed bind leaves the guest state and the enabled button as they
    /// were.
    /// </summary>
    void bindAccount(LoginType type, string token, string rawId)
    {
        ServerProxy.accountBinding(type, token, rawId, (Result result) =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            string message = GlobalString.AccountBindingFailed;
            if (result == Result.SUCCEEDED)
            {
                message = GlobalString.AccountBindingSuccess;
                Preferences.loginType = (int)type;
                updateUi();
            }
            SimpleMsgBox.ShowMsg(message);
        });
    }

    void bindFacebook(GameObject obj)
    {
        // Clicks are ignored once the account is no longer a guest, so an already bound account
        // never starts a second bind.
        if (Preferences.loginType != (int)LoginType.Guest)
        {
            return;
        }
        LoadingTransition.ShowLoadingIcon(true);
        getFacebookAccount((id, name) =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            SimpleMsgBox.ShowMsg(string.Format(GlobalString.AccountBindingConfirmMessage, name), () =>
            {
                // The server receives both the hashed id and the raw Facebook id.
                bindAccount(LoginType.Facebook, Login.hashAccountId(id), id);
            }, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
        });
    }

    /// <summary>
    /// Works in stages by calling itself: it initialises the SDK if needed, then logs in if needed,
    /// then queries the name. Each stage re-enters from its async callback, so callback fires only
    /// after all three pass. Any failure goes to onBindFailed, and callback is then never called.
    /// </summary>
    void getFacebookAccount(Action<string, string> callback)
    {
        if (!FB.IsInitialized)
        {
            FB.Init(() =>
            {
                if (!FB.IsInitialized)
                {
                    onBindFailed();
                    return;
                }
                getFacebookAccount(callback);
            });
            return;
        }
        if (!FB.IsLoggedIn)
        {
            FB.Login(string.Empty, (FBResult result) =>
            {
                if (!FB.IsLoggedIn)
                {
                    onBindFailed();
                    return;
                }
                getFacebookAccount(callback);
            });
            return;
        }
        // A response with an error, text that does not parse to a dictionary, or no "name" key is
        // treated as a failed bind.
        FB.API("me?fields=name", Facebook.HttpMethod.GET, (FBResult result) =>
        {
            Dictionary<string, object> data = null;
            if (string.IsNullOrEmpty(result.Error))
            {
                data = Json.Deserialize(result.Text) as Dictionary<string, object>;
            }
            if (data == null)
            {
                Util.LogError("query facebook username failed");
                onBindFailed();
                return;
            }
            object temp;
            if (data.TryGetValue("name", out temp))
            {
                Util.trigger<string, string>(callback, FB.UserId, temp.ToString());
            }
            else
            {
                onBindFailed();
            }
        });
    }

    void onBindFailed()
    {
        LoadingTransition.ShowLoadingIcon(false);
        SimpleMsgBox.ShowMsg(GlobalString.AccountBindingFailed);
    }
}
