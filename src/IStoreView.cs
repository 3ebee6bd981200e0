/*
 * Store screen with egg, shop and save-point pages. It raises show, tab, purchase, purchase-hint,
 * charge and gacha events, and is fed page data, VIP rows, egg labels and banners. SetGoToCharge
 * and IsGoToCharge form a set and get pair for one bool flag.
 */
using System;
using System.Collections.Generic;

public interface IStoreView
{
    event Action OnShow;
    event Action OnEggSubUIActiveAct;
    event Action<StoreTabKind> OnChangeTab;
    event Action<ShopInfoData> OnPurchase;
    event Action<ShopInfoData> OnPurchaseHint; /* 跟server索取跳轉至該筆交易的訊息 */
    event Action<PurchaseProductInfo> OnCharge; /* 跳轉至該筆交易 */
    event Action<int> OnEggGacha;

    void SetUIActive(bool isActive);
    void CloseUI();
    void ChangeBackground(string filename);
    void SetGachaNumIcon(int num);
    void ShowPageEgg();
    void ShowPageShop();
    void ShowPageSavePoint();

    // StorePage
    void SetStorePageInfo(List<ShopInfoData> shopDataList);
    void SetFirstSaveTabObj(bool isActive);
    /// <summary>
    /// Takes a first-charge flag and a VIP-open flag together.
    /// </summary>
    void SetSavePointPageInfo(bool firstchargeAcive, bool isVipOpen);
    void CreateSavePointChild(List<PurchaseProductInfo> chargeTabData);
    void CreateVIPChild(List<VIPTabData> vipTabData);
    void RenewSavePointChild();
    /// <summary>
    /// Addresses one store child by index.
    /// </summary>
    void ResetStoreSubChildSub(int idx);
    void RenewStoreChild();
    void SetFirstChargeGift();

    // EggPage
    void SetEggSelectCost1Lbl(string str);
    void SetEggSelectCost2Lbl(string str);
    void SetEggInfo1Lbl(string str);
    void SetEggInfo2Lbl(string str);
    void SetOwnNumLbl(string str);
    void SetFirstGachaLbl(bool isActive);
    void SetGachaBanner();

    void SetGoToCharge(bool goToCharge);
    bool IsGoToCharge();
}
