/*
 * Holds the game's static master tables and session state, and loads the tables from archives at
 * startup. loadDatas fetches the server hash and then runs loadAllDatas. That coroutine walks the
 * storages array in order, calling each load and waiting frame by frame for its completion
 * callback. Each load reads one archive through loadData or loadL10nData, parses it with MiniJSON,
 * and fills its dictionary through processData over several frames. reset runs from the static
 * constructor and again on every logout: it replaces the session objects and calls each storage's
 * reset, so every table starts empty. Lookup helpers read the tables through getData, which
 * substitutes a default for a missing key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

/// <summary>
/// ゲーム内で使用するデータを管理するクラス
/// </summary>
public class DataStore { 
    /// <summary>
    /// Pairs one table's reset action with its asynchronous load. The load receives a completion
    /// callback and must invoke it with true or false. loadAllDatas will not advance past that
    /// table until the callback fires.
    /// </summary>
    private struct StorageApi {
        public Action reset;
        public Action< Action< bool > > load;

        /// <summary>
        /// Stores the two delegates as given. A null delegate is not rejected here; it would only
        /// fail when reset or loadAllDatas calls it.
        /// </summary>
        public StorageApi( Action resetMethod, Action< Action< bool > > loadMethod ) {
            reset = resetMethod;
            load = loadMethod;
        }
    }

    /// <summary>
    /// UTC midnight at the start of 1970, the origin for nowTick. Util.longToDateTime is given
    /// values on this same seconds scale.
    /// </summary>
    public static System.DateTime unixEpoch = new System.DateTime( 1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc );
    /// <summary>
    /// Local clock minus server clock, in seconds, as last set through serverTime. It starts at 0,
    /// so serverTime equals nowTick until a server time is assigned.
    /// </summary>
    private static long serverTimeDiff = 0;
    /// <summary>
    /// Whole seconds since unixEpoch by the device's UTC clock. The cast to long truncates any
    /// fractional second.
    /// </summary>
    public static long nowTick { get { return ( long )( System.DateTime.UtcNow - unixEpoch ).TotalSeconds; } }
    /// <summary>
    /// Maps the local clock onto the server clock through serverTimeDiff, so elapsed time keeps
    /// counting between server updates. Example: the setter receives 990 while nowTick is 1000,
    /// giving a diff of 10. Five seconds later nowTick is 1005 and the getter returns 995.
    /// </summary>
    public static long serverTime {
        get {
            return ( nowTick - serverTimeDiff );
        } set {
            long sTime = value;
            long mTime = DataStore.nowTick;

            // An assigned value of 0 is treated as the current local time, which makes the diff 0
            // and serverTime track nowTick.
            if ( sTime == 0 ) {
                sTime = mTime;
            }
            serverTimeDiff = ( mTime - sTime );
        }
    }

    public static long serverTimeOffset { get; set; }
    public static long lastLoginTime { get; set; }

    // 利用可能な素材リスト
    public static List<LaunchFStageCardData> launchFStageCards = new List<LaunchFStageCardData>();

    /// <summary>
    /// Member-lookup cache passed to Util.toObject by defaultJsonParser. loadAllDatas builds it
    /// before the first table and sets it back to null after the last, so it is non-null only
    /// during that loading pass.
    /// </summary>
    private static Dictionary< Type, Dictionary< string, Util.IMemberOperator > > cachedMemberInfos;

    // ----------------------------------------------------------------------

    // ---【序盤】---

    public enum VipFuncType {
        /// <summary>
        /// The enum values are compared against VIPFunctionData.Function integers in the VIP
        /// lookups further down, so each number must match the Function ids used in VIPTab.
        /// </summary>
        addUsePowerItemMax    = 1 , //スタミナ回復アイテムの使用数
        addUsePvpItemMax      = 2 , //PvPポイント回復アイテムの使用数
        addUseExploreItemMax  = 3 , //探索ポイント回復アイテムの使用数
        buyVipPermissions     = 4 , //限定アイテム購入権
        addFriendMax          = 5 , //フレンド上限
        skipPvpFighting       = 6 , //PvPのスキップ
        onlyShowString        = 7 ,
        RaidsFunction         = 8 ,
        addActivityExchangeCoinMax = 9 ,
        oneButtonExplore      = 10,
        addUseSkillPoinMax    = 11, //スキルポイント回復アイテムの使用上限
    }

    /// <summary>
    /// True only when a Session exists and its sid is non-empty. reset replaces session with a new
    /// Session, so the result after logout depends on what a fresh Session holds in sid.
    /// </summary>
    public static bool isLoggedIn {
        get {
            if ( session == null ) {
                return false;
            }
            if ( String.IsNullOrEmpty( session.sid ) ) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Replaced by reset, both on first use of the class and on each ServerProxy.onLogout. Code
    /// that keeps a reference to the old Session object will not see the new one.
    /// </summary>
    public static Session session { get; private set; }
    public static ServerConfig serverConfig { get; private set; }
    public static PlayerInfo player { get; set; }

    // ---【中盤】---
    #region アクティビティ
    public static ActivityDataTabs activityTabs { get; set; }
    public static GameDataTabs gameDataTabs { get; set; }

    /// <summary>
    /// アクティビティ期別交換所Tag
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static ActivityStageTagData GetActivityStageTagData( int ID )
    {
        // activityTabs is a new ActivityDataTabs after reset. Returns null for an unknown ID; if
        // the tab dictionary itself were null, getData would throw NullReferenceException.
        return getData<int, ActivityStageTagData>( activityTabs.ActivityStageTagTab, ID, null );
    }
    
    /// <summary>
    /// アクティビティ累積充値Tag
    /// </summary>
    /// <param name="eventIdx">イベントID</param>
    /// <returns></returns>
    public static AccumulationDaysChargeSubData[] GetAccumulationDaysChargeTabData( int eventIdx )
    {
        return getData<int, AccumulationDaysChargeSubData[]>( activityTabs.AccumulationDaysChargeTab, eventIdx, null );
    }
    /// <summary>
    /// lv is 1-based. lv 1 reads Values[0], and lv equal to Values.Length reads the last element.
    /// lv 0, or any lv past the array, returns 0 rather than throwing.
    /// </summary>
    public static uint GetGameCoinExchangeNum( uint lv )
    {
        if ( lv < 1 || lv > activityTabs.GameCoinExchangeTab.Values.Length )
            return 0;

        return activityTabs.GameCoinExchangeTab.Values[lv - 1];
    }
    
    /// <summary>
    /// アクティビティステージ制限販売
    /// </summary>
    /// <param name="eventIdx">イベントID</param>
    /// <returns></returns>
    public static LimitedSaleSubData[] GetLimitedSaleTabData( int eventIdx )
    {
        return getData<int, LimitedSaleSubData[]>( activityTabs.LimitedSaleTab, eventIdx, null );
    }

    /// <summary>
    /// アクティビティ累積充値Tag
    /// </summary>
    /// <param name="eventIdx">イベントID</param>
    /// <returns></returns>
    public static AccumulationChargeSubData[] GetAccumulationChargeTabData( int eventIdx )
    {
        return getData<int, AccumulationChargeSubData[]>( activityTabs.AccumulationChargeTab, eventIdx, null );
    }

    /// <summary>
    /// アクティビティ別チャージ数
    /// </summary>
    /// <param name="eventIdx">イベントID</param>
    /// <returns></returns>
    public static ChargeAmountSubData[] GetChargeAmountTabData( int eventIdx )
    {
        return getData<int, ChargeAmountSubData[]>( activityTabs.ChargeAmountTab, eventIdx, null );
    }

    /// <summary>
    /// アクティビティ別消費数
    /// </summary>
    /// <param name="eventIdx">イベントID</param>
    /// <returns></returns>
    public static ConsumeSubData[] GetConsumeTabData( int eventIdx )
    {
        return getData<int, ConsumeSubData[]>( activityTabs.ConsumeTab, eventIdx, null );
    }

    /// <summary>
    /// アクティビティ別累積ログイン
    /// </summary>
    /// <param name="eventIdx">イベントID</param>
    /// <returns></returns>
    public static AccumulationLoginSubData[] GetAccumulationLoginTabData( int eventIdx )
    {
        return getData<int, AccumulationLoginSubData[]>( activityTabs.AccumulationLoginTab, eventIdx, null );
    }
    

    #endregion

    #region Activity

    /// <summary>
    /// Decides availability from serverTime, not from the device clock. Any Kind other than 1 or 2
    /// falls through the switch and yields false.
    /// </summary>
    public static bool IsActivityStageOpen(ActivityStageTagData activityData) {
        if (activityData == null)
        {
            return false;
        }
        DateTime openDate = Util.longToDateTime(DataStore.serverTime);
        var isOpen = false;

        switch( activityData.Kind )
        {
        case 1 :
            {
                // Kind 1 is a half-open window. The stage is open at StartTime and stays open
                // until just before EndTime. Both bounds go through the same Util.longToDateTime
                // conversion as the current time.
                isOpen = openDate >= Util.longToDateTime( activityData.StartTime ) && openDate < Util.longToDateTime( activityData.EndTime );
            }
            break;
        case 2 :
            {
                // Kind 2 lists weekdays. A null Day list leaves isOpen false.
                if (activityData.Day != null)
                {
                    // DayOfWeek as int counts from Sunday = 0 to Saturday = 6. Example: if the
                    // server date falls on a Wednesday, dayOfWeek is 3, and the stage is open only
                    // if Day contains 3.
                    int dayOfWeek = (int) openDate.DayOfWeek;
                    int index = activityData.Day.FindIndex( ( d ) => dayOfWeek == d );
            
                    isOpen = index > -1;
                }
            }
            break;
        }
        
        return isOpen;
    }

    #endregion

    #region Buff

    /// <summary>
    /// フレンドバフ
    /// 現状宝箱表示用途
    /// </summary>
    public static Dictionary< int, TrialBuffData > buffEffectStore { get; private set; }    

    /// <summary>
    /// Used as the reset half of the buff-table storage entry. The dictionary it creates is the one
    /// loadBuffEffectStoreData later fills.
    /// </summary>
    private static void resetBuffEffectStore() {
        buffEffectStore = new Dictionary<int, TrialBuffData >();
    }

    /// <summary>
    /// module内でのみ使用するBuffステータス取得tab格納処理
    /// </summary>
    /// <param name="callback"></param>
    private static void loadBuffEffectStoreData( Action< bool > callback ) {
        // Reads the localized variant of the table, so the path includes App.language.
        loadL10nData<Dictionary<string, object>>( "BuffEffectStoreTab", ( json ) =>
        {
            processData<int, TrialBuffData>( json, callback, buffEffectStore,
                                         pair => {
                                             // Copies the parsed integer key into the record's ID,
                                             // so each stored TrialBuffData knows its own key.
                                             pair.Value.ID = pair.Key;
                                             return pair;
                                         } );
        });
    }
    #endregion Buff

    /// <summary>
    /// セッション情報を初期化します。
    /// </summary>
    private static void reset() {
        // Runs before every load pass and on each logout. The session-level objects below are
        // recreated, while lastLoginTime and serverTimeOffset drop to 0. serverTimeDiff is not
        // touched here, so serverTime keeps its last offset.
        player = new PlayerInfo();
        //　gameTabs の初期化　
        // ---【中盤】---
        activityTabs = new ActivityDataTabs();
        gameDataTabs = new GameDataTabs();
        
        session = new Session();
        lastLoginTime = 0;
        serverTimeOffset = 0;
        serverConfig = new ServerConfig();

        // Every table is emptied through its own reset delegate, in storages order. The static
        // constructor can call this safely because the static field initializers, including
        // storages, run before the constructor body. launchFStageCards is not among the storages
        // and keeps its contents across a reset.
        foreach ( var store in storages ) {
            store.reset();
        }
    }
    /// <summary>
    /// Both parameters may be null; they are invoked only through Util.trigger. The local hash is
    /// requested before the server hash. Table loading starts only inside the server-hash callback.
    /// </summary>
    public static void loadDatas( Action< float > progress = null, Action< bool > callback = null ) {
        UnityEngine.Debug.Log( "loading local hash..." );
        Singleton< ArchiveProvider >.instance.loadLocalHash();
        
		UnityEngine.Debug.Log( "loading server hash..." );
        // If the server hash fails, callback receives false and no table is loaded. The tables
        // then keep whatever the last reset or load left in them.
        Singleton< ArchiveProvider >.instance.loadServerHash( ( ok ) => {
            if ( ok == false ) {
                Util.LogError( "could not load server hash" );
                Util.trigger( callback, false );
                return;
            }
            // The two coroutines are started back to back and run side by side. The
            // scene-background transition does not wait for the tables to finish loading.
            App.startCoroutine( loadAllDatas( progress, callback ) );
            App.startCoroutine( LoadingTransition.LoadChangeSceneBg() );
        } );
    }
    /// <summary>
    /// Loads tables strictly one after another, in storages order. Tables later in the array can
    /// therefore rely on earlier ones being filled. Example: the VIP lookups use ConstantTab, which
    /// loads before VIPTab.
    /// </summary>
    private static IEnumerator loadAllDatas( Action< float > progress, Action< bool > callback ) {
        var totalCount = storages.Length;
        var result = true;

        // Built once for the whole pass so that every defaultJsonParser call reuses the same
        // member lookups.
        cachedMemberInfos = Util.createMemberInfoCache();

        // Example of progress reporting with 70 storages. After the first table completes,
        // progress receives 1/70 ≈ 0.014. After the last, it receives exactly 1.
        for ( var i = 0; i < totalCount; ++i ) {
            var done = false;
            var storage = storages[ i ];

            // A load that throws before returning is marked done, and the loop continues with the
            // next table. result is left as it was, so only failures reported through the callback
            // turn it false.
            try {
                storage.load( ( success ) => {
                    result &= success;
                    done = true;
                } );
            } catch ( Exception ) {
                done = true;
            }

            // Polls once per frame until the load's callback runs. A load that never invokes its
            // callback keeps the coroutine waiting here indefinitely.
            while ( done == false ) {
                yield return null;
            }

            // Once any table has reported failure, result stays false because of the &=. Progress
            // stops advancing from then on, but the remaining tables are still loaded.
            if ( result ) {
                Util.trigger( progress, ( float )( i + 1 ) / ( float )totalCount );
            }
        }

        // Dropped once all tables are processed. defaultJsonParser calls made outside a loading
        // pass therefore pass a null cache to Util.toObject.
        cachedMemberInfos = null;

        // Constant ids 54 and 55 are copied into serverConfig only after ConstantTab is loaded. If
        // either id is missing, GetConstantTabData yields 0.
        serverConfig.ExploreApRecoverTime = GetConstantTabData(54);
        serverConfig.ApRecoverTime = GetConstantTabData(55);

        // Receives true only if every load that called back reported success.
        Util.trigger( callback, result );
    }
    
    /// <summary>
    /// Array order is load order in loadAllDatas and reset order in reset. Moving an entry changes
    /// which tables are available when a later loader or post-load step runs. Example: loadAllDatas
    /// reads ConstantTab values only after the whole array is done.
    /// </summary>
    private static StorageApi[] storages = new StorageApi[] {
        new StorageApi( GlobalString.clear, GlobalString.load ),
        new StorageApi( resetPlayerBaseData, loadPlayerBaseData ),
        new StorageApi( resetItemData, loadItemData ),
        new StorageApi( resetItemInfoData, loadItemInfoData ),
        new StorageApi( resetChestData, loadChestData ),
        new StorageApi( resetGiftData, loadGiftData ),
        new StorageApi( resetKeyData, loadKeyData ),
        new StorageApi( resetEquipmentData, loadEquipmentData ),
        new StorageApi( resetEquipmentLvUpCostData, loadEquipmentLvUpCostData ),
        new StorageApi( resetEquipmentRefineCostData, loadEquipmentRefineCostData ),
        new StorageApi( resetEquipmentMaterialData, loadEquipmentMaterialData ),
        new StorageApi( resetEquipmentDisassembleRewardData, loadEquipmentDisassembleRewardData ),
		new StorageApi( resetEqFriendshipTab ,loadEqFriendshipTabData ),
        new StorageApi( resetCardData, loadCardData ),
        new StorageApi( resetCardRefineCostData, loadCardRefineCostData ),
        new StorageApi( resetCardRefineSpPropData, loadCardRefineSpPropData ),
        new StorageApi( resetCardExpData, loadCardExpData ),
        new StorageApi( resetCardMaterialData, loadCardMaterialData ),
        new StorageApi( resetCardExpRatioData,  loadCardExpRatioData ),
		new StorageApi( resetCardMoneyRatioData,  loadCardMoneyRationData ),
        new StorageApi( resetCardSkillData, loadCardSkillData ),
        new StorageApi( resetCardBaseData, loadCardBaseData ),
        new StorageApi( resetCardLvData, loadCardLvData ),
        new StorageApi( resetCardDisassembleRewardData, loadCardDisassembleRewardData ),
        new StorageApi( resetFriendshipData, loadFriendshipData ),
        new StorageApi( resetFriendEffectTab, loadFriendEffectTab ),
        new StorageApi( resetSkillData, loadSkillData ),
        new StorageApi( resetSkillLvCostData, loadSkillLvCostData ),
        new StorageApi( resetShipData, loadShipData ),
        new StorageApi( resetShipExpData, loadShipExpData ),
        new StorageApi( resetAiPatternData, loadAiPatternData ),
        new StorageApi( resetQuestStageTag, loadQuestStageTag ),
        new StorageApi( resetQuestStageData, loadQuestStageData ),
        new StorageApi( resetChatData, loadChatData ),
        new StorageApi( resetNpcTalkData, loadNpcTalkData ),
        new StorageApi( resetHomeNpcTalkData, loadHomeNpcTalkData ),
        new StorageApi( resetConstantData, loadConstantData ),
        new StorageApi( resetShopInfoData, loadShopInfoData ),
        new StorageApi( resetCutInEffectSettings, loadCutInEffectSettings ),
        new StorageApi( resetEffectMessage, loadEffectMessage ),
        new StorageApi( resetIllustrationData, loadIllustrationData ),
        new StorageApi( resetDailyLoginRewardData, loadDailyLoginReward ),
        new StorageApi( resetLevelRewardData, loadLevelRewardData ),
        new StorageApi( resetSaleEventData, loadSaleEventData ),
        new StorageApi( resetFragmentData, loadFragmentData ),
        new StorageApi( resetVipData, loadVipData ),
        new StorageApi( resetPvpDailyScoreReward, loadPvpDailyScoreReward ),
        new StorageApi( resetPvpDailyRankReward, loadPvpDailyRankReward ),
        // タグ表示でランキング順に表示させるために、読み込んだ後に情報を入れる
        new StorageApi( resetPvpRankReward, loadPvpRankReward ),
        
        // ---【序盤】---
        new StorageApi( resetStoryData, loadStoryData ),
        new StorageApi( resetNpcMessage, loadNpcMessage ),
        new StorageApi( resetWeatherData, loadWeatherData ),
        new StorageApi( resetPlayerNameTabData, loadPlayerNameTabData ),
        new StorageApi( resetForbiddenTextData, loadForbiddenTextData ),
        // ---【中盤】---
        new StorageApi( resetBuffEffectStore, loadBuffEffectStoreData ),
        
        //無限大回廊
        new StorageApi( resetInfinityRankingRewardData, loadInfinityRankingRewardData ),
        
        new StorageApi( resetRecoverData, 		loadRecoverData ),
        new StorageApi( resetLoadingHintData, 	loadLoadingHintData ),
        new StorageApi( resetInfinityStageData, loadInfinityStageData ),
        new StorageApi( resetCoinShopTabData, 	loadCoinShopTabData ),


        // ---【後半】---
        new StorageApi( resetCharacterPowerTab, 	loadCharacterPowerTab ),
        new StorageApi( resetAdvanceTab, 	loadAdvanceTab ),
        new StorageApi( resetEverydayMissionData,  loadEverydayMissionData),
        new StorageApi( resetBossStrategyData,     loadBossStrategyData),
    };

    /// <summary>
    /// Runs once, before first use of any static member. It empties all tables and subscribes
    /// reset, so every logout clears the tables and session state again.
    /// </summary>
    static DataStore() {
        reset();
        ServerProxy.onLogout += reset;
    }

    #region データ読み込み
    /// <summary>
    /// Example path: "BossStrategyTab" with App.language "en" becomes
    /// "localization/en/BossStrategyTab". loadData then lowercases it to
    /// "localization/en/bossstrategytab".
    /// </summary>
    private static void loadL10nData< T >( string filename, Action< T > callback ) where T : class {
        filename = "localization/" + App.language + "/" + filename;
        loadData< T >( filename, callback );
    }

    /// <summary>
    /// Always answers through callback exactly once, whenever the archive request reports done. A
    /// null argument means cancellation, missing archive, a parse failure, or data whose shape is
    /// not T.
    /// </summary>
    private static void loadData< T >( string filename, Action< T > callback ) where T : class {
        Util.Log( "loading " + filename );
        // Lowercasing the whole path means the language folder name is lowercased as well.
        filename = filename.ToLower();
        Singleton< ArchiveProvider >.instance.loadArchive( filename, LoadingPriority.Normal ).onDone( ( ArchiveProvider.LoadingInfo info ) => {
            object json = null;
            // Cancellation is only a warning, but the callback still fires with null. Most table
            // loaders then report false through processData.
            if ( info.isCanceled ) {
                Util.LogWarning( "loading " + filename + " has been canceled" );
            } else if ( info.isArchiveReady ) {
                try {
                    // The archive bytes are decoded as UTF-8 before MiniJSON parses them. A parse
                    // exception is caught and logged, so it never reaches the caller.
                    string text = Util.toUtf8String( info.getArchive().data );
                    json = Json.Deserialize( text );
                    if ( json == null ) {
                        Util.LogError( "could not parse " + filename );
                    }
                } catch ( Exception ex ) {
                    Util.LogError( "excpetion when parse " + filename + " : " + ex.Message );
                }
            } else {
                Util.LogError( "could not load " + filename );
            }

            if ( callback != null ) {
                // The "as T" cast yields null when the top-level JSON value has a different shape.
                // Example: a JSON array would arrive as null when T is Dictionary<string, object>.
                callback( json as T );
            }
        } );
    }

    /// <summary>
    /// List variant of processData, using the default parser for every entry.
    /// </summary>
    private static void processData< T >( Dictionary< string, object > json, Action< bool > callback, List< T > list ) where T : class, new() {
        processData< T >( json, callback, list, pair => defaultJsonParser< T >( pair ) );
    }

    /// <summary>
    /// Appends one parsed item per JSON entry to list. The caller's callback fires only after the
    /// tick looper has processed every entry across frames.
    /// </summary>
    private static void processData< T >( Dictionary< string, object > json, Action< bool > callback, List< T > list, Func< KeyValuePair< string, object >, T > parser ) {
        // Null JSON means loadData failed. The failure is reported straight away, without touching
        // list.
        if ( json == null ) {
            Util.trigger( callback, false );
            return;
        }
        // Unlike a failed load, a null target or parser is treated as a programming error and
        // thrown rather than reported.
        if ( list == null || parser == null ) {
            throw new ArgumentNullException();
        }

        // Preallocates room for every entry. Entries that fail to parse are skipped, so the final
        // Count can be smaller than Capacity.
        list.Capacity = json.Count;
        // Each entry is parsed inside its own try. A bad entry is logged with its key and skipped,
        // and the rest of the table still loads.
        var looper = TickLooperExtension.getTickLooper< KeyValuePair< string, object > >( json, 66, 100, ( KeyValuePair< string, object > pair ) => {
            try {
                T value = parser( pair );
                list.Add( value );
            } catch ( Exception ex ) {
                Util.LogWarning( "process data with key \"" + pair.Key + "\" failed\n" + ex.Message + "\n" + ex.StackTrace );
            }
        } );
        // The callback receives true even if some entries were skipped, as long as the JSON itself
        // was present.
        App.startCoroutine( looper.flush( () => {
            Util.trigger( callback, true );
        } ) );
    }

    /// <summary>
    /// Dictionary variant used by most tables. Each entry goes through defaultJsonParser: the key
    /// is converted to K, the value object is built from the entry's JSON object, then the optional
    /// extraProcessor runs.
    /// </summary>
    private static void processData< K, T >( Dictionary< string, object > json, Action< bool > callback, Dictionary< K, T > dict, Func< KeyValuePair< K, T >, KeyValuePair< K, T > > extraProcessor = null ) where T : class, new() {
        processData< K, T >( json, callback, dict, ( KeyValuePair< string, object > pair ) => defaultJsonParser< K, T >( pair, extraProcessor ) );
    }

    /// <summary>
    /// Core dictionary loader: each parser result is stored as dict[key] = value over several
    /// frames. The callback fires with true after the last entry.
    /// </summary>
    private static void processData< K, T >( Dictionary< string, object > json, Action< bool > callback, Dictionary< K, T > dict, Func< KeyValuePair< string, object >, KeyValuePair< K, T > > parser ) {
        if ( json == null ) {
            Util.trigger( callback, false );
            return;
        }
        if ( dict == null || parser == null ) {
            throw new ArgumentNullException();
        }

        // As in the list variant, an entry whose parser throws is logged and left out of dict.
        var looper = TickLooperExtension.getTickLooper< KeyValuePair< string, object > >( json, 66, 100, ( KeyValuePair< string, object > pair ) => {
            try {
                KeyValuePair< K, T > entry = parser( pair );
                // Indexer assignment, not Add. If two entries produce the same key, the later one
                // silently replaces the earlier.
                dict[ entry.Key ] = entry.Value;
            } catch ( Exception ex ) {
                Util.LogWarning( "process data with key \"" + pair.Key + "\" failed\n" + ex.Message + "\n" + ex.StackTrace );
            }
        } );
        App.startCoroutine( looper.flush( () => {
            Util.trigger( callback, true );
        } ) );
    }

    /// <summary>
    /// Builds one typed dictionary entry from a raw JSON key and value. Any exception thrown here
    /// propagates to processData's per-entry catch.
    /// </summary>
    private static KeyValuePair< K, T > defaultJsonParser< K, T >( KeyValuePair< string, object > pair, Func< KeyValuePair< K, T >, KeyValuePair< K, T > > extraProcessor = null ) where T : class, new() {
        // Convert.ChangeType parses the string key into numeric K types such as int, byte, ushort
        // or uint. Example: "42" becomes 42. A key that does not parse throws, and that entry is
        // skipped.
        K key = ( K )Convert.ChangeType( pair.Key, typeof( K ) );
        T value = defaultJsonParser< T >( pair );
        var entry = new KeyValuePair< K, T >( key, value );
        // extraProcessor sees the fully built entry and may replace it. Most callers use it to
        // copy the key into the value's ID field.
        return extraProcessor == null ? entry : extraProcessor( entry );
    }

    private static T defaultJsonParser< T >( KeyValuePair< string, object > pair ) where T : class, new() {
        // The entry's value must be a JSON object. Any other JSON value is passed on as null for
        // the parser to handle.
        return defaultJsonParser< T >( pair.Value as Dictionary< string, object > );
    }

    /// <summary>
    /// Starts from a fresh default instance of T and lets Util.toObject fill it from the JSON
    /// fields. cachedMemberInfos is used as the member lookup.
    /// </summary>
    private static T defaultJsonParser< T >( Dictionary< string, object > json ) where T : class, new() {
        T value = Activator.CreateInstance< T >();
        value = Util.toObject< T >( value, json, cachedMemberInfos );
        // A null result from Util.toObject is turned into InvalidCastException. processData then
        // logs it and leaves that key out of the table.
        if ( value == null ) {
            throw new InvalidCastException( "could not parse json to " + typeof( T ).Name );
        }
        return value;
    }

    /// <summary>
    /// Shared lookup for all tables. A missing key returns defaultValue. A null dict throws
    /// NullReferenceException, because TryGetValue is called on it.
    /// </summary>
    public static T getData< K, T >( Dictionary< K, T > dict, K key, T defaultValue ) {
        T value;
        if ( dict.TryGetValue( key, out value ) ) {
            return value;
        }
        return defaultValue;
    }
    #endregion

    /// <summary>
    /// Appends only cards not already present. Presence is decided by List.Contains, so it depends
    /// on LaunchFStageCardData's equality. A null array does nothing.
    /// </summary>
    public static void AddLaunchFStageCard( LaunchFStageCardData[] data ) {
        if ( data == null ) {
            return;
        }
        for ( int i = 0; i < data.Length; i++ ) {
            if ( !launchFStageCards.Contains( data[ i ] ) ) {
                launchFStageCards.Add( data[ i ] );
            }
        }
    }

    /// <summary>
    /// 所持通貨が足りないかどうか
    /// </summary>
    public static bool NotEnoughMoney( CurrencyKind kind, int price ) {
        // Compares price with the player's balance for that currency. A price equal to the balance
        // counts as enough. Any CurrencyKind not listed in the switch always reports enough money.
        switch ( kind ) {
            case CurrencyKind.Game:
                if ( price > player.GameCoin ) {
                    return true;
                }
                break;
            case CurrencyKind.Pirate:
                if ( price > player.PirateCoin ) {
                    return true;
                }
                break;
            case CurrencyKind.Store:
                if ( price > player.StoreCoin ) {
                    return true;
                }
                break;
            case CurrencyKind.PvpCoin:
                if ( price > player.PVPCoin ) {
                    return true;
                }
                break;
            case CurrencyKind.TrialCoin:
                if ( price > player.InfiBTCoin ) {
                    return true;
                }
                break;
        }
        return false;
    }

    public static AnnouncementInfo[] announcements { get; set; }
    public static AnnouncementInfo[] oldAnnouncements { get; set; }

    #region 潜入任務関連の管理
    public static Dictionary< int, AdvanceTabData > AdvanceTab { get; set; }
    
    private static void resetAdvanceTab() {
        AdvanceTab = new Dictionary< int, AdvanceTabData >();
    }
    private static void loadAdvanceTab(Action<bool> callback) {
        loadData<Dictionary<string, object>>( "AdvanceTab", ( json ) =>
        {
            // The identity processor leaves each entry as defaultJsonParser built it, so this load
            // behaves like the overload without a processor.
            processData( json, callback, AdvanceTab,
                         pair => {
                             return pair;
                         } );
        } );
    }
    /// <summary>
    /// module内でのみ使用する潜入任務展開処理
    /// </summary>
    /// <param name="id">tabのid</param>
    /// <returns></returns>
    public static AdvanceTabData GetAdvanceTabData( int id ) {
        return getData( AdvanceTab, id, null );
    }
    #endregion 潜入任務関連の管理
    
    #region AI
        public static Dictionary< int, AIPatternData > AIPatternTab { get; private set; }

        private static void resetAiPatternData() {
            AIPatternTab = new Dictionary< int, AIPatternData >();
        }
        private static void loadAiPatternData( Action< bool > callback ) {
            loadData< Dictionary< string, object > >( "AIPatternTab", ( json ) =>
            {
                processData( json, callback, AIPatternTab );
            } );
        }
        /// <summary>
        /// Returns null for an unknown id and also logs a warning, unlike most lookups here, which
        /// return their default silently.
        /// </summary>
        public static AIPatternData GetAIPatternData( int id ) {
            AIPatternData patternData = null;
            patternData = getData(AIPatternTab, id, patternData);

            if ( patternData == null ) {
                Util.LogWarning( "patternData == null" );
            }

            return patternData;
        }

        #endregion AI

    #region キャラクター BossStrategy
        public static Dictionary< int, BossStrategyData > bossStrategyData { get; private set; }

        private static void resetBossStrategyData() {
            bossStrategyData = new Dictionary< int, BossStrategyData >();
        }
        private static void loadBossStrategyData( Action< bool > callback ) {
            loadL10nData< Dictionary< string, object > >( "BossStrategyTab", ( json ) =>
            {
                processData( json, callback, bossStrategyData );
            } );
        }
        /// <summary>
        /// Returns only the Strategy text. An unknown id gives an empty string rather than null.
        /// </summary>
        public static string GetBossStrategyData( int id ) {
            var bossData = getData(bossStrategyData, id, null);
            if ( bossData != null ) {
                return bossData.Strategy;
            }

            return string.Empty;
        }
        #endregion BossStrategy

    #region キャラクター
    public static Dictionary< int, CardData > cardData { get; private set; }

    private static void resetCardData() {
        cardData = new Dictionary<int, CardData>();
    }
    // preload内でのみ行われる処理
    private static void loadCardData( Action< bool > callback ) {
        loadL10nData<Dictionary<string, object>>( "CharacterDataTab", ( json ) =>
        {
            processData( json, callback, cardData );
        } );
    }


    public static CardData GetCardData( int id ) {
        // Falls back to CardData.Null instead of null, so callers receive that fallback object for
        // an unknown id.
        return getData( cardData, id, CardData.Null );
    }

    /// <summary>
    /// カード売却ロジック
    /// </summary>
    public static Dictionary< int, CharacterBaseValueData > characterBaseValueTab { get; private set; }
    
    private static void resetCardBaseData() {
        characterBaseValueTab = new Dictionary<int, CharacterBaseValueData>();
    }
    private static void loadCardBaseData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "CharacterBaseValueTab", ( json ) =>
        {
            // Copies the key into ID so each CharacterBaseValueData carries its own id after
            // loading.
            processData<int, CharacterBaseValueData>( json, callback, characterBaseValueTab,
                                          pair => {
                                              pair.Value.ID = pair.Key;
                                              return pair;
                                          } );
        } );
    }

    /// <summary>
    /// 初期値・上限を反映
    /// module内しか使わない
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns></returns>
    public static CharacterBaseValueData GetCharacterBaseValueData( int id ) {
        return getData( characterBaseValueTab, id, null );
    }

    public static Dictionary< int, DisassembleReward > cardSellData { get; private set; }
    
    private static void resetCardDisassembleRewardData() {
        cardSellData = new Dictionary<int, DisassembleReward>();
    }

    private static void loadCardDisassembleRewardData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "SellCharDataTab", ( json ) =>
        {
            processData( json, callback, cardSellData );
        } );
    }
    
    
    /// <summary>
    /// Returns the RewardID array of the sell entry, or null when the index has no entry.
    /// </summary>
    public static int[] GetCardDisassembleReward( int idx ) {
        var cardSellData = getData(DataStore.cardSellData, idx, null);
        return (cardSellData != null) ? cardSellData.RewardID : null;
    }


    /// <summary>
    /// キャラクター初期経験値
    /// </summary>
    public static Dictionary< byte, CardExpData > cardExpData { get; private set; }
    
    private static void resetCardExpData() {
        cardExpData = new Dictionary<byte, CardExpData>();
    }
    
    private static void loadCardExpData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "cardExpData", ( json ) =>
        {
            // cardExpData uses a custom parser because each entry's value is a bare JSON array of
            // integers, not an object.
            processData<byte, CardExpData>( json, callback, cardExpData,
                                       pair => {
                                           // byte.Parse throws for keys outside 0–255 or keys that
                                           // are not numeric. That entry is then logged and
                                           // skipped by processData.
                                           byte key = byte.Parse( pair.Key );
                                           
                                           var value = new CardExpData();
                                           value.Type            = key;
                                           // The per-level experience list comes straight from the
                                           // JSON array. Index 0 holds the experience needed to
                                           // leave level 1.
                                           value.ExpToNextLevel  = ( pair.Value as List< object > ).toObjectArray<int[]>();
                                           
                                           return new KeyValuePair< byte, CardExpData >( key, value );
                                       } );
        } );
    }
    
    /// <summary>
    /// 必要な経験値算出
    /// </summary>
    /// <param name="cardtype">キャラタイプ </param>
    /// <param name="lv"> ゲージ経験値のレベル</param>
    /// <returns></returns>
    public static int GetCardExpNeed( byte cardtype, int lv ) {
        // An unknown cardtype leaves data null, which the next check turns into 0.
        CardExpData data;
        cardExpData.TryGetValue( cardtype, out data );
    
        // lv is 1-based. Levels past the end of the array return 0.
        if ( data == null || lv > data.ExpToNextLevel.Length ) {
            return 0;
        }

        // Example: with ExpToNextLevel = [100, 200, 300], lv 2 returns 200.
        return data.ExpToNextLevel[ lv - 1 ];
    }

    /// <summary>
    /// カードの累計経験値を算出
    /// </summary>
    /// <param name="cardtype">キャラタイプ</param>
    /// <param name="lv">レベル値</param>
    /// <param name="exp">上記レベルでの経験値</param>
    /// <returns>カードの累計経験値</returns>
    public static int GetCardTotalExp( byte cardtype, int lv, int exp ) {
        // Same lookup as GetCardExpNeed. An unknown type or a level past the table returns 0.
        CardExpData data;
        cardExpData.TryGetValue( cardtype, out data );
        
        if ( data == null || lv > data.ExpToNextLevel.Length ) {
            return 0;
        }
        
        int curLvMaxExp = 0;
        // Sums the requirements of every completed level, which is the first lv − 1 entries.
        for ( int i = 0; i < lv - 1; i ++ ) {
            curLvMaxExp += data.ExpToNextLevel[ i ];
        }

        // Example: with ExpToNextLevel = [100, 200, 300], lv 3 and exp 50 give 100 + 200 + 50 =
        // 350.
        return curLvMaxExp + exp;
    }

    /// <summary>
    /// カードLv経験値の変更値
    /// </summary>
    public static Dictionary< int, CharacterRatio > characterLvExpRatio { get; private set; }
    
    private static void resetCardExpRatioData() {
        characterLvExpRatio = new Dictionary< int, CharacterRatio >();
    }
    // preload内でのみ行われる処理
    private static void loadCardExpRatioData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "LevelExpTab", ( json ) =>
        {            
            processData( json, callback, characterLvExpRatio );
        } );
    }
    
    public static CharacterRatio GetCharacterLvExpRatio( int Lv ) {
        return getData(characterLvExpRatio, Lv, null);
    }

    /// <summary>
    /// カードレベルに応じた必要期待値の値取得
    /// C = ( A * floor(( D ^ 3 ) * N * M + 1 ) + B) * W * Y * ( game_char.Lv - 2 );
    /// </summary>
    public static Dictionary< int, CharacterLevelValueData > characterLevelValueTab { get; private set; }
    
    private static void resetCardLvData() {
        characterLevelValueTab = new Dictionary< int, CharacterLevelValueData >();
    }

    // preload内でのみ行われる処理
    private static void loadCardLvData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "CharacterLevelValueTab", ( json ) =>
        {            
            processData<int, CharacterLevelValueData>( json, callback, characterLevelValueTab,
                                         pair => {
                                             pair.Value.ID = pair.Key;
                                             return pair;
                                         } );
        } );
    }
    
    public static CharacterLevelValueData GetCharacterLevelValueData( int id ) {
        return getData(characterLevelValueTab, id, null);
    }
    
    /// <summary>
    /// カードレベル値素材個数の算出
    /// module内しか使わない
    /// </summary>
    public static Dictionary< byte, int > cardMaterialTab { get; private set; }
    
    private static void resetCardMaterialData() {
        cardMaterialTab = new Dictionary< byte, int >();
    }

    // preload内でのみ行われる処理
    private static void loadCardMaterialData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "CharacterCommonMaterialTab", ( json ) =>
        {            
            // Each entry is converted to CardMaterialTabData, but only its Idx is kept. The table
            // therefore maps a rank byte directly to an int.
            processData<byte, int>( json, callback, cardMaterialTab,
                                         pair => {
                                             byte key   = byte.Parse( pair.Key );
                                             var  value = Util.convertObject<CardMaterialTabData>( pair.Value );
                                             
                                             return new KeyValuePair< byte, int >( key, value.Idx );
                                         } );
        } );
    }
    
    public static int GetCardMaterialData( byte rank ) {
        // An unknown rank returns 0.
        return getData( cardMaterialTab, rank, 0 );
    }

    /// <summary>
    /// キャラクターSkillテーブルロジック
    /// </summary>
    public static Dictionary< int, CharacterSkill > characterSkillData { get; private set; }

    private static void resetCardSkillData() {
        characterSkillData = new Dictionary<int, CharacterSkill>();
    }

    // preload内でのみ行われる処理
    private static void loadCardSkillData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "CharacterSkillTab", ( json ) =>
        {            
            processData<int, CharacterSkill>(json, callback, characterSkillData,
                                          pair => {
                                              pair.Value.ID = pair.Key;
                                              return pair;
                                          } );
        } );
    }

    /// <summary>
    /// Module以外では使用しない
    /// </summary>
    /// <param name="skillidx">key値</param>
    /// <returns></returns>
    public static CharacterSkill GetCharacterSkillData( int skillidx ) {
        return getData( characterSkillData, skillidx, null );
    }

    /// <summary>
    /// ゲームアイテムの個数を算出するロジック
    /// </summary>
    public static Dictionary< int, CharacterRatio > characterLvMoneyRatio { get; private set; }
    
    private static void resetCardMoneyRatioData() {
        characterLvMoneyRatio = new Dictionary< int, CharacterRatio >();
    }
    
    private static void loadCardMoneyRationData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "LevelMoneyTab", ( json ) =>
        {            
            processData( json, callback, characterLvMoneyRatio );
        } );
    }
    
    public static CharacterRatio GetcharacterLvMoneyRatio( int Lv ) {
        return getData( characterLvMoneyRatio, Lv, null );
    }

    //カード強化処理
    /// <summary>
    ///  カードの強化価格データ格納
    /// </summary>
    public static Dictionary< byte, RefineCost > cardRefineCostData { get; private set; }
    
    private static void resetCardRefineCostData() {
        cardRefineCostData = new Dictionary< byte, RefineCost >();
    }
    
    private static void loadCardRefineCostData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "cardRefineCost", ( json ) =>
        {            
            processData<byte, RefineCost>( json, callback, cardRefineCostData );
        } );
    }

    /// <summary>
    /// 強化値表示で使用するもの
    /// </summary>
    /// <param name="rank">強化タイプ</param>
    /// <param name="curRankValue">現在の表示値</param>
    /// <returns>ゲーム内通貨</returns>
    public static int GetCardRefineCost( byte rank, byte curRankValue ) {
        RefineCost data;
        // Only ranks 1–7 and values 0–9 are looked up. A byte is never negative, so the lower
        // bound on curRankValue always holds.
        if ( rank > 0 && rank <= 7 && curRankValue >= 0 && curRankValue < 10 ) {
            if ( cardRefineCostData.TryGetValue( rank, out data ) ) {
                // curRankValue indexes Cost directly, from 0. Example: rank 3 with curRankValue 0
                // returns the first cost stored for rank 3.
                return data.Cost[ curRankValue ];
            }
        }

        // -1 marks an out-of-range argument or a rank missing from the table, as opposed to a real
        // cost.
        return - 1;
    }

    /// <summary>
    /// カードRankupテーブル
    /// </summary>
    public static Dictionary< int, CardRefinePropData > cardRefineSpPropData { get; private set; }
    
    private static void resetCardRefineSpPropData() {
        cardRefineSpPropData = new Dictionary< int, CardRefinePropData >();
    }
    
    private static void loadCardRefineSpPropData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "cardRefinePropData", ( json ) =>
        {            
            processData( json, callback, cardRefineSpPropData );
        } );
    }

    /// <summary>
    /// Module以下でしか使わない
    /// </summary>
    /// <param name="id">CardData.EquipRankUpTabで使用しているid</param>
    /// <returns></returns>
    public static CardRefinePropData GetCardReinfeProp( int id ) {
        return getData( cardRefineSpPropData, id, null );
    }

    /// <summary>
    /// アイテム数がかかる強化時に使用する確認処理
    /// </summary>
    /// <param name="prop"></param>
    /// <returns></returns>
    public static bool CheckPropEnough( CardRefinePropData prop ) {
        //　必要素材の確認
        for ( int i = 0; i < prop.Prop.Length; i++ ) {
            // Every required item must be held in at least the required Num. The method stops at
            // the first shortfall. An empty Prop array yields true.
            int have = player.GetItemNum( prop.Prop[ i ].ID );
            if ( have < prop.Prop[ i ].Num ) {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region  総合戦力

    /// <summary>
    /// キャラクター総合戦力算出処理
    /// JGC_EquipValueTab
    /// </summary>
    public static Dictionary< int, CharacterValues > characterPowerTab { get; private set; }
    
    private static void resetCharacterPowerTab() {
        characterPowerTab = new Dictionary< int, CharacterValues >();
    }
    
    private static void loadCharacterPowerTab( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "CharacterPowerTab", ( json ) =>
        {            
            processData<int, CharacterValues>(json, callback, characterPowerTab, pair => {
                return pair;
            });

        } );
    }
    
    /// <summary>
    /// 総合戦力で使いやすいもののみ抜粋
    /// module以下でしか使わない
    /// </summary>
    /// <returns></returns>
    public static CharacterValues GetCharacterPowerTabData() {
        // The table is always read at key 1. If that key is absent, a new, default-filled
        // CharacterValues is returned, not null.
        return getData( characterPowerTab, 1,new CharacterValues() );
    }
    #endregion
    #region  キャラメッセージ
        /// <summary>
        /// チャットテーブル取得処理
        /// Dictionary = |id,ChatData|
        /// Module内でのみ使用
        /// </summary>
        public static Dictionary< int, ChatData > chatDataTab { get; private set; }
        
        private static void resetChatData() {
            chatDataTab = new Dictionary<int, ChatData>();
        }

        // preload内でのみ行われる処理
        private static void loadChatData( Action< bool > callback ) {
            loadData<Dictionary<string, object>>( "ChatDataTab", ( json ) =>
            {
                // Chat entries are bare JSON arrays of story indexes, so the parser builds
                // ChatData by hand, with the key as Idx.
                processData<int, ChatData>( json, callback, chatDataTab,
                                          pair => {
                                              int key = int.Parse( pair.Key );
                                              
                                              var value = new ChatData();
                                              value.Idx       = key;
                                              value.StoryIdx = ( pair.Value as List< object > ).toObjectArray<int[]>();
                                              
                                              return new KeyValuePair< int, ChatData >( key, value );
                                          } );
            } );
        }

        /// <summary>
        /// commonStoryIdx取得処理
        /// module内以外で使わない
        /// </summary>
        /// <param name="idx">Chat system.id</param>
        /// <param name="condition">FriendshipGiftTab参照</param>
        /// <param name="situation"> FriendshipGiftTab.SituationType</param>
        /// <returns>commonStoryIdx</returns>
        private static int GetChatDataTab( int idx, byte condition, byte situation ) {
            // Accepts only conditions 0–3 and situations 0–4. Anything else returns 0 without
            // touching the table.
            if ( condition >= 4 || situation > 4 ) {
                return 0;
            }
            //　指定したidの該当するものを取得
            ChatData data;
            chatDataTab.TryGetValue( idx, out data );
            if ( data == null ) {
                return 0;
            }

            int chatId = 0;
            // Situations 0–2 map to slots 0–11 in blocks of four conditions. Situations 3 and 4
            // each use one fixed slot, whatever the condition.
            switch ( situation ) {
                case 3:
                    chatId = 12;
                    break;
                case 4:
                    chatId = 13;
                    break;
                default:
                    // Example: condition 2 with situation 1 gives 2 + 1 × 4 = 6, so StoryIdx[6] is
                    // used.
                    chatId = condition + situation * 4;
                    break;
            }

            // commonStoryIdx
            if ( chatId < data.StoryIdx.Length ) {
                // A slot beyond the entry's StoryIdx array falls through to 0 rather than
                // throwing.
                return data.StoryIdx[ chatId ];
            }
            return 0;
        }
        #endregion

    #region チェスト
        /// <summary>
        ///  宝箱 のテーブル
        /// </summary>
        public static Dictionary< int, ChestData > chestData { get; private set; }
        
        private static void resetChestData() {
            chestData = new Dictionary<int, ChestData>();
        }
        
        private static void loadChestData( Action< bool > callback ) {
            loadData<Dictionary<string, object>>( "chestData", ( json ) =>
            {            
                processData(json, callback, chestData);
            } );
        }

        /// <summary>
        /// 宝箱の詳細情報を抽出する処理
        /// Tabで使用しているidを指定して抽出できる
        /// </summary>
        /// <param name="id">TabのID</param>
        /// <returns></returns>
        public static ChestData GetChestData( int id ) {
            return getData( chestData, id, null );
        }
    #endregion

    #region 課金ショップ定義

        public static Dictionary< int, CoinShopData > coinShopTab { get; set; }

        private static void resetCoinShopTabData() {
            coinShopTab = new Dictionary<int, CoinShopData>();
        }
        private static void loadCoinShopTabData( Action< bool > callback ) {
            loadData<Dictionary<string, object>>( "CoinShopTab", ( json ) =>
            {
                processData( json, callback, coinShopTab );
            } );
        }
        #endregion
    #region  ゲーム内ショップ定義
        
        /// <summary>
        /// ゲーム内ショップのデータ
        /// </summary>
        public static Dictionary< int, ShopInfoData > shopInfoDataTab { get; private set; }
        
        private static void resetShopInfoData() {
            shopInfoDataTab = new Dictionary<int, ShopInfoData>();
        }

        // preload内でのみ行われる処理
        private static void loadShopInfoData( Action< bool > callback ) {
            loadL10nData<Dictionary<string, object>>( "ShopInfoTab", ( json ) =>
            {
                processData( json, callback, shopInfoDataTab );
            } );
        }
        
        /// <summary>
        /// モジュール以下でしか使わないはず・・
        /// </summary>
        /// <param name="id">ショップID</param>
        /// <returns></returns>
        public static ShopInfoData getShopInfoData(int id)
        {
            return getData(shopInfoDataTab, id, null);
        }
    #endregion

    #region アイテム
        public static Dictionary< int, ItemData > itemData { get; private set; }

        private static void resetItemData() {
            itemData = new Dictionary<int, ItemData>();
        }

        private static void loadItemData( Action< bool > callback ) {
            loadL10nData<Dictionary<string, object>>( "itemBase", ( json ) =>
            {            
                processData( json, callback, itemData );
            } );
        }

        public static ItemData GetItemData( int id ) {
            // Falls back to ItemData.Null for an unknown id, like GetCardData.
            return getData( itemData, id, ItemData.Null );
        }

        public static Dictionary< int, ItemInfoTabData > itemInfoTab { get; private set; }

        private static void resetItemInfoData() {
            itemInfoTab = new Dictionary<int, ItemInfoTabData>();
        }
        
        private static void loadItemInfoData( Action< bool > callback ) {
            loadData<Dictionary<string, object>>( "ItemInfoTab", ( json ) =>
            {            
                processData<int, ItemInfoTabData>( json, callback, itemInfoTab,
                                                        pair => {
                                                            pair.Value.ID = pair.Key;
                                                            return pair;
                                                        } );
            } );
        }
        /// <summary>
        /// 指定したIDのItemInfo情報を取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>データ</returns>
        public static ItemInfoTabData GetItemInfoTabData( int id ) {
            return getData( itemInfoTab, id, null );
        }
    #endregion

    #region カギ
    public static Dictionary< int, KeyTabData > keyTabData { get; private set; }

    private static void resetKeyData() {
        keyTabData = new Dictionary< int, KeyTabData >();
    }
    
    private static void loadKeyData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "KeyDataTab", ( json ) =>
        {            
            processData(json, callback, keyTabData);
        } );
    }

    public static KeyTabData GetKeyData( int id ) {
            return getData( keyTabData, id, null );
        }
    #endregion カギ

    #region ログインデイリー
    /// <summary>
    /// デイリーログイン報酬テーブル
    /// </summary>
    public static Dictionary< int, DailyLoginRewardTabData > dailyLoginRewardTab { get; private set; }

    private static void resetDailyLoginRewardData() {
        dailyLoginRewardTab = new Dictionary<int, DailyLoginRewardTabData>();
    }

    private static void loadDailyLoginReward( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "DailyLoginRewardTab", ( json ) =>
        {            
            processData( json, callback, dailyLoginRewardTab );
        } );
    }
    #endregion

    #region デイリーミッション
    public static Dictionary< int, EverydayMissionData > everydayMissionData { get; private set; }

    private static void resetEverydayMissionData() {
        everydayMissionData = new Dictionary< int, EverydayMissionData >();
    }

    private static void loadEverydayMissionData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "questdata", ( json ) =>
        {
            processData( json, callback, everydayMissionData );
        } );
    }
    #endregion

    #region エフェクトメッセージ定義

    /// <summary>
    /// エフェクトメッセージ定義
    /// </summary>
    public static Dictionary< int, EffectMsgTabData  > effectMsgTab { get; private set; }

    private static void resetEffectMessage() {
        effectMsgTab = new Dictionary<int, EffectMsgTabData >();
    }
    
    private static void loadEffectMessage( Action< bool > callback ) {
        loadL10nData<Dictionary<string, object>>( "EffectMsgTab", ( json ) =>
        {
            processData( json, callback, effectMsgTab );
        } );
    }

    /// <summary>
    /// moduleのみで使用する エフェクトメッセージ情報
    /// </summary>
    /// <param name="id">idx</param>
    /// <returns></returns>
    public static EffectMsgTabData GetEffectMsgTabData( int id ) {
        return getData( effectMsgTab, id, null );
    }
    #endregion

    #region 禁止ワード
    public static List< string > forbiddenTextData { get; private set; }

    private static void resetForbiddenTextData() {
        forbiddenTextData = new List< string >();
    }

    private static void loadForbiddenTextData( Action< bool > callback ) {
        loadData< List< object > >( "forbiddennametab", ( json ) =>
        {
            try
            {
                // Replaces the list from reset with the one converted from the JSON array. If
                // conversion throws, the empty list from reset remains.
                forbiddenTextData = json.toList< string >();
                // callback is invoked directly here rather than through Util.trigger, so this
                // loader expects a non-null callback. loadAllDatas always supplies one.
                callback( true );
            }
            catch
            {
                Util.LogError( "could not get forbiddenTextData" );
                callback( false );
            }
        } );
    }

    public static bool IsForbiddenText( string target ) {
        // A match is any forbidden entry appearing anywhere inside target. string.Contains
        // compares ordinally and is case-sensitive. An empty table never matches.
        for ( int i = 0; i < forbiddenTextData.Count; i++ ) {
            if ( target.Contains( forbiddenTextData[ i ] ) ) {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region フレンドシップ
        /// <summary>
        /// 装備とフレンドシップの紐づけ ->不要な項目となったので削除予定
        /// </summary>
        public static Dictionary< int, EqFriendshipData > eqFriendshipTabData { get; private set; }

        
        private static void resetEqFriendshipTab() {
            eqFriendshipTabData = new Dictionary<int, EqFriendshipData>();
        }

        private static void loadEqFriendshipTabData( Action< bool > callback ) {
            loadData<Dictionary<string, object>>( "EqFriendshipTab", ( json ) =>
            {
                processData<int, EqFriendshipData>( json, callback, eqFriendshipTabData,
                                                    pair => {
                                                        int key = int.Parse( pair.Key );
                                                        
                                                        var value = new EqFriendshipData();
                                                        value.ID    = key;
                                                        // The JSON value is a bare array of card ids, stored
                                                        // as CardID, with the key as ID.
                                                        value.CardID = ( pair.Value as List< object > ).toObjectArray<int[]>();
                                                        
                                                        return new KeyValuePair< int, EqFriendshipData >( key, value );
                                                    } );
            } );
        }
        
        /// <summary>
        /// 変更不要になったので削除予定　
        /// 下の様な形で取得するように変更してください
        ///      playerCard.cardData.FriendshipidxArray;
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public static int[] GetEqFriendshipData( int idx ) {
            var data = getData( eqFriendshipTabData, idx, null );
            return data != null ? data.CardID : null;
        }

        // フレンドシップ
        public static Dictionary< int, FriendshipData > friendshipData { get; private set; }

        private static void resetFriendshipData() {
            friendshipData = new Dictionary< int, FriendshipData >();
        }

        private static void loadFriendshipData( Action< bool > callback ) {
            loadL10nData<Dictionary<string, object>>( "FriendshipDataTab", ( json ) =>
            {
                processData( json, callback, friendshipData );
            } );
        }

        /// <summary>
        /// フレンドシップid経由でのビューで表示するものを取得する
        /// </summary>
        /// <param name="id">FriendshipDataTabの取得キー として使用（RankUpBaseID）</param>
        /// <returns></returns>
        public static FriendshipData GetFriendshipData( int id ) {
            return getData( friendshipData, id, null );
        }
        
        public static string GetEquipFriendshipName( int RankUpBaseID ) {
            CardData equipData;
            // Reads the character table cardData rather than equipmentData. An id with no card
            // returns an empty string.
            cardData.TryGetValue( RankUpBaseID, out equipData );
            
            return equipData == null ? string.Empty : equipData.FriendshipName;
        }
    #endregion

    #region ギフト
    public static Dictionary< int, GiftData > giftData { get; private set; }

    private static void resetGiftData() {
        giftData = new Dictionary< int, GiftData >();
    }

    private static void loadGiftData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "giftData", ( json ) =>
        {
            processData( json, callback, giftData );
        } );
    }

    public static GiftData GetGiftData( int id ) {
        return getData( giftData, id, null );
    }

    /// <summary>
    /// Turns a friendship point total into a condition index, then picks the chat story for that
    /// condition and situation. Points above every threshold return 0.
    /// </summary>
    public static int GetGiftStoryIdx( int idx, int friendshippoint, byte situation ) {
        for ( byte condition = 0; condition < GlobalConst.FRIENDSHIP_POINT_CONDITION.Length; condition++ ) {
            // The first threshold not below the points wins. Example: if points exceed threshold 0
            // but not threshold 1, condition becomes 1. GetChatDataTab returns 0 for any condition
            // of 4 or more.
            if ( friendshippoint <= GlobalConst.FRIENDSHIP_POINT_CONDITION[ condition ] ) {
                return GetChatDataTab( idx, condition, situation );
            }
        }
        return 0;
    }
    #endregion

    #region 装備 Key = eqidx
    public static Dictionary< int, EquipmentData > equipmentData { get; private set; }

    private static void resetEquipmentData() {
        equipmentData = new Dictionary<int, EquipmentData>();
    }

    private static void loadEquipmentData( Action< bool > callback ) {
        loadL10nData<Dictionary<string, object>>( "equipments", ( json ) =>
        {            
            processData( json, callback, equipmentData );
        } );
    }

    /// <summary>
    /// 装備table情報
    /// Module以下でしか使われない
    /// </summary>
    /// <param name="id">装備Idx</param>
    /// <returns></returns>
    public static EquipmentData GetEquipmentData( int id ) {
        return getData( equipmentData, id, null );
    }
    
    /// <summary>
    /// 装備分解報酬取得処理
    /// module以下でしか使われない
    /// </summary>
    public static Dictionary< int, DisassembleReward > equipSellData { get; private set; }
    
    private static void resetEquipmentDisassembleRewardData() {
        equipSellData = new Dictionary<int, DisassembleReward>();
    }

    private static void loadEquipmentDisassembleRewardData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "SellEqDataTab", ( json ) =>
        {
            processData( json, callback, equipSellData );
        } );
    }

    /// <summary>
    /// Null when the index has no sell entry, otherwise that entry's RewardID array.
    /// </summary>
    public static int[] GetEqDisassembleReward( int idx ) {
        var data = getData( equipSellData, idx, null );
        return data != null ? data.RewardID : null;
    }

    /// <summary>
    ///  装備レベル上げコスト
    /// </summary>
    public static Dictionary< ushort, EquipmentLvUpCost > equipmentLvUpCostData { get; private set; }
    
    private static void resetEquipmentLvUpCostData() {
        equipmentLvUpCostData = new Dictionary<ushort, EquipmentLvUpCost>();
    }

    private static void loadEquipmentLvUpCostData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "equipmentLvUpCost", ( json ) =>
        {            
            processData( json, callback, equipmentLvUpCostData );
        } );
    }

    /// <summary>
    /// 全て取り出す場合
    /// </summary>
    /// <param name="level"></param>
    /// <param name="curRank"></param>
    /// <returns></returns>
    public static int GetEquipLvUpCost( ushort level, byte curRank ) {
        EquipmentLvUpCost data;
        // curRank is 1-based over 1–7 and maps to LvUpCost[curRank − 1]. Example: curRank 1 reads
        // index 0.
        if ( curRank > 0 && curRank <= 7 ) {
            if ( equipmentLvUpCostData.TryGetValue( level, out data ) ) {
                // The outer key is the equipment level as a ushort. A level missing from the table
                // returns -1.
                return data.LvUpCost[ curRank - 1 ];
            }
        }

        return - 1;
    }

    /// <summary>
    ///  素材最大値
    /// </summary>
    public static Dictionary< byte, EqMaterialTabData > eqMaterialTab { get; private set; }
    
    private static void resetEquipmentMaterialData() {
        eqMaterialTab = new Dictionary< byte, EqMaterialTabData >();
    }

    // preload内でのみ行われる処理
    private static void loadEquipmentMaterialData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "EqCommonMaterialTab", ( json ) =>
        {            
            processData<byte, EqMaterialTabData>( json, callback, eqMaterialTab,
                                          pair => {
                                              byte key = byte.Parse( pair.Key );
                                              
                                              var value = new EqMaterialTabData();
                                              value.Rank = key;
                                              value.idx  = ( pair.Value as List< object > ).toObjectArray<int[]>();
                                              
                                              return new KeyValuePair< byte, EqMaterialTabData >( key, value );
                                          } );            
        } );
    }
    
    /// <summary>
    /// The table is keyed by rank, and eqType indexes into that rank's array. An unknown rank or an
    /// eqType past the array gives 0.
    /// </summary>
    public static int GetEqMaterialData( byte eqType, byte rank ) {
        EqMaterialTabData material;
        eqMaterialTab.TryGetValue( rank, out material );
        
        // Example: for a rank whose idx array is [5, 8], eqType 1 returns 8 and eqType 2 returns
        // 0.
        if ( material == null || eqType >= material.idx.Length ) {
            return 0;
        }
        
        return material.idx[ eqType ];
    }
    /// <summary>
    /// 装備強化価格取得処理
    /// key = EquipEnhanceType
    /// </summary>
    public static Dictionary< byte, RefineCost > equipmentRefineCostData { get; private set; }
    
    private static void resetEquipmentRefineCostData() {
        equipmentRefineCostData = new Dictionary< byte, RefineCost >();
    }
    
    private static void loadEquipmentRefineCostData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "equipmentRefineCost", ( json ) =>
        {            
            processData<byte, RefineCost>( json, callback, equipmentRefineCostData );
        } );
    }

    /// <summary>
    /// 装備の強化コストを取得する処理
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="curRankValue">0 ~ 9</param>
    /// <returns></returns>
    public static int GetEquipRefineCost( byte rank, byte curRankValue ) {
        RefineCost data;
        // Same bounds and -1 fallback as GetCardRefineCost, but applied to the equipment refine
        // table.
        if ( rank > 0 && rank <= 7 && curRankValue >= 0 && curRankValue < 10 ) {
            if ( equipmentRefineCostData.TryGetValue( rank, out data ) ) {
                return data.Cost[ curRankValue ];
            }
        }

        return - 1;
    }

    /// <summary>
    /// アイテム数がかかる強化時に使用する確認処理
    /// </summary>
    /// <param name="prop"></param>
    /// <returns></returns>
    public static bool CheckPropEnough( ItemGroup[] prop ) {
        // A null requirement list counts as nothing needed, so it returns true.
        if ( prop == null ) {
            return true;
        }
        
        //　必要素材の確認
        for ( int i = 0; i < prop.Length; i++ ) {
            int have = player.GetItemNum( prop[ i ].ID );
            if ( have < prop[ i ].Num ) {
                return false;
            }
        }
        return true;
    }
    
    #endregion 

    #region クエスト　ステージ

        /// <summary>
        /// クエストテーブル情報
        /// </summary>
        public static Dictionary< int, QuestStageData > questStageData { get; set; }

        private static void resetQuestStageData() {
            questStageData = new Dictionary<int, QuestStageData>();
        }
        private static void loadQuestStageData( Action< bool > callback ) {
            loadL10nData<Dictionary<string, object>>( "StageDataTab", ( json ) =>
            {
                processData( json, callback, questStageData );
            } );
        }
        
        /// <summary>
        /// moduleのみで使用
        /// </summary>
        /// <param name="id">PlayerQuest.QuestIdx 　情報がある</param>
        /// <returns></returns>
        public static QuestStageData GetQuestStageData( int id ) {
            return getData( questStageData, id, null );
        }

        public static Dictionary< int, QuestStageTag > questStageTag { get; set; }

        private static void resetQuestStageTag() {
            questStageTag = new Dictionary<int, QuestStageTag>();
        }
        private static void loadQuestStageTag( Action< bool > callback ) {
            loadL10nData<Dictionary<string, object>>( "StageTagTab", ( json ) =>
            {
                processData( json, callback, questStageTag );
            } );
        }
    
        public static QuestStageTag GetQuestStageTag( int id ) {
            return getData( questStageTag, id, null );
        }
    #endregion
    #region  フレンド
    /// <summary>
    /// フレンドリーポイントの影響会性
    /// </summary>
    public static Dictionary< int, FriendEffectData > friendEffectTab { get; private set; }
    
    private static void resetFriendEffectTab() {
        friendEffectTab = new Dictionary<int, FriendEffectData>();
    }
    
    private static void loadFriendEffectTab( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "FriendEffectTab", ( json ) =>
        {
            processData( json, callback, friendEffectTab );
        } );
    }
    
    public static FriendEffectData GetFriendEffectData( int id ) {
        return getData( friendEffectTab, id, null );
    }
    /// <summary>
    /// フレンドリー影響型バフ値取得
    /// module内部のみ使用
    /// </summary>
    /// <returns></returns>
    public static int getFriendBuffPercent ( int friendPoint ) {
        // Starts at 0, so a player below every threshold, or an empty table, gets no buff.
        int friendBuffPercent = 0;

        //　フレンドリーポイントが条件にあった最大のものを抽出
        foreach (KeyValuePair< int, FriendEffectData > friendEffectData in friendEffectTab) {
            // Keeps the largest BuffPercent among entries whose key (the required points) is at
            // most friendPoint. Example: with entries 0→5, 100→10 and 300→20, friendPoint 150
            // yields 10.
            if ( friendEffectData.Value.BuffPercent > friendBuffPercent &&
                 friendEffectData.Key <= friendPoint ) {
                friendBuffPercent = friendEffectData.Value.BuffPercent;
            }
        }
        return friendBuffPercent;
    }
    #endregion
    
    #region 回廊
    /// <summary>
    /// 回廊回復アイテム
    /// </summary>
    public static Dictionary< int, RecoverData > recoverDataTab { get; private set; }
    private static void resetRecoverData() {
            recoverDataTab = new Dictionary<int, RecoverData>();
        }
    private static void loadRecoverData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "RecoverTab", ( json ) =>
        {            
            processData( json, callback, recoverDataTab );
        } );
    }
    
    /// <summary>
    /// 回廊 回復ステータス取得
    /// Module内のみで使用
    /// </summary>
    /// <param name="idx">回復idx</param>
    /// <returns></returns>
    public static RecoverData GetRecoverData( int idx ) {
        return getData( recoverDataTab, idx, null );
    }

    /// <summary>
    /// 回廊で所有路一番ポイントの多いものを返却
    /// JGC_Inf_Gem_RecoverTab 
    /// </summary>
    /// <returns></returns>
    public static RecoverData GetRecoverDataMax() {
        // Count − 1 is used as a key, not a position. With keys 0 to n − 1 that is the highest
        // key. If no entry has that key, the indexer throws KeyNotFoundException.
        return recoverDataTab != null ? recoverDataTab[ recoverDataTab.Count - 1 ] : null;
    }
    
    //　フレンドの無限大回廊ランキングデータ
    public static Dictionary< int, InfinityRankingRewardData > infinityRankingRewardTab { get; private set; }
    private static void resetInfinityRankingRewardData() {
            infinityRankingRewardTab = new Dictionary<int, InfinityRankingRewardData>();
        }
    private static void loadInfinityRankingRewardData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "InfinityRankingRewardTab", ( json ) =>
        {            
            processData( json, callback, infinityRankingRewardTab );
        } );
    }
    
    //ローディング表記用
    public static Dictionary< int, LoadingHintData > loadingHintDataTab { get; private set; }
    
    private static void resetLoadingHintData() {
        loadingHintDataTab = new Dictionary<int, LoadingHintData>();
    }
    
    private static void loadLoadingHintData( Action< bool > callback ) {
        loadL10nData<Dictionary<string, object>>( "LoadingHintTab", ( json ) =>
        {            
            processData( json, callback, loadingHintDataTab );
        } );
    }

    /// <summary>
    /// Picks one hint at random from those whose PlayerLevel the player has reached. Null is
    /// returned when the table is null or no hint qualifies.
    /// </summary>
    public static LoadingHintData GetLoadingHintData() {
        if ( loadingHintDataTab == null ) {
            return null;
        }
        List< LoadingHintData > list = new List<LoadingHintData>();
        foreach ( var data in loadingHintDataTab.Values ) {
            if ( player.Level >= data.PlayerLevel ) {
                list.Add( data );
            }
        }
        
        if ( list.Count == 0 ) {
            return null;
        }
        
        // UnityEngine.Random.Range with int arguments excludes the upper bound, so index runs from
        // 0 to Count − 1. Every qualifying hint is equally likely.
        var index = UnityEngine.Random.Range(0, list.Count);
        return list[ index ];
    }

    //無限回廊定義
    public static Dictionary< int, InfinityStageData > infinityStageDataTab { get; private set; }
    
    private static void resetInfinityStageData() {
        infinityStageDataTab = new Dictionary<int, InfinityStageData>();
    }
    
    private static void loadInfinityStageData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "InfinityStageDataTab", ( json ) =>
        {            
            processData( json, callback, infinityStageDataTab );
        } );
    }

    public static InfinityStageData GetInfinityStageData( int id ) {
        return getData( infinityStageDataTab, id, null );
    }
    #endregion
    
    #region Npc 会話セリフ定義
        /// <summary>
        /// Npc 会話情報
        /// </summary>
        public static Dictionary< int, NpcTalkData > npcTalkDatas { get; private set; }
        
        private static void resetNpcTalkData() {
            npcTalkDatas = new Dictionary<int, NpcTalkData>();
        }

        // preload内でのみ行われる処理
        private static void loadNpcTalkData( Action< bool > callback ) {
            loadL10nData<Dictionary<string, object>>( "NpcTalkTab", ( json ) =>
            {
                processData( json, callback, npcTalkDatas,
                                                        pair => {
                                                            pair.Value.ID = pair.Key;
                                                            return pair;
                                                        } );
            } );
        }

        public static NpcTalkData GetNPCTalkData( int id ) {
            return getData( npcTalkDatas, id, null );
        }

        /// <summary>
        /// ホーム画面 Npc 会話情報
        /// </summary>
        public static Dictionary< int, HomeNPCTalkData > homeNPCTalkTab { get; private set; }

        private static void resetHomeNpcTalkData() {
            homeNPCTalkTab = new Dictionary< int, HomeNPCTalkData >();
        }

        private static void loadHomeNpcTalkData( Action< bool > callback ) {
            loadData<Dictionary<string, object>>( "HomeNPCTalkTab", ( json ) =>
            {
                processData( json, callback, homeNPCTalkTab );
            } );
        }

        public static HomeNPCTalkData GetHomeNPCTalkData( int id ) {
            return getData( homeNPCTalkTab, id, null );
        }
        #endregion

    #region  Character テーブル
        /// <summary>
        /// プレイヤーレベルのテーブルの一覧
        /// </summary>
        public static Dictionary< uint, PlayerBaseData > playerBaseData { get; private set; }
        
        private static void resetPlayerBaseData() {
            playerBaseData = new Dictionary<uint, PlayerBaseData>();
        }
        
        private static void loadPlayerBaseData( Action< bool > callback ) {
            loadData<Dictionary<string, object>>( "playerBase", ( json ) =>
            {            
                processData( json, callback, playerBaseData );
            } );
        }
        
        /// <summary>
        /// プレイヤーレベルを求める
        /// </summary>
        /// <param name="exp">経験値</param>
        /// <returns>Lv</returns>
        public static uint GetPlayerLv( uint exp ) {
            // Returns the first level, in the list's order, whose ExpRequired is at least exp.
            // Each entry's ExpRequired is compared with exp on its own; values are not summed.
            // Example: with entries requiring 100 and 300, exp 150 gives the second entry's Level.
            if (playerBaseData == null) {
                return 0;
            }
            List<PlayerBaseData> data = playerBaseData.toList<PlayerBaseData>();
            for ( int i = 0; i < data.Count; ++i ) {
                if ( exp <=  data[ i ].ExpRequired) {
                    return data[ i ].Level;
                }
            }
            // どのレベルの必要経験値も超えている場合は最後のレベルを返す
            return data[ data.Count - 1 ].Level;
        }

        public static PlayerBaseData GetPlayerBaseData (uint level) {
            return getData( playerBaseData, level, null );
        }
        
        public static PlayerBaseData GetCurPlayerBaseData() {
            return GetPlayerBaseData( player.Level );
        }

        /// <summary>
        /// Sums ExpRequired for levels 1 to level − 1. Level 1 or 0 returns 0. Example: level 3
        /// returns ExpRequired(1) + ExpRequired(2).
        /// </summary>
        public static uint GetCurLvTotalExp(uint level)
        {
            uint totalExp = 0;
            for(uint i = 1; i < level; ++i)
            {
                totalExp += GetPlayerBaseData(i).ExpRequired;
            }
            return totalExp;

        }
        #endregion

        #region Playerの名前
        //名前　配列
        static List< string > maleSuchFirstName; //男　スーパー一般的な名字    SuchFirstName
        /// <summary>
        /// The six name lists start empty after reset. loadPlayerNameTabData replaces only the
        /// lists whose key is present in the JSON.
        /// </summary>
        static List< string > maleCommonFirstName; //男　一般的な名字   CommonFirstName
        static List< string > maleCommonLastName; //男　一般的な名前    CommonLastName
        static List< string > femaleSuchFirstName; //女　スーパー一般的な名字   SuchFirstName
        static List< string > femaleCommonFirstName; //女　一般的な名字    CommonFirstName
        static List< string > femaleCommonLastName; //女　一般的な名前    CommonLastName
        
        private static void resetPlayerNameTabData() {
            maleSuchFirstName    = new List<string>();
            maleCommonFirstName  = new List<string>();
            maleCommonLastName   = new List<string>();
            femaleSuchFirstName  = new List<string>();
            femaleCommonFirstName = new List<string>();
            femaleCommonLastName  = new List<string>();
        }

        private static void loadPlayerNameTabData( Action< bool > callback ) {
            loadL10nData< Dictionary< string, object > >( "playernametab", ( json ) =>
            {
                // A missing archive reports false straight away. The six lists stay as reset left
                // them.
                if ( json == null ) {
                    callback( false );
                    return;
                }

                try
                {
                    // Every value must convert to a list of strings. A failure anywhere in the
                    // conversion drops into the catch and reports false.
                    var nameJson = json.toDictionary<string, List<string>>();
                    // Keys ending in A fill the male lists and keys ending in B fill the female
                    // lists. An absent key keeps that list empty.
                    if (nameJson.ContainsKey("SuchFirstNameA")) maleSuchFirstName   = nameJson["SuchFirstNameA"];
                    if (nameJson.ContainsKey("CommonFirstNameA")) maleCommonFirstName = nameJson["CommonFirstNameA"];
                    if (nameJson.ContainsKey("CommonLastNameA")) maleCommonLastName  = nameJson["CommonLastNameA"];
                    if (nameJson.ContainsKey("SuchFirstNameB")) femaleSuchFirstName  = nameJson["SuchFirstNameB"];
                    if (nameJson.ContainsKey("CommonFirstNameB")) femaleCommonFirstName = nameJson["CommonFirstNameB"];
                    if (nameJson.ContainsKey("CommonLastNameB")) femaleCommonLastName  = nameJson["CommonLastNameB"];

                    callback( true );
                }
                catch
                {
                    Util.LogError("could not parse palyer name data");
                    callback( false );
                }
            } );
        }
        
        /// <summary>
        /// Random.Range(0, Count) excludes Count, so any element of the list can be chosen.
        /// </summary>
        private static string GetMaleRandomSuchFirstName() {
            var length = UnityEngine.Random.Range(0, maleSuchFirstName.Count);
            return maleSuchFirstName[length];
        }

        private static string GetMaleRandomCommonLastName() {
            var length = UnityEngine.Random.Range(0, maleCommonLastName.Count);
            return maleCommonLastName[length];
        }

        private static string GetMaleRandomCommonFirstName() {
            var length = UnityEngine.Random.Range(0, maleCommonFirstName.Count);
            return maleCommonFirstName[length];
        }

        private static string GetFemaleRandomSuchFirstName() {
            var length = UnityEngine.Random.Range(0, femaleSuchFirstName.Count);
            return femaleSuchFirstName[length];
        }
        
        private static string GetFemaleRandomCommonLastName() {
            var length = UnityEngine.Random.Range(0, femaleCommonLastName.Count);
            return femaleCommonLastName[length];
        }
        
        private static string GetFemaleRandomCommonFirstName() {
            var length = UnityEngine.Random.Range(0, femaleCommonFirstName.Count);
            return femaleCommonFirstName[length];
        }

        public static string GetRandomSuchName() {
            // Gender 1 selects the male lists. Every other value, including 0, selects the female
            // lists.
            if ( player.Gender == 1 ) {
                return GetMaleRandomSuchFirstName().Trim();
            }
            return GetFemaleRandomSuchFirstName().Trim();
        }

        public static string GetRandomCommonName() {
            if ( player.Gender == 1 ) {
                // First and last parts are joined with no separator, and only the outer whitespace
                // of the combined string is trimmed.
                return (GetMaleRandomCommonFirstName() + GetMaleRandomCommonLastName()).Trim();
            }
            return (GetFemaleRandomCommonFirstName() + GetFemaleRandomCommonLastName()).Trim();
        }

        /// <summary>
        /// Measures a name in display units: 1 for a character that is one byte in UTF-8, 2 for
        /// anything else. Example: "ab" followed by one kanji counts 1 + 1 + 2 = 4, so maxLength 3
        /// is exceeded.
        /// </summary>
        public static bool IsNameLengthOutOfRange(string str, int maxLength) {
            int len = 0;
            var chars = str.ToCharArray();
            for (int i = 0; i < chars.Length; i++) {
                // Each UTF-16 char is encoded on its own. ASCII gives 1 byte; every other char
                // gives more, and so counts 2.
                int tmp = System.Text.Encoding.UTF8.GetBytes(chars[i].ToString()).Length;
                if (tmp == 1 ) {
                    len++;
                } else {
                    len+=2;
                }
            }

            return len > maxLength;
        }

        /// <summary>
        /// 最大文字数を越えている場合は、最大文字数に収まるよう末尾を削った値を返します。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string GetAutoCurrectNameNewStr(string str, int maxLength) {
            var newStr = str;

            // maxLength 0 or less disables trimming, and the string is returned unchanged.
            if ( maxLength > 0 && IsNameLengthOutOfRange( str, maxLength ) ) {
                while (IsNameLengthOutOfRange(newStr, maxLength) == true) {
                    // Removes the last char repeatedly until the name fits. Example: "abcde" with
                    // maxLength 3 becomes "abc".
                    newStr = newStr.Substring(0, newStr.Length - 1);
                }
            }

            return newStr;
        }
        #endregion

    #region PVP
    /// <summary>
    /// ランキング報酬取得
    /// </summary>
    public static Dictionary< int, PrestigeRewardData > pvpDailyRankReward {
        get;
        private set;
    }
    
    private static void resetPvpDailyRankReward()
    {
        pvpDailyRankReward = new Dictionary<int, PrestigeRewardData>();
    }

    private static void loadPvpDailyRankReward( Action< bool > callback ) {
        loadL10nData< Dictionary< string, object > >( "PVPDailyRankReward", ( json ) =>
        {
            processData( json, callback, pvpDailyRankReward );
        } );
    }

    /// <summary>
    ///  デイリー報酬算出処理
    /// </summary>
    public static Dictionary< int, DailyScoreRewardData > pvpDailyScoreReward {
        get;
        private set;
    }
    
    private static void resetPvpDailyScoreReward() {
        pvpDailyScoreReward = new Dictionary<int, DailyScoreRewardData>();
    }

    private static void loadPvpDailyScoreReward( Action< bool > callback ) {
        loadL10nData< Dictionary< string, object > >( "PVPDailyScoreReward", ( json ) =>
        {
            processData( json, callback, pvpDailyScoreReward );
        } );
    }

    public static Dictionary< int, DailyScoreRewardData > pvpRankReward { get; private set; }
    
    private static void resetPvpRankReward() {
        pvpRankReward = new Dictionary<int, DailyScoreRewardData>();
    }
    
    private static void loadPvpRankReward( Action< bool > callback ) {
        loadL10nData< Dictionary< string, object > >( "PVPRankReward", ( json ) =>
        {
            // Wraps the caller's callback so that the reordering below runs before the result is
            // reported.
            processData( json, ( ok ) =>
            {
                if ( ok ) {
                    // Copies the loaded entries out so they can be sorted, then rebuilds the
                    // dictionary from the sorted copy.
                    var tempArray = pvpRankReward.toList<KeyValuePair<int, DailyScoreRewardData>>();
                    
                    tempArray.Sort((a, b) =>
                                   {
                                       // Negating CompareTo sorts by key in descending order.
                                       // Example: keys 1, 5 and 10 come out as 10, 5, 1.
                                       return -a.Key.CompareTo(b.Key);
                                   });
                    
                    // The same dictionary instance is cleared and refilled, so references held
                    // elsewhere still see the reordered contents.
                    pvpRankReward.Clear();
                    
                    for ( int i = 0; i < tempArray.Count; i++ ) {
                        pvpRankReward.Add( tempArray[ i ].Key, tempArray[ i ].Value );
                    }
                }
                // Reports the processData result unchanged. On failure the dictionary is left as
                // processData left it.
                Util.trigger( callback, ok );
            }, pvpRankReward );
        } );
    }
    #endregion

    #region フラグメント
    /// <summary>
    /// フラグメント定義
    /// </summary>
    public static Dictionary< int, FragmentData > fragmentData { get; private set; }

    private static void resetFragmentData() {
        fragmentData = new Dictionary< int, FragmentData >();
    }
    
    private static void loadFragmentData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "fragmentData", ( json ) =>
        {
            processData( json, callback, fragmentData);
        } );
    }

    public static FragmentData GetFragmentData( int id ) {
        return getData( fragmentData, id ,null);
    }
    #endregion

    #region レベル報酬受取
    public static Dictionary< int, LevelRewardTabData > levelRewardTab { get; private set; }

    private static void resetLevelRewardData() {
        levelRewardTab = new Dictionary< int, LevelRewardTabData >();
    }

    private static void loadLevelRewardData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "LevelRewardTab", ( json ) =>
        {            
            processData<int, LevelRewardTabData>( json, callback, levelRewardTab);
        } );
    }
    #endregion

    #region スキル
    public static Dictionary< int, SkillTableData > skillData { get; private set; }
    
    private static void resetSkillData() {
        skillData = new Dictionary<int, SkillTableData>();
    }
    
    private static void loadSkillData( Action< bool > callback ) {
        loadL10nData<Dictionary<string, object>>( "SkillDataTab", ( json ) =>
        {
            processData<int, SkillTableData>( json, callback, skillData,
                                         pair => {
                                             pair.Value.ID = pair.Key;
                                             return pair;
                                         } );
        } );
    }
    
    /// <summary>
    /// Moduleのみ使用
    /// </summary>
    /// <param name="id">スキル抽出 キー</param>
    /// <returns></returns>
    public static SkillTableData GetSkillTableData( int id ) {
        return getData( skillData, id, null );
    }

    //スキルLVアップ用の費用定義体
    public static Dictionary< int, SkillLvCostTabData > skillLvCostData { get; private set; }
    
    private static void resetSkillLvCostData() {
        skillLvCostData = new Dictionary<int, SkillLvCostTabData>();
    }

    // preload内でのみ行われる処理
    private static void loadSkillLvCostData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "SkillLevelCostTab", ( json ) =>
        {
            processData<int, SkillLvCostTabData>( json, callback, skillLvCostData,
                                                  pair => {
                                                      int key = int.Parse( pair.Key );
                                                      
                                                      var value = new SkillLvCostTabData();
                                                      value.GroupID = key;
                                                      value.Cost    = ( pair.Value as List< object > ).toObjectArray<int[]>();
                                                      
                                                      return new KeyValuePair< int, SkillLvCostTabData >( key, value );
                                                  } );
        } );
    }

    public static int GetSkillLvCostTableData( int group, int lv ) {
        SkillLvCostTabData data;
        // lv is 1-based over 1–99 and maps to Cost[lv − 1]. Out-of-range levels or unknown groups
        // return 0 rather than -1.
        if ( lv > 0 && lv <= 99 ) {
            if ( skillLvCostData.TryGetValue( group, out data ) ) {
                return data.Cost[ lv - 1 ];
            }
        }

        return 0;
    }
    #endregion
    
    //船情報
    public static Dictionary< int, ShipData > shipDataTab { get; private set; }
    
    private static void resetShipData() {
        shipDataTab = new Dictionary<int, ShipData>();
    }

    // preload内でのみ行われる処理
    private static void loadShipData( Action< bool > callback ) {
        loadL10nData<Dictionary<string, object>>( "ShipDataTab", ( json ) =>
        {
            processData<int, ShipData>( json, callback, shipDataTab,
                                     pair => {
                                         pair.Value.ID = pair.Key;
                                         return pair;
                                     } );
        } );
    }
    
    /// <summary>
    /// 船情報抽出
    /// </summary>
    /// <param name="id">指定のデータセット</param>
    /// <returns></returns>
    public static ShipData GetShipData( int id ) {
        return getData( shipDataTab, id, null );
    }

    //　船種類と対象のキャラ 
    public static Dictionary< int, ShipExpData > shipExpDataTab { get; set; }

    private static void resetShipExpData() {
        shipExpDataTab = new Dictionary<int, ShipExpData>();
    }

    // preload内でのみ行われる処理
    private static void loadShipExpData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "ShipExpTab", ( json ) =>
        {            
            // This try catches only exceptions thrown while processData starts. Errors in
            // individual entries are caught per entry inside processData.
            try
            {
                processData<int, ShipExpData>(json, callback, shipExpDataTab,
                                              pair => {
                                                  int key = int.Parse(pair.Key);
                                                  
                                                  var value = new ShipExpData();
                                                  value.GroupId = key;
                                                  value.Exp     = ( pair.Value as List< object > ).toObjectArray<int[]>();
                                                  
                                                  return new KeyValuePair<int, ShipExpData>(key, value);
                                              });
            }
            catch ( Exception )
            {
                // Reports failure through Util.trigger, so a null callback is tolerated here.
                Util.trigger( callback, false );
            }
        } );
    }

    /// <summary>
    /// 船種類の経験値情報を取得
    /// </summary>
    /// <param name="id">グループ key</param>
    /// <returns></returns>
    public static ShipExpData GetShipExpData( int id ) {
        return getData( shipExpDataTab, id, null );
    }

    //　物語情報
    /// <summary>
    /// 物語service
    /// </summary>
    public static Dictionary< int, List< StoryData > > stories { get; private set; }
    
    private static void resetStoryData() {
        stories = new Dictionary<int, List<StoryData>>();
    }
    
    /// <summary>
    /// moduleない以外使用しない
    /// </summary>
    /// <param name="storyId">ストーリーID</param>
    /// <returns></returns>
    public static List< StoryData > getStoryData( int storyId ) {
        return getData( stories, storyId, null );
    }

    private static void loadStoryData( Action< bool > callback ) {
        loadL10nData<Dictionary<string, object>>( "StoryDataTab", ( json ) =>
        {
            processData<int, List<StoryData>>( json, callback, stories,
                                           pair => {
                                               int key = int.Parse( pair.Key );
                                               
                                               // Each story id maps to a JSON array converted as a
                                               // whole into a List<StoryData>.
                                               var value = ( pair.Value as List< object > ).toObjectArray<List<StoryData>>() ;
                                               
                                               return new KeyValuePair<int, List<StoryData>>( key, value );
                                           } );
        } );
    }

    //団体表現事情
    public static Dictionary< CharacterClassKind, List< int > > npcMessage { get; private set; }
    
    private static void resetNpcMessage() {
        npcMessage = new Dictionary<CharacterClassKind, List<int>>();
    }
    
    private static void loadNpcMessage( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "NpcMsg", ( json ) =>
        {
            processData<CharacterClassKind, List<int>>( json, callback, npcMessage,
                                        pair => {
                                            // Enum.Parse accepts the enum member's name, matched
                                            // case-sensitively, or a numeric string. Any other key
                                            // throws, and that entry is skipped.
                                            CharacterClassKind key = ( CharacterClassKind ) Enum.Parse( typeof( CharacterClassKind ), pair.Key );
                                            
                                            var value = ( pair.Value as List< object > ).toObjectArray<List<int>>() ;
                                            
                                            return new KeyValuePair<CharacterClassKind, List<int>>( key, value );
                                        } );
        } );
    }
    
    /// <summary>
    /// キャラクター 団体表現事情
    /// moduleないでしか使えない
    /// </summary>
    /// <param name="kind">キャラ種類</param>
    /// <returns> date</returns>
    public static List< int > getNpcMessage ( CharacterClassKind kind ) {
        return getData( npcMessage, kind, null );
    }

    #region VIP
    public static Dictionary< int, VIPTabData > vipDataTab { get; private set; }
    
    private static void resetVipData() {
        vipDataTab = new Dictionary<int, VIPTabData>();
    }
    
    private static void loadVipData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "VIPTab", ( json ) =>
        {
            processData(json, callback, vipDataTab);
        } );
    }
    
    /// <summary>
    /// VIP counts as open only when constant id 10 equals exactly 1. A missing constant reads as 0,
    /// which means closed.
    /// </summary>
    public static bool OpenVIP { get { return GetConstantTabData(10) == 1; } }
    /// <summary>
    /// Level used by HasVIPFunction(VipFuncType) when VIP is not open, read from constant id 60.
    /// </summary>
    public static int GetNoVIPLv { get { return GetConstantTabData(60); } }
    

    /// <summary>
    /// Walks the VIP entries in the dictionary's enumeration order. It returns the last key reached
    /// before the first entry whose Cost exceeds totalCharge. Example: costs 100 for level 1 and
    /// 500 for level 2 with totalCharge 300 give level 1.
    /// </summary>
    public static int GetVIPLv( int totalCharge ) {
        int lv = 0;
        foreach ( var data in vipDataTab ) {
            if ( totalCharge < data.Value.Cost ) {
                return lv;
            } else {
                lv = data.Key;
            }
        }
        return lv;
    }
    
    /// <summary>
    /// VIPテーブル情報はすべて返します
    /// </summary>
    /// <param name="lv">VIPレベル</param>
    /// <returns>vipテーブル情報</returns>
    public static VIPTabData GetVIPTabData(int lv)
    {
        return getData(vipDataTab, lv, null);
    }
    /// <summary>
    /// 指定した（VipLv,FunctionKind)の値を返す
    /// 存在しなければ　0が返ってくる
    /// </summary>
    /// <param name="lv"></param>
    /// <param name="funcKind"></param>
    /// <returns></returns>
    public static int GetVIPFunctionValue( int lv, int funcKind ) {
        var data = getData( vipDataTab, lv, null );
        if ( data == null ) {
            return 0;
        }
        
        // Returns the first SubData whose Function equals funcKind. Levels without that function
        // contribute 0.
        for ( int i = 0; i < data.SubData.Length; i++ ) {
            if ( data.SubData[ i ].Function == funcKind ) {
                return data.SubData[ i ].Value;
            }
        }

        return 0;
    }

    /// <summary>
    /// 未開放なら　0,　開放ならその限度値
    /// </summary>
    /// <param name="funcKind"></param>
    /// <returns></returns>
    public static int GetVIPFuncNum( int baseNum, int funcKind ) {
        // Uses the player's current VIPLv, whether or not VIP is open.
        return GetVIPFuncNum( baseNum, funcKind, player.VIPLv );
    }

    /// <summary>
    /// Example: with baseNum 5 and a function worth 0, 1 and 2 at levels 0, 1 and 2, vipLv 2 gives
    /// 5 + 0 + 1 + 2 = 8.
    /// </summary>
    public static int GetVIPFuncNum( int baseNum, int funcKind, int vipLv ) {
        //購入権だけ上書きなのでもう数値を返却しちゃう
        if ( funcKind == ( int )VipFuncType.buyVipPermissions ) {
            // The purchase-permission function is not cumulative. It returns only the value
            // defined at vipLv itself and ignores baseNum.
            return GetVIPFunctionValue( vipLv, funcKind );
        }
        int num = 0;
        // Levels 0 through vipLv inclusive are summed, so level 0's value is added as well.
        for ( int i = 0; i <= vipLv; i++ ) {
            num += GetVIPFunctionValue( i, funcKind );
        }
        return baseNum + num;
    }
    #endregion
    
    #region VIP機能

    /// <summary>
    /// Overload keyed by the enum that returns the whole VIPFunctionData record. It gives null when
    /// the level or the function is missing.
    /// </summary>
    public static VIPFunctionData GetVIPFunctionValue( int lv, VipFuncType VipFuncType ) {
        var data = getData( vipDataTab, lv, null );
        if ( data != null ) {
            foreach ( var actData in data.SubData ) {
                if ( actData.Function == ( int )VipFuncType ) {
                    return actData;
                }
            }
        }
        return null;
    }
    
    public static bool HasVIPFunction( int targetLv, VipFuncType type ) {
        // Checks levels 1 through targetLv. Level 0 is never checked, so targetLv 0 or below
        // always gives false.
        for ( int i = 1; i <= targetLv; i++ ) {
            if ( GetVIPFunctionValue( i, type ) != null ) {
                return true;
            }
        }
        return false;
    }
    
    public static bool HasVIPFunction( VipFuncType type ) {
       int lv = 0;
        // With VIP closed, the level comes from the constant table, not the player.
        if (OpenVIP)
        {
            lv = player.VIPLv;
        }
        else
        {
            lv = GetNoVIPLv;
        }

        return HasVIPFunction( lv, type );
    }
    #endregion
    #region 天候
	public static Dictionary< int, WeatherData > weatherDataTab { get; private set; }
	
	private static void resetWeatherData() {
		weatherDataTab = new Dictionary<int, WeatherData>();
	}
	
	private static void loadWeatherData( Action< bool > callback ) {
		loadData<Dictionary<string, object>>( "WeatherTab", ( json ) =>
		{
			processData( json, callback, weatherDataTab);
		});
	}

	/// <summary>
	/// 天候情報を取得するロジック
	/// 現状の天候のIdxを入れて値を取得する
	/// </summary>
	/// <param name="idx">天候 Weather.index</param>
	/// <returns>天候テーブル情報</returns>
	public static WeatherData GetWeatherData( int idx ) {
	    return getData( weatherDataTab, idx, null );
	}

	/// <summary>
	/// ガチャの情報を取得する
	/// </summary>
	public static GachaSubData[] GetGachaData( byte gachatype ) {
		// Reads the gacha table held in gameDataTabs rather than a table loaded by this class. An
		// unknown type gives null.
		return getData( gameDataTabs.GachaInfoTab, gachatype, null );
	}

    #endregion

    #region サイバーショップ
    //SaleEvent情報
    public static List< SaleEventTabData > saleEventTab { get; private set; }
    
    private static void resetSaleEventData() {
        saleEventTab = new List<SaleEventTabData>();
    }
    
    private static void loadSaleEventData( Action< bool > callback ) {
        Util.trigger( callback, true );
    }
    #endregion
    #region 実績情報
    //モジュール以外使用していない
    //実績テーブル情報
    public static Dictionary< uint, IllustrationsTabData > illustrationsTab { get; private set; }

    private static void resetIllustrationData() {
        illustrationsTab = new Dictionary<uint, IllustrationsTabData>();
    }
    
    private static void loadIllustrationData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "DictionaryTab", ( json ) =>
        {
            processData( json, callback, illustrationsTab );
        } );
    }
    #endregion

    #region 固定値データ
    public static Dictionary< int, ConstantTabData > constantDataTab { get; set; }

    private static void resetConstantData() {
        constantDataTab = new Dictionary<int, ConstantTabData>();
    }
    
    private static void loadConstantData( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "ConstantTab", ( json ) =>
        {            
            processData(json, callback, constantDataTab);
        } );
    }

    /// <summary>
    /// ConstantTab ids read as plain ints.
    /// </summary>
    public static class CONSTANT_ID {
        public const int CONST_ROLE_MAX_LEVEL = 93;
    }

    /// <summary>
    /// Tutorial progress (PlayerInfo.newbie) from which a part of the game is open: from the second
    /// battle on, a stage is entered with an ally of the player's own choosing.
    /// </summary>
    public enum NewbieMask {
        ENTER_STAGE = 9,
    }

    /// <summary>
    /// 指定した定義体の値を返す 
    /// </summary>
    /// <param name="functionNo">用に設定している固定値</param>
    /// <returns></returns>
    public static int GetConstantTabData( int functionNo ) {
        // Returns the Value stored under the given id, or 0 when the id is absent.
        var constant = getData( constantDataTab, functionNo, null );
        return constant == null ? 0 : constant.Value;
    }

    /// <summary>
    /// アイテム持てる最大数の算出
    /// JGC_JGC_FIXED_VALUE.ID　＝ 26
    /// </summary>
    /// <returns></returns>
    public static int GetItemMaxNum() {
        return GetConstantTabData( 26 );
    }
    
    public static int GetCardMaxNum() {
        return GetConstantTabData( 27 );
    }
    #endregion

    #region カットインメッセージ定義

    /// <summary>
    /// カットインメッセージ定義
    /// </summary>
    public static Dictionary< int, CutinEffectSetting > cutinEffectSettings { get; private set; }

    private static void resetCutInEffectSettings() {
        cutinEffectSettings = new Dictionary<int, CutinEffectSetting>();
    }
    
    public static CutinEffectSetting GetCutinEffectSetting( int id ) {
        // An unknown id falls back to the setting stored under key 0, and to null if that entry is
        // absent as well.
        return getData( cutinEffectSettings, id, getData(cutinEffectSettings, 0, null));
    }

    private static void loadCutInEffectSettings( Action< bool > callback ) {
        loadData<Dictionary<string, object>>( "CutinEffectSettings", ( json ) =>
        {
            processData(json, callback, cutinEffectSettings,
                        pair => {
                            // The dictionary key is copied into SkillID, so each setting records
                            // the id it is stored under.
                            pair.Value.SkillID = pair.Key;
                            return pair;
                        });
        } );
    }
    #endregion


}
