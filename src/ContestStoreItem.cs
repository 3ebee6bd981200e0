/*
 * Drives one store slot. SetItem fills the icon, name, amount and price from a CoinShopItemInfo
 * and picks a gray, red or normal look. The two click handlers pass the slot on to whatever has
 * subscribed. ContestStoreView owns the slots, calls SetItem on each one, and listens to OnBtnAct
 * for buying and OnInfoAct for item details. Both events fire only while ItemInfo is set, so a
 * slot cleared with null data ignores clicks.
 */
using System;
using UnityEngine;

public class ContestStoreItem : MonoBehaviour
{
    // export

    public int ItemIdx = -1;
    public CoinShopItemInfo ItemInfo = null;

    public UITexture ItemSprite = null;
    public UISprite FrameSp = null;
    public GameObject BtnObj = null;
    public UISprite BtnIcon = null;
    public UILabel BtnNum = null;
    public UILabel ItemNameLbl = null;
    public UILabel ItemCntLbl = null;
    public UISprite Bg = null;

    public event Action<int> OnInfoAct = null;
    public event Action<int, CoinShopItemInfo> OnBtnAct = null;

    /// <summary>
    /// Holds the price label color read from the prefab in Awake. It is put back when the item is
    /// affordable after an earlier red state.
    /// </summary>
    private Color btnNumColor = Color.white;

    private void Awake()
    {
        btnNumColor = BtnNum.color;
        // Plain assignment replaces any onClick handler already on these objects rather than
        // adding to it.
        UIEventListener.Get(BtnObj).onClick = OnBtnClick;
        UIEventListener.Get(this.gameObject).onClick = OnInfoClick;
    }

    private void OnBtnClick ( GameObject obj )
    { 
        if (OnBtnAct != null && ItemInfo != null)
        {
            OnBtnAct(ItemIdx, ItemInfo);
        }
    }

    private void OnInfoClick(GameObject obj)
    {
        if (OnInfoAct != null && ItemInfo != null)
        {
            OnInfoAct(ItemInfo.ItemID);
        }
    }

    public void SetItem(int Index, CoinShopItemInfo data)
    {        
        // Grays or restores the icon, background and amount label, plus the button's non-label
        // widgets, and turns the button collider off or on. Labels inside the button are skipped
        // so the price text keeps its own color.
        Action<bool> grayAct = delegate (bool isEnable)
        {
            Color color = (isEnable) ? Color.white : Color.grey;
            ItemSprite.color = color;
            Bg.color = color;
            ItemCntLbl.color = color;
            BtnObj.collider.enabled = isEnable;
            Util.forEachComponent(BtnObj, delegate (UIWidget ui)
            {
                if (ui.GetComponent<UILabel>() != null)
                {
                    return;
                }
                ui.color = color;
            });
        };
        
        ItemIdx = Index;
        ItemInfo = data;             

        ItemSprite.mainTexture = null;
        CardDataController.SetFrame(eFrameSpKind.item, 0, FrameSp);
        // Each call first resets the slot to blank and disabled, so null data leaves an empty slot
        // that cannot be clicked.
        grayAct(false);
        ItemNameLbl.text = string.Empty;
        ItemCntLbl.text = string.Empty;
        BtnNum.text = string.Empty;

        if (ItemInfo != null)
        {
            // ItemID          
            CardDataController.SetItemTextureWithFrame(ItemInfo.ItemID, ItemSprite, FrameSp, ItemNameLbl);
            ItemCntLbl.text = ItemInfo.Amount.ToString();
            switch (ItemInfo.Currency)
            {
                case CurrencyKind.PvpCoin:
                    BtnIcon.spriteName = "Item_10504006";                   
                    break;
                case CurrencyKind.TrialCoin:
                    BtnIcon.spriteName = "Item_10504009";
                   
                    break;
            }
            // 商品數量
            int times = 0;
            CoinShopTimesInfo ts = null;
            // Purchase records are keyed by the shop row Index, not by ItemID. A record counts
            // only when its LastBuyDay equals today's server day of year, so purchases from an
            // earlier day read as zero.
            if (DataStore.player.CoinShopTimes.TryGetValue(ItemInfo.Index, out ts))
            {
                // 只判斷Day的前提為，每天最久為隔年同日比較，不會有大到隔年比較日期相同的情况(註:DateTime的DayOfYear為從1月1號為1計算到今天，一天為一週期) 
                if (ts.LastBuyDay == Util.longToDateTime(DataStore.serverTime).DayOfYear)
                {
                    times = ts.BuyTimes;
                }                
            }

            // 商品的購買狀態
            if (times > 0)
            {
                BtnNum.text = GlobalString.Text_AlreadyBought;
                grayAct(false);
            }
            else if (DataStore.NotEnoughMoney(ItemInfo.Currency, ItemInfo.Price))
            {                
                grayAct(true);
                BtnNum.text = ItemInfo.Price.ToString();
                BtnNum.color = Color.red;

            }
            else
            {        
                // The red set for short coins is reset here, so a reused slot shows its normal color.
                BtnNum.text = ItemInfo.Price.ToString();
                BtnNum.color = btnNumColor;
                grayAct(true);
                return;
            }
        }
    }
}
