/*
 * One row of the gift box list. It holds the widgets a caller fills in. The row button goes to Act
 * with the row's ID, and icon taps go to HintAct with a zero-based icon index.
 */
using System;
using UnityEngine;

/// <summary>
/// リスト：ひとつの情報を表示させる。
/// </summary>
public class GiftRewardChild : MonoBehaviour
{
    public int ID;
    public Action<int, GiftRewardChild> Act;
    public Action<int> HintAct;
    public UILabel Title;

    public UISprite BgFrameSp;
    public UITexture[] IconSp;
    public UISprite[] IconFrame;
    public UILabel[] IconName;
    public UILabel[] IconNum;
    public GameObject[] IconObj;

    public UIButton BtnComp;
    public UILabel BtnLbl;

    public UILabel NumInfo; //登録者数表示

    //-----------------------------------
    //-----------------------------------
	// Use this for initialization
	void Start () 
    {
	    for (int i=0;i<IconFrame.Length;i++)
        {
            // The count comes from IconFrame, so IconObj needs at least as many entries.
            UIEventListener.Get(IconObj[i]).onClick = DoHint;
        }
	}

    /// <summary>
    /// hint
    /// </summary>
    void DoHint(GameObject obj)
    {
        if (HintAct != null)
        {
            int id = 0;
            // Reads a one-based icon number from the fifth character of the tapped object's name,
            // so '2' calls HintAct(1); a non-digit ignores the tap, and a name shorter than five
            // characters makes Substring throw.
            if (!int.TryParse(obj.name.Substring(4, 1), out id)) return;
            HintAct(id-1);
        }
    }
    //-------------------------------------------------
    //-------------------------------------------------
    public void DoBtn()
    {
        if (Act != null)
        {
            // Passes the row itself as well as its ID, so the handler can update this row after a
            // claim.
            Act(ID,this);
        }
    }

}
