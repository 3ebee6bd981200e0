/*
 * Runs the events of a dungeon map: NPC event chains, tile trigger events, stories, transports,
 * rolling roads, treasures and enemy encounters. The view and guide callbacks drive ExecuteEvent,
 * which steps through the active NpcEventData's list of INpcEventType steps; each step's OnEnd
 * calls ExecuteEvent again until the index passes the end. CheckSceneEvent is the per-tile entry
 * point: an optional story, then a transport prompt, a rolling road, the tile's trigger event and,
 * once that finishes, an enemy check. NpcEventRepository reads and writes the shared StaticDatas
 * map, event and treasure tables behind INpcEventRepository. While isBattle is set, event steps
 * are blocked until resetNpcEvent clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MapPlayCommonDefine;

/// <summary>
/// Only one event is active at a time, held in npcEventData and npcEventTypes; npcEventID and
/// isTriggerEvent record where it came from.
/// </summary>
public class NpcEventPresenter
{
	public Action<MapBlockData> OnTransport = null;
	public Action<int, int, MapBlockData> OnEnemy = null;
	public Action<eMAP_DIR_DEFINE> OnRollingRoad = null;
	public Action OnBattleEvent = null;
	private INpcEventView mView = null;
	private IGuideView guideView = null;
	private INpcEventRepository repository = null;
	private IList<INpcEventType> npcEventTypes = new List<INpcEventType>();
	/// <summary>
	/// NoEvent marks "no NPC event in progress" in StaticDatas.npcEventID. It is also the rewind
	/// index, so the next increment lands on step 0.
	/// </summary>
	private const int NoEvent = -1;
	private int npcEventID = 0;
	private NpcEventData npcEventData = null;
	private GameObject trigger = null;
	/// <summary>
	/// True when the active event came from a map tile rather than an NPC object. Such events leave
	/// trigger untouched when they end.
	/// </summary>
	private bool isTriggerEvent = false;
	private int mapRow = 0;
	private int mapCol = 0;
	private MapBlockData mapBlock = null;
	/// <summary>
	/// While set, ExecuteEvent does nothing, and any onEnd it was given is not called either.
	/// </summary>
	private bool isBattle = false;
	private bool playStory = true;
	public bool canPlaySound = false;

	public NpcEventPresenter(INpcEventView view, IGuideView guideView, INpcEventRepository repository)
	{
		mView = view;
		mView.OnSceneEvent += ExecuteEvent;
		mView.OnNpcEventTrigger += triggerEvent;
		mView.OnOpenTreasure += OpenTreasure;
		this.guideView = guideView;
		this.guideView.OnSceneEvent += ExecuteEvent;
		this.repository = repository;

		canPlaySound = false;
		isBattle = false;

		InitNpcEvent();
		InitTreasure();
		InitMarsh();
		// Stories play only while the current quest stage is still uncleared.
		playStory = !DataStore.player.HadClearedStage(StaticDatas.questStageData.ID);
		App.startCoroutine(loadEffect());
	}

	public void resetNpcEvent()
	{
		canPlaySound = false;
		isBattle = false;
		// The map was only hidden for the battle, so its triggers are still there.
		InitNpcEvent(false);
	}

	/// <summary>
	/// Waits until both map effects are loaded; the loaded objects are not kept here.
	/// </summary>
	private static IEnumerator loadEffect()
	{
		CallbackGroup group = new CallbackGroup();

		group.add<string, GameObject>(AssetLoader.loadEffect, EffectManager.fX_Overstar_map_01Name, obj=>obj);
		group.add<string, GameObject>(AssetLoader.loadEffect, EffectManager.fX_Overstar_map_02Name, obj=>obj);
		IEnumerator wait = AssetLoader.waitGroupComplete(group);
		while (wait.MoveNext())
			yield return wait.Current;
	}
	
	/// <summary>
	/// Missing data counts as finished, so ExecuteEvent takes its cleanup path.
	/// </summary>
	private bool IsEventEnd()
	{
		if(npcEventData == null || npcEventData.npcEvents == null)
			return true;
		return npcEventData.EventIndex >= npcEventTypes.Count;
	}
	
	/// <summary>
	/// Pass createTriggers as false when the trigger objects already exist on the map.
	/// </summary>
	private void InitNpcEvent(bool createTriggers = true)
	{
		var npcEventDatas = repository.GetNpcEventDatas();
		if (npcEventDatas != null)
		{
			foreach(var pair in npcEventDatas)
			{
				// A non-repeating event already run to the end is replayed instantly with no
				// trigger, to restore its lasting effects on reload; any other event gets a
				// trigger object on a map made anew.
				if(pair.Value.repeat == false && pair.Value.EventIndex >= pair.Value.EventDatas.Count)
				{
					for(int i = 0; i < pair.Value.EventDatas.Count; ++i)
					{
						INpcEventType type = NpcEventCreator.Create(pair.Value.EventDatas[i]);
						if(type != null)
							type.Execute(mView, guideView, repository, this);
					}
				}
				else if(createTriggers)
					mView.CreateNpcEventTrigger(pair.Key, pair.Value);
			}
			mView.SetMessage(string.Empty, true);
		}
	}

	private void InitTreasure()
	{
		mView.CreateTreasures(repository.GetTreasures());
	}

	private void InitMarsh()
	{
		var data = repository.GetMarshs();
		if(data.Count > 0)
		{
			for(int i = 0; i < data.Count; ++i)
			{
				mView.CreateMarsh(data[i]);
			}
		}
	}
	
	/// <summary>
	/// Advances the active event by one step. Example with three steps and EventIndex at -1: the
	/// calls move it to 0, 1 and 2, running each step, and the fourth call reaches 3 &gt;= 3, ends
	/// the event and runs onEnd.
	/// </summary>
	private void ExecuteEvent(Action onEnd = null)
	{
		if(isBattle)
			return;
		if(npcEventData == null)
		{
			if(onEnd != null)
				onEnd();
			return;
		}
		npcEventData.EventIndex++;
		bool eventEnd = IsEventEnd();

		if (eventEnd) {
			// Clearing this stops CheckSceneEvent from resuming the event.
			StaticDatas.npcEventID = NoEvent;
			if (npcEventData != null) {
				if (npcEventData.repeat) {
					// Repeat events rewind, and NPC events re-enable their trigger so they can fire again.
					npcEventData.EventIndex = NoEvent;
					if (!isTriggerEvent)
						trigger.collider.enabled = true;
				}
				else if (!isTriggerEvent) {
					// Non-repeating NPC events are marked past the end in the repository and their
					// trigger object is destroyed.
					repository.RemoveEvent (npcEventID);
					UnityEngine.Object.Destroy (trigger);
				}
			}

			// Hands control back to the map: the player is tracked again, event colliders go off
			// and map colliders come back on.
			mView.TrackPlayer (true);
			mView.SetMessage (string.Empty, true);
			mView.SetColliderEnabled (false);
			mView.SetMapColliderEnabled (true);
			guideView.Show (false, null);
			if (onEnd != null)
				onEnd ();
		}
		else
		{
			// Guards against an index still below zero, for example a non-repeating event whose
			// stored index was not rewound.
			if(npcEventData.EventIndex >= 0 && npcEventData.EventIndex < npcEventTypes.Count)
			{
				canPlaySound = true;
				// The step's OnEnd re-enters ExecuteEvent, which is how the chain advances without
				// a loop.
				npcEventTypes[npcEventData.EventIndex].OnEnd += ()=>{ExecuteEvent();};
				npcEventTypes[npcEventData.EventIndex].Execute(mView, guideView, repository, this);
			}
		}
	}
	
	private void InitNpcEventData(int id)
	{
		StaticDatas.npcEventID = id;
		npcEventID = id;
		isTriggerEvent = false;
		npcEventData = repository.GetNpcEventData(npcEventID);
		if (npcEventData != null)
		{
			// Non-repeating events keep their stored index, so an unfinished one resumes where it
			// stopped.
			if(npcEventData.repeat)
				npcEventData.EventIndex = NoEvent;
			npcEventTypes.Clear();
			for (int i = 0; i < npcEventData.EventDatas.Count; ++i)
			{
				npcEventTypes.Add(NpcEventCreator.Create(npcEventData.EventDatas[i]));
			}
			// Event colliders are swapped in for the map colliders until the event ends.
			mView.SetColliderEnabled(true);
			mView.SetMapColliderEnabled(false);
		}
	}

	/// <summary>
	/// Unlike InitNpcEventData, this does not write StaticDatas.npcEventID, so a tile event is
	/// never resumed by CheckSceneEvent. It also does not rewind EventIndex.
	/// </summary>
	private void InitTriggerEventData(int id)
	{
		npcEventID = id;
		isTriggerEvent = true;
		npcEventData = repository.GetTriggerEventData(npcEventID);
		if (npcEventData != null)
		{
			npcEventTypes.Clear();
			for (int i = 0; i < npcEventData.EventDatas.Count; ++i)
			{
				npcEventTypes.Add(NpcEventCreator.Create(npcEventData.EventDatas[i]));
			}
			mView.SetColliderEnabled(true);
			mView.SetMapColliderEnabled(false);
		}
	}
	
	/// <summary>
	/// The touched object must carry an NpcEventTrigger; its ID selects the event, and the object
	/// is kept so the end of the event can re-enable or destroy it.
	/// </summary>
	private void triggerEvent(GameObject g)
	{
		trigger = g;
		InitNpcEventData(trigger.GetComponent<NpcEventTrigger>().ID);
		ExecuteEvent();
	}

	/// <summary>
	/// Called for the tile the player moves onto. Row and col are saved for StartBattle.
	/// </summary>
	public void CheckSceneEvent(int row, int col, eMAP_DIR_DEFINE dir)
	{
		mapRow = row;
		mapCol = col;
		mView.SetMessage(string.Empty, true);
		mView.SetColliderEnabled(false);
		guideView.Show(false, null);
		Action executeEvent = ()=>
		{
			mView.SetMapColliderEnabled(true);
			mapBlock = repository.GetMapBlockData(row, col);
			// A tile with a TransType asks for confirmation before OnTransport fires. Any type
			// other than the two prompted ones fires it directly.
			if (mapBlock != null && mapBlock.TransType != TransportType.None)
			{
				Action tran = ()=>
				{
					if(OnTransport != null)
						OnTransport(mapBlock);
				};
				switch(mapBlock.TransType)
				{
				case TransportType.TransToMap:
					SimpleMsgBox.ShowMsg(GlobalString.ToNextDungeon,
					                     tran,
					                     null,
					                     SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
					                     string.Empty,
					                     string.Empty);
					break;
				case TransportType.Transport:
					SimpleMsgBox.ShowMsg(GlobalString.DungeonWay,
					                     tran,
					                     null,
					                     SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
					                     string.Empty,
					                     string.Empty);
					break;
				default:
					tran();
					break;
				}
			}
			TriggerRollingRoad(row, col, dir);
			int triggerID = repository.GetTriggerEvent(row, col);
			InitTriggerEventData(triggerID);
			// The enemy check waits for the tile event to finish. If the tile has no trigger event
			// data, it runs at once.
			ExecuteEvent(()=>
			{
				if(repository.HaveEnemy(row, col) && OnEnemy != null)
				   OnEnemy (row, col, mapBlock);
			});
		};
		// GetStoryID also advances the tile's story index, so each call returns the next story; 0
		// means there is none.
		int storyID = repository.GetStoryID(row, col);
		if (storyID > 0 && playStory)
		{
			mView.SetMapColliderEnabled(false);
			mView.SetWeatherPanel(WeatherUIKind.MapStoryUI);
			StoryView.PlayStory(storyID, ()=>
			{
				mView.SetWeatherPanel(WeatherUIKind.MapUI);
				executeEvent();
			});
		}
		else
			executeEvent();
		// An NPC event still recorded in StaticDatas is restarted here. This runs right after
		// executeEvent, or right after StoryView.PlayStory returns.
		if(StaticDatas.npcEventID > NoEvent)
		{
			InitNpcEventData(StaticDatas.npcEventID);
			ExecuteEvent();
		}
	}

	/// <summary>
	/// GetTreasure reports ID -1 when no spawn matches, and after RemoveTreasure the spawn itself
	/// holds -1. A second open of the same spot therefore does nothing.
	/// </summary>
	public void OpenTreasure(TreasureKind kind, int row, int col)
	{
		ItemGroup item = repository.GetTreasure(row, col);
		int itemID = item.ID;
		int amount = item.Num;
		if (itemID > 0)
		{
			if (repository.RemoveTreasure(row, col))
			{
				repository.AddItem(itemID, amount);
				ItemData data = DataStore.GetItemData(itemID);
				if (data != null)
				{
					// Items below rarity 3 show inline with a text message; rarer ones use the
					// full treasure effect.
					if(data.Rare < 3)
					{
						mView.ShowGetTreasureItem(kind, itemID, row, col);
						mView.SetMessage(string.Format(GlobalString.GetItem, data.Name, amount), false);
					}
					else
						OpenTreasureView.ShowEffect(kind, data.ID, amount);
				}
			}
		}
	}
	
	/// <summary>
	/// The travel direction is mirrored before matching. Moving MD_LEFT looks for a road whose
	/// start is MD_RIGHT, and OnRollingRoad receives that road's end. Any other direction is
	/// treated as MD_DOWN's counterpart, MD_UP only if mapDir is MD_DOWN, otherwise the default
	/// MD_DOWN.
	/// </summary>
	private void TriggerRollingRoad(int row, int col, eMAP_DIR_DEFINE mapDir)
	{
		eMAP_DIR_DEFINE endDir = eMAP_DIR_DEFINE.MD_DOWN;
		switch(mapDir)
		{
		case eMAP_DIR_DEFINE.MD_DOWN:
			endDir = eMAP_DIR_DEFINE.MD_UP;
			break;
		case eMAP_DIR_DEFINE.MD_UP:
			endDir = eMAP_DIR_DEFINE.MD_DOWN;
			break;
		case eMAP_DIR_DEFINE.MD_LEFT:
			endDir = eMAP_DIR_DEFINE.MD_RIGHT;
			break;
		case eMAP_DIR_DEFINE.MD_RIGHT:
			endDir = eMAP_DIR_DEFINE.MD_LEFT;
			break;
		}
		if (StaticDatas.rollingBlocks.Count > 0)
		{
			for (int i = 0; i < StaticDatas.rollingBlocks.Count; ++i)
			{
				RollingBlock block = StaticDatas.rollingBlocks[i];
				if (block.block.x == row && block.block.y == col)
				{
					for (int j = 0; j < block.rollingRoads.Count; ++j)
					{
						RollingRoad RR = block.rollingRoads[j];
						if (RR.start == endDir)
						{
							if (OnRollingRoad != null)
								OnRollingRoad(RR.end);
							// Only the first matching road on the first matching block fires.
							return;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the tile and block stored by the last CheckSceneEvent call.
	/// </summary>
	public void StartBattle()
	{
		if(repository.HaveEnemy(mapRow, mapCol))
		{
			isBattle = true;
			if(OnEnemy != null)
				OnEnemy(mapRow, mapCol, mapBlock);
		}
	}

	public void StartEventEnemyBattle()
	{
		// Sets isBattle without checking for enemies, unlike StartBattle.
		isBattle = true;
		if(OnBattleEvent != null)
			OnBattleEvent();
	}
}

/// <summary>
/// Backed by the static map and event tables in StaticDatas, so changes made here persist for as
/// long as those tables do.
/// </summary>
public class NpcEventRepository : INpcEventRepository
{
	/// <summary>
	/// Shared out target for both the NPC and trigger lookups; a failed lookup leaves it set to
	/// null.
	/// </summary>
	private NpcEventData npcEventData = null;

	public NpcEventData GetNpcEventData(int id)
	{
		if(StaticDatas.npcEventDatas.TryGetValue(id, out npcEventData))
			return npcEventData;
		return null;
	}

	public void RemoveEvent(int id)
	{
		NpcEventData data = GetNpcEventData(id);
		if(data != null)
			data.EventIndex = 999;
	}

	public string GetTalkData(int talkID)
	{
		NpcTalkData data;
		if(DataStore.npcTalkDatas.TryGetValue(talkID, out data))
			return data.TalkData;
		return string.Empty;
	}

	public void SetExit(int row, int col, int exit)
	{
		StaticDatas.oMapData.oMapBlocks[row, col].iExits = exit;
	}

	public void AddItem(int itemID, int quantity)
	{
		var DataMgr = PlayDataMgr.Instance;
		DataMgr.AddNewItem(itemID, quantity);
		
		var itemData = DataStore.GetItemData(itemID);
		if( itemData!=null && itemData.Category == ItemCategory.ITEM)
		{
			var itemInfo = DataStore.GetItemInfoTabData(itemData.ID);
			if(itemInfo!=null && itemInfo.Function == (int)ItemEffectType.IET_GET_MONEY)
			{
				// Money items also add to the run's money totals and refresh the on-screen
				// counter.
				DataMgr.gotMoney += quantity;
				DataMgr.treasureMoney += quantity;
				MapPlayController.Instance.myMapPlayUIController.SetGotMoney(DataMgr.gotMoney);
			}
		}
	}
	
	public IDictionary<int, NpcEventData> GetNpcEventDatas()
	{
		return StaticDatas.npcEventDatas;
	}

	public ItemGroup GetTreasure(int row, int col)
	{
		// ID -1 and Num 0 are returned when no spawn matches. If several spawns match, the last
		// one wins.
		ItemGroup item = new ItemGroup();
		item.ID = -1;
		item.Num = 0;
		if (StaticDatas.treasureSpawns.Count > 0)
		{
			for (int i = 0; i < StaticDatas.treasureSpawns.Count; ++i)
			{
				if (StaticDatas.treasureSpawns[i].position.x == row && StaticDatas.treasureSpawns[i].position.y == col)
				{
					TreasureSpawn itemSpawn = StaticDatas.treasureSpawns[i];
					itemSpawn.got = true;
					// The small map uses cells of 10 tiles, column first. Row 23, col 47 updates
					// hint cell (4, 2).
					MapPlayController.Instance.smallMapRoot.UpdateSmallMapHint ((uint)(col / 10), (uint)(row / 10));
					item.ID = itemSpawn.ItemID;
					item.Num = itemSpawn.amount;
				}
			}
		}
		return item;
	}
	
	public bool RemoveTreasure(int row, int col)
	{
		if (StaticDatas.treasureSpawns.Count > 0)
		{
			for (int i = 0; i < StaticDatas.treasureSpawns.Count; ++i)
			{
				if (StaticDatas.treasureSpawns[i].position.x == row && StaticDatas.treasureSpawns[i].position.y == col)
				{
					// The spawn stays in the list with ItemID -1 rather than being removed.
					StaticDatas.treasureSpawns[i].ItemID = -1;
					return true;
				}
			}
		}
		return false;
	}
	
	public IList<TreasureSpawn> GetTreasures()
	{
		return StaticDatas.treasureSpawns;
	}

	public int GetStoryID(int row, int col)
	{
		int storyID = 0;
		int storyIndex = StaticDatas.oMapData.oMapBlocks[row, col].StoryIndex;
		if(StaticDatas.oMapData.oMapBlocks[row, col].storys.Count > 0 &&
		   storyIndex >= 0 &&
		   storyIndex < StaticDatas.oMapData.oMapBlocks[row, col].storys.Count)
		{
			storyID = StaticDatas.oMapData.oMapBlocks[row, col].storys[storyIndex].StoryID;
			StaticDatas.oMapData.oMapBlocks[row, col].StoryIndex++;
		}
		return storyID;
	}

	public int GetTriggerEvent(int row, int col)
	{
		return StaticDatas.oMapData.oMapBlocks[row, col].TriggerEventID;
	}
	
	public NpcEventData GetTriggerEventData(int id)
	{
		if(StaticDatas.triggerEventDatas.TryGetValue(id, out npcEventData))
			return npcEventData;
		return null;
	}

	public bool HaveEnemy(int row, int col)
	{
		// Any regular, boss or elite enemy on the tile counts.
		return 
		StaticDatas.oMapData.oMapBlocks[row, col].enemys.Count > 0 ||
		StaticDatas.oMapData.oMapBlocks[row, col].boss.Count > 0 ||
		StaticDatas.oMapData.oMapBlocks[row, col].eliteEnemys.Count > 0;
	}

	public MapBlockData GetMapBlockData(int row, int col)
	{
		return StaticDatas.oMapData.oMapBlocks[row, col];
	}

	public IList<Vector2> GetMarshs()
	{
		return StaticDatas.marshs;
	}
	
	public string GetGuideDescription(int id)
	{
		NpcTalkData data = null;
		if (DataStore.npcTalkDatas.TryGetValue (id, out data))
			return data.TalkData;
		return string.Empty;
	}
}
