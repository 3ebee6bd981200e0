using System;
using System.Collections.Generic;

/// <summary>
/// The stack of open screens. A pushed screen covers the one below, which is shown again when the
/// pushed one closes; MainUI follows the stack through OnPushView and OnPopView for the title bar
/// and the back button.
/// </summary>
public class ViewManager : Singleton<ViewManager>
{
    private readonly List<IView> views = new List<IView>();

    public Action<IView> OnPushView;
    public Action OnPopView;

    public int Count { get { return views.Count; } }

    public IView GetTopView()
    {
        return views.Count == 0 ? null : views[views.Count - 1];
    }

    public void PushView(IView view)
    {
        var top = GetTopView();
        if (top != null) {
            top.Active(false);
        }
        views.Add(view);
        OnPushView.trigger(view);
    }

    /// <summary>
    /// Takes a closed screen off the stack; when it was on top, the one below comes back.
    /// </summary>
    public void RemoveView(IView view)
    {
        bool wasTop = GetTopView() == view;
        if (!views.Remove(view)) {
            return;
        }
        if (wasTop) {
            OnPopView.trigger();
        }
    }

    /// <summary>
    /// Closes the screen on top.
    /// </summary>
    public void PopView()
    {
        var top = GetTopView();
        if (top != null) {
            top.Close();
        }
    }

    /// <summary>
    /// Destroys every open screen without bringing any back, as a page change does.
    /// </summary>
    public void Clear()
    {
        var all = views.ToArray();
        views.Clear();
        foreach (var view in all) {
            view.Destroy();
        }
    }
}
