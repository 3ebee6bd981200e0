/*
 * One row of the gift list, holding the row's labels and icon and forwarding clicks to callbacks
 * the list presenter assigns. The send button plays a sound and passes Serial and mGiftData; the
 * icon passes only Serial, for a hint.
 */
using UnityEngine;
using System;

public class GiftListChild : MonoBehaviour
{
	public int dataIndex;
	public GameObject ChildObj;
	public int Serial;
	public UILabel NameLbl;
	public UILabel IntroLbl;
	public UILabel KindLbl;
	public UILabel NumLbl;
	public UITexture Icon;
	public UISprite FrameSp;
    public GameObject BtnObj;
    public GameObject IconObj;
	public Action<int, GiftData> BtnAct;
	public Action<int> HintAct;
	public GiftData mGiftData;

	// Use this for initialization
	void Awake ()
    {
		UIEventListener.Get(this.BtnObj).onClick = this.DoBtn;
		UIEventListener.Get(this.IconObj).onClick = this.DoHint;
	}

    void DoBtn(GameObject obj)
    {
        App.playSound( AudioBox.instance.Take01Sound );
        if (BtnAct !=null)
		{
			BtnAct(Serial, mGiftData);
		}
    }

	void DoHint(GameObject obj)
    {
		if (HintAct != null)
		{
			HintAct(Serial);
		}
	}
}
