/*
 * Wires a product row's button so that a click plays the buy sound and passes this row's
 * PurchaseProductInfo to the callback the owner assigned; with no callback set, the click only
 * plays the sound.
 */
using UnityEngine;
using System;

public class SavePointChild : MonoBehaviour
{
    public UILabel PriceLbl;        //商品價格
    public UISprite PriceSp;
    public UILabel BonusLbl;         //紅字多XX顆
    public UISprite BonusSp;
    public UILabel CostLbl;         //花費XX
    public UILabel InfoLbl;
    public GameObject BtnObj;

    public Action<PurchaseProductInfo> mBtnAct;
    public PurchaseProductInfo mChargeTabData;

    void Awake()
    {
        UIEventListener.Get(BtnObj).onClick = DoBtn;
    }

    void DoBtn(GameObject obj)
    {
        App.playSound(AudioBox.instance.Buy01Sound);
        if (mBtnAct != null)
            mBtnAct(mChargeTabData);
    }
}
