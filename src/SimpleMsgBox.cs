using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A modal message box over every scene. Each message gets its own box; a box closes when one of
/// its buttons is clicked, and then runs that button's action.
/// </summary>
public class SimpleMsgBox : MonoBehaviour
{
    public enum eMsgStyle
    {
        MS_OK,
        MS_OK_CANCEL,
    }

    public UILabel MsgLbl;
    public GameObject OkBtn;
    public UILabel OkLbl;
    public GameObject CancelBtn;
    public UILabel CancelLbl;
    public PriceComponent Cost;

    private static readonly List<SimpleMsgBox> shown = new List<SimpleMsgBox>();

    private Action okAction;
    private Action cancelAction;

    public static bool IsShow { get { return shown.Count > 0; } }

    /// <summary>
    /// The cancel button goes with cancelAction and cancelLabel, the OK button with okAction and
    /// okLabel; an empty label keeps the button's usual text.
    /// </summary>
    public static void ShowMsg(object msg, Action okAction = null, Action cancelAction = null, eMsgStyle style = eMsgStyle.MS_OK, string cancelLabel = "", string okLabel = "", bool playSound = true)
    {
        var box = create();
        box.okAction = okAction;
        box.cancelAction = cancelAction;
        box.MsgLbl.text = Convert.ToString(msg);
        box.OkLbl.text = string.IsNullOrEmpty(okLabel) ? StaticString.Ok : okLabel;
        box.CancelLbl.text = string.IsNullOrEmpty(cancelLabel) ? StaticString.Cancel : cancelLabel;
        box.CancelBtn.SetActive(style == eMsgStyle.MS_OK_CANCEL);
        box.Cost.gameObject.SetActive(false);
        if (playSound && AudioBox.instance != null) {
            App.playSound(AudioBox.instance.Check01Sound);
        }
    }

    /// <summary>
    /// Tells the player why a server call failed; a failure already handled shows nothing.
    /// </summary>
    public static void ShowMsg(Result result)
    {
        if (result == Result.ERR_HANDLED) {
            return;
        }
        ShowMsg(string.Format(StaticString.ServerError, (int)result));
    }

    /// <summary>
    /// Asks to confirm a purchase, showing what it costs.
    /// </summary>
    public static void ShowBuyMsg(string msg, int cost, Action okAction, Action cancelAction, string cancelLabel, string okLabel, CurrencyKind kind)
    {
        ShowMsg(msg, okAction, cancelAction, eMsgStyle.MS_OK_CANCEL, cancelLabel, okLabel);
        var box = shown[shown.Count - 1];
        box.Cost.gameObject.SetActive(true);
        box.Cost.Price = cost;
        box.Cost.Currency = kind;
    }

    /// <summary>
    /// Closes the box on top without running its actions.
    /// </summary>
    public static void HideMsgBox()
    {
        if (shown.Count > 0) {
            shown[shown.Count - 1].close(null);
        }
    }

    private static SimpleMsgBox create()
    {
        var go = LoadingTransition.createMessageBox(Resources.Load<GameObject>("UI/Common/SimpleMsgBox"));
        go.name = "SimpleMsgBox";
        var box = go.GetComponent<SimpleMsgBox>();
        shown.Add(box);
        UIEventListener.Get(box.OkBtn).onClick = (g) => box.close(box.okAction);
        UIEventListener.Get(box.CancelBtn).onClick = (g) => box.close(box.cancelAction);
        return box;
    }

    private void close(Action action)
    {
        shown.Remove(this);
        Destroy(gameObject);
        action.trigger();
    }

    void OnDestroy()
    {
        shown.Remove(this);
    }
}
