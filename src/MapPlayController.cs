/*
 * Drives the tile-map exploration scene. It loads the map prefab and its JSON event layout into
 * the shared MapPlayCommonDefine.StaticDatas grid, spawns the party and the enemy markers, and
 * moves the party one block at a time in response to press and drag input. A single move-state
 * field, changed only through ChangeMoveState, decides which input is accepted, which animation
 * plays and whether the full-screen collider takes touches. Arriving on a block calls ChangeBlock,
 * which reloads the exit bitmask and raises OnChangeBlock so the NPC event presenter can call back
 * into the transport, enemy, rolling-road and battle handlers here. A battle hands off to
 * BattleController, and enterMap brings the kept instance back afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

/// <summary>
/// Scene singleton: Awake stores the instance and OnDestroy clears it, so Instance is null before
/// the map scene's Awake and after this object is destroyed.
/// </summary>
public class MapPlayController: MonoBehaviour
{
	private static MapPlayController instance;

	/// <summary>
	/// Scene passed to App.changeScene the first time enterMap runs, while no instance exists yet.
	/// </summary>
	private static string sceneName = "MapPlay";

	/// <summary>
	/// Size in map units of one grid block. Block centres sit at blockWidth * index + blockWidth /
	/// 2, so with 720 the block in column 1 is centred at x = 1080.
	/// </summary>
	public float blockWidth = 720f;
	public float moveSpeed = 1500f;
	public float moveTime = 0.3f;
	/// <summary>
	/// Press-to-release time in seconds under which a released drag still carries the party to the
	/// next block; a longer hold sends it back to the block centre.
	/// </summary>
	public float MaxDragTimeToMoveToNextBlock = 0.5f;
	/// <summary>
	/// Living party members other than the master, in chain order. ResetMasterAndFollowers rebuilds
	/// it and SetFollowersToMainPlayerPosition snaps its members to the master.
	/// </summary>
	private List<GameObject> followers = new List<GameObject>();

    public CameraFollow	myCameraFollow;
    public RoleCameraController roleCameraController;
    public CutinEffectBehavior cutInEffect;
    public GameObject blackMask;
    public GameObject MarshMask;
    public AudioClip MarshClip;
    public AudioClip MovePlaceClip;
    
    public static MapPlayController Instance{get{return instance;}}

    /// <summary>
    /// On a rolling road the speed is halved and MoveTime doubled, so with the defaults the party
    /// moves at 750 over 0.6 seconds instead of 1500 over 0.3. The setters write the base values,
    /// and the halving or doubling still applies on read.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            if(_CurrentState == eCurrentMoveState.CM_ROLLING_ROAD)
            {
                return moveSpeed * 0.5f;
            }
            return moveSpeed;
        }
        set
        {
            moveSpeed = value;
        }
    }

    public float MoveTime
    {
        get
        {
            if(_CurrentState == eCurrentMoveState.CM_ROLLING_ROAD)
            {
                return moveTime * 2f;
            }
            return moveTime;
        }
        set
        {
            moveTime = value;
        }
    }

    /// <summary>
    /// Move states. Only ChangeMoveState assigns _CurrentState, and OnMapPress accepts input only
    /// in CM_IDLE and CM_USER_CONTROLLING.
    /// </summary>
    private enum eCurrentMoveState
    {
        CM_IDLE = 0,
        CM_USER_CONTROLLING,
        CM_AUTO_TO_TARGET,
        CM_AUTO_GO_BACK,
        CM_QUICK_GOTO,
        CM_ROLLING_ROAD,
        CM_DOING_ACTION_CMD,
        CM_MAX,
    }
    /// <summary>
    /// Exit bitmask for the current block, with bit n open for the direction whose enum value is n.
    /// The value 15 sets the four lowest bits until ChangeBlock loads the block's own iExits.
    /// </summary>
    private int _iCurrentExit = 15;
    /// <summary>
    /// _LastDir is the direction used to enter the current block. _CurrentDir is the direction of
    /// the move in progress; MD_MAX means none has been chosen, and IsExit treats it as closed.
    /// </summary>
    private MapPlayCommonDefine.eMAP_DIR_DEFINE _LastDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX;
    private MapPlayCommonDefine.eMAP_DIR_DEFINE _CurrentDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX;
    /// <summary>
    /// Lets the first drag event after a press pick the direction. ChangeMoveState sets it on
    /// press, and OnMapDrag and DoUserControl clear it.
    /// </summary>
    private bool _bCanChgDir = true;
    /// <summary>
    /// Raised by ChangeBlock with the new row, the new column and the direction of arrival. Start
    /// subscribes the presenter's CheckSceneEvent to it.
    /// </summary>
    private Action<int,int,MapPlayCommonDefine.eMAP_DIR_DEFINE> OnChangeBlock;
    
    public GameObject characterRoot;
    public SmallMap smallMapRoot;
    public MapPlayUIController myMapPlayUIController;
    public NpcEventView npcEventView;
    private NpcEventPresenter npcEventPresenter;
    public GuideView guideView;

	public GameObject mainPlayer;
    /// <summary>
    /// Centre of the block the main player stands on. Drags are measured against it, the go-back
    /// tween returns to it, and a finished forward tween replaces it with _TargetPosition.
    /// </summary>
    private Vector3 _MainPlayerOriginalPosition;
    /// <summary>
    /// One block away from _MainPlayerOriginalPosition in _CurrentDir, as set by
    /// FindTargetPosition.
    /// </summary>
    private Vector3 _TargetPosition;
    private eCurrentMoveState _CurrentState = eCurrentMoveState.CM_IDLE;

    /// <summary>
    /// Grid indexes of the current block. In map units the row runs along y and the column along x.
    /// </summary>
    private uint _uiCurrentRow; 
	private uint _uiCurrentCol;
    
    /// <summary>
    /// Time.time of the last press, compared on release against MaxDragTimeToMoveToNextBlock.
    /// </summary>
    private float fStartDragTime;
    
    public BoxCollider m_allScreenCollider;
    /// <summary>
    /// Command run by DoActionCommand on the role at m_currentActionRoleData.m_RolePos. Neither
    /// field is assigned in this class.
    /// </summary>
    public BattlePlayCommonDefine.RoleActCmdData m_currentCmdData = new BattlePlayCommonDefine.RoleActCmdData();

    public RoleData[] playerRoleDatas;
    
    /// <summary>
    /// Both arrays are sized to playerRoleDatas by InitPlayer and indexed by a role's m_RolePos;
    /// empty slots are null.
    /// </summary>
    private MapPlayPlayer[] m_MapPlayers;
    private GameObject[] playerRoles;

    public RoleData m_currentActionRoleData;
    public WeatherView weatherView;

    /// <summary>
    /// Completion signals for an action command. ActionCommandProcess ends the command once
    /// m_IsRoleActionCompleted is true and TotalNeedTargets has dropped to zero or below. Nothing
    /// in this class sets the flag to true.
    /// </summary>
    public bool m_IsRoleActionCompleted = false;
    public int TotalNeedTargets = 0;
    
    /// <summary>
    /// Set when the party order must be rebuilt. It is checked after an action command and after
    /// block effects, and ResetMasterAndFollowers clears it.
    /// </summary>
    public bool needToResetMasterAndFollowers = false;
    public GameObject MapGroup;

    /// <summary>
    /// Found on this same object in Awake. preload and resetMapInfo read map assets, role data and
    /// music from it.
    /// </summary>
    private IMapPlayDataProvider mapPlayDataProvider;
    /// <summary>
    /// Asset palette kept from preload. It is used to queue role assets and is handed to
    /// BattleController.enterBattle.
    /// </summary>
    private PlayAssetPlatte platte;

    // Enemy
    public GameObject MapRoot;
    public GameObject EnemyRoot;
    public GameObject EnemyPrefab;

    [HideInInspector]
    public GameObject TileMap;
    
    /// <summary>
    /// Destination for CM_QUICK_GOTO, written by OnTransportHandler before that state is entered.
    /// </summary>
    private Vector3 quickGotoPos = Vector3.zero;
    
    /// <summary>
    /// Spawned enemy marker objects. ClearEnemy destroys them but leaves null slots in place, and
    /// the loop in OnEnemyHandler skips those slots.
    /// </summary>
    private System.Collections.Generic.IList<GameObject> enemys =new List<GameObject>();       //标记敌人
        
    /// <summary>
    /// Display depths by chain slot, head to tail. There are six values, so a role's m_RolePos must
    /// be below six for CreateRole to index it.
    /// </summary>
    static float[] defaultDisplayZs = new float[] {-0.8f, -0.7f, -0.6f, -0.5f, -0.4f, -0.3f};
    
    /// <summary>
    /// Shows the status display of each party role that has a RoleController in its hierarchy; null
    /// slots and roles without one are skipped. InitPlayer must have built playerRoles first.
    /// </summary>
    public void ShowAllRolesStatus()
    {
        for (int i = 0; i < playerRoles.Length; i++)
        {
            if (playerRoles[i] != null)
            {
                RoleController aiCarry = playerRoles[i].GetComponentInChildren<RoleController>();
                if(aiCarry != null)
                {
                    aiCarry.ShowStatus();
                }
            }
        }
    }
    
    /// <summary>
    /// Mirror of ShowAllRolesStatus that hides each role's status display under the same null
    /// checks.
    /// </summary>
    public void HideAllRolesStatus()
    {
        for (int i = 0; i < playerRoles.Length; i++)
        {
            if (playerRoles[i] != null)
            {
                RoleController aiCarry = playerRoles[i].GetComponentInChildren<RoleController>();
                if(aiCarry != null)
                {
                    aiCarry.HideStatus();
                }
            }
        }
    }
    
    public IMapPlayDataProvider getMapPlayDataProvider() {
        return mapPlayDataProvider;
    }
    
    /// <summary>
    /// On first entry, loads the MapPlay scene and, as its load-finished step, runs preload on the
    /// instance that the scene's Awake stored; platte reaches preload through the closure. Later
    /// entries, such as the return from a battle that hid MapGroup, reuse the live instance inside
    /// a loading transition: MapGroup is shown again and resetMapInfo rebuilds enemies and the
    /// party from the shared static data.
    /// </summary>
    public static void enterMap(PlayAssetPlatte platte) {
	    UpdateManager.instance.isUpdateEverydayMission = true;
	    if(null == instance) {
			Func<System.Collections.IEnumerator> onLoadFinish = () => {
				return instance.preload(platte);
			};
			App.changeScene(sceneName, null, onLoadFinish);	    	
	    } else {
			LoadingTransition.StartTransition(() => {
			    instance.MapGroup.SetActive(true);
                instance.resetMapInfo();
		        LoadingTransition.EndTransition(() => {
		        });
		    });
	    }
    }
    
    /// <summary>
    /// Re-entry path. It restarts the map music, resets NPC events and respawns enemy markers from
    /// the grid; StartBattle cleared the fought block, so those enemies do not return. It then
    /// rebuilds the party chain and places it on the block stored in StaticDatas.playerPosition,
    /// where x is the row and y the column.
    /// </summary>
    void resetMapInfo() {
        App.playMusic(mapPlayDataProvider.bgm);
        npcEventPresenter.resetNpcEvent();
        InitEnemy();
        ResetMasterAndFollowers();
        m_allScreenCollider.enabled = true;
        smallMapRoot.LoadSmallMap(MapPlayCommonDefine.StaticDatas.oMapData);
        SetPlayerToStartPosition((int)MapPlayCommonDefine.StaticDatas.playerPosition.x, 
                                 (int)MapPlayCommonDefine.StaticDatas.playerPosition.y);
        
        myMapPlayUIController.SetHadGotRewards();
    }

    /// <summary>
    /// Coroutine run once the scene has loaded, and the order of its steps matters. Provider data
    /// must be loaded before its map prefab, event JSON and role data are read, and the map and
    /// event data must be in place before InitEnemy and the placement calls read the grid. A null
    /// platte is replaced by a new PlayAssetPlatte, and the platte is kept for role loading and for
    /// the battle hand-off.
    /// </summary>
    private IEnumerator preload(PlayAssetPlatte platte) {
        if(platte == null) {
            platte = new PlayAssetPlatte();
        }
        this.platte = platte;
        
        // One CallbackGroup is reused throughout. The first wait covers only LoadData; the second
        // covers the effects and role assets added after it.
        CallbackGroup group = new CallbackGroup().add(mapPlayDataProvider.LoadData);
        
        IEnumerator waitData = AssetLoader.waitGroupComplete(group);
        while(waitData.MoveNext()) {
            yield return waitData.Current;
        }
        
        // Shared effects are queued first. Each callback reports success by whether the object
        // loaded.
        group.add<string, bool, GameObject>(platte.loadEffect, EffectManager.shadowEffectName, true, (obj) => {
            return obj != null;
        });
        group.add<string, bool, GameObject>(platte.loadEffect, EffectManager.hitMsgEffectName, true, (obj) => {
            return obj != null;
        });
        group.add<string, bool, GameObject>(platte.loadEffect, EffectManager.gotEffectMsgEffectName, true, (obj) => {
            return obj != null;
        });

        if (gameObject != null)
        {
            LoadMapData(mapPlayDataProvider.GetMapPrefab());
            LoadEventData(mapPlayDataProvider.GetSceneEventData());
            mapPlayDataProvider.SetupMapData();
            
            // Party data comes from the provider and enemy lists from the stage entry data. Each
            // enemy list is optional, and null entries are skipped.
            playerRoleDatas = mapPlayDataProvider.playerRoleDatas;
            EnterStageData enterStageData = PlayDataMgr.Instance.getEnterStageData();
            
            foreach(RoleData roleData in playerRoleDatas) {
                if(roleData != null) {
                    loadRole(group, roleData);
                }
            }
            
            List<EnemyDataFromServer> enemys = enterStageData.EnemyList;
            if(enemys != null) {
                foreach(EnemyDataFromServer enemyData in enemys) {
                    if(enemyData == null) continue;
                    CardData cardEnemyData = DataStore.GetCardData(enemyData.enemyID);
                    loadRole(group, cardEnemyData);
                }
            }
            
            List<EnemyDataFromServer> enemysFront = enterStageData.EnemyListFront;
            if(enemysFront != null) {
                foreach(EnemyDataFromServer enemyData in enemysFront) {
                    if(enemyData == null) continue;
                    CardData cardEnemyData = DataStore.GetCardData(enemyData.enemyID);
                    loadRole(group, cardEnemyData);
                }
            }
            
            List<EnemyDataFromServer> enemysBack = enterStageData.EnemyListBack;
            if(enemysBack != null) {
                foreach(EnemyDataFromServer enemyData in enemysBack) {
                    if(enemyData == null) continue;
                    CardData cardEnemyData = DataStore.GetCardData(enemyData.enemyID);
                    loadRole(group, cardEnemyData);
                }
            }
            
            List<EnemyDataFromServer> bosses = enterStageData.BossList;
            if(bosses != null) {
                foreach(EnemyDataFromServer bossData in bosses) {
                    if(bossData == null) continue;
                    CardData cardBossData = DataStore.GetCardData(bossData.enemyID);
                    loadRole(group, cardBossData);
                }
            }
            
            // Elite enemies come from the quest stage data; entries whose ID is 0 or below are not
            // loaded.
            StageEliteEnemy[] eliteEnemys = MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys;
            if(eliteEnemys != null) {
                for(int i = 0; i < MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys.Length; ++i) {
                    if(MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys[i].ID > 0) {
                        CardData cardEnemyData = DataStore.GetCardData(MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys[i].ID);
                        loadRole(group, cardEnemyData);
                    }
                }
            }
            
            IEnumerator waitAssets = AssetLoader.waitGroupComplete(group);
            while(waitAssets.MoveNext()) {
                yield return waitAssets.Current;
            }
            
            // Runs after every queued role asset has finished loading and before any item assets
            // are queued.
            AssetManager.unloadBundles();
            App.cleanupMemory(false);
            
            // Queues the effect and sound of each item that has uses left. These are added after
            // the last wait on the group, so preload does not wait for them.
            List<BattlePlayCommonDefine.UseItemData> items = PlayDataMgr.Instance.playerItems;
            items.ForEach((BattlePlayCommonDefine.UseItemData item) => {
                string effect = item.itemInfoTabData.Effect;
                if(item.canUseNum > 0) {
                    group.add<string, bool, GameObject>(platte.loadEffect, effect, false, (obj) => {
                        return obj != null;
                    });
                    group.add<string, AudioClip>(AssetLoader.loadSound, item.itemInfoTabData.Sound, (AudioClip getSound) => {
                        if(getSound == null)
                        {
                            Util.Log("Can't Get UseItemSound=" + item.itemInfoTabData.Sound);
                        }
                        return getSound != null;
                    });
                }
            });
            
            // InitPlayer sets mainPlayer, which SetPlayerToStartPosition needs; that method
            // returns early while mainPlayer is null.
            InitEnemy();
            InitPlayer();
            
            UIEventListener.Get(m_allScreenCollider.gameObject).onPress = OnMapPress;
            UIEventListener.Get(m_allScreenCollider.gameObject).onDrag = OnMapDrag;
            
            m_allScreenCollider.enabled = true;

            // The Start state means a fresh stage: build the small map, place the party on the
            // start block read from the event data, then mark the stage as in play. Any other
            // state restores the saved block instead.
            if (MapPlayCommonDefine.StaticDatas.playState == MapPlayCommonDefine.MapPlayState.Start)
            {
                smallMapRoot.CreateSmallMap(MapPlayCommonDefine.StaticDatas.oMapData);
                SetPlayerToStartPosition((int)MapPlayCommonDefine.StaticDatas.oMapData.uiStartRow,
                                         (int)MapPlayCommonDefine.StaticDatas.oMapData.uiStartCol);
                MapPlayCommonDefine.StaticDatas.playState = MapPlayCommonDefine.MapPlayState.Play;
            }
            else // was in play , quite and re-enter
            {
                smallMapRoot.LoadSmallMap(MapPlayCommonDefine.StaticDatas.oMapData);
                SetPlayerToStartPosition((int)MapPlayCommonDefine.StaticDatas.playerPosition.x,
                                         (int)MapPlayCommonDefine.StaticDatas.playerPosition.y);
            }
            
            // From here on ChangeBlock runs block effects; the placement above did not run them.
            isInitial = false;
            
            // A weather index above zero adds a weather view under the UI root.
            if(MapPlayCommonDefine.StaticDatas.questStageData.MapWeatherIndex > 0)
            {
                GameObject parent = GameObject.Find("UI Root");
                weatherView = WeatherView.CreateWeatherView(parent, MapPlayCommonDefine.StaticDatas.questStageData.MapWeatherIndex, WeatherUIKind.MapUI);
            }
            
            MapGroup.SetActive(true);
            
            // Awake left this object inactive. Activating it lets Start run, and Start wires up
            // the NPC event presenter.
            gameObject.SetActive(true);
            
            App.playMusic(mapPlayDataProvider.bgm);
        }
        
        App.cleanupMemory(false);
    }
    
    /// <summary>
    /// Queues a party role's assets: its card prefab, texture and cut-in sprite. When the role has
    /// skills, it also queues ready sounds 1 to 3, each skill's cut-in background, scene and text
    /// effects (only when a setting exists and the name is not empty), and a special skill sound
    /// for skills marked Cutin. A null role adds nothing.
    /// </summary>
    void loadRole(CallbackGroup group, RoleData data) {
        if(data == null) {
            return;
        }
        
        CardData cardData = data.m_CardInfo.data;
        loadRole(group, cardData, true);
        
        if(data.roleSkillDatas != null) {
            group.add<string, int, AudioClip>(AssetLoader.loadRoleSkillRdySound, cardData.RoleInstanceName, 1, (clip) => {
                return clip != null;
            });
            group.add<string, int, AudioClip>(AssetLoader.loadRoleSkillRdySound, cardData.RoleInstanceName, 2, (clip) => {
                return clip != null;
            });
            group.add<string, int, AudioClip>(AssetLoader.loadRoleSkillRdySound, cardData.RoleInstanceName, 3, (clip) => {
                return clip != null;
            });
            
            foreach(SkillTableData skillData in data.roleSkillDatas) {
                CutinEffectSetting effectSetting = DataStore.GetCutinEffectSetting(skillData.ID);
                if(effectSetting != null) {
                    string bgEffectName = effectSetting.BGEffect;
                    string sceneEffectName = effectSetting.SceneEffect;
                    string textEffectName = effectSetting.TextEffect;
                    if(!string.IsNullOrEmpty(bgEffectName)) {
                        group.add<string, bool, GameObject>(platte.loadEffect, bgEffectName, true, (obj) => {
                            return obj != null;
                        });
                    }
                    if(!string.IsNullOrEmpty(sceneEffectName)) {
                        group.add<string, bool, GameObject>(platte.loadEffect, sceneEffectName, true, (obj) => {
                            return obj != null;
                        });
                    }
                    if(!string.IsNullOrEmpty(textEffectName)) {
                        group.add<string, bool, GameObject>(platte.loadEffect,textEffectName, true, (obj) => {
                            return obj != null;
                        });
                    }
                }
                if(skillData.Cutin) {
                    group.add<string, AudioClip>(AssetLoader.loadRoleSpecailSkillSound, cardData.RoleTextureName, (clip) => {
                        return clip != null;
                    });
                }
            }
        }
    }
    
    /// <summary>
    /// Queues a card's prefab and texture, and its cut-in sprite only when loadDependencies is
    /// true; party roles request the sprite and enemies do not. Null data adds nothing.
    /// </summary>
    void loadRole(CallbackGroup group, CardData data, bool loadDependencies = false) {
        if(data == null) {
            return;
        }
        
        group.add<string, bool, GameObject>(platte.loadRolePrefab, data.RoleInstanceName, true, (obj) => {
            return obj != null;
        });
        group.add<string, string, bool, Texture2D>(platte.loadRoleTexture, data.RoleInstanceName, data.RoleTextureName, true, (t) => {
            return t != null;
        });
        
        if(loadDependencies) {
            group.add<string, bool, Sprite>(platte.loadRoleCutin, data.RoleTextureName, true, (s) => {
                return s != null;
            });
        }
    }
    
    /// <summary>
    /// Stores the singleton and finds the data provider component on the same object, then
    /// deactivates the object. This lets enterMap's load callback reach preload through instance.
    /// </summary>
    private void Awake()
    {
        instance = this;
        mapPlayDataProvider = (IMapPlayDataProvider)this.GetComponent(typeof(IMapPlayDataProvider));
        gameObject.SetActive(false);
    }   
    
    /// <summary>
    /// Wires presenter events to the handlers here and wires OnChangeBlock to the presenter's
    /// scene-event check. Start runs only after preload has activated the object, and preload's
    /// placement raised OnChangeBlock before anything had subscribed. Placing the party again on
    /// the block saved in playerPosition, which that placement's ChangeBlock wrote, lets the
    /// presenter check the first block.
    /// </summary>
    private void Start()
    {
        npcEventPresenter = new NpcEventPresenter(npcEventView, guideView, new NpcEventRepository());
        npcEventPresenter.OnTransport += OnTransportHandler;
        npcEventPresenter.OnEnemy += OnEnemyHandler;
        npcEventPresenter.OnRollingRoad += OnRollingRoadHandler;
        npcEventPresenter.OnBattleEvent += () => {
            StartBattle(false);
        };
        OnChangeBlock += npcEventPresenter.CheckSceneEvent;
        
        SetPlayerToStartPosition((int)MapPlayCommonDefine.StaticDatas.playerPosition.x, 
                                 (int)MapPlayCommonDefine.StaticDatas.playerPosition.y);
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// For partner targets, returns the party role in slot iTargetPos and sets TotalNeedTargets to
    /// 1; for example, slot 2 with four slots returns playerRoles[2]. A negative slot, a slot past
    /// playerRoles or an enemy target returns null without touching the count. Any other target
    /// type returns null but still sets the count to 1.
    /// </summary>
    public GameObject GetMyTarget(bool isPlayer, BattlePlayCommonDefine.eActionTargetType eType, int iTargetPos)
    {
        if (iTargetPos < 0)
        {
            return null;
        }

        GameObject resultObj = null;
        switch(eType)
        {
        case BattlePlayCommonDefine.eActionTargetType.AT_PARTNER:
            if(iTargetPos >= playerRoles.Length)
            {
                return null;
            }
            resultObj = playerRoles[iTargetPos];
            break;
        case BattlePlayCommonDefine.eActionTargetType.AT_ENEMY:
            return null;
        default:
                break;
        }
        TotalNeedTargets = 1;
        return resultObj;
    }
    
    /// <summary>
    /// Only partner targets are handled; other types return null. Living roles are always included,
    /// and dead ones only when the skill has a reborn effect. Objects are picked by m_RolePos:
    /// roles at positions 0 and 2, with 1 dead and no reborn effect, give two objects and
    /// TotalNeedTargets = 2. When no target is found, the method logs and returns null.
    /// </summary>
    public GameObject[] GetMyAllTargets(bool isPlayer, BattlePlayCommonDefine.eActionTargetType eType, SkillTableData useSkillData)
    {
        GameObject[] returnObj = null;
        GameObject[] objArray = null;
        RoleData[] rdArray = null;
        List<uint> targetPos = new List<uint>();
        
        if(eType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER)
        {
            objArray = playerRoles;
            rdArray = playerRoleDatas;
        }
        if(rdArray == null)
        {
            return null;
        }
        
        foreach(var rd in rdArray)
        {
            if(rd == null) {
                continue;
            }
            if(rd.HP <= 0)
            {
                if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(useSkillData, BattlePlayCommonDefine.eEffectType.ET_REBORN))
                {
                    //dead target
                    targetPos.Add(rd.m_RolePos);
                }
            }
            else
            {
                targetPos.Add(rd.m_RolePos);
            }
        }
        if (targetPos.Count <= 0)
        {
            Debug.Log("No Target!");
            return null;
        }
        returnObj = new GameObject[targetPos.Count];
        for(int i = 0; i < targetPos.Count; ++i)
        {
            returnObj[i] = objArray[targetPos[i]];
        }
        TotalNeedTargets = returnObj.Length;
        return returnObj;
    }
    
    /// <summary>
    /// Entering CM_DOING_ACTION_CMD disables the screen collider, which stops map input. Command
    /// buttons and camera tracking are turned off, the acting role runs m_currentCmdData, and the
    /// role camera is reset to the master. FixedUpdate then polls ActionCommandProcess until the
    /// command ends.
    /// </summary>
    public void DoActionCommand()
    {
        ChangeMoveState(eCurrentMoveState.CM_DOING_ACTION_CMD);
        myMapPlayUIController.EnableMapPlayCommand(false);
        myCameraFollow.trackPlayer = false;
        m_MapPlayers[m_currentActionRoleData.m_RolePos].DoCmdAction(m_currentCmdData);
        roleCameraController.ResetOriginalPos(mainPlayer.transform.localPosition);
    }
    
    private void ActionCommandProcess()
    {
        if (m_IsRoleActionCompleted && TotalNeedTargets <= 0)
        {
            DoActionCommandEnd();
        }
    }
    
    /// <summary>
    /// Restores the command buttons and camera tracking and clears both completion signals so the
    /// next command starts fresh. A party order change requested during the command is applied
    /// before returning to idle.
    /// </summary>
    private void DoActionCommandEnd()
    {
        myMapPlayUIController.EnableMapPlayCommand(true);
        myCameraFollow.trackPlayer = true;
        m_IsRoleActionCompleted = false;
        TotalNeedTargets = 0;
        
        if(needToResetMasterAndFollowers) {
            ResetMasterAndFollowers();
        }
        
        ChangeMoveState(eCurrentMoveState.CM_IDLE);
    }
    
    /// <summary>
    /// Handles a block's transport. Transport places the party on the target block, with
    /// transBlock.x as the row. TransToMap loads another map and its event data, rebuilds the small
    /// map and enemies from them, and quick-moves the party to the new start block; a missing map
    /// or event file logs a warning and stops there. End asks whether to quit, and QuestClear runs
    /// on confirm.
    /// </summary>
    private void OnTransportHandler(MapPlayCommonDefine.MapBlockData block) {
        m_allScreenCollider.enabled = false;
        quickGotoPos = _MainPlayerOriginalPosition;
        switch(block.TransType) {
            case TransportType.Transport:
                // Row and column swap into y and x here: transBlock (3, 1) with width 720 gives x
                // = 1080 and y = 2520.
                quickGotoPos.x = blockWidth * block.transBlock.y + blockWidth * 0.5f;
                quickGotoPos.y = blockWidth * block.transBlock.x + blockWidth * 0.5f;
                SetPlayerToStartPosition((int)block.transBlock.x,(int)block.transBlock.y);
                break;
            case TransportType.TransToMap:
                // The play state is cleared during the switch and set back to Play once the new
                // map has been placed.
                MapPlayCommonDefine.StaticDatas.playState = MapPlayCommonDefine.MapPlayState.None;
                mapPlayDataProvider.loadMap(block.TransMap, (tk2dTileMap map) => {
                    if(null == map) {
                        Util.LogWarning("could not load map " + block.TransMap);
                        return;
                    }
                    mapPlayDataProvider.loadMapEvent(block.TransEventData, (TextAsset mapEvent) => {
                        if(null == mapEvent) {
                            Util.LogWarning("could not load map event " + block.TransMap);
                            return;
                        }
                        LoadMapData(map.gameObject);
                        LoadEventData(mapEvent);
                        smallMapRoot.ResetSmallMap();
                        smallMapRoot.CreateSmallMap(MapPlayCommonDefine.StaticDatas.oMapData);
                        InitEnemy();
                        quickGotoPos.x = blockWidth * MapPlayCommonDefine.StaticDatas.oMapData.uiStartCol + blockWidth * 0.5f;
                        quickGotoPos.y = blockWidth * MapPlayCommonDefine.StaticDatas.oMapData.uiStartRow + blockWidth * 0.5f;
                        ChangeMoveState(eCurrentMoveState.CM_QUICK_GOTO);
                        SetPlayerToStartPosition((int)MapPlayCommonDefine.StaticDatas.oMapData.uiStartRow, 
                                                 (int)MapPlayCommonDefine.StaticDatas.oMapData.uiStartCol);
                        MapPlayCommonDefine.StaticDatas.playState = MapPlayCommonDefine.MapPlayState.Play;
                    });
                });
                break;
            case TransportType.End:
                // Players with newbie at 15 or lower get only an OK button; others can also
                // cancel.
                if (DataStore.player.newbie <= 15) {
                    SimpleMsgBox.ShowMsg(GlobalString.Msg_SureToQuit, QuestClear,
                                         null, SimpleMsgBox.eMsgStyle.MS_OK,
                                         String.Empty, String.Empty, false);
                } else {
                    SimpleMsgBox.ShowMsg(GlobalString.Msg_SureToQuit, QuestClear,
                                         null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
                                         String.Empty, String.Empty, false);
                }
                break;
        }
        // Runs as soon as the switch returns. For TransToMap, if the loaders call back later, this
        // reset comes before the map change.
        ChangeMoveState(eCurrentMoveState.CM_IDLE);
        m_allScreenCollider.enabled = true;
    }
    
    /// <summary>
    /// Passes 0.03 to DecPercentHP on every party role, flashes the marsh mask from full alpha to
    /// zero over 0.1 seconds and plays the marsh sound.
    /// </summary>
    public void OnMarshHandler() {
        for (int i = 0; i < m_MapPlayers.Length; ++i) {
            if (m_MapPlayers[i] != null) {
                m_MapPlayers[i].DecPercentHP(0.03f);
            }
        }
        MarshMask.GetComponent<UIWidget>().alpha = 1f;
        TweenAlpha.Begin(MarshMask, 0.1f, 0f);
        App.playSound(MarshClip);
    }
    
    /// <summary>
    /// Pushes the party one block in the given direction if that exit is open; a closed exit just
    /// goes idle. Setting CM_ROLLING_ROAD starts the forward tween at the slower rolling speed. The
    /// followers are sent after the state change so they read the halved MoveSpeed, 750 instead of
    /// 1500 with the defaults.
    /// </summary>
    private void OnRollingRoadHandler(MapPlayCommonDefine.eMAP_DIR_DEFINE direction) {
        _CurrentDir = direction;
        if(!IsExit(_CurrentDir)) {
            ChangeMoveState(eCurrentMoveState.CM_IDLE);
            return;
        }
        FindTargetPosition();
    
        MapPlayPlayer mpPlayer = mainPlayer.GetComponent<MapPlayPlayer>();
        if(mpPlayer) {
            if(_CurrentDir == MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT) {
                mpPlayer.FaceToLeft();
            } else if(_CurrentDir == MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT) {
                mpPlayer.FaceToRight();
            }
        }
        
        ChangeMoveState(eCurrentMoveState.CM_ROLLING_ROAD);
        SetFollowersToMainPlayerPosition();
        App.playSound(MovePlaceClip);
    }
    
    /// <summary>
    /// Starts an encounter on block (row, col). Input is blocked and every enemy of the block is
    /// gathered for PlayDataMgr, with bosses flagged. Each spawned marker on that block then faces
    /// the player and runs to a spot next to it over 0.3 seconds. Only the first matching marker's
    /// tween starts the battle, as a boss fight when the block has a boss; if no marker matches, no
    /// battle starts here.
    /// </summary>
    private void OnEnemyHandler(int row, int col, MapPlayCommonDefine.MapBlockData mapBlockData) {
        m_allScreenCollider.enabled = false;
        
        List<MapPlayCommonDefine.EnemyData> allEnemys = new List<MapPlayCommonDefine.EnemyData>();
        foreach(MapPlayCommonDefine.EnemyData enemy in mapBlockData.enemys) {
            allEnemys.Add(enemy);
        }
        foreach(MapPlayCommonDefine.EnemyData enemy in mapBlockData.boss) {
            enemy.isBoss = true;
            allEnemys.Add(enemy);
        }
        foreach(MapPlayCommonDefine.EnemyData enemy in mapBlockData.eliteEnemys) {
            allEnemys.Add(enemy);
        }
        
        PlayDataMgr.Instance.CreateEnemyRoleDatas(allEnemys);
        Vector3 playerPosition = new Vector3(mainPlayer.transform.localPosition.x, mainPlayer.transform.localPosition.y, mainPlayer.transform.localPosition.z);
        int index = 0;
        foreach (GameObject enemy in enemys)
        {
            if (enemy)
            {
                EnemyBlockData enemyBlockData = enemy.GetComponent<EnemyBlockData>();
                // EnemyBlockData.x holds the row and y the column, as AddEnemy sets them.
                if(enemyBlockData.x == row && enemyBlockData.y == col)
                {
                    MapPlayPlayer enemyPlayer = enemy.GetComponent<MapPlayPlayer>();
                    if(playerPosition.x >= enemy.transform.localPosition.x)
                    {
                        enemyPlayer.FaceToRight();
                    }
                    else
                    {
                        enemyPlayer.FaceToLeft();
                    }
                    enemyPlayer.PlayAnimation("RUN");
                    
                    TweenParms moveParms = new TweenParms().Ease(EaseType.Linear)
                                                                .Prop("localPosition",
                                                                GetTargetPosition(playerPosition, enemy.transform.localPosition));
                    if(index == 0) {
                        moveParms.OnComplete(() => {
                            StartBattle(mapBlockData.boss.Count > 0);
                        });
                    }
                    ++index;
                    HOTween.To(enemy.transform, 0.3f, moveParms);
                }
            }
        }
    }
    
    /// <summary>
    /// Places the enemy 72 units from the player on each axis, on the side the enemy comes from; an
    /// equal coordinate stays level with the player. Example: player (1080, 1800) and enemy (1500,
    /// 1800) give (1152, 1800).
    /// </summary>
    private Vector3 GetTargetPosition(Vector3 player, Vector3 enemy)
    {
        float targetX = player.x;
        float targetY = player.y;
        float targetZ = player.z;
        int distanceX = 72;
        int distaceY = 72;
        
        if(enemy.x < player.x)
        {
            targetX = player.x - distanceX;
        }
        else if(enemy.x > player.x)
        {
            targetX = player.x + distanceX;
        }
        
        if(enemy.y < player.y)
        {
            targetY = player.y - distaceY;
        }
        else if(enemy.y > player.y)
        {
            targetY = player.y + distaceY;
        }
        
        return new Vector3(targetX, targetY, targetZ);
    }
    
    /// <summary>
    /// Records every enemy on the current block as met, saves the block in playerPosition, and
    /// empties its enemy, boss and elite lists so InitEnemy will not respawn them on return. The
    /// loaded scene name is stored before BattleController takes over, and MapGroup is hidden;
    /// enterMap shows it again on return.
    /// </summary>
    private void StartBattle(bool isBossFight) {
        MapPlayCommonDefine.MapBlockData mapBlockData = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[_uiCurrentRow, _uiCurrentCol];
        
        // add meet enemy
        foreach (MapPlayCommonDefine.EnemyData enemy in mapBlockData.enemys) {
            PlayDataMgr.Instance.AddMeetEnemy(enemy.dataFromServer.enemyID);
        }
        foreach (MapPlayCommonDefine.EnemyData enemy in mapBlockData.boss) {
            PlayDataMgr.Instance.AddMeetEnemy(enemy.dataFromServer.enemyID);
        }
        foreach (MapPlayCommonDefine.EnemyData enemy in mapBlockData.eliteEnemys) {
            PlayDataMgr.Instance.AddMeetEnemy(enemy.dataFromServer.enemyID);
        }
        
        MapPlayCommonDefine.StaticDatas.playerPosition.x = _uiCurrentRow;
        MapPlayCommonDefine.StaticDatas.playerPosition.y = _uiCurrentCol;
        MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[_uiCurrentRow, _uiCurrentCol].enemys.Clear();
        MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[_uiCurrentRow, _uiCurrentCol].boss.Clear();
        MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[_uiCurrentRow, _uiCurrentCol].eliteEnemys.Clear();
        MapPlayCommonDefine.StaticDatas.SceneName = Application.loadedLevelName;
        BattleController.enterBattle(isBossFight, platte);
        MapGroup.SetActive(false);
    }
    
    /// <summary>
    /// Parses the event JSON into the shared static data after clearing that data. The Blocks
    /// section sets each cell's exit mask, transport type and shortcut ends, and records the start
    /// cell and transport targets. The remaining sections fill enemy, boss and elite spawns, NPC
    /// events, story triggers, trigger events, rolling roads, treasures and marsh cells. A null
    /// asset changes nothing, and a missing Blocks list returns right after the clear.
    /// </summary>
    private void LoadEventData(TextAsset textAsset)
    {
        if (textAsset)
        {
            MapPlayCommonDefine.StaticDatas.Clear();

            string json = Util.toUtf8String(textAsset.bytes);
            IDictionary jsonData = MiniJSON.Json.Deserialize(json) as IDictionary;
            IList   Blocks = jsonData["Blocks"] as IList;
            if (Blocks == null) {
                return;
            }
            
            foreach (IDictionary item in Blocks)
            {
                // Cells at or past the grid's row or column count are skipped.
                int row = Convert.ToInt32(item["Row"]);
                int col = Convert.ToInt32(item["Col"]);
                if (row >= MapPlayCommonDefine.StaticDatas.oMapData.uiRowNum || 
                    col >= MapPlayCommonDefine.StaticDatas.oMapData.uiColNum)
                {
                    continue;
                }
                MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].iExits = Convert.ToInt32(item["Exit"]);
                MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].TransType = (TransportType)Convert.ToInt32(item["Transport"]);
                // Shortcut directions are read only when both keys exist.
                if(item.Contains("ShortCutStart") && item.Contains("ShortCutEnd"))  {
                    MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].shortCutStart = 
                        (ShortCutDirection)Convert.ToInt32(item["ShortCutStart"]);
                    MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].shortCutEnd = 
                        (ShortCutDirection)Convert.ToInt32(item["ShortCutEnd"]);
                }
                switch (MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].TransType)
                {
                    case TransportType.Start:
                        MapPlayCommonDefine.StaticDatas.oMapData.uiStartRow = (uint)row;
                        MapPlayCommonDefine.StaticDatas.oMapData.uiStartCol = (uint)col;
                        break;
                    case TransportType.Transport:
                        MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].transBlock = new Vector2(Convert.ToInt32(item["TransX"]), Convert.ToInt32(item["TransY"]));
                        break;
                    case TransportType.TransToMap:
                        MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].TransMap = Convert.ToString(item["TransMap"]);
                        MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].TransEventData = Convert.ToString(item["TransEventData"]);
                        break;
                }
            }
            
            // enemySpawn
            Blocks = jsonData["EnemySpawns"] as IList;
            // Spawn X and Y use a finer unit than blocks, ten per block: X 25 and Y 43 put the
            // enemy in row 4, column 2. AddEnemy later multiplies them by 72 to place the marker.
            if (Blocks != null) {
                for (int i = 0; i < Blocks.Count; i++) {
                    IDictionary item = Blocks[i] as IDictionary;
                    int x = Convert.ToInt32(item["X"]);
                    int y = Convert.ToInt32(item["Y"]);
                    MapPlayCommonDefine.EnemyData enemyData = new MapPlayCommonDefine.EnemyData(){block = new Vector2(x, y)};
                    int row = (int)enemyData.block.y/10;
                    int col = (int)enemyData.block.x/10;
                    MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].enemys.Add(enemyData);
                }
            }
            // bossSpawn
            Blocks = jsonData["BossSpawns"] as IList;
            // Boss spawns are read only when the list is not empty and the stage defines a boss.
            if (Blocks != null && Blocks.Count > 0 && MapPlayCommonDefine.StaticDatas.questStageData.Boss != null) {
                for (int i = 0; i < Blocks.Count; i++) {
                    IDictionary item = Blocks[i] as IDictionary;
                    int x = Convert.ToInt32(item["X"]);
                    int y = Convert.ToInt32(item["Y"]);
                    MapPlayCommonDefine.EnemyData enemyData = new MapPlayCommonDefine.EnemyData(){block = new Vector2(x, y)};
                    int row = (int)enemyData.block.y/10;
                    int col = (int)enemyData.block.x/10;
                    MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].boss.Add(enemyData);
                }
            }
            // eliteEnemySpawn
            Blocks = jsonData["EliteEnemySpawns"] as IList;
            if (Blocks != null) {
                for (int i = 0; i < Blocks.Count; i++) {
                    IDictionary item = Blocks[i] as IDictionary;
                    MapPlayCommonDefine.EnemyData enemyData = new MapPlayCommonDefine.EnemyData();
                    enemyData.block.x = Convert.ToInt32(item["X"]);
                    enemyData.block.y = Convert.ToInt32(item["Y"]);
                    enemyData.index = Convert.ToInt32(item["Index"]);
                    // lineMode comes from the stage's elite entry only when Index lies within that
                    // array.
                    if(enemyData.index >= 0 && enemyData.index < MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys.Length) {
                        enemyData.lineMode = (int)MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys[enemyData.index].Position;
                    }
                    int row = (int)enemyData.block.y/10;
                    int col = (int)enemyData.block.x/10;
                    MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].eliteEnemys.Add(enemyData);
                }
            }
            
            // NpcEvent
            Blocks = jsonData["NpcEventSpawns"] as IList;
            // NPC events are keyed by their position in this list, so keys are unique within one
            // load. Each spawn holds an ordered list of events whose fields depend on EventType.
            if (Blocks != null) {
                for (int i = 0; i < Blocks.Count; i++) {
                    IDictionary item = Blocks[i] as IDictionary;
                    if(item == null) {
                        continue;
                    }
                    NpcEventData npcEventData = new NpcEventData();
                    MapPlayCommonDefine.StaticDatas.npcEventDatas.Add(i, npcEventData);
                    npcEventData.X = Convert.ToInt32(item["X"]);
                    npcEventData.Y = Convert.ToInt32(item["Y"]);
                    npcEventData.repeat = Convert.ToBoolean(item["Repeat"]);
                    IList NpcEvents = item["NpcEvents"] as IList;
                    if (NpcEvents != null) {
                        for (int j = 0; j < NpcEvents.Count; j++) {
                            IDictionary temp = NpcEvents[j] as IDictionary;
                            if(temp == null) {
                                continue;
                            }
                            int eventType = Convert.ToInt32(temp["EventType"]);
                            NpcEvent npcEvent = new NpcEvent((NpcEventKind)eventType);
                            switch((NpcEventKind)eventType) {
                                case NpcEventKind.Talk:
                                    npcEvent.talkID = Convert.ToInt32(temp["TalkID"]);
                                break;
                                case NpcEventKind.Battle:
                                    IList enemyIndexs = temp["EventEnemyIndex"] as IList;
                                    for(int k = 0; k < enemyIndexs.Count; k++) {
                                        npcEvent.eventEnemys[k] = Convert.ToInt32(enemyIndexs[k]);
                                    }
                                    break;
                                case NpcEventKind.ExitTrigger:
                                    IList exitTriggers = temp["ExitTriggers"] as IList;
                                    if (exitTriggers != null) {
                                        for (int k = 0; k < exitTriggers.Count; k++) {
                                            IDictionary trigger = exitTriggers[k] as IDictionary;
                                            if(trigger == null) {
                                                continue;
                                            }
                                            ExitTrigger exitTrigger = new ExitTrigger();
                                            exitTrigger.block.x = Convert.ToInt32(trigger["X"]);
                                            exitTrigger.block.y = Convert.ToInt32(trigger["Y"]);
                                            exitTrigger.exit = Convert.ToInt32(trigger["Exit"]);
                                            npcEvent.exitTriggers.Add(exitTrigger);
                                            // Each exit trigger's block is also added to the
                                            // shared exitTriggers list.
                                            MapPlayCommonDefine.StaticDatas.exitTriggers.Add(new Vector2(exitTrigger.block.x, exitTrigger.block.y));
                                        }
                                    }
                                break;
                                case NpcEventKind.GetItem:
                                    IDictionary item2 = temp["Items"] as IDictionary;
                                    npcEvent.getItem.x = Convert.ToInt32(item2["X"]);
                                    npcEvent.getItem.y = Convert.ToInt32(item2["Y"]);
                                break;
                                case NpcEventKind.MoveCamera:
                                    IDictionary moveCamera = temp["MoveCamera"] as IDictionary;
                                    if (moveCamera != null) {
                                        npcEvent.moveCamera.block.x = Convert.ToInt32(moveCamera["X"]);
                                        npcEvent.moveCamera.block.y = Convert.ToInt32(moveCamera["Y"]);
                                        // The sound is loaded asynchronously and stored on the
                                        // event when the clip arrives.
                                        object obj = moveCamera["Sound"] as object;
                                        string name = obj as string;
                                        if(!string.IsNullOrEmpty(name)) {
                                            AssetLoader.loadSound(name, (AudioClip clip) => {
                                                npcEvent.moveCamera.sound = clip;
                                            });
                                        }
                                        // Convert.ToInt32 rounds a fractional Time to a whole
                                        // number, while the trigger-event section keeps the
                                        // fraction through float.Parse.
                                        npcEvent.moveCamera.time = Convert.ToInt32(moveCamera["Time"]);
                                    }
                                break;
                                case NpcEventKind.ReplaceTile:
                                    IList ReplaceTiles = temp["ReplaceTiles"] as IList;
                                    if (ReplaceTiles != null) {
                                        for (int k = 0; k < ReplaceTiles.Count; k++) {
                                            IDictionary replaceTile = ReplaceTiles[k] as IDictionary;
                                            if(replaceTile == null) {
                                                continue;
                                            }
                                            ReplaceTile rTile = new ReplaceTile();
                                            rTile.type = (ReplaceTileType)Convert.ToInt32(replaceTile["ReplaceTileType"]);
                                            rTile.tile.x = Convert.ToInt32(replaceTile["X"]);
                                            rTile.tile.y = Convert.ToInt32(replaceTile["Y"]);
                                            rTile.layer = Convert.ToInt32(replaceTile["Layer"]);
                                            rTile.tileID = Convert.ToInt32(replaceTile["TileID"]);
                                            npcEvent.replaceTiles.Add(rTile);
                                        }
                                    }
                                break;
                                case NpcEventKind.Guide:
                                    npcEvent.guideEvent.Icon = Convert.ToInt32(temp["Icon"]);
                                    npcEvent.guideEvent.TalkID = Convert.ToInt32(temp["TalkID"]);
                                    npcEvent.guideEvent.Kind = (GuideEventDataKind)Convert.ToInt32(temp["Kind"]);
                                    npcEvent.guideEvent.Battle = Convert.ToBoolean(temp["AfterBattle"]);
                                    
                                    // Only ClickTarget reads a point and only Slide reads a
                                    // direction; other kinds keep their default values.
                                    switch(npcEvent.guideEvent.Kind) {
                                        case GuideEventDataKind.ClickTarget:
                                            npcEvent.guideEvent.Point.x = Convert.ToInt32(temp["X"]);
                                            npcEvent.guideEvent.Point.y = Convert.ToInt32(temp["Y"]);
                                        break;
                                        case GuideEventDataKind.Slide:
                                            npcEvent.guideEvent.SlideToDir = (MapPlayCommonDefine.eMAP_DIR_DEFINE)Convert.ToInt32(temp["SlideToDir"]);
                                        break;
                                    }
                                break;
                            }
                            npcEventData.EventDatas.Add(npcEvent);
                        }
                    }
                }
            }

            // Story triggers read X as the row and Y as the column, and skip cells outside the
            // grid.
            Blocks = jsonData["StoryTriggers"] as IList;
            if (Blocks != null)
            {
                for (int i = 0; i < Blocks.Count; i++)
                {
                    IDictionary item = Blocks[i] as IDictionary;
                    if (item == null)
                    {
                        continue;
                    }
                    int row = Convert.ToInt32(item["X"]);
                    int col = Convert.ToInt32(item["Y"]);
                    if (row >= MapPlayCommonDefine.StaticDatas.oMapData.uiRowNum || 
                        col >= MapPlayCommonDefine.StaticDatas.oMapData.uiColNum)
                    {
                        continue;
                    }
                    StoryTrigger storyTrigger = new StoryTrigger(row, col);
                    storyTrigger.StoryID = Convert.ToInt32(item["StoryID"]);
                    MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].storys.Add(storyTrigger);
                }
            }
            
            // Trigger event IDs start at 1 (the entry's position plus one) and are stored both on
            // the block and as the key in triggerEventDatas. Each entry's EventIndex is set to -1,
            // and X and Y are taken as row and column.
            Blocks = jsonData["TriggerEvents"] as IList;
            if (Blocks != null) {
                for (int i = 0; i < Blocks.Count; i++) {
                    IDictionary item = Blocks[i] as IDictionary;
                    if(item == null) {
                        continue;
                    }
                    int row = Convert.ToInt32(item["X"]);
                    int col = Convert.ToInt32(item["Y"]);
                    int eventID = i+1; 
                    MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].TriggerEventID = eventID;
                    NpcEventData npcEventData = new NpcEventData();
                    npcEventData.EventIndex = -1;
                    MapPlayCommonDefine.StaticDatas.triggerEventDatas.Add(eventID, npcEventData);
                    npcEventData.X = row;
                    npcEventData.Y = col;
                    IList NpcEvents = item["NpcEvents"] as IList;
                    if (NpcEvents != null) {
                        for (int j = 0; j < NpcEvents.Count; j++) {
                            IDictionary temp = NpcEvents[j] as IDictionary;
                            if(temp == null) {
                                continue;
                            }
                            int eventType = Convert.ToInt32(temp["EventType"]);
                            NpcEvent npcEvent = new NpcEvent((NpcEventKind)eventType);
                            switch((NpcEventKind)eventType) {
                                case NpcEventKind.Talk:
                                    npcEvent.talkID = Convert.ToInt32(temp["TalkID"]);
                                break;
                                // Battle events in this section carry no enemy indexes.
                                case NpcEventKind.Battle:
                                break;
                                case NpcEventKind.ExitTrigger:
                                    IList exitTriggers = temp["ExitTriggers"] as IList;
                                    if (exitTriggers != null) {
                                        for (int k = 0; k < exitTriggers.Count; k++) {
                                            IDictionary trigger = exitTriggers[k] as IDictionary;
                                            if(trigger == null) {
                                                continue;
                                            }
                                            ExitTrigger exitTrigger = new ExitTrigger();
                                            exitTrigger.block.x = Convert.ToInt32(trigger["X"]);
                                            exitTrigger.block.y = Convert.ToInt32(trigger["Y"]);
                                            exitTrigger.exit = Convert.ToInt32(trigger["Exit"]);
                                            npcEvent.exitTriggers.Add(exitTrigger);
                                            MapPlayCommonDefine.StaticDatas.exitTriggers.Add(new Vector2(exitTrigger.block.x, exitTrigger.block.y));
                                        }
                                    }
                                    break;
                                case NpcEventKind.MoveCamera:
                                    IDictionary moveCamera = temp["MoveCamera"] as IDictionary;
                                    npcEvent.moveCamera.block.x = Convert.ToInt32(moveCamera["X"]);
                                    npcEvent.moveCamera.block.y = Convert.ToInt32(moveCamera["Y"]);
                                    object obj = moveCamera["Sound"] as object;
                                    string name = obj as string;
                                    if(!string.IsNullOrEmpty(name)) {
                                        AssetLoader.loadSound(name, (AudioClip clip) => {
                                            npcEvent.moveCamera.sound = clip;
                                        });
                                    }
                                    // Time is parsed as a float here.
                                    npcEvent.moveCamera.time = float.Parse(moveCamera["Time"].ToString());
                                    break;
                                case NpcEventKind.ReplaceTile:
                                    IList ReplaceTiles = temp["ReplaceTiles"] as IList;
                                    if (ReplaceTiles != null) {
                                        for (int k = 0; k < ReplaceTiles.Count; k++) {
                                            IDictionary replaceTile = ReplaceTiles[k] as IDictionary;
                                            if(replaceTile == null) {
                                                continue;
                                            }
                                            ReplaceTile rTile = new ReplaceTile();
                                            rTile.type = (ReplaceTileType)Convert.ToInt32(replaceTile["ReplaceTileType"]);
                                            rTile.tile.x = Convert.ToInt32(replaceTile["X"]);
                                            rTile.tile.y = Convert.ToInt32(replaceTile["Y"]);
                                            rTile.layer = Convert.ToInt32(replaceTile["Layer"]);
                                            rTile.tileID = Convert.ToInt32(replaceTile["TileID"]);
                                            npcEvent.replaceTiles.Add(rTile);
                                        }
                                    }
                                    break;
                                case NpcEventKind.Guide:
                                    npcEvent.guideEvent.Icon = Convert.ToInt32(temp["Icon"]);
                                    npcEvent.guideEvent.TalkID = Convert.ToInt32(temp["TalkID"]);
                                    npcEvent.guideEvent.Kind = (GuideEventDataKind)Convert.ToInt32(temp["Kind"]);
                                    npcEvent.guideEvent.Battle = Convert.ToBoolean(temp["AfterBattle"]);
                                    
                                    switch(npcEvent.guideEvent.Kind) {
                                        case GuideEventDataKind.ClickTarget:
                                            npcEvent.guideEvent.Point.x = Convert.ToInt32(temp["X"]);
                                            npcEvent.guideEvent.Point.y = Convert.ToInt32(temp["Y"]);
                                        break;
                                        case GuideEventDataKind.Slide:
                                            npcEvent.guideEvent.SlideToDir = (MapPlayCommonDefine.eMAP_DIR_DEFINE)Convert.ToInt32(temp["SlideToDir"]);
                                        break;
                                    }
                                break;
                            }
                            npcEventData.EventDatas.Add(npcEvent);
                        }
                    }
                }
            }
            
            // Each rolling block lists pairs of start and end directions.
            Blocks = jsonData["RollingBlocks"] as IList;
            if (Blocks != null && Blocks.Count > 0) {
                for (int i = 0; i < Blocks.Count; i++) {
                    IDictionary item = Blocks[i] as IDictionary;
                    if(item == null) {
                        continue;
                    }
                    RollingBlock rollingBlock = new RollingBlock();
                    rollingBlock.block.x = Convert.ToInt32(item["X"]);
                    rollingBlock.block.y = Convert.ToInt32(item["Y"]);
                    MapPlayCommonDefine.StaticDatas.rollingBlocks.Add(rollingBlock);
                    IList RollingRoads = item["RollingRoad"] as IList;
                    if(RollingRoads != null){
                        for(int j = 0; j < RollingRoads.Count; j++) {
                            IDictionary road = RollingRoads[j] as IDictionary;
                            RollingRoad rRoad = new RollingRoad();
                            rRoad.start = (MapPlayCommonDefine.eMAP_DIR_DEFINE)Convert.ToInt32(road["Start"]);
                            rRoad.end = (MapPlayCommonDefine.eMAP_DIR_DEFINE)Convert.ToInt32(road["End"]);
                            rollingBlock.rollingRoads.Add(rRoad);
                        }
                    }
                }
            }

            Blocks = jsonData["TreasureSpawns"] as IList;
            if (Blocks != null && Blocks.Count > 0) {
                for (int i = 0; i < Blocks.Count; i++) {
                    IDictionary item = Blocks[i] as IDictionary;
                    int x = Convert.ToInt32(item["X"]);
                    int y = Convert.ToInt32(item["Y"]);
                    TreasureSpawn treasureSpawn = new TreasureSpawn(x, y);
                    // Kind and Weight are read only when Rare is present.
                    if(item["Rare"] != null) {
                        treasureSpawn.Kind = (TreasureKind)Convert.ToInt32(item["Rare"]);
                        treasureSpawn.Weight = Convert.ToInt32(item["Weight"]);
                    }
                    MapPlayCommonDefine.StaticDatas.treasureSpawns.Add(treasureSpawn);
                }
            }
            
            // Marsh cells are read as doubles and kept as floats.
            Blocks = jsonData["Marsh"] as IList;
            if (Blocks != null && Blocks.Count > 0) {
                for (int i = 0; i < Blocks.Count; i++) {
                    IDictionary item = Blocks[i] as IDictionary;
                    if(item == null) {
                        continue;
                    }
                    Vector2 vector = Vector2.zero;
                    vector.x= (float)Convert.ToDouble(item["X"]);
                    vector.y = (float)Convert.ToDouble(item["Y"]);
                    MapPlayCommonDefine.StaticDatas.marshs.Add(vector);
                }
            }
        }
    }

    /// <summary>
    /// Clears the shared static map data.
    /// </summary>
    private void ClearMapData()
    {
        MapPlayCommonDefine.StaticDatas.Clear();
    }

    /// <summary>
    /// Replaces the tile map. The prefab name is stored as the stage data name, any previous map is
    /// destroyed immediately, and the prefab is instantiated under MapRoot. Shifting the render
    /// data by minus tileOrigin puts the tile origin at the parent's origin. A null prefab only
    /// logs.
    /// </summary>
    private void LoadMapData(GameObject prefab)
    {
        if (prefab)
        {
            if(MapPlayCommonDefine.StaticDatas.questStageData == null) {
                MapPlayCommonDefine.StaticDatas.questStageData = new QuestStageData();
            }
            MapPlayCommonDefine.StaticDatas.questStageData.StageData = prefab.name;
            if(TileMap) {
                NGUITools.DestroyImmediate(TileMap);
            }
            TileMap = NGUITools.AddChild(MapRoot, prefab);
            
            tk2dTileMap map = TileMap.GetComponent<tk2dTileMap>();
            if(map) {
                GameObject renderer = map.renderData;
                tk2dTileMapData data = map.data;
                if(renderer && data) {
                    renderer.transform.localPosition = -data.tileOrigin;
                }
            }
        }
        else
        {
            Debug.Log("could not get map data");
        }
    }
    
    /// <summary>
    /// Destroys each marker and nulls its slot; the slots stay in the list.
    /// </summary>
    private void ClearEnemy()
    {
        for(int i = 0; i < enemys.Count; ++i)
        {
            NGUITools.DestroyImmediate(enemys[i]);
            enemys[i] = null;
        }
    }
    
    /// <summary>
    /// Rebuilds markers from the grid. It clears the old markers, then walks every cell and adds
    /// its enemies, bosses and elites; only bosses are flagged as such.
    /// </summary>
    private void InitEnemy()
    {
        ClearEnemy();
        for (int row = 0; row < MapPlayCommonDefine.StaticDatas.oMapData.uiRowNum; ++row)
        {
            for (int col = 0; col < MapPlayCommonDefine.StaticDatas.oMapData.uiColNum; ++col)
            {
                for(int i = 0; i < MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].enemys.Count; ++i)
                {
                    MapPlayCommonDefine.EnemyData enemyData = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].enemys[i];
                    AddEnemy(enemyData, false);
                }
                
                for(int i = 0; i < MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].boss.Count; ++i)
                {
                    MapPlayCommonDefine.EnemyData enemyData = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].boss[i];
                    AddEnemy(enemyData, true);
                }
                
                for(int i = 0; i < MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].eliteEnemys.Count; ++i)
                {
                    MapPlayCommonDefine.EnemyData enemyData = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[row, col].eliteEnemys[i];
                    AddEnemy(enemyData, false);
                }
            }
        }
    }
    
    /// <summary>
    /// Builds a marker for one spawn. A RoleData carrying the server enemy ID drives its role, and
    /// the marker sits at the spawn coordinates times 72, with z -1, on layer 9. Its EnemyBlockData
    /// stores the block: row from Y / 10 and column from X / 10. Example: spawn (25, 43) is placed
    /// at (1800, 3096) and tagged row 4, column 2. A null instance adds nothing.
    /// </summary>
    private void AddEnemy(MapPlayCommonDefine.EnemyData enemy, bool isBoss)
    {
        GameObject enemyObj = NGUITools.AddChild(EnemyRoot, EnemyPrefab);
        if (enemyObj)
        {
            MapPlayPlayer enemyMapPlayer = enemyObj.GetComponent<MapPlayPlayer>();
            RoleData data = new RoleData();
            data.isBoss = isBoss;
            data.m_CardInfo = new CardInfo();
            data.m_CardInfo.ID = enemy.dataFromServer.enemyID;
            enemyMapPlayer.CreateMyRole(data, this);
            
            int tempRow = (int)(enemy.block.x) * 72;
            int tempCol = (int)(enemy.block.y) * 72;
            enemyObj.transform.localPosition = new Vector3(tempRow, tempCol, -1f);
            enemyObj.layer = 9;
            EnemyBlockData blockData = enemyObj.GetComponent<EnemyBlockData>();
            
            blockData.y = (int)enemy.block.x / 10;
            blockData.x = (int)enemy.block.y / 10;
            enemys.Add(enemyObj);
        }
    }
    
    /// <summary>
    /// Creates a map object for each party slot that has role data and leaves null slots empty. It
    /// then builds the master and follower chain, which sets mainPlayer.
    /// </summary>
    private void InitPlayer()
    {
        m_MapPlayers = new MapPlayPlayer[playerRoleDatas.Length];
        playerRoles = new GameObject[playerRoleDatas.Length];
        
        for (int i = 0; i < playerRoleDatas.Length; i++)
        {
            if(playerRoleDatas[i] == null) {
                m_MapPlayers[i] = null;
                playerRoles[i] = null;
            } else {
                CreateRole(playerRoleDatas[i]);
            }
        }
        
        ResetMasterAndFollowers();
    }
    
    /// <summary>
    /// Instantiates the shared map player prefab under characterRoot into slot m_RolePos, builds
    /// its role, sets the default depth for that slot and hides it when HP is zero or below. Only
    /// slot 0 gets its collider enabled here; ResetMasterAndFollowers later moves it to the actual
    /// master.
    /// </summary>
    private void CreateRole(RoleData data)
    {
        string RoleModelName = "UI/MapPlay/MapPlayPlayer";
        GameObject rolePrefab = Resources.Load< GameObject >(RoleModelName);
        
        playerRoles[data.m_RolePos] = NGUITools.AddChild(characterRoot, rolePrefab);
        GameObject playerRole = playerRoles[data.m_RolePos];
        playerRole.name = string.Format("PlayerRole {0}", data.m_RolePos);
        
        m_MapPlayers[data.m_RolePos] = playerRole.GetComponent<MapPlayPlayer>();
        m_MapPlayers[data.m_RolePos].CreateMyRole(data, this);
		m_MapPlayers[data.m_RolePos].SetDisplayZ(defaultDisplayZs[data.m_RolePos]);
        if(data.HP <= 0) {
            playerRole.SetActive(false);
        }
        
        BoxCollider boxCollider = playerRole.GetComponentInChildren<BoxCollider>();
        if(boxCollider) {
            boxCollider.enabled = (data.m_RolePos == 0);   // Master's collider is enabled
        }
    }
    
    /// <summary>
    /// The first living role becomes master and each later living role follows the one before it,
    /// so the party walks in a chain; dead roles are hidden and left out. HP is read from
    /// playerRoleDatas[i] while the object comes from playerRoles[i], which was filled by
    /// m_RolePos, so the two indexes must match. Followers are then snapped to the master.
    /// </summary>
    public void ResetMasterAndFollowers() {
        needToResetMasterAndFollowers = false;
        followers.Clear();
        GameObject lastRole = null;
        for (int i = 0; i < playerRoles.Length; i++) {
            if(playerRoles[i] == null) {
                continue;
            }
            if(playerRoleDatas[i].HP <= 0) {
                playerRoles[i].SetActive(false);
                continue;
            }
            if(lastRole == null) {
                SetRoleAsMaster(playerRoles[i]);
            } else {
                SetRoleAsFollower(playerRoles[i], lastRole);
            }
            lastRole = playerRoles[i];
        }
        SetFollowersToMainPlayerPosition();
    }
    
    /// <summary>
    /// Attaches the camera and detaches the role from any master. The new master takes the old
    /// master's position before mainPlayer is replaced, so a change of leader keeps the party's
    /// spot.
    /// </summary>
    private void SetRoleAsMaster(GameObject role) {
        if(myCameraFollow != null) {
            myCameraFollow.AttachPlayerTransform(role.transform);
        }
        
        FollowerController fController = role.GetComponent<FollowerController>();
        fController.AttachMaster(null);
        if(mainPlayer != null) {
            Vector3 lastPosition = mainPlayer.transform.localPosition;
            role.GetComponent<MapPlayPlayer>().MoveTo(lastPosition.x, lastPosition.y);
        }
		mainPlayer = role;
        BoxCollider boxCollider = role.GetComponentInChildren<BoxCollider>();
        if(boxCollider) {
            boxCollider.enabled = true;   // Master's collider is enabled
        }
    }
    
    /// <summary>
    /// Chains the role behind master and adds it to followers; its collider is turned off so only
    /// the master takes touches.
    /// </summary>
    private void SetRoleAsFollower(GameObject role, GameObject master) {
        FollowerController fController = role.GetComponent<FollowerController>();
        fController.AttachMaster(master);
        followers.Add(role);
        BoxCollider boxCollider = role.GetComponentInChildren<BoxCollider>();
        if(boxCollider) {
            boxCollider.enabled = false;   // Follower's collider is disabled
        }
    }
    
    /// <summary>
    /// Plays the named state on every party role, skipping empty slots. ChangeMoveState uses it so
    /// the whole party animates together.
    /// </summary>
    void PlayAllRolesAnimation(string animState)
    {
        foreach (MapPlayPlayer role in m_MapPlayers)
        {
            if (role != null)
            {
                role.PlayAnimation(animState);
            }
        }
    }
    
    /// <summary>
    /// Runs each role's per-block effects when a block is entered, then rebuilds the chain if an
    /// effect asked for it.
    /// </summary>
    void AllRolesEffectProcess()
    {
        foreach (MapPlayPlayer role in m_MapPlayers)
        {
            if (role != null)
            {
                role.EffectProcess();
            }
        }
        if(needToResetMasterAndFollowers) {
            ResetMasterAndFollowers();
        }
    }
    
    /// <summary>
    /// Jumps the master straight to position, makes that point the new block centre and returns to
    /// idle.
    /// </summary>
    private void QuickGoto(Vector3 position)
    {
        _MainPlayerOriginalPosition = position;
        MapPlayPlayer mpPlayer = mainPlayer.GetComponent<MapPlayPlayer>();
        if (mpPlayer != null)
        {
            mpPlayer.MoveTo(_MainPlayerOriginalPosition.x, _MainPlayerOriginalPosition.y);
        }
        ChangeMoveState(eCurrentMoveState.CM_IDLE);
    }
    /// <summary>
    /// True until preload finishes the first placement; ChangeBlock skips block effects while it is
    /// set.
    /// </summary>
    private bool isInitial = true;
    /// <summary>
    /// Only CM_DOING_ACTION_CMD needs polling each physics step; other states advance through tween
    /// callbacks and input events. Multi-touch is turned off on every step.
    /// </summary>
    private void FixedUpdate()
    {
        Input.multiTouchEnabled = false;
        switch(_CurrentState)
        {
            case eCurrentMoveState.CM_DOING_ACTION_CMD:
                ActionCommandProcess();
                break;
        }
    }
    
    /// <summary>
    /// Places the party on (row, col) without a tween: row 2, column 1 with width 720 gives x =
    /// 1080 and y = 1800. The point becomes the block centre, the followers are snapped,
    /// ChangeBlock updates the shared position and exit mask and raises OnChangeBlock, and the role
    /// camera is reset. Does nothing until mainPlayer exists.
    /// </summary>
    private void SetPlayerToStartPosition(int row, int col) {
        if(null == mainPlayer) {
            return;
        }
        Vector3 playerpos = mainPlayer.transform.localPosition;
        playerpos.x = blockWidth * col + blockWidth/2;
        playerpos.y = blockWidth * row + blockWidth/2;
        mainPlayer.GetComponent<MapPlayPlayer>().MoveTo(playerpos.x, playerpos.y);
        _MainPlayerOriginalPosition = playerpos;
        SetFollowersToMainPlayerPosition();
        ChangeBlock((uint)row, (uint)col);
        roleCameraController.Init();
        roleCameraController.ResetOriginalPos(mainPlayer.transform.localPosition);
    }
    
    /// <summary>
    /// Moves each follower to the master and gives it the current MoveSpeed, which is halved on a
    /// rolling road.
    /// </summary>
    private void SetFollowersToMainPlayerPosition() {
        foreach(GameObject role in followers) {
            if(role != null) {
                role.GetComponent<FollowerController>().moveSpeed = MoveSpeed;
                Vector3 pos = mainPlayer.transform.localPosition;
                role.GetComponent<MapPlayPlayer>().MoveTo(pos.x, pos.y);
            }
        }
    }
    
    /// <summary>
    /// Ends the stage. The play state is cleared, and level and max stamina are captured before
    /// items are synced and the stage is exited; the ranking board then shows the old and new
    /// values. questInfo is filled with the stage ID and rank.
    /// </summary>
    private void QuestClear() {
        MapPlayCommonDefine.StaticDatas.playState = MapPlayCommonDefine.MapPlayState.None;
        PlayerInfo info = DataStore.player;
        uint oldLV = info.Level;
        PlayerBaseData data = DataStore.GetCurPlayerBaseData();
        uint oldSP = data.StaminaMax;
        PlayDataMgr.Instance.UpdateItemsWithServer(()=>{
            PlayDataMgr.Instance.ExitStage(() => {
                uint newLV = (uint)PlayDataMgr.Instance.exitStageAckData.playerLv;
                data = DataStore.GetCurPlayerBaseData();
                uint newSP = data.StaminaMax;
                QuestInfo questInfo = new QuestInfo();
                questInfo.ID = MapPlayCommonDefine.StaticDatas.questStageData.ID;
                questInfo.rank = PlayDataMgr.Instance.GetCurrentStageRank();
                RankingBoardUIController.CreateUI(null, (controller) => {
                    if(controller) {
                        controller.ShowWin(oldLV, newLV, oldSP, newSP);
                    }
                });
            });
        });
    }
    
    /// <summary>
    /// Enters a block. It saves the block as the shared player position, loads its exit mask,
    /// records the arrival direction in _LastDir, and clears _CurrentDir so the next move must
    /// choose again. Block effects run except during the initial placement, and OnChangeBlock is
    /// raised last so listeners see the finished state.
    /// </summary>
    private void ChangeBlock(uint uiRow, uint uiCol)
    {
        MapPlayCommonDefine.StaticDatas.playerPosition.x = uiRow;
        MapPlayCommonDefine.StaticDatas.playerPosition.y = uiCol;
        SetExit(MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[uiRow, uiCol].iExits);
        _uiCurrentRow = uiRow;
        _uiCurrentCol = uiCol;
        _LastDir = _CurrentDir;
        _CurrentDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX;
        smallMapRoot.ChangeBlock(uiRow, uiCol);
        if(!isInitial) {
            AllRolesEffectProcess();
        }
        if(OnChangeBlock != null) {
            OnChangeBlock((int)uiRow, (int)uiCol, _LastDir);
        }
    }
    
    /// <summary>
    /// Replaces the whole mask; ChangeBlock calls this with the block's iExits.
    /// </summary>
    private void SetExit(int iCurrentExit)
    {
        _iCurrentExit = iCurrentExit;
    }
    
    /// <summary>
    /// Sets the direction's bit: with mask 5 and direction 1, 5 | 2 gives 7.
    /// </summary>
    private void OpenExit(MapPlayCommonDefine.eMAP_DIR_DEFINE eDir)
    {
        int temp = 1 << (int)eDir;
        _iCurrentExit = _iCurrentExit | temp;
    }
    
    /// <summary>
    /// Clears the direction's bit by ANDing with its complement: 7 with direction 1 gives 7 &amp;
    /// ~2 = 5.
    /// </summary>
    private void CloseExit(MapPlayCommonDefine.eMAP_DIR_DEFINE eDir)
    {
        int temp = 1 << (int)eDir;
        temp = ~temp;
        _iCurrentExit = _iCurrentExit & temp;
        
    }
    
    /// <summary>
    /// MD_MAX means no direction and is never an exit; otherwise the direction's bit is tested, so
    /// mask 15 opens directions 0 to 3.
    /// </summary>
    private bool IsExit(MapPlayCommonDefine.eMAP_DIR_DEFINE eDir)
    {
        if(eDir == MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX)
        {
            return false;
        }
        int temp = 1 << (int)eDir;
        if ((_iCurrentExit & temp) != 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Picks the direction from the first drag delta: the larger axis wins and ties go vertical.
    /// Example: (5, -12) gives MD_DOWN, while (12, 5) gives MD_RIGHT and turns the sprite right.
    /// Turning into a different open exit snaps the followers to the master first. The display
    /// order is flipped only for MD_UP, and then the target block is computed.
    /// </summary>
    private void FindCurrentDir(Vector2 movePos)
    {
        MapPlayCommonDefine.eMAP_DIR_DEFINE eTempDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP;
        if( Mathf.Abs(movePos.x) > Mathf.Abs(movePos.y) )
        {
            MapPlayPlayer mpPlayer = mainPlayer.GetComponent<MapPlayPlayer>();
            if(movePos.x > 0)
            {
                eTempDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT;
                mpPlayer.FaceToRight();
            }
            else
            {
                eTempDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT;
                mpPlayer.FaceToLeft();
            }
        }
        else
        {
            if(movePos.y > 0)
            {
                eTempDir =  MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP;
            }
            else
            {
                eTempDir =  MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN;
            }
        }
        if(_LastDir != eTempDir && IsExit(eTempDir))
        {
            SetFollowersToMainPlayerPosition();
        }
        
        if(eTempDir == MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP) {
            ResetPlayerDisplayZ(false);
        } else {
            ResetPlayerDisplayZ(true);
        }
        
        _CurrentDir = eTempDir;
        
        FindTargetPosition();
    }
    
    // normal display z => head to tail =: -0.8f, -0.7f, -0.6f, -0.5f, -0.4f, -0.3f
    // revert display z => head to tail =: -0.3f, -0.4f, -0.5f, -0.6f, -0.7f, -0.8f
    private void ResetPlayerDisplayZ(bool headToTail) {
        // Empty slots are skipped without using up a depth, so with slots 0 and 2 filled and
        // headToTail false they get -0.3 and -0.4.
        int startIndex = 0;
        int direction = 1;
        if(!headToTail) {
            startIndex = defaultDisplayZs.Length - 1;
            direction = -1;
        }
        for(int i = 0; i < m_MapPlayers.Length; ++i) {
            if(null == m_MapPlayers[i]) {
                continue;
            }
            m_MapPlayers[i].SetDisplayZ(defaultDisplayZs[startIndex]);
            startIndex += direction;
        }
    }
    
    /// <summary>
    /// True once the dragged position passes half a block beyond the centre in the move direction;
    /// OnMapDrag then moves on to the next block. Example: centre x 1080, width 720, moving right:
    /// x 1441 is out. MD_MAX also counts as out.
    /// </summary>
    private bool CheckOutRange(Vector3 newPosition)
    {
        float halfOfBlock = blockWidth/2;
        switch(_CurrentDir)
        {
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
                if(newPosition.x < _MainPlayerOriginalPosition.x - halfOfBlock)
                {
                    return true;
                }
                return false;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
                if(newPosition.x > _MainPlayerOriginalPosition.x + halfOfBlock)
                {
                    return true;
                }
                return false;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
                if(newPosition.y > _MainPlayerOriginalPosition.y + halfOfBlock)
                {
                    return true;
                }
                return false;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
                if(newPosition.y < _MainPlayerOriginalPosition.y - halfOfBlock)
                {
                    return true;
                }
                return false;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX:
                return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// True when the drag has come back to or behind the centre along the move direction; MD_MAX
    /// also counts.
    /// </summary>
    private bool CheckGoBack(Vector3 newPosition)
    {
        switch(_CurrentDir)
        {
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
                if(newPosition.x >= _MainPlayerOriginalPosition.x)
                {
                    return true;
                }
                return false;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
                if(newPosition.x <= _MainPlayerOriginalPosition.x)
                {
                    return true;
                }
                return false;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
                if(newPosition.y <= _MainPlayerOriginalPosition.y)
                {
                    return true;
                }
                return false;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
                if(newPosition.y >= _MainPlayerOriginalPosition.y)
                {
                    return true;
                }
                return false;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_MAX:
                return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Adds the drag delta to the master's current position along the move axis only. The other
    /// component is dropped, so a diagonal drag slides straight.
    /// </summary>
    private Vector3 FindUserControllPosition(Vector2 movePos)
    {
        Vector3 tempTargetPosit = mainPlayer.transform.localPosition;
        switch(_CurrentDir)
        {
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
                tempTargetPosit.x += movePos.x;
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
                tempTargetPosit.y += movePos.y;
                break;
        }
        
        return tempTargetPosit;
    }
    
    /// <summary>
    /// Up adds to y and down subtracts, matching rows that increase along y; MD_MAX leaves the
    /// target on the current centre.
    /// </summary>
    private void FindTargetPosition()
    {
        _TargetPosition = _MainPlayerOriginalPosition;
        switch(_CurrentDir)
        {
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
                _TargetPosition.x -= blockWidth;
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
                _TargetPosition.x += blockWidth;
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
                _TargetPosition.y += blockWidth;
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
                _TargetPosition.y -= blockWidth;
                break;
        }
    }
    
    /// <summary>
    /// Tweens the master linearly to the target over MoveTime, keeping its display depth. On
    /// completion the target becomes the new centre and the row or column steps by one for the
    /// direction. The state goes idle before ChangeBlock, so a state set by an OnChangeBlock
    /// listener is not overwritten afterwards.
    /// </summary>
    private void AutoGoToTargetPosition()
    {
        MapPlayPlayer mpPlayer = mainPlayer.GetComponent<MapPlayPlayer>();
        if(mpPlayer != null)
        {
            _TargetPosition.z = mpPlayer.GetDisplayZ();
        }
        TweenParms goParms = new TweenParms().Ease(EaseType.Linear)
                                                .Prop("localPosition", _TargetPosition)
                                                .OnComplete(()=>{
                                                    _MainPlayerOriginalPosition = _TargetPosition;
                                                    switch(_CurrentDir)
                                                    {
                                                        case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
                                                            -- _uiCurrentCol;
                                                            break;
                                                        case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
                                                            ++ _uiCurrentCol;
                                                            break;
                                                        case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
                                                            ++ _uiCurrentRow;
                                                            break;
                                                        case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
                                                            -- _uiCurrentRow;
                                                            break;
                                                    }
                                                    ChangeMoveState(eCurrentMoveState.CM_IDLE);
                                                    ChangeBlock(_uiCurrentRow, _uiCurrentCol);
                                                });
        HOTween.To(mainPlayer.transform, MoveTime, goParms);
    }
    
    /// <summary>
    /// Tweens the master back to the block centre over MoveTime, then goes idle; no block change
    /// happens.
    /// </summary>
    private void AutoGoBackPosition()
    {
        MapPlayPlayer mpPlayer = mainPlayer.GetComponent<MapPlayPlayer>();
        if(mpPlayer != null)
        {
            _MainPlayerOriginalPosition.z = mpPlayer.GetDisplayZ();
        }
        TweenParms goParms = new TweenParms().Prop("localPosition", _MainPlayerOriginalPosition)
                                                .OnComplete(()=>{
                                                   ChangeMoveState(eCurrentMoveState.CM_IDLE);
                                                });
        HOTween.To(mainPlayer.transform, MoveTime, goParms);
    }  
    
    /// <summary>
    /// The only place that sets the move state. Each state sets the party animation and whether the
    /// full-screen collider takes input, and the automatic states start their move at once.
    /// OnRollingRoadHandler relies on this, computing the target before entering CM_ROLLING_ROAD.
    /// </summary>
    private void ChangeMoveState(eCurrentMoveState eState)
    {
        _CurrentState = eState;
        
        switch(eState)
        {
            case eCurrentMoveState.CM_QUICK_GOTO:
                m_allScreenCollider.enabled = false;
                PlayAllRolesAnimation("WALK");
                QuickGoto(quickGotoPos);
                break;
            case eCurrentMoveState.CM_AUTO_TO_TARGET:
                m_allScreenCollider.enabled = false;
                PlayAllRolesAnimation("RUN");
                AutoGoToTargetPosition();
                break;
            case eCurrentMoveState.CM_AUTO_GO_BACK:
                m_allScreenCollider.enabled = false;
                PlayAllRolesAnimation("BACK");
                AutoGoBackPosition();
                break;
            case eCurrentMoveState.CM_USER_CONTROLLING:
                _bCanChgDir = true;
                fStartDragTime = Time.time;
                m_allScreenCollider.enabled = true;
                PlayAllRolesAnimation("WALK");
                break;
            case eCurrentMoveState.CM_IDLE:
                PlayAllRolesAnimation("IDLE");
                m_allScreenCollider.enabled = true;
                break;
            case eCurrentMoveState.CM_ROLLING_ROAD:
                PlayAllRolesAnimation("IDLE");
                m_allScreenCollider.enabled = false;
                AutoGoToTargetPosition();
                break;
            case eCurrentMoveState.CM_DOING_ACTION_CMD:
                PlayAllRolesAnimation("IDLE");
                m_allScreenCollider.enabled = false;
                break;
            default:
                PlayAllRolesAnimation("IDLE");
                m_allScreenCollider.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Press and release are handled only while idle or controlling; during tweens, transports and
    /// commands they are ignored.
    /// </summary>
    public void OnMapPress(GameObject obj, bool state)
    {
        if(_CurrentState == eCurrentMoveState.CM_IDLE || _CurrentState == eCurrentMoveState.CM_USER_CONTROLLING)
        {
            DoUserControl(state);
        }
    }
    
    /// <summary>
    /// A press starts control and the drag timer. On release, a drag shorter than
    /// MaxDragTimeToMoveToNextBlock moves on to the next block when the chosen exit is open, or
    /// otherwise shakes the master 10 units toward the closed side; a longer drag returns to the
    /// centre. Example: a 0.3 second swipe right through an open exit moves the party one block
    /// right.
    /// </summary>
    private void DoUserControl(bool state)
    {
        if(state)
        {
            ChangeMoveState(eCurrentMoveState.CM_USER_CONTROLLING);
        }
        else
        {
            float fUserDragTime = Time.time - fStartDragTime;
            if(fUserDragTime <= MaxDragTimeToMoveToNextBlock)
            {
                if (IsExit(_CurrentDir))
                {
                    ChangeMoveState(eCurrentMoveState.CM_AUTO_TO_TARGET);
                }
                else//shake
                {
                    // With no direction chosen, MD_MAX leaves the shake point at the current
                    // position.
                    Vector3 tempVector3 = mainPlayer.transform.localPosition;
                    switch(_CurrentDir)
                    {
                        case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
                            tempVector3.y += 10;
                            break;
                        case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
                            tempVector3.x += 10;
                            break;
                        case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
                            tempVector3.y -= 10;
                            break;
                        case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
                            tempVector3.x -= 10;
                            break;
                    }
                    // Shakes for 0.5 seconds toward the blocked side, then returns to idle.
                    HOTween.Shake(mainPlayer.transform, 0.5f, "localPosition", tempVector3, 0.1f, 0.12f);
                    ChangeMoveState(eCurrentMoveState.CM_IDLE);
                }
            }
            else
            {
                ChangeMoveState(eCurrentMoveState.CM_AUTO_GO_BACK);
            }
                
            _bCanChgDir = false;
        }
    }
   
    /// <summary>
    /// Acts only while controlling. The first delta fixes the direction and a closed exit drops to
    /// idle. Otherwise the master follows the drag along its axis until it passes half a block
    /// forward, which starts the move, or comes back to the centre, which starts the go-back.
    /// </summary>
    public void OnMapDrag(GameObject obj, Vector2 movePos)
    {
        if(_CurrentState != eCurrentMoveState.CM_USER_CONTROLLING)
        {
            return;
        }
        if(_bCanChgDir)
        {
            FindCurrentDir(movePos);
            _bCanChgDir = false;
        }
        
        if(!IsExit(_CurrentDir))
        {
            ChangeMoveState(eCurrentMoveState.CM_IDLE);
            return;
        }
        Vector3 userControllPosition = FindUserControllPosition(movePos);
        if (CheckOutRange(userControllPosition))
        {
            ChangeMoveState(eCurrentMoveState.CM_AUTO_TO_TARGET);
        }
        else if(CheckGoBack(userControllPosition))
        {
            ChangeMoveState(eCurrentMoveState.CM_AUTO_GO_BACK);
        }
        else
        {
            mainPlayer.transform.localPosition = userControllPosition;
        }
        
    }

    /// <summary>
    /// Replaces the live exit mask only when (row, col) is the current block. The grid's iExits is
    /// not changed, so re-entering the block loads the stored mask again.
    /// </summary>
    public void SetExit(int row, int col, int exit) {
        if(_uiCurrentRow == row && _uiCurrentCol == col) {
            _iCurrentExit = exit;
        }
    }
}
