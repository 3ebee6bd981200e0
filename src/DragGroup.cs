/*
 * A UI drag-and-drop item that passes its slot index to a callback when a drag starts. On release
 * it passes its drop position and index to another callback, then snaps back to its cached start
 * position. OriginPos must be read before the first release, or the item snaps to the zero vector.
 */
using System;
using UnityEngine;

public class DragGroup : UIDragDropItem
{

    private System.Action<UnityEngine.Vector3, int> ReleaseAct;
    private System.Action<int> DragStartAct;
    private int Index = -1;
    private UnityEngine.Vector3 mOriginPos = UnityEngine.Vector3.zero;
    private bool mIsInit = false;
    /// <summary>
    /// Captures localPosition on the first read and returns that cached value afterwards, even if
    /// the object has since moved.
    /// </summary>
    public UnityEngine.Vector3 OriginPos
    {
        get
        {
            if(!mIsInit)
            {
                mOriginPos = gameObject.transform.localPosition;
                mIsInit = true;
            }
            return mOriginPos;
        }
    }

    public void Init(int idx, System.Action<UnityEngine.Vector3, int> releaseact = null, System.Action<int> dragStartAct = null)
    {
        Index = idx;
        ReleaseAct = releaseact;
        DragStartAct = dragStartAct;
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        if(DragStartAct != null)
        {
            DragStartAct(Index);
        }
    }

    protected override void OnDragDropRelease(UnityEngine.GameObject surface)
    {
        base.OnDragDropRelease(surface);
        if(ReleaseAct != null)
        {
            ReleaseAct(gameObject.transform.localPosition, Index);
        }
        gameObject.transform.localPosition = mOriginPos;
    }
}
