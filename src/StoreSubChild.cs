/*
 * Holds the UI widgets of one shop entry and forwards icon and button clicks to caller-set
 * callbacks, each passed mShopInfoData.
 */
using UnityEngine;

public class StoreSubChild : MonoBehaviour
{
    public UILabel NameLbl;
    public UILabel IntroLbl;
    public UILabel PriceLbl;
    public UISprite PriceSp;
    public UILabel CountLbl;
    public UISprite CountSp;
    public UILabel CanBuyNumLbl;
    public UIButton BtnComp;
    public UITexture IconSp;

    public GameObject CountObj;
    public GameObject IconObj;

    public System.Action<ShopInfoData> mBtnAct;
    public System.Action<ShopInfoData> mHintAct;

    public ShopInfoData mShopInfoData;

    void Awake()
    {
        // IconObj must be assigned before Awake runs, or the click hook cannot be attached.
        UIEventListener.Get(IconObj).onClick = DoHint;   
    }

    private void DoHint(GameObject obj)
    {
        if (mHintAct != null)
            mHintAct(mShopInfoData);
    }
    
    /// <summary>
    /// Public for binding to a button event; silently does nothing while mBtnAct is null.
    /// </summary>
    public void DoBtn()
    {
        if (mBtnAct != null)
            mBtnAct(mShopInfoData);
    }
    
}
