/*
 * Decides what one battle role does on its turn. GetCurrentAction fills a RoleActCmdData with a
 * command, a target side, a target slot and a skill or item ID by trying a fixed chain of checks
 * (chaos, boss skill, revive/heal/cure support, then a weighted choice between attack and skill),
 * and falls back to a normal attack. Init must run first: it stores the controller and role, loads
 * the PvE or PvP/trial AI pattern, clears the skill cooldowns, and hooks the first-round event for
 * non-player boss roles outside PvP. Two counters persist between turns: per-slot skill cooldowns,
 * set when a weighted skill is picked and counted down by ReduceSkillCDRound, and a boss countdown
 * that OnNextRound and arOnNextRound step down and refill. Targets come from the controller's
 * player and enemy role arrays, and slots below 3 count as the front line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoleAIManager 
{		
	/// <summary>
	/// Remaining cooldown rounds per skill slot, where 0 means usable. Indexed by the same slot
	/// number as roleSkillDatas.
	/// </summary>
	private int[] m_SkillCDRounds = new int[5];//技能冷却时间
	/// <summary>
	/// Boss skill countdown. CheckMasterSkillCD fires the boss skill only while this equals exactly
	/// 1, and the per-round steps refill it from m_MasterSkillCDRound once it drops to 0 or below.
	/// </summary>
	private int m_MasterSkillRemainRound;//Boss技能冷却时间
	
	BattleController m_BattleController;
	
	AIPatternData m_AIPatternData;
	RoleData m_RoleData;
	
	/// <summary>
	/// True when any HP-level entry of the pattern names a master-skill slot strictly above 0 that
	/// lies inside roleSkillDatas and is non-null. A pattern that points only at slot 0 therefore
	/// counts as having no boss skill, and a null pattern or role gives false.
	/// </summary>
	private bool m_HasBossSkill
	{
		get
		{
			if( m_AIPatternData == null ||  m_RoleData == null)
			{
				return false;
			}
			
			foreach( AttackWeightData attackWeightData in m_AIPatternData.m_AttackWeightDatas)
			{
				if( attackWeightData.m_MasterSkillPos > 0 && 
					attackWeightData.m_MasterSkillPos < m_RoleData.roleSkillDatas.Length && 
					m_RoleData.roleSkillDatas[attackWeightData.m_MasterSkillPos] != null)
				{
					return true;
				}
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Call before using the AI, because most other members dereference m_RoleData and
	/// m_AIPatternData. The pattern must be loaded before m_HasBossSkill is read, since that
	/// property returns false while the pattern is null.
	/// </summary>
	public void Init( BattleController controller, RoleData roleData)
	{		
		m_BattleController = controller;		
		m_RoleData = roleData;
		LoadAIPatternData();
		
		ResetSkillCDRounds();
		
		//只有非PVP且非玩家才有boss技能
		if( !m_RoleData.bIsPlayer && m_HasBossSkill && !PvpBattleDataProvider.IsInPvP)
		{
			// OnFirstRound removes itself from the event, so the boss countdown is seeded once per
			// subscription.
			m_BattleController.OnFirstRoundEvent += OnFirstRound;	
		}
	}
	
	/// <summary>
	/// Makes every skill slot immediately available again; Init calls this on setup.
	/// </summary>
	public void ResetSkillCDRounds()
	{
		for (int i = 0; i < 5; i++) {
			m_SkillCDRounds[i] = 0;
		}		
	}
	
	private void OnDestroy()
	{		
	}
	
	/// <summary>
	/// PvP and trial battles read the card's AIPattern_PVP ID, and every other battle reads
	/// AIPattern. m_HasBossSkill treats a null result as no boss skill.
	/// </summary>
	private void LoadAIPatternData()
	{
		if ( PvpBattleDataProvider.IsInPvP || TrialBattleDataProvider.IsInTrial)
		{
			m_AIPatternData = DataStore.GetAIPatternData(m_RoleData.m_CardInfo.data.AIPattern_PVP);
		}
		else 
		{
			m_AIPatternData = DataStore.GetAIPatternData(m_RoleData.m_CardInfo.data.AIPattern);
		}
	}
	
	public AIPatternData GetAIPatternData()
	{
		return m_AIPatternData;
	}
	
	/// <summary>
	/// Seeds the boss countdown with the pattern's CD. With a CD of 3, the countdown steps lower it
	/// 3 → 2 → 1, and at 1 CheckMasterSkillCD fires. It also records in enemyHasBossSkill, indexed
	/// by the role's slot, whether this enemy has a boss skill, and pushes the count to the UI.
	/// </summary>
	private void OnFirstRound()
	{
		// Unsubscribes first so later first-round events cannot reseed the countdown.
		m_BattleController.OnFirstRoundEvent -= OnFirstRound;
		
		//首回合后获得初始Boss技能释放回合
		m_MasterSkillRemainRound = m_AIPatternData.m_MasterSkillCDRound;

		if( !m_RoleData.bIsPlayer && m_HasBossSkill)
		{
			m_BattleController.enemyHasBossSkill[(int)m_RoleData.m_RolePos] = true;
			m_BattleController.battleUIController.SetBossSkillRoundNum( m_RoleData.m_RolePos, m_MasterSkillRemainRound);
		}
		else 
		{
			m_BattleController.enemyHasBossSkill[(int)m_RoleData.m_RolePos] = false;
		}
	}	
	
	/// <summary>
	/// Boss countdown step with a UI refresh. It is skipped entirely while ET_CHAOS, ET_PALSY,
	/// ET_SLEEP or ET_SILENCE is on the role, so those states pause the countdown instead of
	/// consuming it. Skill cooldowns are not touched here, unlike arOnNextRound.
	/// </summary>
	public void OnNextRound()
	{
		//非眩晕，沉默状态;是敌人; 有	BOSS技能
		if( !m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_CHAOS) &&
			!m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_PALSY) && 
			!m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SLEEP) &&
			!m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SILENCE) &&
			!m_RoleData.bIsPlayer && m_HasBossSkill)
		{
			m_MasterSkillRemainRound--;
			// Using <= 0 rather than == 0 also refills a countdown that was never seeded. Example:
			// a countdown of 0 steps to -1 and is refilled to the pattern's CD, while a countdown
			// of 2 steps to 1 and makes the boss skill fire on the next GetCurrentAction.
			if( m_MasterSkillRemainRound <= 0)
			{
				 m_MasterSkillRemainRound = m_AIPatternData.m_MasterSkillCDRound;
			}			
			
			m_BattleController.battleUIController.SetBossSkillRoundNum( m_RoleData.m_RolePos, m_MasterSkillRemainRound);
		}
	}
		
	/// <summary>
	/// Zeros stay at zero and positive values drop by one. A slot set to 2 by CheckAttackAI becomes
	/// usable after two calls.
	/// </summary>
	public void ReduceSkillCDRound()
	{
		for (int i = 0; i < 5; i++) {
			if( m_SkillCDRounds[i] > 0)
			{
				m_SkillCDRounds[i]--;
			}
		}
	}
	
	/// <summary>
	/// Runs the same boss countdown step as OnNextRound, but without the UI update. It then
	/// decrements every skill cooldown, and that decrement also runs for players and for roles
	/// under ET_CHAOS, ET_PALSY, ET_SLEEP or ET_SILENCE.
	/// </summary>
	public void arOnNextRound()
	{
		//非眩晕，沉默状态;是敌人; 有	BOSS技能
		if( !m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_CHAOS) &&
			!m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_PALSY) && 
			!m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SLEEP) &&
			!m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SILENCE) &&
			!m_RoleData.bIsPlayer && m_HasBossSkill)
		{
			m_MasterSkillRemainRound--;
			if( m_MasterSkillRemainRound <= 0)
			{
				m_MasterSkillRemainRound = m_AIPatternData.m_MasterSkillCDRound;
			}			
		}	
		
		ReduceSkillCDRound();
	}
	
	/// <returns> indicate who and what action will be do</returns>
	public BattlePlayCommonDefine.RoleActCmdData GetCurrentAction()
	{
		// The checks run in priority order, all writing into this one object, and the first that
		// returns true wins. Chaos overrides everything, a ready boss skill beats support, support
		// beats attacking, and a normal attack on the enemy side is the fallback. Failed checks
		// can leave iTargetPos or eTargetType written; DoNormalAttack overwrites both.
		BattlePlayCommonDefine.RoleActCmdData resultData = new BattlePlayCommonDefine.RoleActCmdData();
		
		//混乱攻击
		if( CheckChaosAI( resultData))
		{
			return resultData;
		}
		
		//Master Skill
		if( CheckMasterSkillCD( resultData))
		{
			return resultData;	
		}
		
		//救援,回血,解除异常状态
		if( CheckCommonAI( resultData))
		{
			return resultData;	
		}
				
		//攻击
		if( CheckAttackAI( resultData))
		{
			return resultData;	
		}
		
		DoNormalAttack( resultData, BattlePlayCommonDefine.eActionTargetType.AT_ENEMY);
		
		return resultData; 
	}
	
	/// <summary>
	/// Collects dead allies (HP &lt;= 0) on the acting role's own side, sorts them with
	/// LevelOrderComparer, and returns the first one's slot. Returns -1 when no ally is dead.
	/// </summary>
	private int GetNeedResuscitatedPartnerPos()
	{
		ArrayList result = new ArrayList();
		RoleData [] partnerDatas = null;
		if (m_RoleData.bIsPlayer) {
			partnerDatas = m_BattleController.playerRoleDatas;
		}
		else 
		{
			partnerDatas = m_BattleController.enemyRoleDatas;			
		}
		
		foreach( RoleData partnerData in partnerDatas)
		{
			if( partnerData != null && partnerData.HP <= 0)
			{
				result.Add( partnerData);
			}
		}
		
		if( result.Count == 0)
		{
			return -1;
		}
		
		//sort ascent
		result.Sort( new BattlePlayCommonDefine.LevelOrderComparer());
		RoleData optimumTarget = result[0] as RoleData;

		return (int) optimumTarget.m_RolePos ;
	}
	
	/// <summary>
	/// Living allies below half of MaxHP qualify, and the first under HPOrderComparer is returned,
	/// or -1 if none. The limit is truncated to int: with MaxHP 101 the limit is (int)50.5 = 50, so
	/// HP 49 qualifies and HP 50 does not.
	/// </summary>
	private int GetNeedRecoveredPartnerPos()
	{
		ArrayList result = new ArrayList();
		RoleData [] partnerDatas = null;
		if (m_RoleData.bIsPlayer) {
			partnerDatas = m_BattleController.playerRoleDatas;
		}
		else 
		{
			partnerDatas = m_BattleController.enemyRoleDatas;			
		}
		
		foreach( RoleData partnerData in partnerDatas)
		{
			if( partnerData != null && partnerData.HP > 0 &&
					partnerData.HP < (int) (partnerData.MaxHP * 0.5f))
			{
				result.Add( partnerData);
			}
		}
		
		if( result.Count == 0)
		{
			return -1;
		}
		
		//sort ascent
		result.Sort( new BattlePlayCommonDefine.HPOrderComparer());
		RoleData optimumTarget = result[0] as RoleData;

		return (int) optimumTarget.m_RolePos ;
	}
	
	/// <summary>
	/// Same selection for allies where HasBadStatus() is true, ordered by BadStatusOrderComparer.
	/// Dead allies are not excluded here.
	/// </summary>
	private int GetNeedRemoveBadStatusPartnerPos()
	{
		ArrayList result = new ArrayList();
		RoleData [] partnerDatas = null;
		if (m_RoleData.bIsPlayer) {
			partnerDatas = m_BattleController.playerRoleDatas;
		}
		else 
		{
			partnerDatas = m_BattleController.enemyRoleDatas;			
		}
		
		foreach( RoleData partnerData in partnerDatas)
		{
			if( partnerData != null && partnerData.HasBadStatus())
			{
				result.Add( partnerData);
			}
		}
		
		if( result.Count == 0)
		{
			return -1;
		}
		
		//sort ascent
		result.Sort( new BattlePlayCommonDefine.BadStatusOrderComparer());
		RoleData optimumTarget = result[0] as RoleData;

		return (int) optimumTarget.m_RolePos ;
	}
	
	/// <summary>
	/// Callers pass a non-empty list. Front-line roles (slot below 3) are preferred, and the whole
	/// list is used only when the front line is empty. Players and every role in PvP take the first
	/// role under HPOrderComparer, while PvE enemies draw an index with Util.GetNextRand(0, Count).
	/// </summary>
	private int FindTargetFrontLineFirst( ArrayList targets)
	{	
		RoleData target = null;
		
		ArrayList resultTargets = FindTargetsInFrontLine(targets);
		
		if (m_RoleData.bIsPlayer || PvpBattleDataProvider.IsInPvP ) {
			if( resultTargets.Count > 0)
			{
				resultTargets.Sort( new BattlePlayCommonDefine.HPOrderComparer());
				target = resultTargets[0] as RoleData ;
			}
			else 
			{
				targets.Sort( new BattlePlayCommonDefine.HPOrderComparer());
				target = targets[0] as RoleData;
			}
		}
		else
		{
			if( resultTargets.Count > 0)
			{
				int index = Util.GetNextRand(0, resultTargets.Count);
				target = resultTargets[index] as RoleData ;
			}
			else 
			{
				int index = Util.GetNextRand(0, targets.Count);
				target = targets[index] as RoleData;
			}
		}
		
		return (int) target.m_RolePos;
	}
	
	/// <summary>
	/// Keeps the input order, so the HP sort or random draw that follows works on front-line roles
	/// in their original sequence.
	/// </summary>
	private ArrayList FindTargetsInFrontLine( ArrayList targets)
	{
		ArrayList result = new ArrayList();

		for( int i = 0; i < targets.Count; i++)
		{
			RoleData roleData = targets[i] as RoleData;
			if ( roleData.m_RolePos < 3)
			{
				result.Add( targets[i] );	
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// The target type is relative to the actor. For a player role, AT_PARTNER means
	/// playerRoleDatas and AT_ENEMY means enemyRoleDatas; for an enemy role the arrays swap. Only
	/// living roles are candidates, and the method logs and returns -1 when there are none.
	/// </summary>
	private int FindAttackTarget( BattlePlayCommonDefine.eActionTargetType targetType)
	{
		ArrayList tempTargets = new ArrayList();
		RoleData [] targetDatas = null;
		if (m_RoleData.bIsPlayer) {
			if (targetType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER) {
				targetDatas = m_BattleController.playerRoleDatas;
			}
			else 
			{
				targetDatas = m_BattleController.enemyRoleDatas;	
			}
		}
		else 
		{
			if( targetType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER)
			{
				targetDatas = m_BattleController.enemyRoleDatas;				
			}
			else 
			{
				targetDatas = m_BattleController.playerRoleDatas;					
			}
		}
		
		//targets in battle
		foreach (RoleData roleData in targetDatas) 
		{
			if( roleData != null && roleData.HP > 0)
			{
				//add alive target
				tempTargets.Add( roleData);
			}
		}
		
		if( tempTargets.Count == 0)
		{
			UnityEngine.Debug.Log("No Attack Target!");
			return -1;
		}
		
		return FindTargetFrontLineFirst( tempTargets);
	}
	
	/// <param name="needRandomTarget"> whether need random Alive target </param>
	private int FindSKillTarget( BattlePlayCommonDefine.eActionTargetType targetType, SkillTableData currentSkillData, bool needRandomTarget = false)
	{		
		// Candidates are filtered by RoleSkillEffectMgr.RoleCanBeSkillTarget for this skill, not
		// by HP. When nothing qualifies, needRandomTarget (used by the boss skill) falls back to
		// any living role on the same side; otherwise -1 tells the caller to drop the skill.
		ArrayList tempTargets = new ArrayList();
		RoleData [] targetDatas = null;
		if (m_RoleData.bIsPlayer) {
			if (targetType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER) {
				targetDatas = m_BattleController.playerRoleDatas;
			}
			else 
			{
				targetDatas = m_BattleController.enemyRoleDatas;	
			}
		}
		else 
		{
			if( targetType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER)
			{
				targetDatas = m_BattleController.enemyRoleDatas;				
			}
			else 
			{
				targetDatas = m_BattleController.playerRoleDatas;					
			}
		}
		
		//targets in battle
		foreach (RoleData roleData in targetDatas) 
		{
			if( roleData != null && RoleSkillEffectMgr.Instance.RoleCanBeSkillTarget(roleData, currentSkillData))
			{
				//add alive target
				tempTargets.Add( roleData);
			}
		}		
		
		if (tempTargets.Count == 0) 
		{		
			if( needRandomTarget)
			{
				//目标死亡，可以SPA攻击死亡目标，如重生技能
				foreach (RoleData roleData in targetDatas) 
				{
					if( roleData != null && roleData.HP > 0)
					{
						//add alive target
						tempTargets.Add( roleData);
					}
				}
				
				return FindTargetFrontLineFirst( tempTargets);
			}
			else  
			{
				//无目标施放的技能
				return -1;
			}
		}
		
		return FindTargetFrontLineFirst( tempTargets);
	}
	
	/// <summary>
	/// Returns the first index i whose threshold satisfies HP/MaxHP &lt;= m_HPLevelRate[i].
	/// Example: thresholds {0.3, 0.6, 1.0} at HP 50/100 = 0.5 give level 1. If no threshold is met
	/// the level stays 0. Callers use the result to index m_AttackWeightDatas.
	/// </summary>
	private int CheckHPLevel()
	{
		float hpRate = (float)m_RoleData.HP/(float)m_RoleData.MaxHP;
		int hpLevel = 0;
		for (int i = 0; i < m_AIPatternData.m_HPLevelRate.Length; i++) {
			if( hpRate <= m_AIPatternData.m_HPLevelRate[i])
			{
				hpLevel = i;
				break;
			}
		}
		
		return hpLevel;
	}
	
	/// <returns> whether judge End</returns>
	private bool CheckChaosAI( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		bool chaos = m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_CHAOS);
		if( chaos)
		{			
			//混乱 50% 攻击自己 50%攻击其他
			int result = Util.GetNextRand( 1, 101);
			if( result <= 50)
			{
				//Partner Attack
				DoNormalAttack( inputData, BattlePlayCommonDefine.eActionTargetType.AT_PARTNER);
			}
			else
			{
				//Enemy Attack
				DoNormalAttack( inputData, BattlePlayCommonDefine.eActionTargetType.AT_ENEMY);
			}

			return true;
		}
		
		return false;
	}
	
	/// <returns> whether judge End</returns>
	private bool CheckMasterSkillCD( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		//玩家，被沉默 PVP中不存在Boss
		if (m_RoleData.bIsPlayer || m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SILENCE) || PvpBattleDataProvider.IsInPvP ) 
		{
			return false;
		}
		
		//Boss技能判断
		if( m_HasBossSkill && m_MasterSkillRemainRound == 1)
		{
			int currentHPLevel = CheckHPLevel();
			int bossSkillPos = m_AIPatternData.m_AttackWeightDatas[currentHPLevel].m_MasterSkillPos;
			if( bossSkillPos >= m_RoleData.roleSkillDatas.Length || bossSkillPos < 0)
			{
				Debug.LogError( "Master Skill Position Error=" + bossSkillPos + " Role ID=" +m_RoleData.m_CardInfo.ID);
				bossSkillPos = Util.GetNextRand( 0, m_RoleData.roleSkillDatas.Length);				
			}
			SkillTableData skillData = m_RoleData.roleSkillDatas[bossSkillPos];
			
			// Only STT_TO_PARTNER targets allies; every other Target value targets the opposing
			// side.
			if( skillData.Target == SkillTargetType.STT_TO_PARTNER)
			{			
				inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;	
			}
			else 
			{
				inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
			}
			
			// All-target skills store -1 as the slot. Single-target skills ask FindSKillTarget
			// with the living-role fallback enabled.
			if( skillData.Amount == SkillAmountType.SAT_TARGET_TO_ALL)
			{
				inputData.iTargetPos = -1;
			}
			else
			{
				inputData.iTargetPos = FindSKillTarget( inputData.eTargetType, skillData, true);
			}
			
			inputData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL;
			inputData.iActinoID = bossSkillPos;
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Only player roles use items. This scans the shared player inventory for IET_REBORN items and
	/// keeps the ID with the highest Values[0]. Ties keep the earlier item, items with Values[0]
	/// &lt;= 0 are never chosen, and an ID of 0 or less counts as not found. The target slot was
	/// already set by CheckRebornAI.
	/// </summary>
	private bool ItemReborn( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		if( !m_RoleData.bIsPlayer)
		{
			return false;
		}
		
		float curHighValue = 0f;
		
		int due = -1;		
		List<BattlePlayCommonDefine.UseItemData> useItems = PlayDataMgr.Instance.playerItems;
		
		foreach( BattlePlayCommonDefine.UseItemData useItemData in useItems)
		{
			if( useItemData.itemInfoTabData.Function == (int) BattlePlayCommonDefine.eItemEffectType.IET_REBORN)
			{
				if( useItemData.itemInfoTabData.Values[0] > curHighValue)
				{
					curHighValue = useItemData.itemInfoTabData.Values[0];
					due = useItemData.itemInfoTabData.ID;
				}
			}
		}
		
		if(due > 0)
		{
			inputData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_ITEM;
			inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
			inputData.iActinoID = due ;			
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Finds the skill slot whose ET_REBORN effect has the highest value at that slot's current
	/// skill level. That slot is used only if GetAvaliableSkillDictionary lists it; if the
	/// strongest one is unavailable the method returns false without trying a weaker one.
	/// </summary>
	private bool SkillReborn( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		//沉默状态
		if( m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SILENCE))
		{
			return false;
		}
		
		int skillPos = -1;
		float curHighValue = 0f;
		
		//Tmp Value
		for (int i = 0; i < m_RoleData.roleSkillDatas.Length; i++) {
			int skillLev = m_RoleData.m_CardInfo.GetSkillLevelAtPos(i);
			foreach( EffectData effectData in m_RoleData.roleSkillDatas[i].effectDatas)
			{
				if( effectData.EffectID == (int) BattlePlayCommonDefine.eEffectType.ET_REBORN)
				{
					if( effectData.getEffectValue( 0, skillLev) > curHighValue)
					{
						curHighValue = effectData.getEffectValue( 0, skillLev);
						skillPos = i;
					}
				}
			}
		}

		Dictionary<int, int > availableSkills = GetAvaliableSkillDictionary();
		if(skillPos >= 0 && availableSkills.ContainsKey(skillPos))
		{
			inputData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL;
			inputData.iActinoID = skillPos;
			
			// For all-target skills the slot chosen by CheckRebornAI is replaced by -1. Unlike
			// CheckAttackAI, no skill cooldown is set on this path.
			if( m_RoleData.roleSkillDatas[skillPos].Amount == SkillAmountType.SAT_TARGET_TO_ALL)
			{
				inputData.iTargetPos = -1;
			}
			
			return true;
		}
		
		return false;
	}

	
	/// <summary>
	/// Tries an item first, then a skill. The slot and AT_PARTNER are written before either is
	/// tried, so on failure they stay in inputData until the next check overwrites them.
	/// </summary>
	private bool CheckRebornAI( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		//遍历Partner 确定是否有需要重生的Partner
		inputData.iTargetPos = GetNeedResuscitatedPartnerPos();
		
		//死亡状态
		if( inputData.iTargetPos < 0)
		{
			return false;
		}
		
		inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
		
		if( ItemReborn( inputData))
		{
			return true;
		}
		
		if( SkillReborn( inputData))
		{
			return true;
		}		
		
		return false;
	}
	
	/// <summary>
	/// Same scan as ItemReborn for IET_RECOVER_HP_RATE items, where the highest Values[0] wins and
	/// only player roles take part.
	/// </summary>
	private bool IteamRecover( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		if( !m_RoleData.bIsPlayer)
		{
			return false;
		}
		
		float curHighValue = 0f;
		
		int due = -1;		
		List<BattlePlayCommonDefine.UseItemData> useItems = PlayDataMgr.Instance.playerItems;
		
		foreach( BattlePlayCommonDefine.UseItemData useItemData in useItems)
		{
			if( useItemData.itemInfoTabData.Function == (int) BattlePlayCommonDefine.eItemEffectType.IET_RECOVER_HP_RATE)
			{
				if( useItemData.itemInfoTabData.Values[0] > curHighValue)
				{
					curHighValue = useItemData.itemInfoTabData.Values[0];
					due = useItemData.itemInfoTabData.ID;
				}
			}
		}
		
		if(due > 0)
		{
			inputData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_ITEM;
			inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
			inputData.iActinoID = due ;			
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// ET_RECOVER values are compared as they are, and ET_RECOVER_RATE values are first converted
	/// to HP using this role's own MaxHP. Example: MaxHP 2000 with rate 10 gives 2000*10/100 = 200,
	/// which beats a fixed heal of 150. The strongest slot is then used only if it is available.
	/// </summary>
	private bool SkillRecover( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		//沉默状态
		if( m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SILENCE))
		{
			return false;
		}
		
		int skillPos = -1;
		float curHighHP = 0f;
		
		//Tmp Value
		for (int i = 0; i < m_RoleData.roleSkillDatas.Length; i++) {
			int skillLev = m_RoleData.m_CardInfo.GetSkillLevelAtPos(i);
			foreach( EffectData effectData in m_RoleData.roleSkillDatas[i].effectDatas)
			{
				if( effectData.EffectID == (int) BattlePlayCommonDefine.eEffectType.ET_RECOVER)
				{
					//恢复 HP固定值
					if( effectData.getEffectValue( 0, skillLev) > curHighHP)
					{
						curHighHP = effectData.getEffectValue( 0, skillLev);
						skillPos = i;
					}
				}
				else if( effectData.EffectID == (int) BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE)
				{
					//恢复 当前Partner MAX HP百分比
					float noRateValue = m_RoleData.MaxHP * effectData.getEffectValue( 0, skillLev) /100;
					if( noRateValue  > curHighHP)
					{
						curHighHP = noRateValue;
						skillPos = i;
					}
				}
			}
		}

		Dictionary<int, int > availableSkills = GetAvaliableSkillDictionary();
		if(skillPos >= 0 && availableSkills.ContainsKey( skillPos))
		{
			inputData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL;
			inputData.iActinoID = skillPos;
			
			if( m_RoleData.roleSkillDatas[skillPos].Amount == SkillAmountType.SAT_TARGET_TO_ALL)
			{
				inputData.iTargetPos = -1;
			}
			
			return true;
		}
		
		return false;
	}

	
	/// <summary>
	/// Same item-then-skill shape as CheckRebornAI, aimed at a living ally under half HP.
	/// </summary>
	private bool CheckRecoverAI( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		//遍历Partner 确定是否有需要回血的Partner
		inputData.iTargetPos = GetNeedRecoveredPartnerPos();
				
		if( inputData.iTargetPos < 0)
		{
			return false;
		}
		
		inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
		
		if( IteamRecover( inputData))
		{
			return true;
		}
		
		if( SkillRecover( inputData))
		{
			return true;
		}		
		
		return false;
	}
	
	
	/// <summary>
	/// Only player roles; the target is read from playerRoleDatas at the slot CheckBadStatusAI
	/// chose. The status to cure is the first present in the fixed order ET_CHAOS, ET_POISON,
	/// ET_PALSY, ET_SLEEP, ET_SILENCE, ET_SLOW_DOWN, ET_WEAK, then MaxBadChgCharacterValueEffectID.
	/// ItemEffectMgr then maps that status to an item function.
	/// </summary>
	private bool ItemRemoveBadStatus( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		if( !m_RoleData.bIsPlayer)
		{
			return false;
		}
		
		RoleData targetRoleData = null;
		targetRoleData = m_BattleController.playerRoleDatas[inputData.iTargetPos];
		
		BattlePlayCommonDefine.eEffectType removeEffectType = BattlePlayCommonDefine.eEffectType.ET_NONE;
		if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_CHAOS))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_CHAOS;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_POISON))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_POISON;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_PALSY))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_PALSY;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SLEEP))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_SLEEP;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SILENCE))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_SILENCE;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_SLOW_DOWN;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_WEAK))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_WEAK;
		}
		else if( targetRoleData.MaxBadChgCharacterValueEffectID > 0)
		{
			removeEffectType = (BattlePlayCommonDefine.eEffectType) targetRoleData.MaxBadChgCharacterValueEffectID;
		}
		else
		{
			//没有异常状态
			return false;
		}
		
		BattlePlayCommonDefine.eItemEffectType effectType = ItemEffectMgr.Instance.GetNeedToRemoveBadEffectItemType( removeEffectType);
		
		int due = -1;		
		List<BattlePlayCommonDefine.UseItemData> useItems = PlayDataMgr.Instance.playerItems;
		
		// An item matches on the mapped function or on IET_REMOVE_ALL_NEGATIVE_STATUS. There is no
		// ranking: the last matching item in the list wins.
		foreach( BattlePlayCommonDefine.UseItemData useItemData in useItems)
		{
			if( useItemData.itemInfoTabData.Function == (int) effectType 
				|| useItemData.itemInfoTabData.Function == (int) BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_ALL_NEGATIVE_STATUS)
			{
				due = useItemData.itemInfoTabData.ID;
			}
		}
		
		if(due > 0)
		{
			inputData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_ITEM;
			inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
			inputData.iActinoID = due ;			
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Uses the same status priority as ItemRemoveBadStatus, but reads the target from the acting
	/// role's own side. The first slot is chosen whose skill contains the matching remove effect
	/// or, lacking it, contains ET_REMOVE_ALL_NEGATIVE_STATUS. For stat-change effects
	/// (IsChgCharacterBaseValueEffectType), the effect value at the current skill level must also
	/// be positive.
	/// </summary>
	private bool SkillRemoveBadStatus( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		//沉默状态
		if( m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SILENCE))
		{
			return false;
		}
		
		RoleData targetRoleData = null;
		if (m_RoleData.bIsPlayer) {
			targetRoleData = m_BattleController.playerRoleDatas[inputData.iTargetPos];
		}
		else 
		{
			targetRoleData = m_BattleController.enemyRoleDatas[inputData.iTargetPos];			
		}
		
		BattlePlayCommonDefine.eEffectType removeEffectType = BattlePlayCommonDefine.eEffectType.ET_NONE;
		if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_CHAOS))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_CHAOS;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_POISON))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_POISON;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_PALSY))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_PALSY;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SLEEP))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_SLEEP;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SILENCE))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_SILENCE;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_SLOW_DOWN;
		}
		else if( targetRoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_WEAK))
		{
			removeEffectType = BattlePlayCommonDefine.eEffectType.ET_REMOVE_WEAK;
		}
		else if( targetRoleData.MaxBadChgCharacterValueEffectID > 0)
		{
			removeEffectType = (BattlePlayCommonDefine.eEffectType) targetRoleData.MaxBadChgCharacterValueEffectID;
		}
		else
		{
			//没有异常状态
			return false;
		}
		
		int skillPos = -1;
		
		for (int i = 0; i < m_RoleData.roleSkillDatas.Length; i++) {
			
			int effectPos = RoleSkillEffectMgr.Instance.EffectPosInSkill( m_RoleData.roleSkillDatas[i], removeEffectType);
			if(  effectPos != -1)
			{
				//对应Effect类型存在
				if( !RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffectType( removeEffectType))
				{
					skillPos = i;

					break;
				}
				else
				{
					int skillLev = m_RoleData.m_CardInfo.GetSkillLevelAtPos(i);
					
					//目前只有 被眩晕  或变化 0 For 解除异常状态
					if( m_RoleData.roleSkillDatas[i].effectDatas[effectPos].getEffectValue( 0, skillLev) > 0)
					{
						skillPos = i;
						
						break;
					}
				}				
			}
			else if( RoleSkillEffectMgr.Instance.SkillHasSomeEffect( m_RoleData.roleSkillDatas[i], BattlePlayCommonDefine.eEffectType.ET_REMOVE_ALL_NEGATIVE_STATUS))
			{
				//对应Effect 没有对应异常状态的仍然可以解除
				skillPos = i;
				
				break;
			}
		}

		// The search stopped at the first qualifying slot, so if that slot is unavailable no later
		// slot is tried.
		Dictionary<int, int > availableSkills = GetAvaliableSkillDictionary();
		if(skillPos >= 0 && availableSkills.ContainsKey(skillPos))
		{
			inputData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL;
			inputData.iActinoID = skillPos;
			
			if( m_RoleData.roleSkillDatas[skillPos].Amount == SkillAmountType.SAT_TARGET_TO_ALL)
			{
				inputData.iTargetPos = -1;
			}
			
			return true;
		}
		
		return false;
	}
	
	
	
	/// <summary>
	/// Same item-then-skill shape as CheckRebornAI, aimed at the ally picked by
	/// GetNeedRemoveBadStatusPartnerPos.
	/// </summary>
	private bool CheckBadStatusAI( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		//遍历Partner 确定是否有需要解除异常状态Partner
		inputData.iTargetPos = GetNeedRemoveBadStatusPartnerPos();
				
		if( inputData.iTargetPos < 0)
		{
			return false;
		}
		
		inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
		
		if( ItemRemoveBadStatus( inputData))
		{
			return true;
		}
		
		if( SkillRemoveBadStatus( inputData))
		{
			return true;
		}		
		
		return false;
	}
	
	
	/// <summary>
	/// 救援，回血，解除异常状态
	/// </summary>
	/// <returns> whether judge End</returns>
	private bool CheckCommonAI( BattlePlayCommonDefine.RoleActCmdData inputData)
	{			
		//救援
		if( CheckRebornAI( inputData))
		{
			return true;
		}

		//回血
		if( CheckRecoverAI( inputData))
		{
			return true;
		}

		//解除异常状态
		if( CheckBadStatusAI( inputData))
		{
			return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// 检测技能的Cooldown,MP,等状态，返回可用技能
	/// </summary>
	private Dictionary< int, int > GetAvaliableSkillDictionary()
	{
		// Keys and values are both the skill slot, so the dictionary only serves as a set for
		// ContainsKey and Count. Players and every role in PvP need enough MP and a zero cooldown;
		// PvE enemies need only a zero cooldown.
		Dictionary< int, int > availableSkills = new Dictionary<int, int>();
		
		//Player 判断MP和CD
	    if( m_RoleData.bIsPlayer || PvpBattleDataProvider.IsInPvP )
		{
			for (int i = 0; i < m_RoleData.roleSkillDatas.Length; i++) {
				//Check CD and MP
				if( m_RoleData.MP >= m_RoleData.roleSkillDatas[i].MPCost && m_SkillCDRounds[i] == 0)
				{
					availableSkills.Add( i, i);
				}
			}
		}
		else //Enemy Only Check CD
		{
			for (int i = 0; i < m_RoleData.roleSkillDatas.Length; i++) {
				if( m_SkillCDRounds[i] == 0)
				{
					availableSkills.Add( i, i);
				}
			}
		}
		
		return availableSkills;
	}

	/// <summary>
	/// Silenced roles always normal-attack. Otherwise the current HP level's weights are expanded
	/// into a list of 1s (normal attack) and 2s (skill) and one entry is drawn; weights 3 and 1
	/// give a 3-in-4 chance of a normal attack. A false return (both weights zero, or no usable
	/// skill or target) lets GetCurrentAction fall back to a normal attack.
	/// </summary>
	private bool CheckAttackAI( BattlePlayCommonDefine.RoleActCmdData inputData)
	{
		//Silence状态
		if( m_RoleData.EffectExists( BattlePlayCommonDefine.eEffectType.ET_SILENCE))
		{
			//只能普通攻击
			DoNormalAttack( inputData, BattlePlayCommonDefine.eActionTargetType.AT_ENEMY);
			
			return true;
		}
		
		//获取当前HP等级 attack
		int CurHPLevel = CheckHPLevel();
		
		List< int> possibleActionResult = new List<int>();
		
		//技能集合
		List< int> skillResult = new List<int>();
		
		for (int i = 0; i < m_AIPatternData.m_AttackWeightDatas[CurHPLevel].m_NormalAttackWeight; i++) {
			possibleActionResult.Add( 1);
		}
		
		for (int i = 0; i < m_AIPatternData.m_AttackWeightDatas[CurHPLevel].m_SkillAttackWeight; i++) {
			possibleActionResult.Add( 2);
		}
		
		//防止除数为零
		if (possibleActionResult.Count <= 0) {
			return false;
		}
		
		int index = Util.GetNextRand(0 , possibleActionResult.Count);
		
		int resultValue = possibleActionResult[index];
		
		if( resultValue == 2)
		{
			Dictionary<int, int> availableSkills = GetAvaliableSkillDictionary();
			
			//无可用技能
			if(availableSkills.Count <= 0)
			{
				return false;
			}
			
			if( m_AIPatternData.m_AttackWeightDatas[CurHPLevel].m_SubSkillWeightDatas == null)
			{
				return false;
			}
						
			// Sub-skill weight entry i is treated as skill slot i, and an available slot adds
			// m_SkillWeight copies of i. Example: available slots 0 and 2 with weights 2 and 1
			// give {0, 0, 2}, so slot 0 is drawn two times in three.
			for (int i = 0; i < m_AIPatternData.m_AttackWeightDatas[CurHPLevel].m_SubSkillWeightDatas.Length; i++) {
				SubSkillWeightData skillWeightData = m_AIPatternData.m_AttackWeightDatas[CurHPLevel].m_SubSkillWeightDatas[i];

				//技能可用
				if(availableSkills.ContainsKey(i))
				{
					for (int j = 0; j < skillWeightData.m_SkillWeight; j++) {
						skillResult.Add( i);
					}
				}
			}

			//没有可用技能
			if( skillResult.Count <= 0)
			{
				return false;
			}
			
			int skillIndex = Util.GetNextRand(0 , skillResult.Count);
			int skillResultValue = skillResult[skillIndex];
			
			SkillTableData skillData = m_RoleData.roleSkillDatas[skillResultValue];
				
			//根据技能值确定技能目标 以及攻击目标
			if( skillData != null && skillData.Target == SkillTargetType.STT_TO_PARTNER)
			{
				inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;	
			}
			else 
			{
				inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
			}
			
			// eTargetType is already written at this point, so a false return leaves it changed
			// until DoNormalAttack overwrites it. Passive or missing skills are rejected here.
			if( skillData == null || skillData.SkillType != SkillTableType.active)
			{
				return false;
			}
			
			// For all-target skills the lookup runs only to confirm that at least one valid target
			// exists; the stored slot is -1.
			if( skillData.Amount == SkillAmountType.SAT_TARGET_TO_ALL)
			{
				int targetPos = FindSKillTarget( inputData.eTargetType, skillData, false);
				if( targetPos < 0)
				{
					return false;
				}
				
				inputData.iTargetPos = -1;
			}
			else
			{
				inputData.iTargetPos = FindSKillTarget( inputData.eTargetType, skillData, false);
				//没有对应的可用技能。如治疗用技能，但全部塔员满血状态
				if( inputData.iTargetPos < 0)
				{
					return false;
				}				
			}
			
			
			inputData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL;
			inputData.iActinoID = skillResultValue;

			
			// The cooldown comes from the same HP level's sub-skill entry.
			// GetAvaliableSkillDictionary then blocks the slot until ReduceSkillCDRound has
			// counted it to 0; a value of 2 blocks it for two calls.
			SubSkillWeightData subSkillWeightData = m_AIPatternData.m_AttackWeightDatas[CurHPLevel].m_SubSkillWeightDatas[skillResultValue];
			//设置技能CD
			m_SkillCDRounds[skillResultValue] = subSkillWeightData.m_SkillCDRound;			
			
			return true;
		}
		
		//resultValue == 1
		DoNormalAttack( inputData, BattlePlayCommonDefine.eActionTargetType.AT_ENEMY);		
		return true;
	}
	
	/// <summary>
	/// Fills a normal attack on the requested side. If that side has no living role it retries with
	/// AT_ENEMY, and the slot can still be -1 when that lookup also finds nobody.
	/// </summary>
	private void DoNormalAttack( BattlePlayCommonDefine.RoleActCmdData inputData, BattlePlayCommonDefine.eActionTargetType targetType)
	{
		inputData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_ATTACK;
		inputData.eTargetType = targetType;
		inputData.iTargetPos = FindAttackTarget( targetType);
				
		if( inputData.iTargetPos == -1)
		{
			//普通攻击默认为攻击敌人Partner
			inputData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
			inputData.iTargetPos = FindAttackTarget(BattlePlayCommonDefine.eActionTargetType.AT_ENEMY);
		}
	}
}
