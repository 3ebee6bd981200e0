/*
 * Offline implementation of IExploreRepository that rolls exploration results locally with
 * UnityEngine.Random and writes them straight into DataStore.player. The constructor fills a
 * level-keyed exp and coin table. Each StartExplore checks exploration points, adjusts the refill
 * timer through DecExploreAP, rolls a result tier that multiplies the table values, grants either
 * a random item or, failing that, possibly a quest stage ID, and reports it all through
 * OnExploreResult.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestExploreRepository : IExploreRepository
{
    /// <summary>
    /// Keys are player levels 0 to 99.
    /// </summary>
    Dictionary<int, ExploreExpCoin> exploreExpCoinTab = new Dictionary<int, ExploreExpCoin>();

    public TestExploreRepository()
    {
        LoadExpCoinTab();
    }

    public event Action<ExploreResultKind, ExploreExpCoin, ExploreItem, int> OnExploreResult;

    public event Action<int> OnUpdateExploreAp;

    void LoadQuestStageData()
    {

    }

    void LoadExpCoinTab()
    {
        for (int i = 0; i < 100; ++i)
        {
            // Exp and coin repeat every ten levels: level 23 gets 23 % 10 + 1 = 4 of each, level
            // 30 gets 1.
            exploreExpCoinTab.Add(i, new ExploreExpCoin
                {
                    Exp = i % 10 + 1,
                    Coin = i % 10 + 1
                });
        }
    }

    public void StartExplore()
    {
        if (GetExploreAP() <= 0)
        {
            return;
        }
        ExploreExpCoin expCoin;
        // A level with no table entry (100 or higher) ends the call without spending points or
        // raising any event.
        if (exploreExpCoinTab.TryGetValue((int)DataStore.player.Level, out expCoin))
        {
            DecExploreAP(1);

            // With factor 4 from a Super roll at level 23, the player gains 16 exp and 16 coins.
            ExploreResultKind exploreResultKind = RandomExploreKind();
            int factor = GetFactor(exploreResultKind);
            expCoin.Exp *= factor;
            DataStore.player.AddPlayerExp((uint)expCoin.Exp);
            expCoin.Coin *= factor;
            DataStore.player.AddGameCoin((uint)expCoin.Coin);
            ExploreItem exploreItem = null;
            int questID = 0;
            // A quest is rolled only when no item was granted, so one call yields an item, a quest
            // ID or neither.
            int itemID = RandomItem();
            if (itemID > 0)
            {
                exploreItem = new ExploreItem();
                exploreItem.item = itemID;
                exploreItem.amount = 1;
                DataStore.player.AddItem(itemID, 1);
            }
            else
            {
                questID = RandomQuest();
                if (questID > 0)
                {
                }
            }

            // Copying the delegate first means a handler removed between the null check and the
            // call cannot turn it null.
            var handler = OnExploreResult;
            if (handler != null)
            {
                handler(exploreResultKind, expCoin, exploreItem, questID);
            }
        }
    }

    ExploreResultKind RandomExploreKind()
    {
        // Range(0, 100) gives 0 to 99, so the tiers come out as 10% SuperBig, 15% Super, 25% Big
        // and 50% Regular.
        int x = UnityEngine.Random.Range(0, 100);
        if (x < 10)
        {
            return ExploreResultKind.SuperBig;
        }
        if (x < 25)
        {
            return ExploreResultKind.Super;
        }
        if (x < 50)
        {
            return ExploreResultKind.Big;
        }
        return ExploreResultKind.Regular;
    }

    int GetFactor(ExploreResultKind result)
    {
        switch (result)
        {
            case ExploreResultKind.SuperBig:
                return 8;
            case ExploreResultKind.Super:
                return 4;
            case ExploreResultKind.Big:
                return 2;
            default:
                return 1;
        }
    }

    public int GetExploreAP()
    {
        return DataStore.player.ExploreAP;
    }

    /// <summary>
    /// Does not change ExploreAP itself; it moves EPRefillTime. At full points the timer starts
    /// from the current server time, otherwise one more recovery interval is added to the running
    /// timer. notifyChanged follows, then OnUpdateExploreAp receives the current ExploreAP.
    /// </summary>
    void DecExploreAP(int count)
    {
        if (DataStore.player.ExploreAP == DataStore.player.MaxEP)
        {
            DataStore.player.EPRefillTime = DataStore.serverTime + DataStore.serverConfig.ExploreApRecoverTime;
        }
        else
        {
            DataStore.player.EPRefillTime += DataStore.serverConfig.ExploreApRecoverTime;
        }
        DataStore.player.notifyChanged();

        var handler = OnUpdateExploreAp;
        if (handler != null)
        {
            handler(DataStore.player.ExploreAP);
        }
    }

    int RandomItem()
    {
        // x runs 1 to 100, so x > 50 is a 50% chance. The foreach walks the dictionary to its (r +
        // 1)-th key; r = 0 returns the first key in enumeration order.
        int x = UnityEngine.Random.Range(0, 100) + 1;
        if (x > 50)
        {
            if (DataStore.itemData.Count > 0)
            {
                int r = UnityEngine.Random.Range(0, DataStore.itemData.Count);

                int i = 0;
                foreach (var key in DataStore.itemData)
                {
                    ++i;
                    if (i == r + 1)
                    {
                        return key.Key;
                    }
                }
            }
        }
        // 0 means no item; StartExplore treats only positive keys as items.
        return 0;
    }

    int RandomQuest()
    {
        int[] questIDs = {1001001, 1001002, 1001003, 1001004, 1001005};
        // Half the time one of the five listed IDs is picked, and the ID of the stage DataStore
        // returns for it is passed back.
        int x = UnityEngine.Random.Range(0, 100) + 1;
        if (x > 50)
        {
            if (questIDs.Length > 0)
            {
                int r = UnityEngine.Random.Range(0, questIDs.Length);

                return DataStore.GetQuestStageData(questIDs[r]).ID;
            }
        }
        return 0;
    }

    public uint GetPlayerLv()
    {
        return DataStore.player.Level;
    }

    public uint GetPlayerMaxSp()
    {
        return DataStore.player.MaxSP;
    }
}
