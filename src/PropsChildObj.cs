/*
 * Backs one list row that reports clicks by an integer ID. Start adds NGUI click handlers: the
 * button plays a sound and then passes ID to BtnAct, and the icon passes ID to HintAct. The owner
 * sets ID and the callbacks, and either callback may be left null.
 */
using UnityEngine;
using System;

public class PropsChildObj : MonoBehaviour
{
    public int DataIndex;
    public GameObject ChildObj;

    //UI visible
    public UILabel NumLbl;
    public UILabel CategoryLbl;
    public UILabel NameLbl;
    public UILabel InfoLbl;
    public UILabel BtnLbl;
    public UnityEngine.GameObject BtnObj;
    public UnityEngine.GameObject IconObj;
    public UITexture IconSp;
    public UISprite FrameSp;

    //UI no visible
    public Action<int> BtnAct;
    public Action<int> HintAct;

    public int ID;

    void Start()
    {
        // Using += keeps any handlers already attached to the listener.
        UIEventListener.Get(BtnObj).onClick += DoBtn;
        UIEventListener.Get(IconObj).onClick += DoHint;
    }

    public void SetChildActive(bool isActive)
    {
        ChildObj.SetActive(isActive);
    }

    public void DoBtn(GameObject obj)
    {
        // The sound plays even when BtnAct is null.
        App.playSound(AudioBox.instance.Put01Sound);

        if (BtnAct != null)
        {
            BtnAct(ID);
        }
    }

    public void DoHint(GameObject obj)
    {
        if (HintAct != null)
        {
            HintAct(ID);
        }
    }
}
