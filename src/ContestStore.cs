/*
 * Declares the coin shop enums and the repository contract a coin shop relies on. The repository
 * reports the shop's currency, item list, coin count and reset cost. Its load, buy and reset calls
 * each take an Action callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum CoinShopType
{
    CST_PVP_STORE = 1,
    CST_INFI_BT_STORE = 2,
}

public enum ContestKind
{
    PVP = 0,
    Trial = 1,
}

public enum CurrencyKind
{
    Game = 0,
    Store = 1,
    Pirate = 2,
    PvpCoin = 3,
    TrialCoin = 4,
}

public interface IContestStoreRepository
{
    CurrencyKind getShopCoinType();

    void RequireDataList(Action callback);

    List<CoinShopItemInfo> GetDataList();

    string GetCoinTextureString();

	int GetCoinCount();

    int GetResetCoin();

    void BuyItem(int Idx, CoinShopItemInfo data, Action callback);

    void ResetItem(Action callback);

    string NoEnoughCoinString();
}
