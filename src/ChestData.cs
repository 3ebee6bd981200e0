/// <summary>
/// Rolls or lists the rewards of a chest item. GetReward branches on Type. A lucky bag picks one
/// weighted entry through GetLuckyBag and RandomChest, and keeps re-rolling while the picked item
/// is itself an openable lucky bag. Any other type opens every entry through GetGiftBox, which
/// expands each entry one level through GetRecursiveBox. That method opens a nested openable chest
/// by scaling gift box counts or by rolling a lucky bag once per unit. Chest and item lookups go
/// through DataStore.
/// </summary>
public class ChestWeight
{
    public int ID;
    public int Weight;
    public int Num;
}

public class ChestData
{
    public int ID;
    public ChestType Type;
    /// <summary>
    /// 0=closed, 1=opened
    /// </summary>
    public byte Open;
    public int LockLevel;
    public ChestWeight[] SubData;

    public ItemGroup[] GetReward()
    {
        if (Type == ChestType.LuckyBag)
        {
            ItemGroup[] result = GetLuckyBag();
            // A null lookup means the rolled item is not a chest, so the loop below is skipped and
            // the item is returned.
            ChestData sub = DataStore.GetChestData(result[0].ID);
            byte count = 1;
            while (sub != null && sub.Open == 1 && sub.Type == ChestType.LuckyBag)
            {
                result = sub.GetLuckyBag();
                sub = DataStore.GetChestData(result[0].ID);
                count++;
                // On the tenth re-roll the chain stops, and the rolled ID is overwritten with -1
                // instead of returning an item.
                if (count > 10)
                {
                    UnityEngine.Debug.LogError("Chest lucky bag too much times! Original item ID=" + this.ID);
                    result[0].ID = -1;
                    break;
                }
            }
            return result;
        }
        else
        {
            return GetGiftBox();
        }
    }

    /// <summary>
    /// LuckyBag only Gacha ONE Chest.
    /// SubData[].Weight = rate.
    /// </summary>
    /// <returns></returns>
    public ItemGroup[] GetLuckyBag()
    {
        BetterList<ItemGroup> result = new BetterList<ItemGroup>();
        // RandomChest skips entries with ID 0, except when it falls back to index 0.
        int rnd = RandomChest();
        {
            ItemGroup ig = new ItemGroup();
            ig.ID = SubData[rnd].ID;
            ig.Num = SubData[rnd].Num;
            result.Add(ig);
        }
        return result.ToArray();
    }

    /// <summary>
    /// GiftBox opened all itemGroups at a time.
    /// SubData[].Weight not used.
    /// </summary>
    /// <returns></returns>
    public ItemGroup[] GetGiftBox()
    {
        BetterList<ItemGroup> result = new BetterList<ItemGroup>();
        for (int i = 0; i < SubData.Length; i++)
        {
            // Entries with ID 0 are skipped here, just as they are in RandomChest.
            if (SubData[i].ID == 0)
                continue;
            BetterList<ItemGroup> res = GetRecursiveBox(SubData[i].ID, SubData[i].Num);
            for (int j = 0; j < res.size; j++)
            {
                result.Add(res[j]);
            }
        }
        return result.ToArray();
    }

    /// 若抽到chest，則打開該箱子得到內容物，否則抽到item不做額外處理，因為本表格結構不允許巢狀結構，打開後不會是chest
    private BetterList<ItemGroup> GetRecursiveBox(int id, int num)
    {
        BetterList<ItemGroup> result = new BetterList<ItemGroup>();

        ItemData itemdata = DataStore.GetItemData(id);
        ItemGroup ig;
        // Only category 2 items are looked up as chests; any other item, or a chest whose Open is
        // not 1, falls through and is returned unchanged with its count.
        if (itemdata.Category == 2)
        {
            ChestData chest = DataStore.GetChestData(id);
            if (chest == null)
                return result;
            if (chest.Open == 1)
            {
                if (chest.Type == ChestType.GiftBox)
                {
                    for (int i = 0; i < chest.SubData.Length; i++)
                    {
                        ig = new ItemGroup();
                        ig.ID = chest.SubData[i].ID;
                        // Gift box contents scale by the outer count: opening 3 boxes whose entry
                        // has Num 2 gives 6.
                        ig.Num = chest.SubData[i].Num * num;
                        result.Add(ig);
                    }
                }
                else if (chest.Type == ChestType.LuckyBag)
                {
                    // A lucky bag rolls once per unit, so 3 bags give 3 separate picks, each with
                    // that entry's own Num.
                    for (int n = 0; n < num; n++)
                    {
                        int rnd = chest.RandomChest();
                        ig = new ItemGroup();
                        ig.ID = chest.SubData[rnd].ID;
                        ig.Num = chest.SubData[rnd].Num;
                        result.Add(ig);
                    }
                }
                return result;
            }
        }
        ig = new ItemGroup();
        ig.ID = id;
        ig.Num = num;
        result.Add(ig);
        return result;
    }

    /// <summary>
    /// Returns an index into SubData. With weights 3 and 1, roll falls in 1..4: values 1 to 3 pick
    /// index 0, and 4 picks index 1.
    /// </summary>
    public int RandomChest()
    {
        int total = 0;
        for (int i = 0; i < SubData.Length; i++)
        {
            if (SubData[i].ID == 0)
                continue;
            total += SubData[i].Weight;
        }
        // Roll lies in 1..total; if total is 0, Range(1, 1) returns 1, no weight matches, and
        // index 0 is returned.
        int roll = UnityEngine.Random.Range(1, total + 1);
        for (int i = 0; i < SubData.Length; i++)
        {
            if (SubData[i].ID == 0)
                continue;
            if (roll <= SubData[i].Weight)
                return i;
            roll -= SubData[i].Weight;
        }
        return 0;
    }
}
