/*
 * Loads the stage's music and tile map, plus the map event text in Normal play state, then fills
 * the shared map data in MapPlayCommonDefine.StaticDatas with enemy, boss, elite and treasure
 * records taken from PlayDataMgr. LoadData runs a coroutine that fills the asset fields through a
 * CallbackGroup, so GetMapPrefab and GetSceneEventData return loaded assets only after its
 * callback fires. The Load methods walk map blocks in row-then-column order and take sequential
 * records, so block order decides which record each enemy or treasure receives. Rare treasure
 * spawns are ranked by weight before items are assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class MapPlayDataProvider : MonoBehaviour, IMapPlayDataProvider {
	private tk2dTileMap map;
	private TextAsset mapEventData;
	/// <summary>
	/// Position of the next NPC item to hand out; GetNpcTreasure advances it by one for each item
	/// it returns.
	/// </summary>
	private int npcTreasureIndex;

	public bool isTestScene { get { return false; } }

	public RoleData[] playerRoleDatas { get { return PlayDataMgr.Instance.GetPlayerRoleDatas(); } }
	public string sceneName { get { return "MapPlay"; } }
	public AudioClip bgm { get; private set; }

	/// <summary>
	/// Enemies, bosses and elites are filled on every call, while treasures are filled only in
	/// Normal state, the same state in which event data is loaded.
	/// </summary>
	public void SetupMapData()
	{
		LoadEnemy();
		LoadBoss();
		LoadEliteEnemy();

		if (MapPlayCommonDefine.StaticDatas.playState == MapPlayCommonDefine.MapPlayState.Normal)
		{
			// 获得宝藏
			LoadTreasure();
		}
	}

	public void LoadData(Action onCompleted)
	{
		App.startCoroutine(startLoading(onCompleted));
	}

	/// <summary>
	/// Music and map are always requested, the event table only in Normal state; onCompleted is
	/// triggered once the group's wait finishes.
	/// </summary>
	IEnumerator startLoading(Action onCompleted)
	{
		var stageData = MapPlayCommonDefine.StaticDatas.questStageData;
		CallbackGroup group = new CallbackGroup()
			.add<string, AudioClip>(AssetLoader.loadMusic, stageData.BGMusic, clip => bgm = clip)
			.add<string, tk2dTileMap>(AssetLoader.loadMap, stageData.StageData, m => map = m)
			;
		if (MapPlayCommonDefine.StaticDatas.playState == MapPlayCommonDefine.MapPlayState.Normal)
		{
			// 獲得場景的 event 表
			group.add<string, TextAsset>(AssetLoader.loadMapEvent, stageData.StageEvent, asset => mapEventData = asset);
		}
		// Steps the nested enumerator by hand so its yielded values pass through this coroutine.
		for (IEnumerator wait = AssetLoader.waitGroupComplete(group); wait.MoveNext(); )
			yield return wait.Current;

		Util.trigger(onCompleted);
	}

	public TextAsset GetSceneEventData()
	{
		// Outside Normal state this returns null even if loadMapEvent has stored event data.
		if (MapPlayCommonDefine.StaticDatas.playState == MapPlayCommonDefine.MapPlayState.Normal)
		{
			return mapEventData;
		}

		return null;
	}

	public GameObject GetMapPrefab()
	{
		if (map)
		{
			return map.gameObject;
		}
		return null;
	}

	public Sprite getRoleCutinSprite(string textureName)
	{
		return AssetLoader.getCachedCutinSprite(textureName);
	}

	void LoadEnemy()
	{
		uint rowNum = MapPlayCommonDefine.StaticDatas.oMapData.uiRowNum;
		uint colNum = MapPlayCommonDefine.StaticDatas.oMapData.uiColNum;
		for (int i = 0; i < rowNum; i++)
		{
			for (int j = 0; j < colNum; j++)
			{
				int enemyCount = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].enemys.Count;
				if (enemyCount <= 0)
					continue;

				// The front line gets the larger half: 5 enemies give (5+1)/2 = 3 front and 2
				// back, 4 give 2 and 2.
				int frontLineEnemyCount = (enemyCount + 1) / 2;

				// Boss
				if (MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].boss.Count > 0)
				{
					// A stage boss Position of 0 makes this 1, and the boss then takes one front
					// slot: 5 enemies give 2 front and 3 back, because the back count is taken
					// after the decrement.
					int bossPosition = MapPlayCommonDefine.StaticDatas.questStageData.Boss.Position + 1;
					if (bossPosition == 1)
					{
						frontLineEnemyCount--;
					}
				}

				// Shared across both loops, so front-line enemies fill the first list slots and
				// back-line enemies the rest.
				int enemyIndex = 0;

				// Normal Enemys
				int backLineEnemyCount = enemyCount - frontLineEnemyCount;
				for (int k = 0; k < frontLineEnemyCount; k++)
				{
					// Each call takes the next front-line record, so records are handed out in
					// block scan order.
					MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].enemys[enemyIndex].dataFromServer = PlayDataMgr.Instance.GetNextFrontLineEnemyData();
					MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].enemys[enemyIndex].lineMode = (int)MapPlayCommonDefine.enemyLineMode.MAP_PLAY_ENEMY_LINE_MODE_FRONT;
					enemyIndex++;
				}
				for (int k = 0; k < backLineEnemyCount; k++)
				{
					MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].enemys[enemyIndex].dataFromServer = PlayDataMgr.Instance.GetNextBackLineEnemyData();
					MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].enemys[enemyIndex].lineMode = (int)MapPlayCommonDefine.enemyLineMode.MAP_PLAY_ENEMY_LINE_MODE_BACK;
					enemyIndex++;
				}
			}
		}
	}

	void LoadBoss()
	{
		uint rowNum = MapPlayCommonDefine.StaticDatas.oMapData.uiRowNum;
		uint colNum = MapPlayCommonDefine.StaticDatas.oMapData.uiColNum;
		for (int i = 0; i < rowNum; i++)
		{
			for (int j = 0; j < colNum; j++)
			{
				for (int k = 0; k < MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].boss.Count; k++)
				{
					MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].boss[k].dataFromServer = PlayDataMgr.Instance.GetNextBossData();
					// Bosses store the stage's raw Position as lineMode rather than an
					// enemyLineMode value.
					MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].boss[k].lineMode = MapPlayCommonDefine.StaticDatas.questStageData.Boss.Position;
					MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].boss[k].isBoss = true;
				}
			}
		}
	}

	void LoadEliteEnemy()
	{
		uint rowNum = MapPlayCommonDefine.StaticDatas.oMapData.uiRowNum;
		uint colNum = MapPlayCommonDefine.StaticDatas.oMapData.uiColNum;
		for (int i = 0; i < rowNum; i++)
		{
			for (int j = 0; j < colNum; j++)
			{
				if (MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].eliteEnemys.Count > 0)
				{
					for (int k = 0; k < MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].eliteEnemys.Count; k++)
					{
						MapPlayCommonDefine.EnemyData ed = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[i, j].eliteEnemys[k];

						// Elite data is looked up by the enemy's own index; lineMode is set only
						// when that index lies within the stage's EliteEnemys and is otherwise
						// left as it was.
						ed.dataFromServer = PlayDataMgr.Instance.GetEliteEnemyData(ed.index);
						if (ed.index >= 0 && ed.index < MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys.Length)
						{
							ed.lineMode = (int)MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys[ed.index].Position;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// With 3 rare spawns and a rare item count of 1, the heaviest spawn gets the next rare item
	/// and the other two become Regular.
	/// </summary>
	void InitRareTreasures()
	{
		List<TreasureSpawn> rares = new List<TreasureSpawn>();
		foreach (TreasureSpawn spawn in MapPlayCommonDefine.StaticDatas.treasureSpawns)
		{
			if (spawn.Kind == TreasureKind.Rare)
			{
				rares.Add(spawn);
			}
		}
		// The negated comparison sorts by weight from highest to lowest.
		rares.Sort((a,b) => -a.Weight.CompareTo(b.Weight));

		PlayDataMgr inst = PlayDataMgr.Instance;
		int rareItemCount = inst.GetRareItemCount();

		for (int i = 0; i < rares.Count; ++i)
		{
			if (i < rareItemCount)
			{
				ItemGroup itemGroup = inst.GetNextRareItem();
				rares[i].ItemID = itemGroup.ID;
				rares[i].amount = itemGroup.Num;
			}
			else
			{
				rares[i].Kind = TreasureKind.Regular;
			}
		}

	}

	void LoadTreasure()
	{
		// Runs first so spawns downgraded to Regular receive a normal item in the loop below; rare
		// spawns that kept their kind fall to the default branch and keep their rare item.
		InitRareTreasures();

		for (int i = 0; i < MapPlayCommonDefine.StaticDatas.treasureSpawns.Count; i++)
		{
			TreasureSpawn ts = MapPlayCommonDefine.StaticDatas.treasureSpawns[i];

			switch (ts.Kind)
			{
			case TreasureKind.Regular:
				{
					ItemGroup itemGroup = PlayDataMgr.Instance.GetNextNormalItem();
					ts.ItemID = itemGroup.ID;
					ts.amount = itemGroup.Num;
				}
				break;
			case TreasureKind.NpcGet:
				{
					ItemGroup itemGroup = GetNpcTreasure();
					ts.ItemID = itemGroup.ID;
					ts.amount = itemGroup.Num;
				}
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Returns NPC items in list order, and an item group with ID and Num of 0 when there is no
	/// enter data, no item list, or the list is used up.
	/// </summary>
	ItemGroup GetNpcTreasure()
	{
		EnterStageData enterData = PlayDataMgr.Instance.getEnterStageData();
		ItemGroup itemGroup = new ItemGroup();
		itemGroup.ID = 0;
		itemGroup.Num = 0;

		if (enterData == null || enterData.MapNPCItems == null)
		{
			return itemGroup;
		}

		if (enterData.MapNPCItems.Count > 0 && npcTreasureIndex < enterData.MapNPCItems.Count && npcTreasureIndex >= 0)
		{
			return enterData.MapNPCItems[npcTreasureIndex++];
		}
		return itemGroup;
	}

	public void loadMap(string name, Action<tk2dTileMap> callback)
	{
		// Stores the map as well, so GetMapPrefab can return it, before passing it to the caller.
		AssetLoader.loadMap(name, m =>
		{
			map = m;
			Util.trigger(callback, m);
		});
	}

	public void loadMapEvent(string name, Action<TextAsset> callback)
	{
		// Stores the asset as well, so GetSceneEventData can return it in Normal state.
		AssetLoader.loadMapEvent(name, ta =>
		{
			mapEventData = ta;
			Util.trigger(callback, ta);
		});
	}
}
