/// <summary>
/// Reads shop and VIP entries from the static DataStore tables into new lists each call, and
/// returns the two gacha costs from the constant table under keys 1 and 2.
/// </summary>
public class StoreRepository : IStoreRepository
{
    #region public function

    public System.Collections.Generic.List<ShopInfoData> GetShopInfoList()
    {
        System.Collections.Generic.List<ShopInfoData> shopInfoList = new System.Collections.Generic.List<ShopInfoData>();

        foreach (System.Collections.Generic.KeyValuePair<int, ShopInfoData> kvp in DataStore.shopInfoDataTab)
        {
            // Only entries whose Shelf is exactly 1 are kept.
            if (kvp.Value.Shelf == 1)
                shopInfoList.Add(kvp.Value);
        }

        // Orders by descending Idx: Idx 5, 2, 9 come out 9, 5, 2; equal Idx returns 0, and
        // List.Sort is unstable, so ties may swap.
        shopInfoList.Sort((a, b) =>
        {
            if (a.Idx > b.Idx)
                return -1;
            else if (a.Idx < b.Idx)
                return 1;

            return 0;
        });

        return shopInfoList;
    }

    public System.Collections.Generic.List<VIPTabData> GetVIPInfoData()
    {
        System.Collections.Generic.List<VIPTabData> vipInfoDataList = new System.Collections.Generic.List<VIPTabData>();
        
        // Copies every value, unfiltered and unsorted, in dictionary enumeration order.
        foreach (System.Collections.Generic.KeyValuePair<int, VIPTabData> kvp in DataStore.vipDataTab)
        {
            vipInfoDataList.Add(kvp.Value);
        }

        return vipInfoDataList;
    }
    public int GetGacha1Cost() { return DataStore.GetConstantTabData(1); }
    public int GetGacha2Cost() { return DataStore.GetConstantTabData(2); }
    #endregion
}
