/*
 * Manages a set of DragGroup slots. At Start it caches each slot's origin and registers its
 * callbacks. When a slot is dropped, it finds the first slot in array order whose origin lies
 * within ComponentRange of the drop point and calls ExchangeAct with that slot's index and the
 * dragged index.
 */
using System;
using UnityEngine;

public class DragRoot : MonoBehaviour
{

    public System.Action<int,int> ExchangeAct;
    public System.Action<int> DragStartAct;
    public UnityEngine.Vector2 ComponentRange = UnityEngine.Vector2.one;

    public DragGroup[] GroupAy;
    private UnityEngine.Vector3[] GroupPosAy;

    void Start ()
    {
        if(GroupAy == null)
        {
            return;
        }
        GroupPosAy = new UnityEngine.Vector3[GroupAy.Length];

        for (int i = 0; i < GroupAy.Length; i++)
        {
            GroupPosAy[i] = GroupAy[i].OriginPos;
            GroupAy[i].Init(i, ReleaseAct, DraggingAct);
        }
	}

    public void SetActive(int idx,bool isShow)
    {
        GroupAy[idx].gameObject.SetActive(isShow);
    }

    private void ReleaseAct(UnityEngine.Vector3 curPos, int curIdx)
    {
        for (int i = 0; i < GroupPosAy.Length; i++)
        {
            // Bounds are inclusive: with range (1, 1) and a slot at (100, 0), a drop at (100.5,
            // -0.8) matches. If nothing matches, no callback runs.
            if (curPos.x >= GroupPosAy[i].x - ComponentRange.x && curPos.x <= GroupPosAy[i].x + ComponentRange.x && 
                curPos.y >= GroupPosAy[i].y - ComponentRange.y && curPos.y <= GroupPosAy[i].y + ComponentRange.y)
            {
                if(ExchangeAct != null)
                {
                    ExchangeAct(i, curIdx);
                }
                break;
            }
        }
    }

    private void DraggingAct(int curIdx)
    {
        if(DragStartAct != null)
        {
            DragStartAct(curIdx);
        }
    }
}
