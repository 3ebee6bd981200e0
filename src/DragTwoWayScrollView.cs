/*
 * Routes NGUI press and drag messages to one of two scroll views, choosing horizontal or vertical
 * from the first drag of each press and releasing that view when the press ends.
 */
using UnityEngine;

/// <summary>
/// HACK：
/// 
/// 横スクロールと縦スクロールを兼任させる仕組み
/// 
/// </summary>
public class DragTwoWayScrollView : MonoBehaviour
{
    public UIScrollView horizontalScrollView;
    public UIScrollView verticalScrollView;

    private UIScrollView scrollView;

    void OnPress (bool pressed)
    {
        if (!pressed && (bool)scrollView)
        {
            scrollView.Press (false);
            scrollView = null;
        }
    }

    void OnDrag (Vector2 delta)
    {
        if (!NGUITools.GetActive (this)) return;

        if (null == scrollView)
        {
            // Equal movement on both axes picks the vertical view.
            scrollView = Mathf.Abs (delta.x) > Mathf.Abs (delta.y)
			? horizontalScrollView : verticalScrollView; 

            if ((bool)scrollView)	scrollView.Press (true);
        }

        if ((bool)scrollView)	scrollView.Drag ();
    }
}
