/*
 * Backs one row of an item-disassembly list. Start wires NGUI clicks so that the check box sends
 * Info and this row to SelectAct, and the icon sends Info to HintAct. The owner fills Info, the
 * callbacks and the labels, then calls SetState to show or hide the check mark.
 */
using UnityEngine;
using System;

public class PropDisassembleObj : MonoBehaviour
{
    public int DataIndex;
    public GameObject ChildObj;

    public ItemInfo Info;
    //UI visible
    public UILabel Name;
    public UILabel Intro;
    public UILabel Category;
    public UITexture Icon;
    public UISprite FrameSp;
    public UILabel StackNum;

    public GameObject CheckObj;
    public GameObject IconObj;

    //UI no visible
    public UISprite CheckSp;
    public UISprite BgSp;

    public Action<ItemInfo, PropDisassembleObj> SelectAct;
    public Action<ItemInfo> HintAct;

    void Start()
    {
        // Plain assignment replaces any click handler already attached to these objects.
        UIEventListener.Get(CheckObj).onClick = ChangeSelectNum;
        UIEventListener.Get(IconObj).onClick = DoHint;
        CheckSp.gameObject.SetActive(false);
    }

    public void SetChildActive(bool isActive)
    {
        ChildObj.SetActive(isActive);
    }

    /// <summary>
    /// Any count above zero shows the check mark; zero or a negative count hides it.
    /// </summary>
    public void SetState(int num)
    {
        if (num>0)
        {
            CheckSp.gameObject.SetActive(true);
        }
        else
        {
            CheckSp.gameObject.SetActive(false);
        }
    }

    private void ChangeSelectNum(GameObject obj)
    {
        if(SelectAct!=null)
            SelectAct(Info,this);
    }

    private void DoHint(GameObject obj)
    {
        if(HintAct!=null)
            HintAct(Info);
    }
}
