/*
 * Plain data shapes for playing a map. MapData holds the grid size, the hero's start cell and a
 * two-dimensional array of MapBlockData. Each block carries its exit mask, open state, transport
 * and event targets, story index and trigger event ID. It also holds lists of enemies, bosses,
 * elite enemies and story triggers, and each enemy keeps its server data, block and equipment.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace MapPlayCommonDefine
{
	public class EnemyData
	{
		public EnemyDataFromServer dataFromServer;
		public bool isBoss;
		public Vector2 block;
		public int lineMode = 2;
		public List<ItemInfo> equipments = new List<ItemInfo>();
		public int index;
	};
	
	public class MapBlockData
	{
		public int iExits;
		public bool IsOpen;
		public TransportType TransType;
		public string TransMap;
		public string TransEventData;
		public Vector2 transBlock;
		public int StoryIndex;
		public int TriggerEventID;
		public ShortCutDirection shortCutStart;
		public ShortCutDirection shortCutEnd;
		// 一つのブロックの中で複数の敵がいることは可能
		public IList<EnemyData> enemys;
		public IList<EnemyData> boss;
		public IList<EnemyData> eliteEnemys;
		public IList<StoryTrigger> storys;
	}
	
	public class MapData
	{
		public uint uiRowNum;	// 行数
		public uint uiColNum;	// 列数
		public uint uiStartRow;	// 主人公の開始位置(X方向)
		public uint uiStartCol;	// 主人公の開始位置(Y方向)
		public MapBlockData[,] oMapBlocks;
	};
}
