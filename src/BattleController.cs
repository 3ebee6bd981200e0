/*
 * Runs a turn-based battle between a player side and an enemy side. It loads data and assets,
 * spawns one role object per slot, sorts living roles into an action order, and moves between
 * battle states by enabling one state object at a time. A static instance, set in Awake, lets the
 * static entry points start loading; StartBattle, StartPvpBattle or StartTrialBattle then raise
 * the static battleCanBeStarted flag, and FixedUpdate waits for that flag and dataLoaded together
 * before entering the first state. In the animated flow, SwitchToPlayerOrEnemy and
 * CheckNextRoundOrEndGame pick the first role that has not acted yet, and NextRound clears those
 * flags. The ar-prefixed methods instead simulate the whole battle in one call with a seeded
 * random sequence, report the result to the server, then restore HP, MP, ship AP and action order
 * so the animated flow can begin.
 */
#define ENABLE_LOG
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using Debug = UnityEngine.Debug;

public class BattleController : MonoBehaviour {
    /// <summary>
    /// Spawn points indexed by slot (the array index passed to CreateRole), not by m_RolePos; each
    /// needs at least as many entries as there are role data slots on that side.
    /// </summary>
    public Transform[] playerSwapnPos;
    public Transform[] enemySwapnPos;
    public Transform jumpRewardPosMoney;
    public Transform jumpRewardPosExp;
    public Transform jumpRewardPosPartnerNumber;
    public GameObject uiRoot;
    public BattleUIController battleUIController;

    /// <summary>
    /// Indexed by the eBattleState value cast to int (see ChangeState), so its order must match
    /// that enum. Slot 3 carries BattleRoleActionState and slot 4 carries BattleEndState, as used
    /// below.
    /// </summary>
    public GameObject[] allBattleStates;

    public GameObject roleRoot;
    public CutinEffectBehavior cutInEffect;
    public RoleCameraController roleCamera;
    public GameObject blackMask;
    public BoatRootController playerBoatController;
    public BoatRootController enemyBoatController;
    public SpriteRenderer battleBackGround;
    private IBattleDataProvider battleDataProvider;
    /// <summary>
    /// Holds RoleData entries only; built by CalculateActionOrder and re-sorted in place by
    /// RecalculateActionOrder.
    /// </summary>
    ArrayList actionOrderList = new ArrayList();
    /// <summary>
    /// Index into actionOrderList of the role whose turn it is; it is recomputed from the
    /// m_HadTakenAction flags before each turn rather than advanced by one.
    /// </summary>
    private int currentOrderIdx;
    private PlayAssetPlatte platte;
    private BattlePlayCommonDefine.eBattleState currentState = BattlePlayCommonDefine.eBattleState.BS_INIT;
    uint m_currentRound;
    public RoleData[] playerRoleDatas;
    public RoleData[] enemyRoleDatas;
    public RoleData mercenaryData;
    public GameObject[] playerRoles;
    public GameObject[] enemyRoles;
    public GameObject mercenaryRole;
    public BattlePlayCommonDefine.RoleActCmdData m_currentCmdData = new BattlePlayCommonDefine.RoleActCmdData();
    public bool m_IsRunningPlayerAI = false;
    public bool m_PlayerWantToControl = true;
    public bool[] enemyHasBossSkill = null;
    /// <summary>
    /// Static so the scene-start callbacks can raise it without an instance reference; FixedUpdate
    /// clears it after it has been used once.
    /// </summary>
    private static bool battleCanBeStarted = false;
    private bool m_ReadyGoBackToMapPlay = false;
    /// <summary>
    /// Set when a role joins the order mid-round; the next turn check re-sorts the list and clears
    /// it.
    /// </summary>
    public bool needToRecalculateActionOrder = false;
    public bool hadUsedMercenarySkill = false;

    public bool m_IsBossFight = false;

    public AudioClip BossComingSoundClip;

    public event DelegateDefine.DelegateVoidReturnVoid OnFirstRoundEvent;
    public event DelegateDefine.DelegateVoidReturnVoid OnNextRoundEvent;

    /// <summary>
    /// Set at the end of startLoading and never cleared here, so a battle reused through
    /// resetBattleInfo can start as soon as StartBattle raises battleCanBeStarted again.
    /// </summary>
    private bool dataLoaded = false;

    #region [field] static support
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; every static accessor below dereferences it without a
    /// null check.
    /// </summary>
    static BattleController instance = null;

    public IBattleDataProvider GetBattleDataProvider( ) => this.battleDataProvider;
    
    /// <summary>
    /// Visit from other Scene(MapPlayScene, ...)
    ///   - Change Scene to Battle.
    /// </summary>
    public static void enterBattle( bool isBossFight, PlayAssetPlatte platte )
    {
        // With no live instance the Battle scene is added and loaded through the startLoading
        // coroutine; the lambda reads instance, so it relies on the scene's Awake having run
        // first. Otherwise the existing battle is refilled in place.
        if ( null == instance ) {
            App.addScene("Battle", StartBattle, () => instance.startLoading(platte, "Battle", isBossFight, true));
        } else {
            instance.resetBattleInfo(isBossFight, platte);
        }
    }
    public static void enterPvpBattle(PlayAssetPlatte platte) {
        // Raised before the scene change; OneStepCalculation reads this flag to choose between
        // reporting a PvP result and a trial result.
        PvpBattleDataProvider.IsInPvP = true;
        App.changeScene("PvpBattle", StartPvpBattle, () => instance.startLoading(platte, "PVP"));
    }

    public static void enterTrialBattle(PlayAssetPlatte platte) {
        App.changeScene("TrialBattle", StartTrialBattle, () => instance.startLoading(platte, "Stage_Sewer"));
    }

    public static void ReplayResultPartnerAni() {
        instance.battleUIController.ReplayNewbiePartnerAni();
    }

    /// <summary>
    /// Returns the list object itself. GetMyTarget clears and refills that object, while
    /// GetMyAllTargets swaps in a new list, so a reference held across a target search may be out
    /// of date.
    /// </summary>
    public static List<uint> GetCurrentTargetsPosList( ) => instance.m_CurrentTargetPosList;
    public static BattlePlayCommonDefine.eActionTargetType GetCurrentTargetType( ) => instance.m_currentCmdData.eTargetType;
    public static GameObject[] GetPlayerRoles( ) => instance.playerRoles;
    public static GameObject[] GetEnemyRoles( ) => instance.enemyRoles;

    IEnumerator startLoading(PlayAssetPlatte platte, string bgMusic="", bool isBossFight = false, bool isBossBgmLoad = false)
    {
        // A null palette is replaced by an empty one so later loadEffect calls and
        // MapPlayController.enterMap always get an object.
        if (platte == null) 
            platte = new PlayAssetPlatte();
        this.platte = platte;
        
        this.m_IsBossFight = isBossFight;

        Sprite background = null;
        // Phase one: the data provider's LoadData is queued alone and waited on before any asset
        // is requested.
        var group = (new CallbackGroup())
            .add(battleDataProvider.LoadData, this, battleUIController, platte)
            ;
        {
            var wait = AssetLoader.waitGroupComplete( group );
            while (wait.MoveNext())
                yield return wait.Current;
        }

        // The boss track is requested only when asked for; enterBattle asks for it, while the PvP
        // and trial entries leave bossBgm unset, so they always fall back to bgm.
        if (isBossBgmLoad) {
            group.add<string, AudioClip>(AssetLoader.loadMusic, "Boss", snd => bossBgm = snd);
        }
        group
            .add<string, AudioClip>(AssetLoader.loadMusic, bgMusic, snd => bgm = snd)
            .add<string, bool, GameObject>(platte.loadEffect, EffectManager.shadowEffectName, false, obj => obj)
            ;
        
        //Load Sound Words
        SoundWordEffect.loadSoundWords(group);
        
        //Preload Icons
        JumpRewardController.loadRewardIcons(group);

        // Test scenes skip the stage background, and the sprite is assigned below under the same
        // condition, so an existing sprite stays in place.
        if ( false == battleDataProvider.isTestScene ) {
            var questStageData = MapPlayCommonDefine.StaticDatas.questStageData;
            group.add<string, Sprite>(AssetLoader.loadBattleBackground, questStageData.BGImage, sprite => background = sprite);
        }

        group.add<string, GameObject>(AssetLoader.loadEffect, EffectManager.SHOW_BOSS_EFFECT_NAME, obj => obj);

        foreach ( var effectName in RoleController.requiredEffects ) {
            group.add<string, GameObject>(AssetLoader.loadEffect, effectName, obj => obj);
        }

        {
            var wait = AssetLoader.waitGroupComplete( group );
            while (wait.MoveNext())
                yield return wait.Current;
        }

        // Results are applied only if the component's GameObject is still there after the waits.
        if ( null != base.gameObject ) {
            if (!this.battleDataProvider.isTestScene)
                this.battleBackGround.sprite = background;

            // Boss music wins only when this is a boss fight and the clip loaded; otherwise
            // regular music plays if it loaded, else the music is left unchanged.
            if (m_IsBossFight && this.bossBgm != null)
                App.playMusic(this.bossBgm);
            else if (this.bgm != null)
                App.playMusic(this.bgm);

            m_ReadyGoBackToMapPlay = false;

            // Roles are created before the ships, and both come after the data phase, because they
            // read the role data arrays and ship info that LoadData filled.
            InitWithRoleDatas();

            var playerShipInfo = battleDataProvider.GetShipInfo(true);
            if (playerShipInfo != null)
                playerBoatController.CreateShip(playerShipInfo, this.battleDataProvider);

            var enemyShipInfo = battleDataProvider.GetShipInfo(false);
            if (enemyShipInfo != null)
                enemyBoatController.CreateShip(enemyShipInfo, this.battleDataProvider);

            // Together with battleCanBeStarted this gates FixedUpdate's switch to BS_INIT.
            dataLoaded = true;
            isFirstBattle = false;

            var battleWeatherIdx = MapPlayCommonDefine.StaticDatas.questStageData.BattleWeatherIndex;
            // Weather is shown only for a positive index; zero or negative means the stage has
            // none.
            if ( 0 < battleWeatherIdx ) {
                var rootBody = GameObject.Find("UI Root");
                WeatherView.CreateWeatherView(rootBody, battleWeatherIdx, WeatherUIKind.BattleUI);
            }

            // Awake deactivated the object; turning it on here is what lets FixedUpdate run, since
            // Unity does not call it on inactive objects.
            base.gameObject.SetActive(true);
        }
        App.cleanupMemory(false);
    }
    /// <summary>
    /// Boss fights always show the AI button as off and do not read the saved auto-battle setting;
    /// other fights copy that setting into both control flags, and m_PlayerWantToControl is its
    /// opposite.
    /// </summary>
    public static void StartBattle() {
        if (instance.m_IsBossFight) {
            instance.battleUIController.SetAIBtnLabel(false);
        } else {
            instance.m_IsRunningPlayerAI = PlayDataMgr.Instance.GetAutoBattle();
            instance.m_PlayerWantToControl = !instance.m_IsRunningPlayerAI;
            instance.battleUIController.SetAIBtnLabel(instance.m_IsRunningPlayerAI);
        }
        PlayDataMgr.Instance.ResetToCurrentPlaySpeed(-1);
        battleCanBeStarted = true;
    }
    /// <summary>
    /// PvP and trial battles are always run by AI with no player control; the two start methods do
    /// the same work.
    /// </summary>
    public static void StartPvpBattle() {
        instance.m_IsRunningPlayerAI = true;
        PlayDataMgr.Instance.ResetToCurrentPlaySpeed(1);
        instance.m_PlayerWantToControl = false;
        battleCanBeStarted = true;
    }
    public static void StartTrialBattle() {
        instance.m_IsRunningPlayerAI = true;
        PlayDataMgr.Instance.ResetToCurrentPlaySpeed(1);
        instance.m_PlayerWantToControl = false;
        battleCanBeStarted = true;
    }
    #endregion
    public bool isFirstBattle = true;
    /// <summary>
    /// Keeps the object inactive until startLoading finishes so no battle state runs on half-loaded
    /// data.
    /// </summary>
    void Awake() {
        instance = this;
        isFirstBattle = true;
        // The data provider must be a component on this same GameObject; every load, prefab and
        // ship lookup goes through it.
        battleDataProvider = this.GetComponent(typeof(IBattleDataProvider)) as IBattleDataProvider;

        m_CurrentTargetPosList = new List<uint>();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Walks both sides and skips empty slots and objects with no RoleController child;
    /// HideAllRolesStatus below follows the same pattern.
    /// </summary>
    public void ShowAllRolesStatus() {
        for (int i = 0; i < playerRoles.Length; i++) {
            if (playerRoles[i] != null) {
                RoleController roleController = playerRoles[i].GetComponentInChildren<RoleController>();
                if (roleController != null) {
                    roleController.ShowStatus();
                }
            }
        }
        for (int i = 0; i < enemyRoles.Length; i++) {
            if (enemyRoles[i] != null) {
                RoleController roleController = enemyRoles[i].GetComponentInChildren<RoleController>();
                if (roleController != null) {
                    roleController.ShowStatus();
                }
            }
        }
    }
    public void HideAllRolesStatus() {
        for (int i = 0; i < playerRoles.Length; i++) {
            if (playerRoles[i] != null) {
                RoleController roleController = playerRoles[i].GetComponentInChildren<RoleController>();
                if (roleController != null) {
                    roleController.HideStatus();
                }
            }
        }
        for (int i = 0; i < enemyRoles.Length; i++) {
            if (enemyRoles[i] != null) {
                RoleController roleController = enemyRoles[i].GetComponentInChildren<RoleController>();
                if (roleController != null) {
                    roleController.HideStatus();
                }
            }
        }
    }

    /// <summary>
    /// Restores every role on one side to full HP and MP, clears all effects and calls Live;
    /// OneStepCalculation uses it to undo a simulated battle before the animated one starts.
    /// </summary>
    public void RebornAllRoles(bool isPlayer) {
        GameObject[] roles;
        if (isPlayer) {
            roles = playerRoles;
        } else {
            roles = enemyRoles;
        }
        for (int i = 0; i < roles.Length; i++) {
            if (roles[i] != null) {
                RoleSettings roleSettings = roles[i].GetComponent<RoleSettings>();
                if (roleSettings != null) {
                    RoleData data = roleSettings.myRoleController.m_RoleData;
                    data.HP = data.MaxHP;
                    data.MP = data.MaxMP;
                    data.RemoveAllEffects();
                    roleSettings.myRoleController.Live();
                }
            }
        }
    }

    /// <summary>
    /// Empty slots count as having acted, so a side made only of null entries never holds the round
    /// open. The mercenary is not checked.
    /// </summary>
    public bool AllRolesHadTakenAction() {
        foreach (var data in playerRoleDatas) {
            if (data != null) {
                if (!data.m_HadTakenAction) {
                    return false;
                }
            }
        }
        foreach (var data in enemyRoleDatas) {
            if (data != null) {
                if (!data.m_HadTakenAction) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Also runs in OnDestroy so the flags held in the RoleData objects do not carry into the next
    /// battle.
    /// </summary>
    public void ResetAllRolesHadTakenAction() {
        foreach (var data in playerRoleDatas) {
            if (data != null) {
                data.m_HadTakenAction = false;
            }
        }
        foreach (var data in enemyRoleDatas) {
            if (data != null) {
                data.m_HadTakenAction = false;
            }
        }
    }

    public void ResetAllSkillCDRounds() {
        for (int i = 0; i < playerRoles.Length; i++) {
            if (playerRoles[i] != null) {
                RoleController roleController = playerRoles[i].GetComponentInChildren<RoleController>();
                if (roleController != null) {
                    roleController.m_RoleAIMgr.ResetSkillCDRounds();
                }
            }
        }
        for (int i = 0; i < enemyRoles.Length; i++) {
            if (enemyRoles[i] != null) {
                RoleController roleController = enemyRoles[i].GetComponentInChildren<RoleController>();
                if (roleController != null) {
                    roleController.m_RoleAIMgr.ResetSkillCDRounds();
                }
            }
        }
    }

    /// <summary>
    /// Null slots are ignored, so an array of only nulls counts as all dead and returns true;
    /// IsEnemyAllDead follows the same rule.
    /// </summary>
    public bool IsPlayerAllDead() {
        foreach (var data in playerRoleDatas) {
            if (data != null) {
                if (data.HP > 0) {
                    return false;
                }
            }
        }
        return true;
    }

    public bool IsEnemyAllDead() {
        foreach (var data in enemyRoleDatas) {
            if (data != null) {
                if (data.HP > 0) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns m_RolePos values, not array indexes, in array order; GetAllAliveEnemyPos does the
    /// same for the enemy side.
    /// </summary>
    public ArrayList GetAllAlivePlayerPos() {
        ArrayList posList = new ArrayList();
        foreach (var data in playerRoleDatas) {
            if (data != null) {
                if (data.HP > 0) {
                    posList.Add(data.m_RolePos);
                }
            }
        }
        return posList;
    }

    public ArrayList GetAllAliveEnemyPos() {
        ArrayList posList = new ArrayList();
        foreach (var data in enemyRoleDatas) {
            if (data != null) {
                if (data.HP > 0) {
                    posList.Add(data.m_RolePos);
                }
            }
        }
        return posList;
    }

    public RoleData GetCurrentRoleData() {
        // Returns null when no order has been built yet or the index has run past the list.
        if (currentOrderIdx < 0 || currentOrderIdx >= actionOrderList.Count) {
            return null;
        }
        var data = actionOrderList[currentOrderIdx] as RoleData;
        return data;
    }

    public void InitWithRoleDatas() {
        // The object arrays are sized to match the data arrays so slot i of each refers to the
        // same role.
        playerRoles = new GameObject[playerRoleDatas.Length];
        enemyRoles = new GameObject[enemyRoleDatas.Length];

        for (uint i = 0; i < playerRoleDatas.Length; i++) {
            if (playerRoleDatas[i] != null) {
                // CreateRole leaves the slot null when the prefab is missing, so later loops must
                // handle null role objects even for non-null data.
                CreateRole(playerRoleDatas[i], i);
                battleUIController.SetPlayerRoleData(playerRoleDatas[i]);
            } else {
                // Only empty player slots are reported to the UI; empty enemy slots are just left
                // null.
                battleUIController.SetNoPlayerRole(i);
                playerRoles[i] = null;
            }
        }
        if (mercenaryData != null) {
            CreateMercenaryRole(mercenaryData);
        }
        // Called even when mercenaryData is null, so the UI is told about the mercenary either
        // way.
        battleUIController.SetMercenaryRoleData(mercenaryData);
        for (uint i = 0; i < enemyRoleDatas.Length; i++) {
            if (enemyRoleDatas[i] != null) {
                CreateRole(enemyRoleDatas[i], i);
                battleUIController.SetEnemyRoleData(enemyRoleDatas[i]);
            } else {
                enemyRoles[i] = null;
            }
        }

        // Runs after all roles exist so the camera initialises with the final role set.
        roleCamera.Init();
    }

    void OnDestroy() {
        instance = null;
        battleCanBeStarted = false;
        // Time scale is reset here and in GoBackToMapPlay so a changed play speed does not leak
        // into the next scene.
        Time.timeScale = 1f;
        ResetAllRolesHadTakenAction();
    }

    public void RemoveRoleFromOrderList(RoleData data) {
        // Removes the first matching entry and does nothing if the role is absent; the re-sort
        // flag is not raised.
        actionOrderList.Remove(data);
    }

    public void AddRoleToOrderList(RoleData data) {
        // Unlike arAddRoleToOrderList this adds the role even if it is already listed.
        actionOrderList.Add(data);
        needToRecalculateActionOrder = true;
    }

    /// <summary>
    /// Turns a damage amount into ship AP: damage is capped at maxHp, taken as a fraction of maxHp,
    /// scaled by the ship's Factor and rounded half away from zero. Example: 300 damage, maxHp
    /// 1000, Factor 50 gives 0.3 × 50 = 15; at ship level 7 or above that doubles to 30. A side
    /// with no ship gets 0.
    /// </summary>
    public int HpToAp(float dmgVal, int maxHp, bool isPlayer) {
        ShipInfo shipInfo = battleDataProvider.GetShipInfo(isPlayer);
        if (shipInfo == null) {
            return 0;
        }
        ShipData shipData = shipInfo.shipData;
        dmgVal = Math.Min(dmgVal, maxHp);
        float a = dmgVal / maxHp;
        float b = a * shipData.Factor;
        int c = (int)Math.Round(b, MidpointRounding.AwayFromZero);
        if (shipInfo.Level >= 7)
            c *= 2;
        return c;
    }
    /// <summary>
    /// Unless effectToAp is set, the gain is limited by the role's own allowance: m_CurrentGetAp
    /// rises toward m_MaxGetAp and stops there. Example: current 8, max 10 and a 5 AP hit give 13,
    /// over the limit, so only 2 is added and current becomes 10. A final hit always tops up to the
    /// limit. The ship total is then clamped to 0..Burst.
    /// </summary>
    public void AddAP(float dmgVal, RoleData role, bool isFinalHit = false, bool effectToAp = false) {
        int maxHp = role.MaxHP;
        int currentGetAp = role.m_CurrentGetAp;
        int maxGetAp = role.m_MaxGetAp;
        if (!effectToAp) {
            // A role with no AP allowance or a non-positive damage amount adds nothing, unless the
            // effectToAp path is used.
            if (maxGetAp <= 0 || dmgVal <= 0) {
                return;
            }
        }
        ShipInfo shipInfo = battleDataProvider.GetShipInfo(role.bIsPlayer);
        if (shipInfo == null) {
            return;
        }

        int c = HpToAp(dmgVal, maxHp, role.bIsPlayer);
        // With effectToAp the role's own counter is left alone and the full converted amount goes
        // to the ship.
        if (!effectToAp) {
            int d = currentGetAp + c;
            if (isFinalHit || d > maxGetAp) {
                c = maxGetAp - currentGetAp;
                d = maxGetAp;
            }
            role.m_CurrentGetAp = d;
        }
        ShipData shipData = shipInfo.shipData;
        int e = 0;
        if (role.bIsPlayer) {
            e = PlayDataMgr.Instance.CurrentShipAP + c;
        } else {
            e = PlayDataMgr.Instance.EnemyCurrentShipAP + c;
        }
        // Clamped at both ends: a negative amount can lower the ship AP but never below zero.
        if (e >= shipData.Burst) {
            e = shipData.Burst;
        } else if (e <= 0) {
            e = 0;
        }
        if (role.bIsPlayer) {
            PlayDataMgr.Instance.CurrentShipAP = e;
        } else {
            PlayDataMgr.Instance.EnemyCurrentShipAP = e;
        }
    }

    /// <summary>
    /// Zero or negative values count as damage and feed ship AP with the positive amount before HP
    /// changes. HP is then clamped to 0..MaxHP. Example: HP 50 and −80 gives −30, stored as 0,
    /// while AP is computed from the full 80 (HpToAp caps only at MaxHP).
    /// </summary>
    public int AddHP(RoleData roleData, int iAddValue, bool isFinalHit = false, bool effectToAp = false) {
        uint rolePos = roleData.m_RolePos;
        if (iAddValue <= 0) {
            AddAP(-iAddValue, roleData, isFinalHit, effectToAp);
        }

        roleData.HP += iAddValue;

        if (roleData.HP < 0) {
            roleData.HP = 0;
        } else if (roleData.HP > roleData.MaxHP) {
            roleData.HP = roleData.MaxHP;
        }

        // Proficiency effects are recalculated because their totals can depend on the HP just
        // changed.
        if (roleData.ProficiencyEffects.Count > 0) {
            roleData.RecalculateTotalEffectValues();
        }

        // Player roles get a hit or heal flag plus a full role UI refresh; enemy roles get an HP
        // bar update and a hit reaction whatever the sign of the change.
        if (roleData.bIsPlayer) {
            if (iAddValue <= 0) {
                battleUIController.PlayerRoleBeAttacked(rolePos, false);
            } else {
                battleUIController.PlayerRoleBeAttacked(rolePos, true);
            }

            battleUIController.ChangeRoleUI(roleData);
            return roleData.HP;
        } else {
            battleUIController.SetEnemyRoleHP(rolePos, roleData.HP, roleData.MaxHP);
            battleUIController.EnemyRoleBeAttacked(rolePos);
            return roleData.HP;
        }
    }

    /// <summary>
    /// iPos indexes the data array directly and the value is clamped only at zero, not at MaxMP;
    /// only the player side refreshes UI.
    /// </summary>
    public int AddMP(bool isPlayer, uint iPos, int iAddValue) {
        if (isPlayer) {
            playerRoleDatas[iPos].MP += iAddValue;
            if (playerRoleDatas[iPos].MP < 0)
                playerRoleDatas[iPos].MP = 0;

            battleUIController.ChangeRoleUI(playerRoleDatas[iPos]);
            return playerRoleDatas[iPos].MP;
        } else {
            enemyRoleDatas[iPos].MP += iAddValue;
            if (enemyRoleDatas[iPos].MP < 0)
                enemyRoleDatas[iPos].MP = 0;
            return enemyRoleDatas[iPos].MP;
        }
    }

    private void CreateRole(RoleData data, uint uiPos) {
        var roleInstName = data.m_CardInfo.data.RoleInstanceName;
        var rolePrefab = battleDataProvider.getRolePrefab(roleInstName);
        if (rolePrefab == null) {
            Debug.LogError("Can't create role = " + roleInstName);
            return;
        }

        // The prefab is placed under roleRoot, so destroying roleRoot (as resetBattleInfo does)
        // removes every spawned role at once.
        var roleObj = NGUITools.AddChild(roleRoot, rolePrefab) as GameObject;
        var roleSettings = roleObj.AddComponent<RoleSettings>();

        var roleDataOnView = Resources.Load<GameObject>("UI/BattlePlay/StatusMgr");
        var statusObj = NGUITools.AddChild(roleObj, roleDataOnView);
        // NGUITools.AddChild resets the child's local transform, so the prefab's own scale and
        // position are copied back.
        statusObj.transform.localScale = roleDataOnView.transform.localScale;
        statusObj.transform.localPosition = roleDataOnView.transform.localPosition;
        var statusMgr = statusObj.GetComponent<StatusMgr>();

        EffectManager.CreateEffect(EffectManager.shadowEffectName, roleObj);

        var myRoleController = roleObj.GetComponentInChildren<RoleController>();
        roleSettings.SetRoleController(myRoleController);

        if (data.bIsPlayer) {
            roleObj.name = string.Format("PlayerRole{0}", uiPos);
            // The spawn point is chosen by slot index, while the dead-state UI calls below use
            // m_RolePos.
            data.m_BattlePosition = playerSwapnPos[uiPos].transform.localPosition;
            playerRoles[uiPos] = roleObj;
        } else {
            roleObj.name = string.Format("EnemyRole{0}", uiPos);
            data.m_BattlePosition = enemySwapnPos[uiPos].transform.localPosition;
            enemyRoles[uiPos] = roleObj;
        }

        myRoleController.SetRoleData(data, this, battleDataProvider, statusMgr);

        // Dead roles are still created, so their slots are filled for revive skills, but they
        // start hidden and marked dead in the UI.
        if (data.HP <= 0) {
            roleObj.SetActive(false);
            if (data.bIsPlayer) {
                battleUIController.SetPlayerDead(data.m_RolePos);
            } else {
                battleUIController.SetEnemyDead(data.m_RolePos);
            }
        }
    }

    /// <summary>
    /// The mercenary is kept out of playerRoles and the action order, gets no status manager, and
    /// is placed at a fixed local position instead of a spawn point. Unlike CreateRole it does not
    /// check for a missing prefab.
    /// </summary>
    private void CreateMercenaryRole(RoleData data) {
        var rolePrefab = battleDataProvider.getRolePrefab(data.m_CardInfo.data.RoleInstanceName);
        var roleObj = NGUITools.AddChild(roleRoot, rolePrefab) as GameObject;
        var roleSettings = roleObj.AddComponent<RoleSettings>();

        EffectManager.CreateEffect(EffectManager.shadowEffectName, roleObj);

        var myRoleController = roleObj.GetComponentInChildren<RoleController>();

        roleObj.name = "MercenaryRole";
        data.m_BattlePosition = new Vector3(-720, 0, -1);
        mercenaryRole = roleObj;

        myRoleController.SetRoleData(data, this, battleDataProvider, null);
    }

    /***** round function *****/
    public void FirstRound() {
        m_currentRound = 1;
        // Back-line state is computed once before the first round starts; OneStepCalculation
        // refreshes it on every turn.
        UpdateAllRoleBackLine();
        if (OnFirstRoundEvent != null)
            OnFirstRoundEvent();
    }

    /// <summary>
    /// Raises the event before the action flags are cleared; the order list is not rebuilt, so dead
    /// roles stay in it until CalculateActionOrder runs again.
    /// </summary>
    public void NextRound() {
        m_currentRound++;
        if (OnNextRoundEvent != null)
            OnNextRoundEvent();

        ResetAllRolesHadTakenAction();
        ChangeState(BattlePlayCommonDefine.eBattleState.BS_CHOOSE_ACTIVE_ROLE);
    }

    public uint GetCurrentRoundNum() {
        return m_currentRound;
    }

    /// <summary>
    /// Only roles alive at this moment are added, players before enemies, and the list is then
    /// sorted by ActionOrderComparer. ArrayList.Sort is not stable, so roles the comparer rates as
    /// equal may come out in either order.
    /// </summary>
    public void CalculateActionOrder() {
        actionOrderList.Clear();
        for (uint i = 0; i < playerRoleDatas.Length; i++) {
            if (playerRoleDatas[i] != null && playerRoleDatas[i].HP > 0)
                actionOrderList.Add(playerRoleDatas[i]);
        }
        for (uint i = 0; i < enemyRoleDatas.Length; i++) {
            if (enemyRoleDatas[i] != null && enemyRoleDatas[i].HP > 0)
                actionOrderList.Add(enemyRoleDatas[i]);
        }

        actionOrderList.Sort(new BattlePlayCommonDefine.ActionOrderComparer());
        for (int order = 0; order < actionOrderList.Count; order++) {
            RoleData actionOrder = actionOrderList[order] as RoleData;
        }

        currentOrderIdx = 0;
        needToRecalculateActionOrder = false;
    }

    public void RecalculateActionOrder() {
        // Re-sorts without dropping dead roles or resetting currentOrderIdx; that is enough
        // because the next role is always found by scanning the flags from the front.
        actionOrderList.Sort(new BattlePlayCommonDefine.ActionOrderComparer());
    }

    /// <summary>
    /// Finding no role that still has to act means the round is over, so a new round starts.
    /// Otherwise the role's ongoing effects run first; if EffectProcess returns true the turn is
    /// used up and the battle jumps to the end-or-next check.
    /// </summary>
    public void SwitchToPlayerOrEnemy() {
        currentOrderIdx = ChooseTheNextActionRole();
        if (currentOrderIdx == -1) {
            currentOrderIdx = 0;
            NextRound();
        } else {
            var roleData = actionOrderList[currentOrderIdx] as RoleData;
            RoleController roleController = null;
            if (roleData.bIsPlayer) {
                roleController = playerRoles[roleData.m_RolePos].GetComponentInChildren<RoleController>();
            } else {
                roleController = enemyRoles[roleData.m_RolePos].GetComponentInChildren<RoleController>();
            }

            if (roleController.EffectProcess() == true) {
                CheckNextRoundOrEndGame();
            } else {
                // The action state reads the acting controller from here, so it must be set before
                // the state change below enables that state.
                allBattleStates[3].GetComponent<BattleRoleActionState>().myRoleController = roleController;

                if (roleData.bIsPlayer) {
                    // Player roles always go to the choose-action state here, even when AI is
                    // running.
                    ChangeState(BattlePlayCommonDefine.eBattleState.BS_PLAYER_CHOOSE_ACTION);
                } else {
                    ChangeState(BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION);
                }
            }
        }
    }

    public void CheckNextRoundOrEndGame() {
        bool isEnd = false;
        // Enemies are checked first, so if both sides are wiped out at once the player wins.
        if (IsEnemyAllDead()) {
            allBattleStates[4].GetComponent<BattleEndState>().isWinner = true;
            isEnd = true;
        } else if (IsPlayerAllDead()) {
            allBattleStates[4].GetComponent<BattleEndState>().isWinner = false;
            isEnd = true;
        }
        if (isEnd) {
            Util.enableButton(battleUIController.SkipButton, false);
            ChangeState(BattlePlayCommonDefine.eBattleState.BS_BATTLE_END);
        } else {
            if (needToRecalculateActionOrder) {
                RecalculateActionOrder();
                needToRecalculateActionOrder = false;
            }

            // The order list keeps its current position in the sort; the next role is the first
            // one in that order with its flag still clear.
            currentOrderIdx = ChooseTheNextActionRole();
            if (currentOrderIdx == -1) {
                currentOrderIdx = 0;
                NextRound();
            } else {
                ChangeState(BattlePlayCommonDefine.eBattleState.BS_CHOOSE_ACTIVE_ROLE);
            }
        }
    }

    public void UpdateAllRoleBackLine() {
        foreach (var roleObj in playerRoles) {
            if (roleObj != null) {
                RoleController roleController = roleObj.GetComponentInChildren<RoleController>();
                if (roleController != null) {
                    roleController.UpdateBackLine();
                }
            }
        }
        foreach (var roleObj in enemyRoles) {
            if (roleObj != null) {
                RoleController roleController = roleObj.GetComponentInChildren<RoleController>();
                if (roleController != null) {
                    roleController.UpdateBackLine();
                }
            }
        }
    }

    /// <summary>
    /// Looks only at the first three slots of the chosen side and returns true if any holds a
    /// living role, so both arrays must have at least three entries; InBackLine treats positions
    /// above 2 as back line.
    /// </summary>
    public bool HasTank(bool isPlayer = true) {
        GameObject[] roles;
        RoleData[] allRoleData;
        if (isPlayer) {
            roles = playerRoles;
            allRoleData = playerRoleDatas;
        } else {
            roles = enemyRoles;
            allRoleData = enemyRoleDatas;
        }
        for (int i = 0; i < 3; i++) {
            var roleObj = roles[i];
            var data = allRoleData[i];
            if (data != null && data.HP > 0) {
                return true;
            }
        }
        return false;
    }

    public bool InBackLine(uint rolePos) {
        if (rolePos > 2) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Linear scan in action order; returns −1 when the list is empty or every listed role has
    /// acted.
    /// </summary>
    private int ChooseTheNextActionRole() {
        for (int i = 0; i < actionOrderList.Count; i++) {
            RoleData roleData = actionOrderList[i] as RoleData;
            if (!roleData.m_HadTakenAction) {
                return i;
            }
        }

        return -1;
    }
    /***********/

    /***** battle state*********/
    public void ChangeState(BattlePlayCommonDefine.eBattleState eState) {
        // The current state object is switched off before the new one is switched on; when the
        // state does not change, the same object is turned off and back on.
        allBattleStates[(int)currentState].SetActive(false);
        currentState = eState;
        allBattleStates[(int)currentState].SetActive(true);
    }

    public BattlePlayCommonDefine.eBattleState GetCurrentState() {
        return currentState;
    }
    /********************/

    /************ command function ************/

    public GameObject GetMyTarget(bool isPlayer, BattlePlayCommonDefine.eActionTargetType eType, int iTargetPos) {
        // A negative position means no single target and yields null without touching the target
        // list.
        if (iTargetPos < 0) {
            return null;
        }

        GameObject target = null;

        if (isPlayer) {
            // The side is relative to the actor: a player's partners are player roles and its
            // enemies are enemy roles, and the reverse for an enemy actor. Other target types
            // leave target null.
            switch (eType) {
                case BattlePlayCommonDefine.eActionTargetType.AT_PARTNER:
                    if (iTargetPos >= playerRoles.Length) {
                        return null;
                    }
                    target = playerRoles[iTargetPos];
                    break;
                case BattlePlayCommonDefine.eActionTargetType.AT_ENEMY:
                    if (iTargetPos >= enemyRoles.Length) {
                        return null;
                    }
                    target = enemyRoles[iTargetPos];
                    break;
            }
        } else {
            switch (eType) {
                case BattlePlayCommonDefine.eActionTargetType.AT_PARTNER:
                    if (iTargetPos >= enemyRoles.Length) {
                        return null;
                    }
                    target = enemyRoles[iTargetPos];
                    break;
                case BattlePlayCommonDefine.eActionTargetType.AT_ENEMY:
                    if (iTargetPos >= playerRoles.Length) {
                        return null;
                    }
                    target = playerRoles[iTargetPos];
                    break;
            }
        }

        // The target list and count are updated even when the chosen slot is empty and target is
        // null.
        allBattleStates[3].GetComponent<BattleRoleActionState>().TotalNeedTargets = 1;
        m_CurrentTargetPosList.Clear();
        m_CurrentTargetPosList.Add((uint)iTargetPos);
        return target;
    }

    List<uint> m_CurrentTargetPosList = null;
    public GameObject[] GetMyAllTargets(bool isPlayer
                                      , BattlePlayCommonDefine.eActionTargetType eType
                                      , SkillTableData useSkillData) {
        // Any type other than AT_PARTNER selects the actor's opposite side.
        GameObject[] srcAllRoles = null;
        GameObject[] allRoles = null;
        RoleData[] allRoleDatas = null;
        var posList = new List<uint>();
        if (isPlayer) {
            if (eType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER) {
                srcAllRoles = playerRoles;
                allRoleDatas = playerRoleDatas;
            } else {
                srcAllRoles = enemyRoles;
                allRoleDatas = enemyRoleDatas;
            }
        } else {
            if (eType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER) {
                srcAllRoles = enemyRoles;
                allRoleDatas = enemyRoleDatas;
            } else {
                srcAllRoles = playerRoles;
                allRoleDatas = playerRoleDatas;
            }
        }
        foreach (var data in allRoleDatas) {
            if (data != null) {
                if (data.HP <= 0) {
                    // Dead roles are targets only when the skill has a reborn effect, so revive
                    // skills hit the fallen and other skills skip them.
                    if (RoleSkillEffectMgr.Instance.SkillHasSomeEffect(useSkillData, BattlePlayCommonDefine.eEffectType.ET_REBORN )) {
                        posList.Add(data.m_RolePos);
                    }
                    continue;
                }
                posList.Add(data.m_RolePos);
            }
        }
        // With no targets the previous target list is left as it was.
        if (posList.Count <= 0) {
            Debug.Log("No Target!");
            return null;
        }
        allRoles = new GameObject[posList.Count];
        for (int i = 0; i < posList.Count; i++) {
            // m_RolePos is used as an index into the side's role array, so it must equal the
            // role's slot.
            allRoles[i] = srcAllRoles[posList[i]];
        }

        allBattleStates[3].GetComponent<BattleRoleActionState>().TotalNeedTargets = allRoles.Length;

        m_CurrentTargetPosList = posList;
        return allRoles;
    }

    void FixedUpdate() {
        // Fires once per start: the static flag is cleared right after entering BS_INIT.
        if (dataLoaded && battleCanBeStarted) {
            ChangeState(BattlePlayCommonDefine.eBattleState.BS_INIT);
            battleCanBeStarted = false;

            battleUIController.ResetPlaySpeedLabel();
        }
    }


    /************ command function end ************/
    public void GoBackToMapPlay() {
        // Guards against a second trip back to the map.
        if (false == m_ReadyGoBackToMapPlay) {
            Time.timeScale = 1f;
            m_ReadyGoBackToMapPlay = true;

            PlayDataMgr.Instance.BackToMapPlay();

            MapPlayController.enterMap( platte );

            //開始移除當前的場景
            if (null != BattleGroup) {
                var battleStates = this.allBattleStates;
                for (var i = 0; i < battleStates.Length; ++i) {
                    battleStates[i].SetActive(false);
                }

                BattleGroup.SetActive(false);
            }
        }
    }

    public void initBattleInfo() {
        battleUIController.SetHadGotRewards();
        battleUIController.ShowAP(false);
        var nowShip = DataStore.player.GetCurrentShip();

        if (nowShip != null) { //檢查現在所用戰艦有沒有burst skill 
            var ship = nowShip.shipData;

            if (ship != null) {
                battleUIController.ShowAP(true);

                // At ship level 5 or above the player starts the battle with a full AP bar; below
                // that the stored AP is kept.
                if (nowShip.Level >= 5)
                    PlayDataMgr.Instance.CurrentShipAP = ship.Burst;
                battleUIController.InitAPValue(PlayDataMgr.Instance.CurrentShipAP, ship.Burst);
            }
        }
        // A new array is all false already; the loop sets every slot to false again.
        enemyHasBossSkill = new bool[enemyRoleDatas.Length];
        for (int i = 0; i < enemyRoleDatas.Length; i++) {
            enemyHasBossSkill[i] = false;
        }
        m_IsRunningPlayerAI = false;
        m_PlayerWantToControl = true;
        currentOrderIdx = 0;

        m_ReadyGoBackToMapPlay = false;
        hadUsedMercenarySkill = false;

       this.battleUIController.getPartnerController.gameObject.SetActive(false);
       battleUIController.allScreenCollider.enabled = false;

        battleUIController.ClearCurrentMessage();
    }
    
    /// <summary>
    /// The whole rebuild runs inside the loading transition: the battle group is shown again, and
    /// the old role root is destroyed and replaced with an empty child of the same parent.
    /// </summary>
    public void resetBattleInfo(bool isBossFight, PlayAssetPlatte platte) {
        LoadingTransition.StartTransition(() => {
            this.m_IsBossFight = isBossFight;

            this.BattleGroup.SetActive(true);

            var roleRootParent = this.roleRoot.transform.parent.gameObject;
            // Unity destroys the object at the end of the frame, while new roles go under the
            // fresh roleRoot created right after.
            UnityEngine.Object.Destroy(this.roleRoot);
            this.roleRoot = NGUITools.AddChild(roleRootParent);

            this.battleUIController.getPartnerController.resetGetPartnerInfo();

            // The music clips from the first load are reused; nothing is reloaded here.
            this.battleDataProvider.LoadData(this, this.battleUIController, platte, () => {
                this.InitWithRoleDatas();

                this.ResetAllRolesHadTakenAction();
                    
                if (this.m_IsBossFight && this.bossBgm != null)
                    App.playMusic(this.bossBgm);
                else if (this.bgm != null)
                    App.playMusic(this.bgm);

                // StartBattle raises battleCanBeStarted, and dataLoaded is still true from the
                // first load, so FixedUpdate enters BS_INIT on its next step.
                LoadingTransition.EndTransition(StartBattle);
            });
        });
    }
    /***** for one step calculation *****/

    public void OneStepCalculation() {
        isOneStepWin = false;
        arPlayerDieCount = 0;
        var originalPlayerAP = PlayDataMgr.Instance.CurrentShipAP;
        var originalEnemyAP = PlayDataMgr.Instance.EnemyCurrentShipAP;
        Util.seed = arKey;
        Util.flowIdx = 0;

        // Runs turns until one side is all dead; each pass refreshes back-line state and re-sorts
        // the order if a role joined it.
        while (arCheckCalculateContinue()) {
            UpdateAllRoleBackLine();

            if (needToRecalculateActionOrder) {
                RecalculateActionOrder();
                needToRecalculateActionOrder = false;
            }

            arSwitchToPlayerOrEnemy();
        }
        Util.LogWarning("Win ?: "+isOneStepWin);
        if (PvpBattleDataProvider.IsInPvP) {
            // After the server answers, everything the simulation changed is restored (HP, MP,
            // effects, order, action flags, skill cooldowns, ship AP), the seed is set to arKey
            // again, and the animated battle starts at BS_CHOOSE_ACTIVE_ROLE.
            ServerProxy.setPVPResult(isOneStepWin, arKey, delegate(Result result, object data) {
                this.RebornAllRoles(true);
                this.RebornAllRoles(false);
                this.CalculateActionOrder();
                this.ResetAllRolesHadTakenAction();
                this.ResetAllSkillCDRounds();

                PlayDataMgr.Instance.CurrentShipAP = originalPlayerAP;
                PlayDataMgr.Instance.EnemyCurrentShipAP = originalEnemyAP;
                Util.seed = arKey;
                ChangeState(BattlePlayCommonDefine.eBattleState.BS_CHOOSE_ACTIVE_ROLE);
                // The skip button is enabled only if the player has the VIP feature for skipping
                // PvP fights.
                var canSkip = DataStore.HasVIPFunction(DataStore.VipFuncType.skipPvpFighting);
                Util.enableButton(battleUIController.SkipButton, canSkip);

            });
        }
        else {
            // Trial results also report how many player roles died; the restore steps in this
            // callback match the PvP ones.
            ServerProxy.setTrialResult(isOneStepWin, arKey, arPlayerDieCount, delegate(Result result, object data) {
                this.RebornAllRoles(true);
                this.RebornAllRoles(false);
                this.CalculateActionOrder();
                this.ResetAllRolesHadTakenAction();
                this.ResetAllSkillCDRounds();

                PlayDataMgr.Instance.CurrentShipAP = originalPlayerAP;
                PlayDataMgr.Instance.EnemyCurrentShipAP = originalEnemyAP;
                Util.seed = arKey;
                ChangeState(BattlePlayCommonDefine.eBattleState.BS_CHOOSE_ACTIVE_ROLE);
            });
        }
    }

    /// <summary>
    /// Simulation counterpart of SwitchToPlayerOrEnemy: when every role has acted, the flags are
    /// cleared without events or a round count.
    /// </summary>
    public void arSwitchToPlayerOrEnemy() {
        currentOrderIdx = ChooseTheNextActionRole();
        if (currentOrderIdx == -1) {
            currentOrderIdx = 0;
            ResetAllRolesHadTakenAction();
        } else {
            // A ship burst takes the place of this role's turn without marking it acted, so the
            // same role comes up again on the next pass.
            if (arCheckUseShipSkill()) {
                return;
            }
            var roleData = actionOrderList[currentOrderIdx] as RoleData;
            RoleController roleController = null;
            if (roleData.bIsPlayer) {
                roleController = playerRoles[roleData.m_RolePos].GetComponentInChildren<RoleController>();
            } else {
                roleController = enemyRoles[roleData.m_RolePos].GetComponentInChildren<RoleController>();
            }

            // A true result from the effect step means the role loses its action, but it is still
            // marked as having acted below.
            bool needToSkipControlAI = roleController.arEffectProcess();
            if (!needToSkipControlAI) {
                arDoRoleAction(roleController);
                roleController.m_RoleAIMgr.arOnNextRound();
                // Effects are checked for removal only when the recorded attacker is not this role
                // itself.
                if (roleController.m_attackerData != roleData) {
                    roleData.CheckNeedToRemoveEffects();
                }
            }
            roleData.m_HadTakenAction = true;
        }
    }

    private void arDoRoleAction(RoleController roleController) {
        RoleData roleData = roleController.m_RoleData;
        if (roleData == null) {
            Debug.LogError("No role's data! in function arDoRoleAction");
            return;
        }

        // Paralysed or sleeping roles do nothing this turn.
        if (roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_PALSY)
                    || roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLEEP)) {
            return;
        }
        var cmdData = roleController.m_RoleAIMgr.GetCurrentAction();
        if (cmdData == null) {
            Debug.LogError("AI Can't do anything! in function arDoRoleAction");
            return;
        }
        switch (cmdData.eActionCmd) {
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_ATTACK: {
                    var target = GetMyTarget(roleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
                    roleController.arCalculateNearAttackResult(roleController, target);
                }
                break;
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL: {
                    // iActinoID picks both the skill and its level from the role's skill slots.
                    SkillTableData skillData = roleData.roleSkillDatas[cmdData.iActinoID];
                    if (skillData == null) {
                        Debug.LogError("cmdData.iActinoID=" + cmdData.iActinoID);
                        return;
                    }

                    var skillLevel = roleData.m_CardInfo.GetSkillLevelAtPos(cmdData.iActinoID);
                    // MP is paid and floored at zero before targets are chosen, so it is already
                    // spent if no target is found below.
                    roleData.MP -= skillData.MPCost;
                    if (roleData.MP < 0)
                        roleData.MP = 0;
                    GameObject[] allTargets = null;
                    // A target position of −1 means the skill hits every valid target on the
                    // chosen side; any other value makes a one-element array, whose entry may be
                    // null for an empty slot.
                    if (cmdData.iTargetPos == -1) {
                        allTargets = GetMyAllTargets(roleData.bIsPlayer, cmdData.eTargetType, skillData);
                    }
                    else {
                        allTargets = new GameObject[1];
                        allTargets[0] = GetMyTarget(roleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
                    }
                    if (allTargets == null) {
                        Debug.Log("allTargets is null, Use Skill skill id=" + skillData.ID);
                        return;
                    }
                    for (int i = 0; i < allTargets.Length; i++) {
                        roleController.arCalculateSkillAttackResult(roleController, allTargets[i], skillData, skillLevel, 0f);
                    }
                }
                break;
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_STANDBY: {

                }
                break;
        }
    }

    private bool arCheckCalculateContinue() {
        var bContinueRunCommand = true;
        // Enemies are checked first, so a double wipe-out is recorded as a win.
        if (IsEnemyAllDead()) {
            bContinueRunCommand = false;
            isOneStepWin = true;
        } else if (IsPlayerAllDead()) {
            bContinueRunCommand = false;
            isOneStepWin = false;
        }
        return bContinueRunCommand;
    }

    public void arAddRoleToOrderList(RoleData data) {
        // Unlike AddRoleToOrderList, a role already listed is not added twice.
        if (!actionOrderList.Contains(data)) {
            actionOrderList.Add(data);
            needToRecalculateActionOrder = true;
        }
    }
    /// <summary>
    /// Simulation version of AddHP with no UI calls. It always passes isFinalHit, so any damage
    /// fills the role's AP allowance at once. Example: m_CurrentGetAp 3 and m_MaxGetAp 10 give 7
    /// ship AP whatever the hit size.
    /// </summary>
    public int arAddHP(RoleData roleData, int iAddValue) {
        if (iAddValue <= 0) {
            AddAP(-iAddValue, roleData, true, false);
        }

        roleData.HP += iAddValue;

        if (roleData.HP < 0) {
            roleData.HP = 0;
        } else if (roleData.HP > roleData.MaxHP) {
            roleData.HP = roleData.MaxHP;
        }

        if (roleData.ProficiencyEffects.Count > 0) {
            roleData.RecalculateTotalEffectValues();
        }

        return roleData.HP;
    }
    /// <summary>
    /// Same as AddMP without the UI refresh: indexed by iPos and floored at zero only.
    /// </summary>
    public int arAddMP(bool isPlayer, uint iPos, int iAddValue) {
        if (isPlayer) {
            playerRoleDatas[iPos].MP += iAddValue;
            if (playerRoleDatas[iPos].MP < 0)
                playerRoleDatas[iPos].MP = 0;
            return playerRoleDatas[iPos].MP;
        } else {
            enemyRoleDatas[iPos].MP += iAddValue;
            if (enemyRoleDatas[iPos].MP < 0)
                enemyRoleDatas[iPos].MP = 0;
            return enemyRoleDatas[iPos].MP;
        }
    }

    private bool arCheckShipSkill(bool isPlayerShip) {
        var shipInfo = battleDataProvider.GetShipInfo(isPlayerShip);
        if (shipInfo != null) {
            var shipData = shipInfo.shipData;
            //check is max AP
            var currentShipAP = 0;
            if (isPlayerShip) {
                currentShipAP = PlayDataMgr.Instance.CurrentShipAP;
            } else {
                currentShipAP = PlayDataMgr.Instance.EnemyCurrentShipAP;
            }
            // A full bar fires the ship skill and empties the bar to zero first.
            if (currentShipAP >= shipData.Burst) {
                if (isPlayerShip) {
                    PlayDataMgr.Instance.CurrentShipAP = 0;
                } else {
                    PlayDataMgr.Instance.EnemyCurrentShipAP = 0;
                }
                //Get skill
                SkillTableData skillData = null;
                // Below ship level 10 the first skill ID is always used; from level 10 one is
                // drawn from the seeded random source, so the choice repeats for the same arKey.
                if (shipInfo.Level < 10) {
                    skillData = DataStore.GetSkillTableData(shipData.SkillIDs[0]);
                } else {
                    var randomSkillIdx = Util.GetNextRand(0, shipData.SkillIDs.Length);
                    skillData = DataStore.GetSkillTableData(shipData.SkillIDs[randomSkillIdx]);
                }
                var targetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
                // Only skills aimed at enemies target the opposite side; every other target type
                // counts as partners.
                if (skillData.Target == SkillTargetType.STT_TO_ENEMY) {
                    targetType = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
                }
                var allRoles = GetMyAllTargets(isPlayerShip, targetType, skillData);

                foreach (var roleObj in allRoles) {
                    RoleSettings roleSettings = roleObj.GetComponent<RoleSettings>();
                    RoleController roleController = roleSettings.myRoleController;
                    // Ship skills pass no attacker, skill level 1 and the ship's ShipINT.
                    roleController.arCalculateSkillAttackResult(null, roleObj, skillData, 1, shipInfo.ShipINT);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The acting role's own ship is checked first, then the other side's; at most one burst fires
    /// per call. It relies on currentOrderIdx having just been set by arSwitchToPlayerOrEnemy.
    /// </summary>
    private bool arCheckUseShipSkill() {
        var roleData = GetCurrentRoleData();
        var isPlayerTurn = roleData.bIsPlayer;

        if (arCheckShipSkill(isPlayerTurn)) {
            return true;
        }

        isPlayerTurn = !isPlayerTurn;

        if (arCheckShipSkill(isPlayerTurn)) {
            return true;
        }
        return false;
    }
    /***** for one step calculation  end *****/

    public void printActionOrder() {
        for (int order = 0; order < actionOrderList.Count; order++) {
            RoleData actionOrder = actionOrderList[order] as RoleData;
            // The logged agility is the card's total plus the effect bonus.
            int AgiAllVal = actionOrder.m_CardInfo.TotalValues.iAgi + actionOrder.TotalEffectValues.iAgi;
            Util.Log(actionOrder.Name + " totalAgi: " + AgiAllVal);
        }
    }

    //*****************PVP result::::
    public bool isOneStepWin;
    /// <summary>
    /// Reported only with trial results; reset at the start of OneStepCalculation.
    /// </summary>
    public int arPlayerDieCount;
    /// <summary>
    /// Static seed for the simulation; OneStepCalculation and its callbacks feed it into Util.seed.
    /// </summary>
    public static int arKey;
    //*****************PVP result END::::


    //*************** outside package::::
    public GameObject BattleGroup;
    /// <summary>
    /// Filled by startLoading's callbacks and reused as-is by resetBattleInfo.
    /// </summary>
    private AudioClip bgm, bossBgm;

    public static int PublicIdx = 0;
}
