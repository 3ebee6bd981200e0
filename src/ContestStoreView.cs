/*
 * Shows one contest coin store at a time. The static Create methods build the view from a prefab
 * under the UI Root, attach either the PVP or the Trial repository, and hand the Init coroutine to
 * a View. Init requests the item list and fills the slots, coin count and reset price before it
 * subscribes to slot clicks and the reset button. Buying and resetting check the balance locally,
 * ask the repository to contact the server, and refresh the affected labels once it reports
 * success. Because Instance is static, a second Create call returns the existing view instead of
 * building another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ContestStoreView : MonoBehaviour
{
    // export
    public List<ContestStoreItem> ItemList = null;
    public GameObject ResestItemBtn = null;
    public UISprite  ResetCoinIcon = null;
    public UILabel ResetCoinNumLbl = null;
    public UISprite NowCoinIcon = null;
    public UILabel NowCoinNumLbl = null;

    // member
    private IView view;
    private IContestStoreRepository repository;
    private static ContestStoreView Instance;

    public static ContestStoreView CreatePvpStoreView()
    {
        if (Instance == null)
        {       
            // 找UI_ROOT
            GameObject ui_root = GameObject.Find("UI Root");
            if (ui_root == null)
            {
                Util.LogError("UI Root not found.");
                return null;
            }

            // 生成 ContestStoreView
            GameObject prefab = Resources.Load("UI/Contest/ContestStoreView") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load ContestStoreView prefab");
                return null;
            }
            GameObject objUI = NGUITools.AddChild(ui_root, prefab);            

            // 建立UI Data倉庫
            Instance = objUI.GetComponent<ContestStoreView>();
            Instance.repository = new ContestStorePvpRepository();

            // 疊上浮動視窗繼承ChildView
            Instance.view = new View(Instance.gameObject, GlobalString.Button_ShopTag, null, Instance.Init());
        }
        return Instance;
    }

    public static ContestStoreView CreateTrialStoreView()
    {
        if (Instance == null)
        {
            // 找UI_ROOT
            GameObject ui_root = GameObject.Find("UI Root");
            if (ui_root == null)
            {
                Util.LogError("UI Root not found.");
                return null;
            }
            // 生成 ContestStoreView
            GameObject prefab = Resources.Load("UI/Contest/ContestStoreView") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load ContestStoreView prefab");
                return null;
            }
            GameObject objUI = NGUITools.AddChild(ui_root, prefab);

            // 建立UI Data倉庫
            Instance = objUI.GetComponent<ContestStoreView>();
            Instance.repository = new ContestStoreTrialRepository();

            // 疊上浮動視窗繼承ChildView
            Instance.view = new View(Instance.gameObject, GlobalString.Button_ShopTag, null, Instance.Init());
        }
        return Instance;
    }

    /// <summary>
    /// Clearing the static reference lets the next Create call build a fresh view.
    /// </summary>
    private void Destory()
    {
        ContestStoreView.Instance = null;
    }

    private IEnumerator Init()
    {
        // 詢問資料
        bool isGetData = false;
        repository.RequireDataList(delegate()
            {                
                UpdateItemList();
                UpdateNowCoinNum();
                UpdateResetBtn();
                isGetData = true;
            });
        // Waits one frame at a time until the repository callback sets isGetData. Both
        // repositories here call back synchronously, so the loop is passed at once. Listeners are
        // attached only after this first fill, so no click reaches a slot before it holds data.
        while (isGetData == false)
        {
            yield return null;
        }
        for (int i = 0; i < ItemList.Count; i++)
        {     
            // 監聽器
            ItemList[i].OnBtnAct += OnBuyItemAct;
            ItemList[i].OnInfoAct += OnItemInfoAct;
        }
               
        UIEventListener.Get(ResestItemBtn).onClick += OnResestBtnClick;
    }

    private void OnItemInfoAct(int ItemID)
    {
        // 顯示道具資訊
        ItemHintView.CreateShowDataByID(ItemID, 1, 0, null, false);
    }
    private void OnBuyItemAct(int Idx, CoinShopItemInfo data)
    {
        // The local check compares the balance with the item's Price. After a purchase only the
        // list and coin count are refreshed, not the reset button.
        if (repository.GetCoinCount() >= data.Price) // 貨幣足夠
        {
            // 購買Item
            repository.BuyItem(Idx, data, delegate()
            {
                App.playSound(AudioBox.instance.Buy01Sound);
                UpdateItemList();
                UpdateNowCoinNum();
                CentralMsg.ShowMsg(GlobalString.Text_BuySuccess);                
            });
            
        }
        else
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(repository.NoEnoughCoinString());
        }
    }

    private void OnResestBtnClick(GameObject obj)
    {
        // GetResetCoin is read again for the message box, so the price shown is recomputed from
        // the same daily counters.
        if (repository.GetCoinCount() >= repository.GetResetCoin())   // 貨幣足夠
        {
            CurrencyKind ResetCostKind = repository.getShopCoinType();
            SimpleMsgBox.ShowBuyMsg(GlobalString.Text_RestShopItemHint, repository.GetResetCoin(),
                delegate()
                {
                    repository.ResetItem(delegate()
                    {
                        UpdateItemList();
                        UpdateResetBtn();
                        UpdateNowCoinNum();
                    });
                }, null, string.Empty, string.Empty, ResetCostKind);
        }
        else
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(repository.NoEnoughCoinString());
        }
    }

    // 更新ItemList
    public void UpdateItemList()
    {
        // Slot i shows data[i]. Slots beyond the data count get null and are blanked by SetItem,
        // and items beyond the slot count are not shown. Example: 6 slots and 4 items leave slots
        // 4 and 5 empty.
        List<CoinShopItemInfo> data = repository.GetDataList();
        for (int i = 0; i < ItemList.Count; i++)
        {
            if (ItemList[i] == null) 
            {
                Util.LogError("ItemList null");
                continue;        
            }

            CoinShopItemInfo info = null;
            if (i < data.Count)
            {
                info = data[i];
            }            
            ItemList[i].SetItem(i, info);
        }
    }

    private void UpdateNowCoinNum()
    {
        // Only the icon is null-checked; the label is assumed present whenever the icon is.
        if (NowCoinIcon != null)
        {            
           NowCoinIcon.spriteName = repository.GetCoinTextureString();
           NowCoinNumLbl.text = repository.GetCoinCount().ToString();
        }
    }

    private void UpdateResetBtn()
    {
        if (ResetCoinIcon != null)
        {            
            ResetCoinIcon.spriteName = repository.GetCoinTextureString();
            ResetCoinNumLbl.text = repository.GetResetCoin().ToString();
        }
    }  
}
