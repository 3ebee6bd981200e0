/*
 * Map event data keyed either by event ID or by grid row and column: NPC events, talk text, exits,
 * treasures, enemies, story and trigger IDs, marsh points, guide text and item grants.
 * RemoveTreasure reports its outcome as a bool.
 */
using System.Collections.Generic;
using UnityEngine;

public interface INpcEventRepository
{
    NpcEventData GetNpcEventData(int id);
    void RemoveEvent(int id);
    string GetTalkData(int talkID);
    void SetExit(int row, int col, int exit);
    void AddItem(int itemID, int quantity);
    bool HaveEnemy(int row, int col);

    MapPlayCommonDefine.MapBlockData GetMapBlockData(int row, int col);

    ItemGroup GetTreasure(int row, int col);
    bool RemoveTreasure(int row, int col);
    int GetStoryID(int row, int col);
    int GetTriggerEvent(int row, int col);
    NpcEventData GetTriggerEventData(int id);
    IList<TreasureSpawn> GetTreasures();
    IList<Vector2> GetMarshs();

    IDictionary<int, NpcEventData> GetNpcEventDatas();

    string GetGuideDescription(int id);
}
