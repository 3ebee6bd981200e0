/*
 * Source entry row whose button plays the click sound, then runs BtnAct if one is assigned.
 */
using UnityEngine;
using System;

public class ItemHintSourceObj : MonoBehaviour
{
    public UILabel NameLbl;
    public UIButton BtnComp;
    public System.Action BtnAct;

    /// <summary>
    /// 物件上挷定的按鈕事件
    /// </summary>
    public void DoBtn()
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        if (null != BtnAct) BtnAct.Invoke();
    }
}
