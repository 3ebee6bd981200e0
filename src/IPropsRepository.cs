/*
 * Bag data and actions: item, material and sell lists, card and equipment lists filtered by a
 * BagFilterSelection plus a parameter index, and refine, level-up, card-sell and stage requests
 * that report results through callbacks.
 */
using System;
using System.Collections.Generic;

public interface IPropsRepository
{
    List<ItemInfo> GetPropDataList();
    List<ItemInfo> GetMaterialDataList();
    List<ItemInfo> GetSellDataList();

    List<CardInfo> GetCardList(BagFilterSelection curFilterKind, int curFilterParamIdx);
    List<ItemInfo> GetCardMaterialList(BagFilterSelection curFilterKind, int curFilterParamIdx);
    List<CardInfo> GetCardSellList(BagFilterSelection curFilterKind, int curFilterParamIdx);

    List<ItemInfo> GetEquipList(BagFilterSelection curFilterKind, int curFilterParamIdx);
    List<ItemInfo> GetEquipMaterialList(BagFilterSelection curFilterKind, int curFilterParamIdx);
    List<ItemInfo> GetEquipSellList(BagFilterSelection curFilterKind, int curFilterParamIdx);
    /// <summary>
    /// Lists equipment for one card and a slot given by partIdx.
    /// </summary>
    List<ItemInfo> GetEquipListData(CardInfo info, int partIdx);

    /// <summary>
    /// Refine is the only request here with separate success and failure callbacks.
    /// </summary>
    void SetEquipmentRefine(int serial, int materialserial, Action SuccessAct, Action failureAct);
    void SetEquipmentRefineSp(int serial, Action act);
    void SetEquipmentLvUp(int serial, bool auto, Action<int, ushort[]> act);

    void SetCardSellServerProxy(int[] cardSerialAy, Action<ItemGroup[]> act);

    void OpenStage(CardInfo cardinfo, int launched, Action goToStageAct);

    void CreateStageDetailView(CardInfo cardinfo);
}
