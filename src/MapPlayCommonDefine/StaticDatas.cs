using System.Collections.Generic;
using UnityEngine;

namespace MapPlayCommonDefine
{
	/// <summary>
	/// The stage being played, kept across the MapPlay and Battle scenes: the stage table row, the
	/// map grid, the events read from the map's event file and where the party stands.
	/// </summary>
	public static class StaticDatas
	{
		// The small map is a fixed 9x9 pool, so every map grid has that size.
		public const uint MapRowNum = 9;
		public const uint MapColNum = 9;

		public static QuestStageData questStageData = new QuestStageData();
		public static MapData oMapData = NewMapData();
		public static MapPlayState playState = MapPlayState.None;
		public static Vector2 playerPosition;	// x: row, y: col
		public static int npcEventID = -1;	// NPC event left unfinished, -1 for none
		public static Dictionary<int, NpcEventData> npcEventDatas = new Dictionary<int, NpcEventData>();
		public static Dictionary<int, NpcEventData> triggerEventDatas = new Dictionary<int, NpcEventData>();
		public static List<Vector2> exitTriggers = new List<Vector2>();
		public static List<Vector2> marshs = new List<Vector2>();
		public static List<RollingBlock> rollingBlocks = new List<RollingBlock>();
		public static List<TreasureSpawn> treasureSpawns = new List<TreasureSpawn>();
		public static bool smallMapZoomIn;
		public static bool playStory;
		public static string SceneName;
		public static List<MercenaryData> mercenaryDatas = new List<MercenaryData>();

		/// <summary>
		/// Sets the stage to enter; its map starts fresh at the start block.
		/// </summary>
		public static void LoadStage(int stageID)
		{
			questStageData = DataStore.GetQuestStageData(stageID);
			playState = MapPlayState.Start;
		}

		/// <summary>
		/// Drops the map and its events. The stage row, play state, zoom and mercenaries stay.
		/// </summary>
		public static void Clear()
		{
			oMapData = NewMapData();
			playerPosition = Vector2.zero;
			npcEventID = -1;
			npcEventDatas.Clear();
			triggerEventDatas.Clear();
			exitTriggers.Clear();
			marshs.Clear();
			rollingBlocks.Clear();
			treasureSpawns.Clear();
		}

		static MapData NewMapData()
		{
			MapData data = new MapData();
			data.uiRowNum = MapRowNum;
			data.uiColNum = MapColNum;
			data.oMapBlocks = new MapBlockData[MapRowNum, MapColNum];
			for (int row = 0; row < MapRowNum; row++)
			{
				for (int col = 0; col < MapColNum; col++)
				{
					MapBlockData block = new MapBlockData();
					block.enemys = new List<EnemyData>();
					block.boss = new List<EnemyData>();
					block.eliteEnemys = new List<EnemyData>();
					block.storys = new List<StoryTrigger>();
					data.oMapBlocks[row, col] = block;
				}
			}
			return data;
		}
	}
}
