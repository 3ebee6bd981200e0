/*
 * Holds one picker row's widgets and serial, and forwards clicks on its select and hint buttons to
 * the actions the list assigns, passing Serial.
 */
using UnityEngine;
using System;

public class MaterialListChild : MonoBehaviour
{
    public GameObject ChildObj;
    public GameObject BtnObj;
    public GameObject HintObj;

    public UILabel Name;
    public UILabel Level;

    public UITexture IconSp;
    public UISprite FrameSp;
    public StarGroup RankGroup;
    public UILabel IconLv;

    public UILabel BtnLabel;

    public Action<int> BtnAct;
    public Action<int> HintAct;

    /// <summary>
    /// Stays -1 until MaterialList.SetChildInfo assigns a real serial.
    /// </summary>
    public int Serial = -1;

    private void Start()
    {
        UIEventListener.Get(BtnObj).onClick = DoBtn;
        UIEventListener.Get(HintObj).onClick = DoHint;
    }

    private void DoBtn(GameObject obj)
    {
        if (BtnAct != null)
            BtnAct(Serial);
    }

    private void DoHint(GameObject obj)
    {
        if (HintAct != null)
            HintAct(Serial);
    }

}
