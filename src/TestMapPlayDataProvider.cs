/*
 * Supplies map-play data for a test scene from values set in the inspector instead of server data.
 * It picks the map prefab, the scene event JSON and the music, and builds a fixture player roster,
 * items, mercenary and ship into DataStore and PlayDataMgr. Init stores the quest stage data and
 * an empty EnterStageData, and SetupMapData's Load methods later fill it while walking every map
 * block in MapPlayCommonDefine.StaticDatas. Those methods assign random enemies, bosses, elite and
 * event enemies, and treasures in Normal play state. Random picks come from weighted pools built
 * lazily from questStageData and cached in private lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TestMapPlayDataProvider : MonoBehaviour, IMapPlayDataProvider
{
	/// <summary>
	/// Map prefab used when the quest stage data names no prefab of its own.
	/// </summary>
	public GameObject tileMapPrefab;
	/// <summary>
	/// Scene event asset that GetSceneEventData returns only in Normal play state.
	/// </summary>
	public TextAsset sceneEventData;
	
	public AudioClip music;
	
	/// <summary>
	/// Quest stage looked up by Init to fill MapPlayCommonDefine.StaticDatas.questStageData.
	/// </summary>
	public int StageID;
	
	/// <summary>
	/// itemIDs, itemNums, itemLVs and itemRankValues are parallel arrays read at the same index, so
	/// the other three must be at least as long as itemIDs.
	/// </summary>
	public int[] itemIDs;
	public int[] itemNums;
	public int[] itemLVs;
	public byte[] itemRankValues;
	
	public int PlayerLv = 1;
	
	// Player
	public int[] playerRoleIDs;
	/// <summary>
	/// Parallel to playerRoleIDs, like HasFriendSkill and rankValues; Init reads index i of each
	/// for role slot i.
	/// </summary>
	public int[] playerRoleLVs;
	public bool[] HasFriendSkill;
	public byte[] rankValues;
	
	/// <summary>
	/// Each roleNEquipments array lists item serials by equipment slot, with 0 or less meaning
	/// empty; serials refer to the keys Init gives the fixture items.
	/// </summary>
	public int[] role1Equipments;
	public int[] role2Equipments;
	public int[] role3Equipments;
	public int[] role4Equipments;
	public int[] role5Equipments;
	public int[] role6Equipments;
	
	/// <summary>
	/// A mercenaryID of 0 or less means no mercenary is created.
	/// </summary>
	public int mercenaryID;
	public int mercenaryLv;
	public byte mercenaryRankValue;
	
	/// <summary>
	/// A shipID of 0 or less means no ship is added.
	/// </summary>
	public int shipID;
	public int shipLv;
	
	// 몬스터 랜덤용
	private List<StageEnemy> totalRandomEnemyId;
	/// <summary>
	/// Weighted pools: an enemy with Weight w appears w times, so a uniform index pick favors
	/// heavier entries. Each list stays null until its first draw, then is kept for the component's
	/// lifetime.
	/// </summary>
	private List<StageEnemy> totalRandomFrontLineEnemyId;
	private List<StageEnemy> totalRandomBackLineEnemyId;
	private List<StageEnemy> totalRandomBossId;
	#region INTERFACE
	
	/// <summary>
	/// Always true for this provider.
	/// </summary>
	public bool isTestScene {
		get {
			return true;
		}
	}
	
	public AudioClip bgm {
		get;
		private set;
	}
	
	public RoleData[] playerRoleDatas {
		get;
		private set;
	}
	
	#endregion
	
	private void Awake()
	{
		// Copies the inspector clip into the interface property when the component wakes.
		bgm = music;
	}
	
	#region INTERFACE (COPY)
	/// <summary>
	/// Outside Normal play state no scene events are supplied.
	/// </summary>
	public TextAsset GetSceneEventData()
	{
		if (MapPlayCommonDefine.StaticDatas.playState == MapPlayCommonDefine.MapPlayState.Normal)
			return sceneEventData;
		
		return null;
	}
	
	/// <summary>
	/// A non-empty StageData names a prefab under Assets/Maps, for example "Stage01" loads
	/// "Assets/Maps/Stage01.prefab"; otherwise the inspector prefab is used.
	/// </summary>
	public GameObject GetMapPrefab()
	{
		if (!string.IsNullOrEmpty(MapPlayCommonDefine.StaticDatas.questStageData.StageData))
		{
			string lStageData = MapPlayCommonDefine.StaticDatas.questStageData.StageData;
			return Resources.LoadAssetAtPath<GameObject>(string.Format("Assets/Maps/{0}.prefab", lStageData));
		}
		else
		{
			return tileMapPrefab;
		}
	}
	
	/// <summary>
	/// Loads the cut-in sprite as a PNG from Assets/Characters/BigPictures by texture name.
	/// </summary>
	public Sprite getRoleCutinSprite(string textureName)
	{
		return Resources.LoadAssetAtPath<Sprite>("Assets/Characters/BigPictures/" + textureName + ".png");
	}
	
	public void LoadData(System.Action onCompleted)
	{
	}
	
	/// <summary>
	/// Builds the test roster unless PlayDataMgr already holds player role data, in which case that
	/// data is reused unchanged. onCompleted is triggered at the end in both cases.
	/// </summary>
	private void Init(System.Action onCompleted)
	{
		if (PlayDataMgr.Instance.HasPlayerRoleDatas())
		{
			playerRoleDatas = PlayDataMgr.Instance.GetPlayerRoleDatas();
		}
		else
		{
			// 공통 stage data 설정
			MapPlayCommonDefine.StaticDatas.questStageData = DataStore.GetQuestStageData(StageID);
			// 적 정보
			EnterStageData lEnterStageData = new EnterStageData();
			// questStageData is assigned on the line above first, because GetCurrentStageLevel
			// reads its LevelRule and LevelNum.
			lEnterStageData.StageLV = GetCurrentStageLevel();
			// Every enemy list starts empty here because LoadEnemy, LoadBoss, LoadEliteEnemy and
			// LoadEventEnemy only Add to them through getEnterStageData.
			lEnterStageData.EnemyList = new List<EnemyDataFromServer>();
			lEnterStageData.BossList = new List<EnemyDataFromServer>();
			lEnterStageData.EnemyListElite1 = new List<EnemyDataFromServer>();
			lEnterStageData.EnemyListElite2 = new List<EnemyDataFromServer>();
			lEnterStageData.EnemyListElite3 = new List<EnemyDataFromServer>();
			lEnterStageData.EnemyListElite4 = new List<EnemyDataFromServer>();
			lEnterStageData.EnemyListElite5 = new List<EnemyDataFromServer>();
			lEnterStageData.EnemyListEvent1 = new List<EnemyDataFromServer>();
			lEnterStageData.EnemyListEvent2 = new List<EnemyDataFromServer>();
			lEnterStageData.EnemyListEvent3 = new List<EnemyDataFromServer>();
			lEnterStageData.EnemyListEvent4 = new List<EnemyDataFromServer>();
			lEnterStageData.EnemyListEvent5 = new List<EnemyDataFromServer>();
			lEnterStageData.launchFStageCards = new LaunchFStageCardData[0]; /// 임시 이벤트 카드는 빈값으로 신청
			PlayDataMgr.Instance.SetEnterStageData(lEnterStageData);
			// 보상으로 얻은 아이템 리스트 ( server에서 리턴해준 아이템 정보 )
			Dictionary<int, ItemInfo> rewardItems = new Dictionary<int, ItemInfo>();
			
			// Serials start at 1 and advance only for kept items, so itemIDs {5, 0, 7} yield
			// serial 1 for item 5 and serial 2 for item 7; these are the serials the equipment
			// arrays refer to.
			int lSerial = 1;
			
			for(int i = 0; i < itemIDs.Length; ++i)
			{
				// Entries with an ID of 0 or less are skipped and use no serial.
				if( itemIDs[i] <= 0 )
					continue;
				
				ItemInfo lItem = new ItemInfo();
				lItem.ID = itemIDs[i];
				lItem.Serial = lSerial;
				lItem.Num = itemNums[i];
				lItem.SubData = new SubItemData();
				lItem.SubData.Level = (ushort)itemLVs[i];
				lItem.SubData.RankValue = itemRankValues[i];
				rewardItems.Add(lItem.Serial, lItem);
				lSerial++;
			}
			
			DataStore.player.newbie = 99;
			// Replaces the player's whole item dictionary with the fixture items.
			DataStore.player.Items = rewardItems;
			
			RoleData[] roleDatas = new RoleData[6];
			Dictionary<int, CardInfo> m_Cards = new Dictionary<int, CardInfo>();
			
			// The team slot i holds i + 1, the same Serial given to role i's card below; at most
			// six slots are filled.
			for(uint i = 0; i < playerRoleIDs.Length; ++i)
			{
				if( i >= 6 ) break;
				
				DataStore.player.Team[i] = (int)i + 1;
			}
			
			if( mercenaryID > 0 )
			{
				// The mercenary's leader card uses Serial -1, outside the 1 to 6 range of the
				// player cards.
				MercenaryData lMercenary = new MercenaryData(){ accountID = "11111", kind = MercenaryData.eMercenaryKind.MK_ADVENTURER, lastOnlineTime = new System.DateTime(2014, 3, 8, 20, 3, 20), leaderInfo = new CardInfo() { ID = mercenaryID, Lv = mercenaryLv, RankValue = mercenaryRankValue, Serial = -1 }, playerName = "Tester"};															
				PlayDataMgr.Instance.CreateMercenaryRoleData(lMercenary);
			}
			#region SHIP
			// The ship is added to the player and then made the active ship by its index.
			if( shipID > 0 )
			{
				ShipInfo lShip = new ShipInfo();
				lShip.Index = shipID;
				lShip.Level = shipLv;
				lShip.Exp = 1000;
				
				DataStore.player.AddShip(lShip);
				DataStore.player.ActiveShip = shipID;
			}
			#endregion
			// Builds a RoleData for each of up to six role IDs; an ID of 0 or less leaves that
			// slot null.
			for(uint i = 0; i < playerRoleIDs.Length; ++i)
			{
				if( i >= 6 ) break;
				
				if( playerRoleIDs[i] <= 0 )
				{
					roleDatas[i] = null;
				}
				else
				{
					roleDatas[i] = new RoleData();
					
					RoleData roleData = roleDatas[i];
					roleData.bIsPlayer = true;
					roleData.m_CardInfo = new CardInfo();
					roleData.m_CardInfo.Serial = (int)i+1;
					roleData.m_CardInfo.ID = playerRoleIDs[i];
					
					// Friend-skill ownership is stored per card series, keyed by the card's
					// RankDownIdx, and is set only when the card's data and the shared table are
					// present.
					if (DataStore.player.CardSharedDatas != null && roleData.m_CardInfo != null && roleData.m_CardInfo.data != null)
					{
						if (DataStore.player.CardSharedDatas.ContainsKey(roleData.m_CardInfo.data.RankDownIdx))
						{
							CardSharedData data = DataStore.player.CardSharedDatas[roleData.m_CardInfo.data.RankDownIdx];
							data.HasFSkill = HasFriendSkill[i];
							// Storing the changed entry back keeps the dictionary correct whether
							// CardSharedData is a class or a struct.
							DataStore.player.CardSharedDatas[roleData.m_CardInfo.data.RankDownIdx] = data;
						}
						else
						{
							CardSharedData data = new CardSharedData();
							data.CardSeriesID = roleData.m_CardInfo.data.RankDownIdx;
							data.HasFSkill = HasFriendSkill[i];
							DataStore.player.CardSharedDatas.Add(data.CardSeriesID, data);
						}
					}
					
					roleData.Name = CardDataController.GetCardNameReplace(roleData.m_CardInfo.ID, roleData.m_CardInfo.data.Name, null);
					
					int[] eqAry = null;
					if( i == 0 )
					{
						eqAry = role1Equipments;
					}
					else if( i == 1 )
					{
						eqAry = role2Equipments;
					}
					else if( i == 2 )
					{
						eqAry = role3Equipments;
					}
					else if( i == 3 )
					{
						eqAry = role4Equipments;
					}
					else if( i == 4 )
					{
						eqAry = role5Equipments;
					}
					else if( i == 5 )
					{
						eqAry = role6Equipments;
					}
					
					// Slot j is equipped only if its serial names an existing fixture item and j
					// fits the card's Equipment array; that item's Holder then becomes this card's
					// Serial.
					for(int j = 0; j < eqAry.Length; ++j)
					{
						int serial = eqAry[j];
						
						if( serial <= 0 ) continue;
						
						ItemInfo item = null;
						DataStore.player.Items.TryGetValue(serial, out item);
						
						if( item != null && j < roleData.m_CardInfo.Equipment.Length )
						{
							item.SubData.Holder = roleData.m_CardInfo.Serial;
							roleData.m_CardInfo.Equipment[j] = serial;
						}
					}
					
					// Rank, position and level are set before the learned skills are copied and
					// passives parsed, and HP and MP start at their maximums afterwards.
					roleData.m_CardInfo.RankValue = rankValues[i];
					roleData.m_RolePos = i;
					roleData.m_CardInfo.Lv = playerRoleLVs[i];
					
					roleData.roleSkillDatas = new SkillTableData[roleData.m_CardInfo.LearnedSkillCount];
					
					for(int j = 0; j < roleData.m_CardInfo.LearnedSkillCount; ++j)
					{
						roleData.roleSkillDatas[j] = roleData.m_CardInfo.GetLearnedSkill(j);
					}
					
					roleData.ParsePassiveSkills();
					
					roleData.HP = roleData.MaxHP;
					roleData.MP = roleData.MaxMP;
				}
			}
			
			playerRoleDatas = roleDatas;
			// The built array is both kept on this provider and handed to PlayDataMgr before the
			// player items are loaded.
			PlayDataMgr.Instance.SetTestPlayerRoleDatas(playerRoleDatas);
			
			PlayDataMgr.Instance.LoadPlayerItems();
		}
		
		Util.trigger(onCompleted);
	}
	#endregion

	// 현재 스테이지의 레벨을 가져온다.
	// 레벨룰이 1일 경우 (플레이어 레벨 + 스테이지 레벨)로 계산한다.
	private int GetCurrentStageLevel()
	{
		// Any LevelRule other than 0 adds the player level, so player level 20 with LevelNum 3
		// gives 23.
		int lStageLevel;

		if (MapPlayCommonDefine.StaticDatas.questStageData.LevelRule == 0)
		{
			lStageLevel = MapPlayCommonDefine.StaticDatas.questStageData.LevelNum;
		}
		else // == 1
		{
			lStageLevel = (int)DataStore.player.Level + MapPlayCommonDefine.StaticDatas.questStageData.LevelNum;
		}

		return lStageLevel;
	}

	/// <summary>
	/// For each block, the first (n + 1) / 2 enemy slots become front line and the rest back line,
	/// so 5 enemies give 3 front and 2 back before the boss adjustment. lIndex fills the block's
	/// enemy list front entries first.
	/// </summary>
	private void LoadEnemy()
	{
		EnterStageData lEnterStageData = PlayDataMgr.Instance.getEnterStageData();

		uint lRowNumber = MapPlayCommonDefine.StaticDatas.oMapData.uiRowNum;
		uint lColNumber = MapPlayCommonDefine.StaticDatas.oMapData.uiColNum;

		for (int row = 0; row < lRowNumber; ++row)
		{
			for (int col = 0; col < lColNumber; ++col)
			{
				MapPlayCommonDefine.MapBlockData lBlockData = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col];
				int lIndex = 0;

				int lEnemyCount = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].enemys.Count;
				// Integer division rounds the front line up for odd counts; 4 enemies split 2 and
				// 2.
				int lFrontLineCount = (lEnemyCount + 1) / 2;
				if (MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].boss.Count > 0)
				{
					// Boss.Position is stored zero-based, so a value of 0 becomes 1 here. That
					// case means a front-row boss, and it takes one front slot, so 5 enemies split
					// as 2 front and 3 back.
					int lBossPosition = MapPlayCommonDefine.StaticDatas.questStageData.Boss.Position + 1;
					if (lBossPosition == 1) // 뒷줄 ( 프론트 라인에서 한 명 제거 )
						--lFrontLineCount;
				}

				int lBackLineCount = lEnemyCount - lFrontLineCount;

				if (lEnemyCount > 0)
				{
					for (int iFront = 0; iFront < lFrontLineCount; ++iFront)
					{
						EnemyDataFromServer lEnemy = new EnemyDataFromServer();
						StageEnemy frontLineEnemy = RandomFrontLineEnemy();
						// An empty front pool stops the front loop, but the back loop still runs
						// and continues from the same lIndex.
						if (frontLineEnemy == null)
							break;

						lEnemy.enemyID = frontLineEnemy.ID;
						lEnemy.rewardID = GetReward(frontLineEnemy);
						lBlockData.enemys[lIndex].dataFromServer = lEnemy;
						// lineMode 0 marks a front-line slot and 1 a back-line slot.
						lBlockData.enemys[lIndex].lineMode = 0;

						lEnterStageData.EnemyList.Add(lEnemy);

						++lIndex;
					}

					for (int iBack = 0; iBack < lBackLineCount; ++iBack)
					{
						EnemyDataFromServer lEnemy = new EnemyDataFromServer();
						StageEnemy backLineEnemy = RandomBackLineEnemy();
						if (backLineEnemy == null)
							break;

						lEnemy.enemyID = backLineEnemy.ID;
						lEnemy.rewardID = GetReward(backLineEnemy);
						lBlockData.enemys[lIndex].dataFromServer = lEnemy;
						lBlockData.enemys[lIndex].lineMode = 1;

						lEnterStageData.EnemyList.Add(lEnemy);

						++lIndex;
					}
				}
			}
		}
	}

	/// <summary>
	/// Every boss slot in every block gets the stage's single boss, since RandomBoss's pool holds
	/// at most that one entry. Its lineMode is the stored zero-based Boss.Position.
	/// </summary>
	private void LoadBoss()
	{
		EnterStageData lEnterStageData = PlayDataMgr.Instance.getEnterStageData();

		uint lRowNumber = MapPlayCommonDefine.StaticDatas.oMapData.uiRowNum;
		uint lColNumber = MapPlayCommonDefine.StaticDatas.oMapData.uiColNum;

		for (int row = 0; row < lRowNumber; ++row)
		{
			for (int col = 0; col < lColNumber; ++col)
			{
				MapPlayCommonDefine.MapBlockData lBlockData = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col];

				for (int i = 0; i < lBlockData.boss.Count; i++)
				{
					EnemyDataFromServer lEnemy = new EnemyDataFromServer();
					StageEnemy lerandomboss = RandomBoss();
					if (lerandomboss == null)
						break;

					lEnemy.enemyID = lerandomboss.ID;
					lEnemy.rewardID = GetReward(lerandomboss);
					lBlockData.boss[i].dataFromServer = lEnemy;
					lBlockData.boss[i].lineMode = MapPlayCommonDefine.StaticDatas.questStageData.Boss.Position;

					lEnterStageData.BossList.Add(lEnemy);
				}
			}
		}
	}

	/// <summary>
	/// Each elite's index picks both the stage's EliteEnemys entry and which of the five elite
	/// lists receives it; elites keep their fixed RewardID with no drop roll.
	/// </summary>
	private void LoadEliteEnemy()
	{
		EnterStageData lEnterStageData = PlayDataMgr.Instance.getEnterStageData();

		uint lRowNumber = MapPlayCommonDefine.StaticDatas.oMapData.uiRowNum;
		uint lColNumber = MapPlayCommonDefine.StaticDatas.oMapData.uiColNum;

		for (int row = 0; row < lRowNumber; ++row)
		{
			for (int col = 0; col < lColNumber; ++col)
			{
				MapPlayCommonDefine.MapBlockData lBlockData = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col];

				for (int i = 0; i < lBlockData.eliteEnemys.Count; i++)
				{
					// The empty record is attached before the lookup, so an out-of-range index
					// leaves this elite with blank data and skips the block's remaining elites.
					lBlockData.eliteEnemys[i].dataFromServer = new EnemyDataFromServer();
					StageEliteEnemy lErandomelite = GetEliteStageEnemy(lBlockData.eliteEnemys[i].index);
					if (lErandomelite == null)
						break;

					lBlockData.eliteEnemys[i].dataFromServer.enemyID = lErandomelite.ID;
					lBlockData.eliteEnemys[i].dataFromServer.rewardID = lErandomelite.RewardID;
					AddEliteEnemy(lBlockData.eliteEnemys[i].index, lBlockData.eliteEnemys[i].dataFromServer);
				}
			}
		}
	}

	#region ADD ELITE_ENEMY
	private void AddEliteEnemy(int index, EnemyDataFromServer enemy)
	{
		EnterStageData lEnterStageData = PlayDataMgr.Instance.getEnterStageData();

		// Indices outside 0 to 4 add the enemy to no list.
		switch (index)
		{
			case 0: lEnterStageData.EnemyListElite1.Add(enemy); break;
			case 1: lEnterStageData.EnemyListElite2.Add(enemy); break;
			case 2: lEnterStageData.EnemyListElite3.Add(enemy); break;
			case 3: lEnterStageData.EnemyListElite4.Add(enemy); break;
			case 4: lEnterStageData.EnemyListElite5.Add(enemy); break;
		}
	}
	#endregion
	
	#region ADD EVENT_ENEMY
	/// <summary>
	/// Scans every NPC event of kind Battle; each non-negative value in eventEnemys indexes the
	/// stage's EventEnemys and also picks one of five event lists.
	/// </summary>
	private void LoadEventEnemy()
	{
		EnterStageData lEnterStageData = PlayDataMgr.Instance.getEnterStageData();
		
		foreach(KeyValuePair<int,NpcEventData> item in MapPlayCommonDefine.StaticDatas.npcEventDatas)
		{
			NpcEventData data = item.Value;
			foreach(NpcEvent nevent in data.EventDatas)
			{
				if(nevent.EventKind == NpcEventKind.Battle)
				{
					foreach (int eventEnemy in nevent.eventEnemys)
					{
						// -1 marks an unused event enemy entry.
						if(eventEnemy != - 1)
						{
							EnemyDataFromServer enem = GetEventEnemy(eventEnemy);
				        	// Values above 4 are still looked up by GetEventEnemy but added to no
				        	// list.
				        	switch (eventEnemy)
				        	{
				            	case 0: lEnterStageData.EnemyListEvent1.Add(enem); break;
				            	case 1: lEnterStageData.EnemyListEvent2.Add(enem); break;
				            	case 2: lEnterStageData.EnemyListEvent3.Add(enem); break;
				            	case 3: lEnterStageData.EnemyListEvent4.Add(enem); break;
				            	case 4: lEnterStageData.EnemyListEvent5.Add(enem); break;
				        	}
						}
					}
				}
			}
		}
	}
	#endregion
	
	#region GET EVENT_ENEMY_DATA
	/// <summary>
	/// Reads ID and RewardID straight from EventEnemys at the given index, with no bounds check and
	/// no drop roll.
	/// </summary>
	private EnemyDataFromServer GetEventEnemy(int index)
	{
		EnemyDataFromServer lEnemy = new EnemyDataFromServer();
		lEnemy.enemyID = MapPlayCommonDefine.StaticDatas.questStageData.EventEnemys[index].ID;
		lEnemy.rewardID = MapPlayCommonDefine.StaticDatas.questStageData.EventEnemys[index].RewardID;
		return lEnemy;
	}
	#endregion
	
	/// <summary>
	/// 맵의 보물 스폰 위치에 보물 아이템을 배치한다.
	/// </summary>
	private void LoadTreasure()
	{
		// Rare spawns are settled first because InitRareTreasures turns surplus rare spawns into
		// Regular ones, which the loop below then fills.
		InitRareTreasures(RandomRareTreasures());

		for (int i = 0; i < MapPlayCommonDefine.StaticDatas.treasureSpawns.Count; ++i)
		{
			TreasureSpawn lTreasureSpawn = MapPlayCommonDefine.StaticDatas.treasureSpawns[i];
			// Rare spawns already received their item in InitRareTreasures, so this switch only
			// handles Regular and NpcGet.
			switch (lTreasureSpawn.Kind)
			{
				case TreasureKind.Regular:
					ItemGroup lItemGroup = GetTreasureItem();
					if (lItemGroup != null)
					{
						lTreasureSpawn.ItemID = lItemGroup.ID;
						lTreasureSpawn.amount = lItemGroup.Num;
					}
					break;
				case TreasureKind.NpcGet:
					// NpcGet spawns take one uniformly chosen NPC treasure with amount 1.
					int lTreasureIndex = UnityEngine.Random.Range(0, MapPlayCommonDefine.StaticDatas.questStageData.NpcTreasures.Count);
					TreasureItem lTreasureItem = MapPlayCommonDefine.StaticDatas.questStageData.NpcTreasures[lTreasureIndex];
					lTreasureSpawn.ItemID = lTreasureItem.ItemID;
					lTreasureSpawn.amount = 1;
					break;
			}
		}
	}

	/// <summary>
	/// Same lazy weighted draw as the line-specific pickers, but over the stage's general Enemys
	/// list and without a warning when empty.
	/// </summary>
	private StageEnemy RandomEnemy()
	{
		if (totalRandomEnemyId == null)
			InitEnemyData();

		if (totalRandomEnemyId.Count > 0)
		{
			int lIndex = UnityEngine.Random.Range(0, totalRandomEnemyId.Count);
			return totalRandomEnemyId[lIndex];
		}
		return null;
	}

	private StageEnemy RandomFrontLineEnemy()
	{
		if (totalRandomFrontLineEnemyId == null)
			InitFrontLineEnemyData();

		if (totalRandomFrontLineEnemyId.Count > 0)
		{
			int lIndex = UnityEngine.Random.Range(0, totalRandomFrontLineEnemyId.Count);
			return totalRandomFrontLineEnemyId[lIndex];
		}
		Util.LogWarning("Front Line Enemy is Empty");
		return null;
	}

	private StageEnemy RandomBackLineEnemy()
	{
		if (totalRandomBackLineEnemyId == null)
			InitBackLineEnemyData();

		if (totalRandomBackLineEnemyId.Count > 0)
		{
			int lIndex = UnityEngine.Random.Range(0, totalRandomBackLineEnemyId.Count);
			return totalRandomBackLineEnemyId[lIndex];
		}
		Util.LogWarning("Back Line Enemy is Empty");
		return null;
	}

	private StageEnemy RandomBoss()
	{
		if (totalRandomBossId == null)
			InitBossData();

		if (totalRandomBossId.Count > 0)
		{
			int lIndex = UnityEngine.Random.Range(0, totalRandomBossId.Count);
			return totalRandomBossId[lIndex];
		}
		return null;
	}

	private StageEliteEnemy GetEliteStageEnemy(int index)
	{
		if (index >= 0 && index < MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys.Length)
		{
			return MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys[index];
		}
		return null;
	}

	/// <summary>
	/// The roll runs from 1 to 1000, so Rate 250 drops RewardID 25% of the time; Rate 1000 or more
	/// always drops and 0 or less never does. 0 means no reward.
	/// </summary>
	private int GetReward(StageEnemy stageEnemy)
	{
		int lRandom = UnityEngine.Random.Range(0, 1000) + 1;
		if (lRandom <= stageEnemy.Rate)
			return stageEnemy.RewardID;

		return 0;
	}

	/// <summary>
	/// Order matters only in that treasures are skipped outside Normal play state; each Load step
	/// fills its own lists and blocks.
	/// </summary>
	public void SetupMapData()
	{
		LoadEnemy();
		LoadBoss();
		LoadEliteEnemy();
		LoadEventEnemy();
		if (MapPlayCommonDefine.StaticDatas.playState == MapPlayCommonDefine.MapPlayState.Normal)
			LoadTreasure();
	}

	/// <summary>
	/// Enemy, front, back and boss pools are built the same way; a missing questStageData or list
	/// yields an empty pool, and the caller then returns null.
	/// </summary>
	private void InitEnemyData()
	{
		totalRandomEnemyId = new List<StageEnemy>();

		if (MapPlayCommonDefine.StaticDatas.questStageData != null && MapPlayCommonDefine.StaticDatas.questStageData.Enemys != null)
		{
			foreach (var enemy in MapPlayCommonDefine.StaticDatas.questStageData.Enemys)
			{
				for (int weight = 0; weight < enemy.Weight; ++weight)
				{
					totalRandomEnemyId.Add(enemy);
				}
			}
		}
	}

	private void InitFrontLineEnemyData()
	{
		totalRandomFrontLineEnemyId = new List<StageEnemy>();

		if (MapPlayCommonDefine.StaticDatas.questStageData != null && MapPlayCommonDefine.StaticDatas.questStageData.FrontEnemys != null)
		{
			foreach (var enemy in MapPlayCommonDefine.StaticDatas.questStageData.FrontEnemys)
			{
				for (int weight = 0; weight < enemy.Weight; ++weight)
				{
					totalRandomFrontLineEnemyId.Add(enemy);
				}
			}
		}
	}

	private void InitBackLineEnemyData()
	{
		totalRandomBackLineEnemyId = new List<StageEnemy>();

		if (MapPlayCommonDefine.StaticDatas.questStageData != null && MapPlayCommonDefine.StaticDatas.questStageData.BackEnemys != null)
		{
			foreach (var enemy in MapPlayCommonDefine.StaticDatas.questStageData.BackEnemys)
			{
				for (int weight = 0; weight < enemy.Weight; ++weight)
				{
					totalRandomBackLineEnemyId.Add(enemy);
				}
			}
		}
	}

	/// <summary>
	/// The boss pool holds at most the stage's one Boss entry.
	/// </summary>
	private void InitBossData()
	{
		totalRandomBossId = new List<StageEnemy>();

		if (MapPlayCommonDefine.StaticDatas.questStageData != null && MapPlayCommonDefine.StaticDatas.questStageData.Boss != null)
		{
			totalRandomBossId.Add(MapPlayCommonDefine.StaticDatas.questStageData.Boss);
		}
	}

	/// <summary>
	/// 희귀 보물 리스트를 랜덤하게 뽑는다
	/// </summary>
	private IList<TreasureItem> RandomRareTreasures()
	{
		// Each rare treasure is pushed Rate times into a temporary pool, then one draw per rare
		// spawn is made with replacement. With two rare spawns, A at Rate 3 and B at Rate 1, each
		// draw is A with 75% chance.
		List<TreasureItem> ret = new List<TreasureItem>();
		if (MapPlayCommonDefine.StaticDatas.questStageData == null ||
			MapPlayCommonDefine.StaticDatas.questStageData.RareTreasures == null)
		{
			return ret;
		}
		IList<TreasureItem> lTempList = new List<TreasureItem>();
		for (int i = 0; i < MapPlayCommonDefine.StaticDatas.questStageData.RareTreasures.Count; ++i)
		{
			TreasureItem lTreasureItem = new TreasureItem();
			ChestData lChest = DataStore.GetChestData(MapPlayCommonDefine.StaticDatas.questStageData.RareTreasures[i].ItemID);
			// 상자라면 상자에 들어있는 내용물을 보여준다. 상자 내용물 테이블의 첫번째 행만..

			if (lChest != null && lChest.Open == 1)
			{
				ItemGroup[] lChestDatas = lChest.GetReward();
				lTreasureItem.ItemID = lChestDatas[0].ID;
			}
			else
			{
				lTreasureItem.ItemID = MapPlayCommonDefine.StaticDatas.questStageData.RareTreasures[i].ItemID;
			}			

			lTreasureItem.Rate = MapPlayCommonDefine.StaticDatas.questStageData.RareTreasures[i].Rate;
			for (int j = 0; j < lTreasureItem.Rate; ++j)
			{
				lTempList.Add(lTreasureItem);
			}
		}

		// The draw count is capped by the pool size, so a pool of total Rate 0 or a map without
		// rare spawns returns an empty list.
		int lSpawnCount = Mathf.Min(GetRareTreasureSpawnCount(), lTempList.Count);
		for (int i = 0; i < lSpawnCount; ++i)
		{
			int lIndex = UnityEngine.Random.Range(0, lTempList.Count);
			ret.Add(new TreasureItem() { ItemID = lTempList[lIndex].ItemID, Rate = lTempList[lIndex].Rate });
		}

		// The drawn items are sorted by ascending Rate. InitRareTreasures assigns them to the
		// rare spawns in this order.
		ret.Sort(delegate(TreasureItem a, TreasureItem b)
		{
			return a.Rate.CompareTo(b.Rate);
		});

		return ret;
	}

	/// <summary>
	/// 일반 보물 리스트를 만든다
	/// </summary>
	private IList<TreasureItem> RandomTreasure()
	{
		IList<TreasureItem> ret = new List<TreasureItem>();
		if (MapPlayCommonDefine.StaticDatas.questStageData == null ||
			 MapPlayCommonDefine.StaticDatas.questStageData.Treasures == null)
		{
			return ret;
		}

		if (MapPlayCommonDefine.StaticDatas.questStageData.Treasures.Count > 0)
		{
			for (int i = 0; i < MapPlayCommonDefine.StaticDatas.questStageData.Treasures.Count; ++i)
			{
				ret.Add(MapPlayCommonDefine.StaticDatas.questStageData.Treasures[i]);
			}
		}
		return ret;
	}

	/// <summary>
	/// Counts spawns of Kind Rare across all treasure spawns.
	/// </summary>
	private int GetRareTreasureSpawnCount()
	{
		int ret = 0;
		for (int i = 0; i < MapPlayCommonDefine.StaticDatas.treasureSpawns.Count; ++i)
		{
			if (MapPlayCommonDefine.StaticDatas.treasureSpawns[i].Kind == TreasureKind.Rare)
			{
				++ret;
			}
		}
		return ret;
	}

	/// <summary>
	/// 희귀 보물들을 초기화한다.
	/// 가중치가 높은 희귀 보물 위치부터 채우고, 남는 위치는 일반 보물로 바꾼다.
	/// </summary>
	private void InitRareTreasures(IList<TreasureItem> rareItems)
	{
		List<TreasureSpawn> lSpawns = new List<TreasureSpawn>();
		foreach (TreasureSpawn treasure in MapPlayCommonDefine.StaticDatas.treasureSpawns)
		{
			if (treasure.Kind == TreasureKind.Rare)
			{
				lSpawns.Add(treasure);
			}
		}

		// Negating the comparison sorts rare spawns by descending Weight, so with
		// RandomRareTreasures' ascending Rate order the heaviest spawn gets the lowest-Rate item.
		lSpawns.Sort(delegate(TreasureSpawn a, TreasureSpawn b)
		{
			return -a.Weight.CompareTo(b.Weight);
		});

		for (int i = 0; i < lSpawns.Count; ++i)
		{
			// Only the first rareItems.Count spawns stay rare, and those get the drawn rare
			// items. Every spawn after that is turned into a Regular spawn.
			if (i < rareItems.Count)
			{
				lSpawns[i].ItemID = rareItems[i].ItemID;
				lSpawns[i].amount = 1;
			}
			else
			{
				lSpawns[i].Kind = TreasureKind.Regular;
			}
		}
	}

	/// <summary>
	/// Picks a uniform regular treasure ID; like GetTreasureItem it expects Treasures to hold at
	/// least one entry.
	/// </summary>
	private int GetTreasureItemID()
	{
		int lIndex = UnityEngine.Random.Range(0, MapPlayCommonDefine.StaticDatas.questStageData.Treasures.Count);
		return MapPlayCommonDefine.StaticDatas.questStageData.Treasures[lIndex].ItemID;
	}

	/// <summary>
	/// itemid를 가지고 있는 넘에서 개수가 몇개인지 알 수 있다.
	/// </summary>
	private ItemGroup GetTreasureItem()
	{
		// Defaults to the drawn ID with amount 1, and changes them only when item data is found.
		ItemGroup lItem = new ItemGroup();
		int lIndex = UnityEngine.Random.Range(0, MapPlayCommonDefine.StaticDatas.questStageData.Treasures.Count);
		var lItemId = MapPlayCommonDefine.StaticDatas.questStageData.Treasures[lIndex].ItemID;
		lItem.ID = lItemId;
		lItem.Num = 1;
		var itemdata = DataStore.GetItemData(lItemId);
		if (itemdata != null)
		{
			lItem.ID = itemdata.ID;
			switch (itemdata.Category)
			{
				case (int)ItemCategory.ITEM: ItemInfoTabData itemInfoTab = DataStore.GetItemInfoTabData(lItemId);
					// For this item effect the amount comes from Values[1] instead of 1.
					if (itemInfoTab != null && itemInfoTab.Function == (int)ItemEffectType.IET_ADD_EXPLORE_PT) // 에너지 파편의 경우
					{
						lItem.Num = (int)itemInfoTab.Values[1];
					}
					break;
				case (int)ItemCategory.CHEST:
					// 상자 아이템 선정
					ChestData lChest = DataStore.GetChestData(lItemId);
					if (lChest != null)
					{
						// Only the chest's first reward entry is used, giving its ID and Num; an
						// empty reward keeps the chest's own ID with amount 1.
						ItemGroup[] lChestDatas = lChest.GetReward();
						if (lChestDatas.Length > 0)
						{
							lIndex = 0; // 타입이 한개의 보상인 것만 가지고 온다.
							lItem.ID = lChestDatas[lIndex].ID;
							lItem.Num = lChestDatas[lIndex].Num;
						}
					}
					break;
			}
		}
		return lItem;
	}

	public void loadMap(string name, System.Action<tk2dTileMap> callback)
	{
		// Loads the tile map from Assets/Maps by name and passes it, possibly null, to the
		// callback through Util.trigger.
		var obj = Resources.LoadAssetAtPath<tk2dTileMap>(string.Format("Assets/Maps/{0}.prefab", name));
		Util.trigger(callback, obj);
	}

	public void loadMapEvent(string name, System.Action<TextAsset> callback)
	{
		// Loads the map event JSON from Assets/Maps/json by name and hands it to the callback the
		// same way.
		var obj = Resources.LoadAssetAtPath<TextAsset>(string.Format("Assets/Maps/json/{0}.json", name));
		Util.trigger(callback, obj);
	}
}
