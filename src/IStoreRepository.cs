/*
 * Supplies shop and VIP tab data and the two gacha costs.
 */
using System.Collections.Generic;

public interface IStoreRepository
{
    List<ShopInfoData> GetShopInfoList();
    List<VIPTabData> GetVIPInfoData();
    int GetGacha1Cost();
    int GetGacha2Cost();
}
