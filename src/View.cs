using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A screen on the view stack. It is pushed when made; its preload runs before it is shown, and
/// OnShow fires each time it is shown. Back goes to the OnBack handlers when there are any, and
/// closes the screen otherwise. The title bar and the small buttons belong to MainUI, when there is
/// one.
/// </summary>
public class View : IView
{
    private readonly GameObject gameObject;
    private readonly MonoBehaviour parent;
    private string title;

    public bool IsLoading { get; set; }

    public event Action OnShow;
    public event Action OnBack;

    public View(GameObject gameObject, string title = "", Action OnShow = null, IEnumerator preload = null)
    {
        this.gameObject = gameObject;
        this.title = title ?? string.Empty;
        this.parent = gameObject.GetComponent<MonoBehaviour>();
        if (OnShow != null) {
            this.OnShow += OnShow;
        }
        IsLoading = true;
        ViewManager.instance.PushView(this);
        App.startCoroutine(load(preload));
    }

    /// <summary>
    /// Waits a frame, so that the maker can subscribe to OnShow, or runs the preload to its end.
    /// </summary>
    private IEnumerator load(IEnumerator preload)
    {
        yield return preload;
        IsLoading = false;
        if (gameObject != null && ViewManager.instance.GetTopView() == this) {
            Show();
        }
    }

    public void Show()
    {
        Active(true);
        OnShow.trigger();
    }

    public void Back()
    {
        if (OnBack != null) {
            OnBack();
        } else {
            Close();
        }
    }

    public void Close()
    {
        Destroy();
        ViewManager.instance.RemoveView(this);
    }

    public void Destroy()
    {
        if (gameObject != null) {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    public void Active(bool b)
    {
        if (gameObject != null) {
            gameObject.SetActive(b);
        }
    }

    public void HideBackTitle(Action callback = null)
    {
        if (MainUI.instance != null) {
            MainUI.HideBackTitle(callback);
        } else {
            callback.trigger();
        }
    }

    public void ShowBackTitle(string title = "")
    {
        // The title shown is the one the bar shows again when the screen comes back on top.
        if (!string.IsNullOrEmpty(title)) {
            this.title = title;
        }
        if (MainUI.instance != null) {
            MainUI.ShowBackTitle(title);
        }
    }

    public void ShowSmallBtn(bool show)
    {
        if (MainUI.instance != null) {
            MainUI.ShowSmallBtn(show);
        }
    }

    public string GetTitle()
    {
        return title;
    }

    public MonoBehaviour GetParent()
    {
        return parent;
    }
}
