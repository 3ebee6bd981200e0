using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The Login scene: logs in to the login server, selects a game server (which reads /home), loads
/// the tables with their progress on screen, then changes to Main, where the tutorial chapter
/// that the player's newbie value names runs. A device that has never logged in waits for the
/// start button, so that an account can be taken over (InheritView) first.
/// </summary>
public class Login : MonoBehaviour
{
    /// <summary>
    /// The login server. A setting: the LOGIN_SERVER environment variable, else this machine.
    /// </summary>
    public static string loginServer = Environment.GetEnvironmentVariable("LOGIN_SERVER") ?? "http://127.0.0.1:8080";

    public static string deviceId = SystemInfo.deviceUniqueIdentifier;

    /// <summary>
    /// The fast login's account token: the device id, hashed as every account id sent to the server.
    /// </summary>
    public static string deviceToken { get { return hashAccountId(deviceId); } }

    public GameObject StartBtn;
    public UIProgressBar ProgressBar;
    public UILabel ProgressLbl;

    public static string hashAccountId(string id)
    {
        using (var sha = SHA1.Create()) {
            var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(id));
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
        }
    }

    void Start()
    {
        ServerProxy.provider = new RemoteServerProvider(loginServer);
        ProgressBar.value = 0f;
        ProgressLbl.text = string.Empty;
        UIEventListener.Get(StartBtn).onClick = (go) => {
            StartBtn.SetActive(false);
            login();
        };
        if (Preferences.loginType < 0) {
            StartBtn.SetActive(true);
        } else {
            StartBtn.SetActive(false);
            login();
        }
    }

    void login()
    {
        var type = Preferences.loginType == (int)LoginType.Facebook ? LoginType.Facebook : LoginType.Fast;
        if (type == LoginType.Facebook) {
            FB.Login("public_profile", (result) => {
                if (FB.IsLoggedIn) {
                    login(type, hashAccountId(FB.UserId), FB.UserId);
                } else {
                    retry(login);
                }
            });
        } else {
            login(type, deviceToken, deviceId);
        }
    }

    void login(LoginType type, string token, string rawId)
    {
        ServerProxy.login(type, token, rawId, (res, serverList) => {
            if (res == Result.ERR_HANDLED) {
                return;
            }
            if (res != Result.OK || serverList == null || serverList.Count == 0) {
                retry(login);
                return;
            }
            Preferences.loginType = (int)type;
            var server = serverList.Find(s => s.id == Preferences.lastServerIndex) ?? serverList[0];
            Preferences.lastServerIndex = server.id;
            selectGameServer(server.id);
        });
    }

    void selectGameServer(int serverId)
    {
        ServerProxy.selectGameServer(serverId, (res) => {
            if (res == Result.ERR_HANDLED) {
                return;
            }
            if (res != Result.OK) {
                retry(login);
                return;
            }
            loadDatas();
        });
    }

    void loadDatas()
    {
        DataStore.loadDatas((progress) => {
            ProgressBar.value = progress;
            ProgressLbl.text = Mathf.FloorToInt(progress * 100f) + "%";
        }, (ok) => {
            if (ok) {
                App.changeScene("Main", () => {
                    if (DataStore.player.BeInvitedList.Count > 0 || DataStore.player.BeMercenaryCount > 0) {
                        LoginNotificationUI.Create();
                    }
                    if (RemindManager.instance.CheckMonthCardEndingSoon(DataStore.player.SmallMonthCardInfo)) {
                        MonthCardRemindBuyUI.Create(eMonthCardKind.MC_SMALL);
                    } else if (RemindManager.instance.CheckMonthCardEndingSoon(DataStore.player.HugeMonthCardInfo)) {
                        MonthCardRemindBuyUI.Create(eMonthCardKind.MC_BIG);
                    }
                });
            } else {
                retry(loadDatas);
            }
        });
    }

    /// <summary>
    /// A failure the server or the connection reported already has its message; this asks to try
    /// again.
    /// </summary>
    void retry(Action action)
    {
        SimpleMsgBox.ShowMsg(StaticString.LoadingFailedMessage, action, null, SimpleMsgBox.eMsgStyle.MS_OK, string.Empty, StaticString.Retry);
    }
}
