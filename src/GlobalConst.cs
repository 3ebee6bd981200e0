/*
 * Gathers the game's shared constants in one static class, grouped by region: scene names, team,
 * rank, skill, equipment and friendship limits, map data key strings, ship levels, battle time
 * scales and the position counts behind the layout tables in EffectManager. Nothing here holds
 * state or behaviour, and every member is a compile-time const except FRIENDSHIP_POINT_CONDITION.
 */
using System;

/**
	用來放全局變數參數的
 */
public static class GlobalConst
{
    #region const
    /// <summary>
    /// Public const values are copied into the calling code at compile time, so changing one takes
    /// effect in another assembly only after that assembly is rebuilt.
    /// </summary>
    public const string SCENE_NAME_EMPTY = "Empty";
	public const int LayerMap = 9;
	public const int LayerGuide = 14;

    #region Quest

    public const int MAX_GOT_PARTNER_NUM_ONE_QUEST = 3;//最多夥伴數量

    #endregion // Quest

    #region Friend

    public const int MAX_FRIEND_NUM = 20; 	//最大好友數量
    #endregion //Friend


    #region player

    public const int
		MainRole_Male_1 = 1014003,  //格納維亞
		MainRole_Female_1 = 1014004,  //加爾恩
        MainRole_Male_2 = 1015003,  //格納維亞
        MainRole_Female_2 = 1015004;  //加爾恩
    #endregion //player



    public const int MaxStageRank = 3;

    public const int MAX_ITME_NUM_ONE_POS = 255;					//道具一格最大數量

	public const int MAX_TAKE_NAME_LENGTH = 14; //暱稱限制長度

    public const int FIRSTCHARGE_REWARD_NUM = 3;                    //首充禮物長度

    //Scene
    public const string SceneLogin = "Login";
	public const string SceneMain = "Main";
	public const string SceneMapPlay = "MapPlay";
	public const string SceneBattle = "Battle";
	public const string ScenePvpBattle = "PvpBattle";
	public const string SceneTrialBattle = "TrialBattle";
	//Skill View
	public const uint SKILL_MAX_NUM = 5;	//技能最大數量
	/// <summary>
	/// Slot 4 is the last zero-based index of the SKILL_MAX_NUM five slots.
	/// </summary>
	public const int FRIEND_SKILL_POS = 4;	//好友技能的位置
	public const int MAX_NORMAL_SKILL_LV = 99;

	/// <summary>
	/// Empty markers differ by kind of ID: NoItem and NoEventEnemy use -1, while NoCard and
	/// NO_SHIP_ID use 0, so each must be compared with its own constant.
	/// </summary>
	public const int NoItem = -1;


	public const byte CHEST_MAX_GROUP_NUM = 10; //獎勵寶箱最大組數



	public const string PVP_COIN = "Item_10504006";
	public const string TRIAL_COIN = "Item_10504009";

	public const int NoCard = 0;					//沒有卡片
	public const byte MAX_RANK_NUM = 7;                  //最大稀有度
	public const byte MAX_TEAM_MEMBER_NUM = 6;				//隊伍最大人數
	public const byte MAX_NORMAL_SKILL_NUM = 4;			//一般卡片技能數(最後一個為友情技能)
	public const byte MAX_REFINE_COST_NUM = 10;
	public const byte MAX_RANK_VALUE = 9;						// 強化值最大值
	public const int MAX_FRIENDSHIP_POINT = 1000;

	public const byte MAX_DISASSEMBLE_REWARD_NUM = 5;	//吸收獎勵最大數
	public const byte MAX_FRIENDSHIP_NUM = 4;				//最大好友互動次數
	public const byte MAX_PUT_ON_EQUIPMENT_NUM = 6;		//裝備欄位最大數
	public const byte MAX_FRIENDSHIP_CONDITION_NUM = 4;		//裝備好友狀態條件最大數
	public const byte MAX_FRIENDSHIP_SITUATION_NUM = 4;		//裝備好友狀態最大數

    /// <summary>
    /// Declared static readonly because C# allows no array constants; the reference is fixed but
    /// its elements can still be reassigned. The four ascending thresholds match
    /// MAX_FRIENDSHIP_CONDITION_NUM and end at MAX_FRIENDSHIP_POINT, 1000.
    /// </summary>
    public static readonly int[] FRIENDSHIP_POINT_CONDITION = { 300, 600, 800, 1000 };

	public const byte MAX_CHEST_LUCKY_BAG_TIMES = 10;	//寶箱抽卡最大次數

	public const byte DEAD_POINT = 20;             //一般卡片死亡扣分
	public const byte TEAMFORMATE_POINT = 1;	//隊型分數
	public const byte LOGIN_POINT = 10;			//登入初始分數

	public const uint MAX_AI_HP_LEVEL_NUM = 2;

	#region custom pin number
	public const byte MIN_CLEAR_STAGE_RANK = 1;
	/// <summary>
	/// Bound to MaxStageRank, so the clear rank runs from 1 to 3 and follows any change to
	/// MaxStageRank.
	/// </summary>
	public const byte MAX_CLEAR_STAGE_RANK = GlobalConst.MaxStageRank;
	#endregion custom pin number 

	#region hit effect pos

	/// <summary>
	/// These counts match the tables in EffectManager: 3 hit offsets, 6 sound-word slots and 9
	/// hit-message slots.
	/// </summary>
	public const int MAX_HIT_EFFECT_POS_NUM = 3;

	public const int MAX_SOUND_WORDS_POS_NUM = 6;
	/// <summary>
	/// The group count is the slot count divided by the unit of 3, so 6 / 3 gives 2 sound-word
	/// columns; EffectManager picks slot Random.Range(0,3) + 3 * group.
	/// </summary>
	public const int MAX_SOUND_WORDS_POS_GROUP_NUM = MAX_SOUND_WORDS_POS_NUM / 3;
	public const int SOUND_WORD_POS_UNIT = 3;

	public const int MAX_HIT_MSG_EFFECT_POS_NUM = 9;
	/// <summary>
	/// 9 / 3 gives 3 hit-message rows; integer division drops any remainder, so a slot count not
	/// divisible by 3 would leave its last slots out of every group.
	/// </summary>
	public const int MAX_HIT_MSG_POS_GROUP_NUM = MAX_HIT_MSG_EFFECT_POS_NUM / 3;
	public const int HIT_MSG_POS_UNIT = 3;

	public const int AUTO_PLAY_TIME_SCALE_IDX = 1;

	#endregion hit effect pos

	#region hit msg effect

	public const int MAX_HIT_MSG_SCALE_NUM = 6;

	#endregion hit msg effect

	#region time_scale

	/// <summary>
	/// The critical-hurt scale of 0.3 is 30 percent of the normal scale of 1.
	/// </summary>
	public const float NORMAL_TIME_SCALE = 1f;
	public const float CRITICAL_HURT_TIME_SCALE = 0.3f;

	#endregion time_scale

	public const float NORMAL_FIXED_DELTA_TIME = 0.02f;

	public const int BATTLE_MSG_LEN_CHECK_LTH = 59;



	#region Map
	/// <summary>
	/// A 9 by 9 block map holds 81 blocks.
	/// </summary>
	public const int MapBlockWidth = 9;
	public const int MapBlockHeight = 9;
	public const int BlockWidth = 10;//格子寬
	public const int BlockHeight = 10;	//格子長
	public const int TitleSize = 72;
	/// <summary>
	/// Many names in this region share one string value: "X" and "Y" recur under enemy, boss, NPC,
	/// treasure, guide, exit-trigger, camera and tile names, and "Exit", "Quantity" and "TalkID"
	/// each appear twice; changing one constant leaves the others with the same value unchanged.
	/// </summary>
	public const string MapBlocks = "Blocks";
	public const string MapRow = "Row";
	public const string MapCol = "Col";
	public const string MapExit = "Exit";
	public const string MapTransport = "Transport";
	public const string MapTransX = "TransX";
	public const string MapTransY = "TransY";
	public const string MapTransMap = "TransMap";
	public const string MapTransEventData = "TransEventData";
	public const string MapEnemySpawns = "EnemySpawns";	//兵種定位位置
	public const string MapEliteEnemySpawns = "EliteEnemySpawns";	//精英兵種定位位置
	public const string MapEnemyX = "X";
	public const string MapEnemyY = "Y";
	public const string MapBossSpawns = "BossSpawns";	//首領定位位置
	public const string MapBossX = "X";
	public const string MapBossY = "Y";

	public const string NpcEventSpawns = "NpcEventSpawns";		
	public const string MapNpcX = "X";
	public const string MapNpcY = "Y";

	public const string MapTreasureSpawns = "TreasureSpawns";		
	public const string MapX = "X";
	public const string MapY = "Y";

	public const string MapStoryTriggers = "StoryTriggers";			
	public const string MapStoryID = "StoryID";

	public const string MapTriggerEvents = "TriggerEvents";	

	public const string MapRollingBlocks = "RollingBlocks";
	public const string MapRollingRoads = "RollingRoad";
	public const string MapStart = "Start";
	public const string MapEnd = "End";
	public const string MapTreasureRare = "Rare";
	public const string MapTreasureWeight = "Weight";
	public const string MapMarsh = "Marsh";
	public const string MapNpcIndex = "Index";					//NPC編號
	public const string MapNpcEvents = "NpcEvents";				
	public const string MapEventNode = "Node";				
	public const string MapEventType = "EventType";				
	public const string MapTalkID = "TalkID";				
	public const string MapEventRepeat = "Repeat";				
	public const string MapItemID = "ItemID";		
	public const string StartStory = "StartStory";
	public const string EndStory = "EndStory";

	public const string GuideEvent = "GuideEvent";
	public const string GuideIcon = "Icon";
	public const string GuideTalkID = "TalkID";
	public const string GuideSlideToDir = "SlideToDir";
	public const string GuideKind = "Kind";
	public const string GuideTileX = "X";
	public const string GuideTileY = "Y";
	public const string GuideClickKind = "ClickKind";
	public const string GuideAfterBattle = "AfterBattle";


	//-----Event
	public const string MapExitTrigger = "ExitTriggers";	
	public const string MapExitTriggerX = "X";	
	public const string MapExitTriggerY = "Y";	
	public const string MapExitTriggerValue = "Exit";	
	public const string MapEventEnemyIndex = "EventEnemyIndex";
	public const string MapEventEnemyID = "ID";	
	public const string MapEventEnemyQuantity = "Quantity";	
	public const string MapItems = "Items";
	public const string MapItemQuantity = "Quantity";
	public const string MapMoveCamera = "MoveCamera";
	public const string MapMoveCamToBlockX = "X";
	public const string MapMoveCamToBlockY = "Y";
	public const string MapEffectID = "Effect";
	public const string MapSound = "Sound"; 		//完成Sheet id String
	public const string MapMoveCamTime = "Time";
	public const string MapMoveAsync = "Async";
	public const string MapReplaceTiles = "ReplaceTiles";
	public const string MapReplaceTileType = "ReplaceTileType";
	public const string MapReplaceTileX = "X";
	public const string MapReplaceTileY = "Y";
	public const string MapReplaceTileLayer = "Layer";
	public const string MapReplaceTileID = "TileID";
	//----------

	public const int MaxEventEnemys = 6;
	/// <summary>
	/// -1 can never be a valid array index, so it cannot clash with a real entry.
	/// </summary>
	public const int NoEventEnemy = -1;

	#endregion Map

	#region Ship
	public const int MAX_LAST_ONLINE_DAYS = 180;
	public const int SHIP_UPDATE_ITEM_ID = 10503003;
	public const int MAX_SHIP_LV = 10;

	/// <summary>
	/// Ship skills unlock at levels 1 and 10, the second at MAX_SHIP_LV; the base skills unlock at
	/// 5 and 7, all within 1 to 10.
	/// </summary>
	public const int LEARN_SHIP_SKILL1_LV = 1;
	public const int LEARN_SHIP_SKILL2_LV = 10;


	// base skill
	public const int	LEARN_SHIP_BASE_SKILL1_LV	= 5;
	public const int	LEARN_SHIP_BASE_SKILL2_LV	= 7;


	// 0 表示沒有船
	public const int NO_SHIP_ID = 0;

	#endregion

	// 開始顯示飛船系統 stage tag idx
	public const int OPEN_SHIP_SYSTEM_STAGE_TAG_IDX = 1001;
	public const int OPEN_SHIP_SYSTEM_STAGE_TAG_NUM = 5;

	public const string ShortCutStart = "ShortCutStart";
	public const string ShortCutEnd = "ShortCutEnd";


	public const int ResetCoinNum = 10;
	public const int ResetItemID = 10503001;



	public const int NewbieBattleStageID1 = 9101001;



	public const int GIFT_CARD_ID = 1013001;

	// 進度一
	public const int FIRST_GIFT_ID = 10301007;

	// 進度二
	public const int SECOND_GIFT_ID = 10302001;

	public const int ExploreQuestTime = 43200;
	public const int NotInTrialRank = 999;

	public const string smallMonthCard = "month_small";
	public const string largeMonthCard = "month_large";
	/// <summary>
	/// Days before a held month card ends from which the login reminds the player to renew it.
	/// </summary>
	public const int MonthCardRemindDays = 3;

    #endregion const
}
