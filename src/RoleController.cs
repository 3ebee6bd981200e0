/*
 * Drives one combat character: it places and textures the role, runs its commands as HOTween moves
 * and Animator states, works out the damage it takes as a target, and plays that damage out across
 * the attacker's hit events. Most steps check myBattleController first and otherwise use
 * myMapPlayController; in map play the object moved and hidden is the parent of m_ParentTransform.
 * A strike runs in order: the attacker's ShowNearAttackEffect or ShowSkillAttackEffect makes each
 * target fill its m_BeAttackedValue and m_MissAtk through a Calculate method, each hit event
 * applies a share of that value, and the final hit checks death and calls TargetCompleted. The
 * ar-prefixed methods resolve the same results at once for the arena, with messages switched off.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BattlePlayCommonDefine;
using Holoville.HOTween;
public class RoleController : MonoBehaviour
{
	
	/// <summary>
	/// Names of the three effects this class spawns itself: the death burst in Die, the dust trail
	/// when running toward a target, and the shield sprite created on first use.
	/// </summary>
	private static readonly string deathEffectName = "S3_Death01";
	private static readonly string runDustEffectName = "RunDust2";
	private static readonly string shieldEffectName = "Shield";
	/// <summary>
	/// Public list of the effect names that role actions create, joining EffectManager's own names
	/// with the three local ones; readonly fixes only the array reference, so its entries can still
	/// be changed.
	/// </summary>
	public static readonly string[] requiredEffects = {
		EffectManager.jumpRewardEffectName,
		EffectManager.hitMsgEffectName,
		EffectManager.gotEffectMsgEffectName,
		EffectManager.soundWordEffectName,
		EffectManager.lastHitSoundWordEffectName,
		deathEffectName,
		runDustEffectName,
		shieldEffectName
	};

	/// <summary>
	/// One context is set up per role: SetRoleData fills the battle controller and data provider,
	/// SetRoleDataForMapPlay fills the map controller, and later branches test myBattleController
	/// for null to choose.
	/// </summary>
	private BattleController myBattleController= null;
	private IBattleDataProvider battleDataProvider= null;
	private MapPlayController myMapPlayController = null;

	/// <summary>
	/// Stats and state of this character, set by one of the SetRoleData methods; almost every
	/// method reads it without a null check, so setup must come first.
	/// </summary>
	public RoleData m_RoleData = null;
	/// <summary>
	/// Skill chosen by the last skill or mercenary-skill command; movement, cut-in, animation names
	/// and hit messages all read it until the next skill command replaces it.
	/// </summary>
	private SkillTableData m_CurrentSkillData= null;
	private BattlePlayCommonDefine.UseItemData m_CurrentUseItemData = null;
	
	private RoleCameraController m_RoleCameraController= null;
	
	private Animator m_Animator = null;
	private GameObject m_ShieldEffect = null;
	/// <summary>
	/// Set when RunToReadyPosition finishes and by cut-in skills; it decides whether a skill must
	/// move first and how long GoBack takes, and ResetRole clears it.
	/// </summary>
	private bool hadMovedToReadyPos= false;
	/// <summary>
	/// Hit events still expected from the current attack animation; ShowNearAttackEffect or
	/// ShowSkillAttackEffect sets it, each hit lowers it, and the hit that brings it to 0 is the
	/// final one.
	/// </summary>
	private int m_TotalHit=0;
	/// <summary>
	/// Hits this role has taken; the value mod 2 and mod 3 pick the group numbers passed to the
	/// sound-word and hit-popup effects.
	/// </summary>
	private int m_TotalBeHitted=0;
	/// <summary>
	/// HP already applied during the current attack; the final hit applies m_BeAttackedValue minus
	/// this sum, so rounding of the earlier parts never changes the total.
	/// </summary>
	private int m_TotalHurtVal=0;
	/// <summary>
	/// Percentage of the current attack already applied, kept within 0..100 and reset to 0 by the
	/// final hit.
	/// </summary>
	private float m_TotalHitPercentage = 0;
	/// <summary>
	/// Result of the last Calculate call with this role as target: positive is damage, negative is
	/// healing, 0 on a miss.
	/// </summary>
	public int m_BeAttackedValue { get; private set; }

	/// <summary>
	/// Critical flag from CriChance; it doubles the value after all other steps and is returned by
	/// BeAttacked and BeSkillAttacked so the attacker can run CriticalHurtEffect.
	/// </summary>
	private bool m_IsExplosiveAtk = false;
	/// <summary>
	/// Set by Dodge or by a skill whose every effect was resisted; while set, the hit methods show
	/// MISS and change no HP.
	/// </summary>
	public bool m_MissAtk = false;
	/// <summary>
	/// Targets of this role's current action, refilled at the start of each action; a protector can
	/// replace the single entry during damage calculation, and the hit events read the list
	/// afterwards.
	/// </summary>
	private List<GameObject> m_currentTargets = new List<GameObject>();

	private StatusMgr m_StatusMgr = null;
    /// <summary>
    /// Attacker of the last calculation against this role, null when no attacking role exists; used
    /// for BeAttacked's message and tested in OnActionCompleted.
    /// </summary>
    public RoleData m_attackerData = null;
	/// <summary>
	/// 近身攻击下，角色1m可以攻击多远
	/// </summary>
	public float nearAttackDistance = 80f;
	/// <summary>
	/// Parent of this object, cached in Awake; it is the transform that gets moved, flipped and
	/// handed to the static events.
	/// </summary>
	private Transform m_ParentTransform= null;
	
	/// <summary>
	/// 被攻击时，抖动距离有多远
	/// </summary>
	public float beAttackedShakeDistance= 30;
	/// <summary>
	/// 使用技能时 移动距离
	/// </summary>
	public float useSkillDistance= 100;
	/// <summary>
	/// Cut-in presenter taken from whichever controller set up the role; ShowSkill subscribes to
	/// its events.
	/// </summary>
	private CutinEffectBehavior cutinEffect= null;
	
	/// <summary>
	/// 跑布满 移动镜头游戏角色的距离
	/// </summary>
	private float cameraTracePlayerShiftPos = 75;
	/// <summary>
	/// Level of the current skill: 1 unless the card's skill level table has an entry at the
	/// skill's index.
	/// </summary>
	private int currentSkillLevel= 1;
	/// <summary>
	/// Sum of m_BeAttackedValue over all targets of the current skill, used in the single summary
	/// line of a multi-target final hit.
	/// </summary>
	private int currentSkillHurtTotalResultValue = 0;
	
	/// <summary>
	/// Supplies enemy commands through GetCurrentAction; initialised in SetRoleData and advanced in
	/// OnActionCompleted.
	/// </summary>
	public RoleAIManager m_RoleAIMgr = new RoleAIManager();

    /// <summary>
    /// False only while an arena calculation runs; then shield updates and status redraws are
    /// skipped and skill effects go through arCommonEffect, which writes no messages.
    /// </summary>
    private bool m_updateStatusMsg = true;

    /// <summary>
    /// Sound-word style, re-rolled in ResetCalculateResults so every hit of one attack shares a
    /// style.
    /// </summary>
    private int currentSoundWordKind = 1;

	/// <summary>
	/// Static events shared by every role; each passes the parent object of the role that raised
	/// it.
	/// </summary>
	public static event DelegateDefine.DelegatGameObjReturnVoid OnRoleRunToBattlePosCompleted;
	public static event DelegateDefine.DelegatGameObjReturnVoid OnRoleClicked;
	public static event DelegateDefine.DelegatGameObjReturnVoid OnRoleRunToReadyPosCompleted;

	void Start(){
		// A click on this object is forwarded as OnRoleClicked with the parent object, not this
		// one.
		UIEventListener.Get(this.gameObject).onClick = RoleClicked;
	}
	
	void Awake(){
		// Both cached values are used later without null checks, so this object needs an Animator
		// and a parent.
		m_Animator = GetComponent<Animator>();
		m_ParentTransform = this.transform.parent;
	}
	
	private void RoleClicked(GameObject obj){
		if(null!=OnRoleClicked){
			OnRoleClicked(m_ParentTransform.gameObject);
		}
	}
	
	public void Flip(){
		// Negating the parent's x scale mirrors the whole role, status included; two calls restore
		// the original facing.
		Vector3 needToFlip = m_ParentTransform.localScale;
		needToFlip.x *= -1;
		m_ParentTransform.localScale = needToFlip;
		
		if(null!=m_StatusMgr){
			m_StatusMgr.Flip ();
		}
	}
	
	/// <summary>
	/// Unlike Flip, this sets the sign of the x scale directly, so repeating a call with the same
	/// flag changes nothing.
	/// </summary>
	public void faceTo(bool isRight){
		Vector3 needToFlip = m_ParentTransform.localScale;
		if(isRight){
			needToFlip.x = Mathf.Abs(needToFlip.x);
		}else{
			needToFlip.x = -Mathf.Abs(needToFlip.x);
		}
		m_ParentTransform.localScale = needToFlip;
		
		if(null!=m_StatusMgr){
			m_StatusMgr.faceTo(isRight);
		}
	}

	public void ShowStatus(){
		if (null != m_StatusMgr) {
			m_StatusMgr.Show();
		}
	}

	public void HideStatus(){
		if (null != m_StatusMgr) {
			m_StatusMgr.Hide();
		}
	}
	/// <summary>
	/// Places the arrow 60 to the right and 140 above the role at z -1, using the parent's local
	/// position as the reference.
	/// </summary>
	public void AttachArrow(GameObject arrow){
		Vector3 pointerOri = m_ParentTransform.localPosition;
		pointerOri.x += 60;
		pointerOri.y += 140;
		pointerOri.z = -1.0f;
		arrow.transform.localPosition = pointerOri;
	}
	
	/// <summary>
	/// 设置角色的数据
	/// </summary>
	/// <param name="data">并将其放置到指定位置</param>
	public void SetRoleData(RoleData data, BattleController controller, IBattleDataProvider provider, StatusMgr mgr){
		// Battle setup; controller and provider are used without checks below, so both must be
		// non-null. The status redraw is deferred one frame through App.runAtNextFrame.
		m_RoleData = data;
		myBattleController= controller;
		battleDataProvider= provider;
		m_StatusMgr = mgr;
		if(null!=m_StatusMgr){
			m_StatusMgr.AttachEffects(m_RoleData.m_MyEffects);
			App.runAtNextFrame(()=> {
				m_StatusMgr.ReDrawCurrentStatus();
			});
		}
		
		// Bosses are enlarged on this object's transform, so moves and flips on the parent keep
		// working unchanged.
		if(data.isBoss){
			transform.localScale = transform.localScale * 1.35f;
		}
		
		CardData cdata = data.m_CardInfo.data;
		if (cdata == null) {
			Util.LogError("no card data of role " + data.m_CardInfo.ID);
		} else {
			string roleInstanceName = cdata.RoleInstanceName;
			Texture2D roleTexture = provider.getRoleTexture(roleInstanceName, cdata.RoleTextureName);
			if(null==roleTexture){
				Util.LogError("could not found role texture " + roleInstanceName + " / " + cdata.RoleTextureName);
			}
				
			// Only skinned meshes whose names contain the instance name, ignoring case, get the
			// texture; num counts matches, so the error is logged only for mismatching meshes met
			// before the first match.
			SkinnedMeshRenderer[] dmr = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			int num = 0;
			foreach (SkinnedMeshRenderer skinmesh in dmr) {
				if (!skinmesh.name.ToLower().Contains(roleInstanceName.ToLower())) {
					if (num == 0) {
						Util.LogError("Can not find correct role name=" + roleInstanceName);
					}
					continue;
				}
				
				// Reading Renderer.material gives this renderer its own material instance, so the
				// texture change stays with this role.
				Material material = skinmesh.material;
				material.mainTexture = roleTexture;
				num++;
			}
		}
			
		m_RoleCameraController = myBattleController.roleCamera;
		cutinEffect = myBattleController.cutInEffect;
		
		// Players start on their battle position; enemies are mirrored and start 400 units to the
		// right of it, from where RunToBattlePosition tweens them in.
		if (m_RoleData.bIsPlayer) {
			Vector3 localPosition = m_RoleData.m_BattlePosition;
			m_ParentTransform.localPosition = localPosition;
		} else {
			Flip();
			
			Vector3 localpos = m_RoleData.m_BattlePosition;
			localpos.x += 400;
			m_ParentTransform.localPosition = localpos;
		}
		
		// The AI manager needs the controller and the role data set above.
		m_RoleAIMgr.Init(myBattleController, m_RoleData);
	}
	
	/// <summary>
	/// 设置角色的数据
	/// </summary>
	/// <param name="data">并将其放置到指定位置</param>
	public void SetRoleDataForMapPlay(RoleData data, MapPlayController controller, StatusMgr mgr){
		// Map-play setup: no texture, placement or AI setup, and battleDataProvider stays null, so
		// sound and sprite lookups later take their AssetLoader or map-provider branches.
		m_RoleData = data;
		myMapPlayController = controller;
		m_RoleCameraController = myMapPlayController.roleCameraController;
		cutinEffect = myMapPlayController.cutInEffect;
		m_StatusMgr = mgr;
		if(null!=m_StatusMgr){
			m_StatusMgr.AttachEffects(m_RoleData.m_MyEffects);
			App.runAtNextFrame(()=> {
				m_StatusMgr.ReDrawCurrentStatus();
			});
		}
	}
	
	
	/// <summary>
	/// 更新盾牌图标
	/// </summary>
	private void UpdateShieldIcon(){
        if (!m_updateStatusMsg)
        {
            return;
        }
		// Counts shield reasons, one for defending and one for the back line. Example: a defending
		// back-line role gets 2 and a yellow shield, one reason gives white, none hides it.
		int attackTargetType = 0;
		if(m_RoleData.m_InDefence){
			attackTargetType ++;
		}
		if(m_RoleData.m_IsBackLine){
			attackTargetType ++;
		}		
		if(attackTargetType>0){
			GameObject shield = EnableShieldEffect();
			SpriteRenderer myImage = shield.GetComponent<SpriteRenderer>();
			if(1==attackTargetType){
                myImage.color = Color.white;
			}else{
                myImage.color = Color.yellow;
			}
		}else{
			DisableShieldEffect();
		}
	}
	
	private GameObject EnableShieldEffect(){
		// Created once under roleRoot on first use and reused afterwards, mirrored for enemies; it
		// needs myBattleController, so shields exist only in battle.
		if(null==m_ShieldEffect){
			m_ShieldEffect = EffectManager.CreateEffectShiftByLocal(shieldEffectName, myBattleController.roleRoot, m_ParentTransform.gameObject, !m_RoleData.bIsPlayer);
		}
		m_ShieldEffect.SetActive(true);
		return m_ShieldEffect;
	}
	
	public void DisableShieldEffect(){
		if(null!=m_ShieldEffect){
			m_ShieldEffect.SetActive(false);
		}
	}
	
	/// <summary>
	/// 更新后排属性
	/// </summary>
	public void UpdateBackLine(){
		if(null!= m_RoleData){
			// The flag is written only for back-line slots, true while the side has a tank; a
			// front-line role keeps its previous value until ResetRole clears it.
			if(myBattleController.InBackLine(m_RoleData.m_RolePos)){
				if(myBattleController.HasTank(m_RoleData.bIsPlayer)){
					m_RoleData.m_IsBackLine = true;
				}else{
					m_RoleData.m_IsBackLine = false;
				}
			}
			UpdateShieldIcon();
		}
	}
	
	/// <summary>
	/// 重置某角色
	/// </summary>
	public void ResetRole()
	{
		// Clears per-round position state; DieAction also calls this, so a dead role loses its
		// defence flag and shield.
		hadMovedToReadyPos = false;
		if(null!= m_RoleData){
			m_RoleData.m_InDefence = false;
			m_RoleData.m_IsBackLine = false;
		}
		DisableShieldEffect();
	}
	
	/// <summary>
	/// AI行动
	/// </summary>
	public void StartAI(){
		// Enemy turn: takes the AI's chosen command and runs it like any other command; with no
		// command the turn is logged and nothing happens.
		RoleActCmdData cmdData = m_RoleAIMgr.GetCurrentAction();
		if(null==cmdData){
            Debug.LogError("AI Can't do anything!");
			return;
		}
		
		DoCmdAction(cmdData);
	}
	
	public bool EffectProcess(){
		bool isTargetDead = false;
		// Poison ticks once per call; the popup gets the raw value while HP and the message use it
		// rounded away from zero, so 12.5 removes 13.
		EffectInfo eff = m_RoleData.GetEffectInfo(eEffectType.ET_POISON);
		if(eff!=null){
			if(myBattleController!=null){
				GameObject hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
				HitMsgController hitMsgCtrl = hitMsg.GetComponent<HitMsgController>();
				hitMsgCtrl.ShowPosionHurt(-eff.hurtValue);
				
				int poisonHurtVal = (int)System.Math.Round((double)eff.hurtValue, MidpointRounding.AwayFromZero);
				string poisonHurtTxt = string.Format(GlobalString.Msg_PoisonHurt,m_RoleData.Name,poisonHurtVal);
				myBattleController.battleUIController.SetCurrentMessage(poisonHurtTxt);
				int currentHP = myBattleController.AddHP(m_RoleData, -(int)System.Math.Round((double)eff.hurtValue, MidpointRounding.AwayFromZero), false, true); //displayed already, don't need AddHp to show it
				// AddHP returns the resulting HP; at 0 or below the role dies through Die(false),
				// which hides it at once and skips TargetCompleted.
				if(currentHP <= 0){
					poisonHurtTxt = string.Format(GlobalString.Msg_PoisonDie,m_RoleData.Name);
					myBattleController.battleUIController.AddCurrentMessage(poisonHurtTxt);
					
					Die(false);
					isTargetDead = true;
				}
			}else{
				GameObject hitMsg = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
				HitMsgController hitMsgCtrl = hitMsg.GetComponent<HitMsgController>();
				hitMsgCtrl.ShowPosionHurt(-eff.hurtValue);
				
				int poisonHurtVal = (int)System.Math.Round((double)eff.hurtValue, MidpointRounding.AwayFromZero);
				// Map play changes HP directly and sets it to 0 only when the role dies.
				m_RoleData.HP = m_RoleData.HP - poisonHurtVal;
				string poisonHurtTxt = string.Format(GlobalString.Msg_PoisonHurt,m_RoleData.Name,poisonHurtVal);
				myMapPlayController.myMapPlayUIController.SetCurrentMessage(poisonHurtTxt);
				if(m_RoleData.HP <= 0){
					
					poisonHurtTxt = string.Format(GlobalString.Msg_PoisonDie,m_RoleData.Name);
					myMapPlayController.myMapPlayUIController.AddCurrentMessage(poisonHurtTxt);
					
					m_RoleData.HP = 0;
					Die(false);
					isTargetDead = true;
				}
			}
		}
		
		return isTargetDead;
	}
	
	public void CheckNeedToRemoveEffects(){
		// Expired effects are dropped from the data first, then the status icons are redrawn from
		// what remains.
		this.m_RoleData.CheckNeedToRemoveEffects();
		if(null!=m_StatusMgr){
			m_StatusMgr.ReDrawCurrentStatus();
		}
	}
	
	
	/// <summary>
	/// 角色行动
	/// </summary>
	public void DoCmdAction(RoleActCmdData cmdData){

		// Clears the message line first, so IsCurrentMsgEmpty reports a first message for this
		// action's texts.
		if(myBattleController!=null){
			myBattleController.battleUIController.ClearCurrentMessage();
		}else{
			myMapPlayController.myMapPlayUIController.ClearCurrentMessage();
		}
		switch(cmdData.eActionCmd){
		case eRoleActionCommands.RAC_ATTACK:
			// Near attacks use myBattleController without a check, so they run only in battle; a
			// null target is logged in NearAttack and nothing moves.
			GameObject normalAttackTarget = myBattleController.GetMyTarget(m_RoleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);

			NearAttack(normalAttackTarget);
			break;
		case eRoleActionCommands.RAC_DEFENCE:
			// The flag is set on this role's own data.
			m_RoleData.m_InDefence = true;
			
			// A defence hits no target, so it lowers the same counter that TargetCompleted lowers
			// for each hit target.
			myBattleController.allBattleStates[(int)BattleSystemFSMManager.eBattleFlowState.FCTION_MSG].GetComponent<BattleRoleActionState>().TotalNeedTargets--;
			GoBackAndDefence();

            myBattleController.battleUIController.SetCurrentMessage(string.Format(GlobalString.Msg_Defence, m_RoleData.Name));
			break;
		case eRoleActionCommands.RAC_USE_SKILL:
		case eRoleActionCommands.RAC_USE_MERCENARY_SKILL:
			// iActinoID indexes both the skill list and the card's skill level table; an index
			// outside the level table keeps level 1.
			m_CurrentSkillData = m_RoleData.roleSkillDatas[cmdData.iActinoID];
			if(null==m_CurrentSkillData){
				Debug.Log("cmdData.iActinoID=" + cmdData.iActinoID);
			}
			currentSkillLevel = 1;

			int[] allSkillLevels = m_RoleData.m_CardInfo.GetSkillLevel();
			if(cmdData.iActinoID>=0 && cmdData.iActinoID < allSkillLevels.Length){
				currentSkillLevel = allSkillLevels[cmdData.iActinoID];
			}
			
			GameObject[] normalSkillTargets = null;
			// Target position -1 means all valid targets; the all-roles effect message is written
			// now, before any movement, and ShowSkillMsgForOneRole later skips such to-all skills.
			if(cmdData.iTargetPos==-1){
				if(myBattleController!=null){
					normalSkillTargets = myBattleController.GetMyAllTargets(m_RoleData.bIsPlayer, cmdData.eTargetType, m_CurrentSkillData);
				}else{
					normalSkillTargets = myMapPlayController.GetMyAllTargets(m_RoleData.bIsPlayer, cmdData.eTargetType, m_CurrentSkillData);
				}
				ShowSkillMsgForAllRoles();
				
			} else {
				normalSkillTargets = new GameObject[1];
				if(myBattleController!=null){
					normalSkillTargets[0] = myBattleController.GetMyTarget(m_RoleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
				}else{
					normalSkillTargets[0] = myMapPlayController.GetMyTarget(m_RoleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
				}
			}
			if(null==normalSkillTargets){
				Debug.Log("allTargets is null, Use Skill skill id=" + m_CurrentSkillData.ID);
			}
			// Mercenary skills set a 720 step; the field keeps that value for this role's later
			// skills.
			if(cmdData.eActionCmd== eRoleActionCommands.RAC_USE_MERCENARY_SKILL){ 
				this.useSkillDistance = 720f;
			}
			UseSkill(normalSkillTargets);
			break;
		case eRoleActionCommands.RAC_USE_ITEM:
			GameObject targetFriend = null;
			if(myBattleController!=null){
				targetFriend = myBattleController.GetMyTarget(m_RoleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
			}else{
				targetFriend = myMapPlayController.GetMyTarget(m_RoleData.bIsPlayer, cmdData.eTargetType, cmdData.iTargetPos);
			}

			// The item record is looked up by the command's id; UseItem then applies it to the
			// chosen friend.
			m_CurrentUseItemData = PlayDataMgr.Instance.GetUseItemDataByID(cmdData.iActinoID);
			UseItem(targetFriend);
			break;
		default:
			break;
		}
	}
	
	
	/// <summary>
	/// 移动到战斗位置
	/// </summary>
	public void RunToBattlePosition(){

		// Runs for 0.5 s to m_BattlePosition, then idles and raises OnRoleRunToBattlePosCompleted.
		m_Animator.Play("RUN");
		
		TweenParms parms = new TweenParms().OnComplete(OnRunToBattleBattlePositionCompleted).Prop("localPosition",m_RoleData.m_BattlePosition);
		HOTween.To(m_ParentTransform, 0.5f, parms);
	}
	
	
	private void OnRunToBattleBattlePositionCompleted(){
		m_Animator.Play("IDLE");
		
		if(null!=OnRoleRunToBattlePosCompleted){
			OnRoleRunToBattlePosCompleted(m_ParentTransform.gameObject);
		}
			
	}
	
	
	/// <summary>
	/// 移动到准备位置
	/// </summary>
	public void RunToReadyPosition(){

		m_Animator.Play("RUN");
		// The ready spot keeps y and z and sets x to -80 for players, 80 for enemies; a player
		// also pans the camera 75 units over 0.3 s.
		Vector3 readyPosition = m_ParentTransform.localPosition;
		if(m_RoleData.bIsPlayer){
			readyPosition.x = -80f;
			Vector3 cameraPos= new Vector3(cameraTracePlayerShiftPos,0,0);
			m_RoleCameraController.MoveToPosition(cameraPos, EaseType.EaseOutBack, 0.3f);
		}else{
			readyPosition.x = 80f;
		}
		TweenParms parms = new TweenParms().OnComplete(OnRunToReadyPosCompleted).Prop("localPosition",readyPosition);
		HOTween.To(m_ParentTransform, 0.3f, parms);
	}
	
	
	private void OnRunToReadyPosCompleted(){
		hadMovedToReadyPos= true;
		m_Animator.Play("IDLE");

		if(null!=OnRoleRunToReadyPosCompleted){
			OnRoleRunToReadyPosCompleted(m_ParentTransform.gameObject);
		}
	}

	
	#region 计算伤害
	
	/// <summary>
	/// Critical chance is attacker Cri minus defender resistance, clamped to 0..100, and a critical
	/// needs the roll from Util.GetNextRand(1,101) to be strictly below it. Example: Cri 40,
	/// resistance 15 gives 25, so rolls under 25 crit. Unlike Dodge, effect bonuses are not added;
	/// with no attacker data Cri counts as 0.
	/// </summary>
	private void CriChance(RoleData attackerData){
		
		int attackerCri=0;
		if(attackerData!=null){
			attackerCri = attackerData.m_CardInfo.TotalValues.iCri;
		}
		
		int defensorCirResistance = m_RoleData.m_CardInfo.TotalValues.iCirResistance; 
		
		
		int criChance = attackerCri - defensorCirResistance;
		if(criChance < 0){
			criChance = 0;
		}else if(criChance > 100){
			criChance = 100;
		}
		
		int rndNum= Util.GetNextRand(1,101);
		if(rndNum < criChance){
			m_IsExplosiveAtk = true;
		}else{
			m_IsExplosiveAtk = false;
		}
		
	}

    /// <summary>
    /// Clears per-attack state before each calculation; m_BeAttackedValue is not cleared here.
    /// Unity's int Random.Range excludes its upper bound, hence the +1 to allow maxKindNo.
    /// </summary>
    private void ResetCalculateResults()
    {
        this.m_TotalHurtVal = 0;
        this.m_TotalHitPercentage = 0f;
        this.m_IsExplosiveAtk = false;
        this.m_MissAtk = false;
        this.m_TotalBeHitted = 0;
        int minKindNo = SoundWordEffect.minKindNo;
        int maxKindNo = SoundWordEffect.maxKindNo + 1;
        currentSoundWordKind = UnityEngine.Random.Range(minKindNo, maxKindNo);
    }

    private void CheckRemoveSleepEffect()
    {
        // Damage wakes a sleeping role; the icon is redrawn only outside arena calculations.
        if (this.m_RoleData.EffectExists(eEffectType.ET_SLEEP))
        {
            this.m_RoleData.RemoveEffect(EffectIDDefine.SLEEP);
            if (this.m_updateStatusMsg && null != this.m_StatusMgr)
            {
                this.m_StatusMgr.ReDrawCurrentStatus();
            }
        }
    }

    public List<GameObject> CurrentTargets
    {
		get { return this.m_currentTargets; }
	}

	
	/// <summary>
	/// Picks the ally, other than this role, that has a protect effect and the highest HP; HP must
	/// exceed 0 because maxHp starts at 0, and ties keep the earlier slot. Returns null in map
	/// play.
	/// </summary>
	private GameObject getProtector() {
		
		if (null == myBattleController) {
			return null;
		}
		
		GameObject[] roles;
		if (m_RoleData.bIsPlayer) {
			roles = myBattleController.playerRoles;
		} else {
			roles = myBattleController.enemyRoles;
		}
		
		int maxHp = 0;
		GameObject found = null;
		
		for (int idx = 0; idx < roles.Length; idx++) {
			if (null != roles[idx]) {
				GameObject oneRole = roles[idx];
				RoleSettings oneSetting = oneRole.GetComponent<RoleSettings>();
				
				RoleController controller = oneSetting.myRoleController;
				RoleData data = controller.m_RoleData;
				
				if (this == controller) {
					continue;
				}
				
				if (data.ProtectEffects.Count > 0 && data.HP > maxHp) {
					found = oneRole;
					maxHp = data.HP;
				}
			}
		}
		
		return found;
		
	}

	/// <summary>
	/// Runs on the target with the attacker; fills m_BeAttackedValue, m_MissAtk and
	/// m_IsExplosiveAtk and returns the controller that actually takes the hit, which is the
	/// protector when one steps in.
	/// </summary>
	public RoleController CalculateNearAttackHurt(RoleController attackerRole, bool isProtect = false)
	{
		RoleData attackerData = attackerRole.m_RoleData;
		ResetCalculateResults();
		m_attackerData = attackerData;
		
		// A protector always takes the hit: isProtect skips the dodge roll, the defence and
		// back-line halving, and any further redirection, which also ends the recursion.
		if (isProtect) {
			this.m_MissAtk = false;
		} else {
			Dodge(attackerData);
		}
		
		if (this.m_MissAtk) {
			m_BeAttackedValue = 0;
			
		} else {
			// Redirection happens only for single-target attacks; the attacker's target list is
			// replaced so the later hit events strike the protector, and the protector copies the
			// message flag so arena calculations stay silent.
			if (null != attackerRole && !isProtect && 1 == attackerRole.CurrentTargets.Count) {
				GameObject protector = getProtector();
				
				if (null != protector) {
					attackerRole.CurrentTargets.Clear();
					attackerRole.CurrentTargets.Add(protector);
					
					RoleSettings setting = protector.GetComponent<RoleSettings>();
					RoleController role = setting.myRoleController;
					role.m_updateStatusMsg = m_updateStatusMsg;
					return role.CalculateNearAttackHurt(attackerRole, true);
				}
			}
			
			CheckRemoveSleepEffect();
			CriChance(attackerData);

			// Base damage is STR × (1 + (ArmorBreak − AC) / 100) × restraint. Example: STR 200,
			// break 10, AC 30, restraint 1 gives 200 × 0.8 = 160. Negative break counts as 0, and
			// any result below 10 is raised to 10.
			float STR = attackerData.m_CardInfo.TotalValues.Str + attackerData.TotalEffectValues.Str;
			float breakValue = attackerData.m_CardInfo.TotalValues.ArmorBreak + attackerData.TotalEffectValues.ArmorBreak;
			if(breakValue<0){
				breakValue = 0.0f;
			}

			float defensorAcValue = m_RoleData.m_CardInfo.TotalValues.AC + m_RoleData.TotalEffectValues.AC;
			float ac = breakValue - defensorAcValue;
			float restraintIntensity = RoleSkillEffectMgr.Instance.GetRestraintIntensity(attackerData, m_RoleData);
			
			m_BeAttackedValue = (int)System.Math.Round( STR * (1f + ac/100f) * restraintIntensity, MidpointRounding.AwayFromZero);

			//为了配合伤害界面显示问题，将之前的1~9，修改为最小伤害10
			m_BeAttackedValue = System.Math.Max(m_BeAttackedValue, 10);
			
			if(isProtect){
				//do nothing
			}else{
				if (m_RoleData.m_InDefence){
					// Each halving uses Math.Round's default banker's rounding: 45 becomes 22, 47
					// becomes 24; a defending back-line role takes about a quarter.
					m_BeAttackedValue = (int)System.Math.Round(m_BeAttackedValue*0.5f);
				}
				
				if(m_RoleData.m_IsBackLine){
					m_BeAttackedValue = (int)System.Math.Round(m_BeAttackedValue*0.5f);
				}
			}
			
			// Level scaling comes after the halvings and floors the value at 10, so a critical
			// doubling always deals at least 20.
			ComputeLevelDifference(attackerData);
						
			if(m_IsExplosiveAtk){
				m_BeAttackedValue = m_BeAttackedValue*2;
			}
		}
		
		// AP gain is recorded only when an attacking role exists.
		if (attackerData != null) {
			SetApContribution();
		}
		
		return this;
	}
	/// <summary>
	/// Skill counterpart of CalculateNearAttackHurt; attackerRole may be null. In that case in PvP,
	/// inputAtkValue is scaled by a table rate in percent, so a rate of 80 keeps 80 percent.
	/// </summary>
	public RoleController CalculateSkillAttackHurt(RoleController attackerRole, SkillTableData attackerSkillData, int skillLv, float inputAtkValue, bool isProtect = false)
	{
		RoleData attackerData = null;
		if (null != attackerRole) {
			attackerData = attackerRole.m_RoleData;
		}
        ResetCalculateResults();

        if (null == attackerData && PvpBattleDataProvider.IsInPvP)
        {
            inputAtkValue *= DataStore.GetConstantTabData((int)GlobalConstant.PVP_ENEMY_ATK_VALUE_RATE) / 100.0f;
        }

		m_attackerData = attackerData;
		if (isProtect) {
			this.m_MissAtk = false;
		} else {
			// Only skills judged bad for the target can be dodged; the others always land.
			if(RoleSkillEffectMgr.Instance.SkillIsBadToTarget(attackerSkillData)){
				Dodge(attackerData);
			}
		}
		
		if(this.m_MissAtk){
			m_BeAttackedValue = 0 ;

		}else{
			// Same single-target redirection to a protector as in the near-attack calculation.
			if (null != attackerRole && !isProtect && 1 == attackerRole.CurrentTargets.Count) {
				GameObject protector = getProtector();
				
				if (null != protector) {
					attackerRole.CurrentTargets.Clear();
					attackerRole.CurrentTargets.Add(protector);
					
					RoleSettings setting = protector.GetComponent<RoleSettings>();
					RoleController role = setting.myRoleController;
					role.m_updateStatusMsg = m_updateStatusMsg;
					return role.CalculateSkillAttackHurt(attackerRole, attackerSkillData, skillLv, inputAtkValue, true);
				}
			}
			// A critical is rolled only for skills with a hurt effect; other skills keep the false
			// set in ResetCalculateResults.
			if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(attackerSkillData, eEffectType.ET_HURT)){
				CriChance(attackerData);
			}
			// Body and magic skills compute the value; support and debuff kinds do not change
			// m_BeAttackedValue here.
			switch(attackerSkillData.SkillKind){
			case SkillKindType.SKT_BODY_SKILL:
				BodySkill(attackerData, attackerSkillData, skillLv, inputAtkValue);
				break;
			case SkillKindType.SKT_MAGIC_SKILL:
				MagicSkill(attackerData, attackerSkillData, skillLv, inputAtkValue);
				break;
			case SkillKindType.SKT_SUPPORT_SKILL:
				//nothing to do
				break;
			case SkillKindType.SKT_DEBUFF_SKILL:
				//nothing to do
				break;
			}
			
			if(isProtect){
				//do nothing
			}else{
				// Halving applies only to positive damage; heals pass unchanged.
				if (this.m_BeAttackedValue > 0 && m_RoleData.m_InDefence) {
					this.m_BeAttackedValue = (int)System.Math.Round(m_BeAttackedValue*0.5f);
				}
				
				if (this.m_BeAttackedValue > 0 && this.m_RoleData.m_IsBackLine){
					this.m_BeAttackedValue = (int)System.Math.Round(m_BeAttackedValue*0.5f);
				}
			}

			// Level scaling and the critical doubling follow, as for near attacks;
			// ComputeLevelDifference returns at once for negative values.
			ComputeLevelDifference(attackerData);
			if (m_IsExplosiveAtk) {
				this.m_BeAttackedValue = m_BeAttackedValue*2;
			}

		}

		
		if(attackerData!=null){
			SetApContribution();
		}

		return this;
	}
	
	
    /// <summary>
    /// Resets the target's AP gain, then in battle sets the maximum AP it may gain from the damage
    /// through HpToAp; healing and map play leave both at 0.
    /// </summary>
    private void SetApContribution()
    {
        m_RoleData.m_MaxGetAp = 0;
        m_RoleData.m_CurrentGetAp = 0;
        if (null != this.myBattleController)
        {
            if (m_BeAttackedValue >= 0)
            {
                m_RoleData.m_MaxGetAp = this.myBattleController.HpToAp(this.m_BeAttackedValue, this.m_RoleData.MaxHP, this.m_RoleData.bIsPlayer);
            }
        }
    }
	
    /// <summary>
    /// Scales damage by the level gap unless a rule passes it through: PvP, a role-less attack
    /// while the player's level exceeds the defender's, a player attacker above the defender, or an
    /// enemy attacker below it. Negative values return unchanged; every other result ends at least
    /// 10.
    /// </summary>
    private void ComputeLevelDifference(RoleData attackerData)
    {

        if (this.m_BeAttackedValue < 0)
            return;

        bool overwriteData = (null == attackerData);

        int output = 0;

        if (PvpBattleDataProvider.IsInPvP)
        {
            output = this.m_BeAttackedValue;
        }
        else
        if (overwriteData && DataStore.player.Level > m_RoleData.m_CardInfo.Lv)
        {
            output = this.m_BeAttackedValue;
        }
        else
        if (!overwriteData && attackerData.bIsPlayer && attackerData.m_CardInfo.Lv > m_RoleData.m_CardInfo.Lv)
        {
            output = this.m_BeAttackedValue;
        }
        else
        if (!overwriteData && !attackerData.bIsPlayer && attackerData.m_CardInfo.Lv < m_RoleData.m_CardInfo.Lv)
        {
            output = this.m_BeAttackedValue;
        }
        else
        {

            int attackerLevel = 0;
            if (overwriteData)
            {
                attackerLevel = (int)DataStore.player.Level;
            }
            else
            {
                attackerLevel = attackerData.m_CardInfo.Lv;
            }

            int hitHP = this.m_BeAttackedValue;
            int defensorLevel = this.m_RoleData.m_CardInfo.Lv;

            int constDefine = 0;
            if (TrialBattleDataProvider.IsInTrial)
            {
                constDefine = DataStore.GetConstantTabData((int)GlobalConstant.TRIAL_ATK_LEVEL);
            }
            else
            {
                constDefine = DataStore.GetConstantTabData((int)GlobalConstant.ATK_LEVEL);
            }
            // The table constant is percent per level, and the gap is clamped to ±10. Example:
            // attacker 15, defender 10, constant 5 gives 100 × (1 + 5 × 0.05) = 125; a gap of -20
            // with the same constant gives 100 × 0.5 = 50.
            float constValue = constDefine / 100.0f;

            output = (int)System.Math.Round(hitHP * (1 + System.Math.Min(System.Math.Max(attackerLevel - defensorLevel, -10), 10) * constValue));

        }

        output = System.Math.Max(output, 10);


        this.m_BeAttackedValue = output;
    }

	/// <summary>
	/// Applies one non-damage effect to this role and shows its messages; returns true only when a
	/// bad status was resisted and the value so far is 0 or less, which the skill methods count
	/// toward a full miss.
	/// </summary>
	private bool CommonEffect(EffectData effectData, RoleData attackerData, SkillTableData attackerSkillData, int addIdx, int skillLv)
	{
		bool isEventMiss = false;
		
		if(effectData.EffectID == EffectIDDefine.NONE){
			return isEventMiss;
		}
		// These effects change speed or agility, so the battle is told to recalculate the action
		// order.
		if(effectData.EffectID == (int)eEffectType.ET_SPEED_UP ||
		   effectData.EffectID == (int)eEffectType.ET_SLOW_DOWN ||
		   effectData.EffectID == (int)eEffectType.ET_CHG_AGI ||
		   effectData.EffectID == (int)eEffectType.ET_CHG_AGI_RATE ||
		   effectData.EffectID == (int)eEffectType.ET_REMOVE_SLOW_DOWN ||
		   effectData.EffectID == (int)eEffectType.ET_REMOVE_ALL_NEGATIVE_STATUS){
			if(myBattleController!=null){
				myBattleController.needToRecalculateActionOrder = true;
			}
		}
		
		// Percentage heals become a negative value: MaxHP 1000 with value 30 gives -300, replacing
		// what earlier effects set.
		if(effectData.EffectID == EffectIDDefine.RECOVER_RATE){
			float hurt = this.m_RoleData.MaxHP*effectData.getEffectValue(0,skillLv)/100;
			this.m_BeAttackedValue =  -(int)System.Math.Round(hurt, MidpointRounding.AwayFromZero);
		}else if(effectData.EffectID == (int)eEffectType.ET_REBORN){
			ShowSkillMsgForOneRole(effectData,attackerData,attackerSkillData, skillLv);
			// Revival sets a heal only for a fallen role; DoBeAttackedCompleted then calls Live
			// because HP turns positive while the object is hidden.
			if(this.m_RoleData.HP <= 0 ){
				float hurt = this.m_RoleData.MaxHP*effectData.getEffectValue(0,skillLv)/100;
				this.m_BeAttackedValue =  -(int)System.Math.Round(hurt, MidpointRounding.AwayFromZero);
			}
		}else if(effectData.EffectID == (int)eEffectType.ET_REMOVE_POISON || 
		         effectData.EffectID == (int)eEffectType.ET_REMOVE_PALSY || 
		         effectData.EffectID == (int)eEffectType.ET_REMOVE_SLEEP ||
		         effectData.EffectID == (int)eEffectType.ET_REMOVE_CHAOS ||
		         effectData.EffectID == (int)eEffectType.ET_REMOVE_SILENCE ||
		         effectData.EffectID == (int)eEffectType.ET_REMOVE_SLOW_DOWN ||
		         effectData.EffectID == (int)eEffectType.ET_REMOVE_WEAK){
			ShowSkillMsgForOneRole(effectData,attackerData, attackerSkillData, skillLv);
			this.m_RoleData.RemoveEffect(effectData.EffectID);
		}else if(effectData.EffectID == (int)eEffectType.ET_REMOVE_ALL_NEGATIVE_STATUS){
			ShowSkillMsgForOneRole(effectData,attackerData, attackerSkillData, skillLv);
			this.m_RoleData.RemoveAllBadEffects();
		}else{
			// Bad statuses face a resistance roll; on success the effect is neither added nor
			// announced.
			if(RoleSkillEffectMgr.Instance.IsBadStatusEffect(effectData)){
				bool resistRet = RoleSkillEffectMgr.Instance.ResistBadStatus(m_RoleData.m_CardInfo, effectData, skillLv);
				if(!resistRet){
					ShowSkillMsgForOneRole(effectData,attackerData, attackerSkillData, skillLv);
					this.m_RoleData.AddEffect(effectData, attackerData, attackerSkillData, skillLv);

					EffectMsgTabData emtd = DataStore.GetEffectMsgTabData(effectData.EffectID);
					if(emtd!=null && emtd.GotEffectMsg!=null && emtd.GotEffectMsg.Length>0){
						string gotMsg = emtd.GotEffectMsg;
						// Stat-change texts take the up or down word from the sign of the effect
						// value at this skill level.
						if(RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(effectData)){
							string upDown = string.Empty;
							if (effectData.getEffectValue(0, skillLv) >= 0) {
								upDown = GlobalString.Text_Upgrade;
							} else {
								upDown = GlobalString.Text_Downgrade;
							}
							gotMsg = string.Format(emtd.GotEffectMsg, upDown);
						}
						if(myBattleController!=null){
							EffectManager.CreateGotEffectMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, gotMsg, addIdx);
						}else{
							EffectManager.CreateGotEffectMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, gotMsg, addIdx);
						}
					}
				}else{
					if(this.m_BeAttackedValue <= 0 ){
						isEventMiss = true;				
					}
					
				}
			}else{
				ShowSkillMsgForOneRole(effectData,attackerData, attackerSkillData, skillLv);
				this.m_RoleData.AddEffect(effectData, attackerData, attackerSkillData, skillLv);
				
				EffectMsgTabData emtd = DataStore.GetEffectMsgTabData(effectData.EffectID);
				if(emtd!=null && emtd.GotEffectMsg!=null && emtd.GotEffectMsg.Length>0){
					string gotMsg = emtd.GotEffectMsg;
					if(RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(effectData)){
						string upDown = string.Empty;
						if (effectData.getEffectValue(0, skillLv) >= 0) {
							upDown = GlobalString.Text_Upgrade;
						} else {
							upDown = GlobalString.Text_Downgrade;
						}
						gotMsg = string.Format(emtd.GotEffectMsg, upDown);
					}
					if(myBattleController!=null){
						EffectManager.CreateGotEffectMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, gotMsg, addIdx);
					}else{
						EffectManager.CreateGotEffectMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, gotMsg, addIdx);
					}
				}
			}
		}
		return isEventMiss;
	}
	
	/// <summary>
	/// Writes one line per effect of the current skill for to-all use; IsCurrentMsgEmpty is re-read
	/// each loop, so only an effect reached while the line is empty gets the long form with
	/// attacker and skill names. Effects without table text are skipped.
	/// </summary>
	private void ShowSkillMsgForAllRoles(){
		string msg = string.Empty;
		
		string attackerName = this.m_RoleData.Name;
		bool isFirstMsg= false;
		for(int idx=0;idx<m_CurrentSkillData.effectDatas.Length;idx++){
			if(myBattleController!=null){
				isFirstMsg=myBattleController.battleUIController.IsCurrentMsgEmpty();
			}else{
				isFirstMsg=myMapPlayController.myMapPlayUIController.IsCurrentMsgEmpty();
			}
			EffectData effData= m_CurrentSkillData.effectDatas[idx];
			EffectMsgTabData emtd= DataStore.GetEffectMsgTabData(effData.EffectID);

			if(null==emtd){
				continue;
			}
			if(RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(effData)){
				string chgEffUpDwo = string.Empty;
				if(effData.getEffectValue(0, this.currentSkillLevel) >= 0){
					chgEffUpDwo = GlobalString.Text_Upgrade;
				}else{
					chgEffUpDwo = GlobalString.Text_Downgrade;
				}			
				if(isFirstMsg){
					msg= string.Format(emtd.EffectToAllMsgFirst, attackerName,this.m_CurrentSkillData.Name, chgEffUpDwo);
				}else{
					msg= string.Format(emtd.EffectToAllMsgNonFirst, chgEffUpDwo);
				}
			}else if(!RoleSkillEffectMgr.Instance.IsShowAffectValueMsgEffect(effData)){
				if(isFirstMsg){
					msg= string.Format(emtd.EffectToAllMsgFirst, attackerName,this.m_CurrentSkillData.Name);
				}else{
					msg= string.Format(emtd.EffectToAllMsgNonFirst);
				}
			}
			
			if(myBattleController!=null){
				myBattleController.battleUIController.AddCurrentMessage(msg);
			}else{
				myMapPlayController.myMapPlayUIController.AddCurrentMessage(msg);
			}
		}
	}
	
	/// <summary>
	/// Single-target version; to-all skills return at once because their line was already written.
	/// Without attacker data the name is taken from the player's or enemy's ship, chosen by this
	/// role's side.
	/// </summary>
	private void ShowSkillMsgForOneRole(EffectData effectData, RoleData attackerData, SkillTableData attackerSkillData, int skillLv){
		if(attackerSkillData.Amount == SkillAmountType.SAT_TARGET_TO_ALL){
			return;
		}

		string msg = string.Empty;
		
		string attackerName = string.Empty;
		if(null != attackerData){
			attackerName = attackerData.Name;
		}else{
			if(this.m_RoleData.bIsPlayer){
				attackerName = DataStore.player.GetCurrentShip().shipData.Name;
			}else{
				attackerName = DataStore.player.GetEnemyShip().shipData.Name;
			}
		}

		bool isFirstMsg = false;
		if(myBattleController!=null){
			isFirstMsg=myBattleController.battleUIController.IsCurrentMsgEmpty();
		}else{
			isFirstMsg=myMapPlayController.myMapPlayUIController.IsCurrentMsgEmpty();
		}
		EffectMsgTabData emtd= DataStore.GetEffectMsgTabData(effectData.EffectID);
		if(null==emtd){
			return;
		}
		if(RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(effectData)){
			string chgEffUpDwo = string.Empty;
			if(effectData.getEffectValue(0, skillLv) >= 0){
				chgEffUpDwo = GlobalString.Text_Upgrade;
			}else{
				chgEffUpDwo = GlobalString.Text_Downgrade;
			}			

			if(isFirstMsg){
				msg= string.Format(emtd.EffectToOneMsgFirst, attackerName, attackerSkillData.Name,m_RoleData.Name, chgEffUpDwo);
			}else{
				msg= string.Format(emtd.EffectToOneMsgNonFirst, chgEffUpDwo);
			}
		}else if(!RoleSkillEffectMgr.Instance.IsShowAffectValueMsgEffect(effectData)){
			if(isFirstMsg){
				msg= string.Format(emtd.EffectToOneMsgFirst, attackerName,attackerSkillData.Name, m_RoleData.Name);
			}else{
				msg= string.Format(emtd.EffectToOneMsgNonFirst);
			}
		}
		
		if(myBattleController!=null){
			myBattleController.battleUIController.AddCurrentMessage(msg);
		}else{
			myMapPlayController.myMapPlayUIController.AddCurrentMessage(msg);
		}
	}

	/// <summary>
	/// Builds m_BeAttackedValue from 0 over the skill's effects: each hurt effect adds STR × value
	/// rounded away from zero, each recover subtracts it. Example: STR 150 with value 1.2 adds 180;
	/// a negative hurt product is replaced by 10.
	/// </summary>
	private void BodySkill(RoleData attackerData, SkillTableData attackerSkillData, int skillLv, float inputSTR)
	{
		m_BeAttackedValue = 0;

		float STR = RoleSkillEffectMgr.Instance.GetBodySkillBaseCK(attackerData, attackerSkillData, m_RoleData, inputSTR,true);

		int eventMissNum = 0;
		
		for (int i=0; i<attackerSkillData.effectDatas.Length; i++) {
			EffectData effectData = attackerSkillData.effectDatas[i];
			if(effectData.EffectID == EffectIDDefine.NORMAL_HURT){
				float skillValue = effectData.getEffectValue(0, skillLv);
				float attackValue = STR * skillValue;
				if(attackValue < 0){
					attackValue = 10;
				}
				this.m_BeAttackedValue += (int)System.Math.Round(attackValue, MidpointRounding.AwayFromZero) ;
				CheckRemoveSleepEffect();
			}else if(effectData.EffectID == EffectIDDefine.RECOVER){
				float skillValue = effectData.getEffectValue(0, skillLv);
				float attackValue = STR * skillValue;
				this.m_BeAttackedValue -= (int)System.Math.Round(attackValue, MidpointRounding.AwayFromZero) ;
			}else{
				// Other effects go through CommonEffect, or arCommonEffect during arena
				// calculation; the index i is passed through to the got-effect message.
				bool isEventMiss = false;
				if(m_updateStatusMsg){
					isEventMiss = CommonEffect(effectData, attackerData, attackerSkillData, i, skillLv);
				}else{
					isEventMiss = arCommonEffect(effectData, attackerData, attackerSkillData, skillLv);
				}
				if(isEventMiss){
					eventMissNum++;
				}
			}
		}
		// Hurt and recover effects never count as event misses, so only a skill made entirely of
		// resisted statuses turns into a miss.
		if(eventMissNum >= attackerSkillData.effectDatas.Length){
			this.m_MissAtk = true;
		}
	}
	
	
	/// <summary>
	/// Same sum as BodySkill, but the base MK is fetched per effect, with the flag true for hurt
	/// and false for recover.
	/// </summary>
	private void MagicSkill(RoleData attackerData, SkillTableData attackerSkillData, int skillLv, float inputINT)
	{
		m_BeAttackedValue = 0;
		float MK = 1;
		
		int eventMissNum = 0;

		for (int i=0; i<attackerSkillData.effectDatas.Length; i++) {
			EffectData effectData = attackerSkillData.effectDatas[i];
			if(effectData.EffectID == EffectIDDefine.NORMAL_HURT){
				MK = RoleSkillEffectMgr.Instance.GetMagicSkillBaseMK(attackerData, attackerSkillData, m_RoleData, inputINT,true);

				float skillValue = effectData.getEffectValue(0, skillLv);
				float attackValue = MK * skillValue;
				if(attackValue < 0){
					attackValue = 10;
				}
				this.m_BeAttackedValue += (int)System.Math.Round(attackValue, MidpointRounding.AwayFromZero);
				CheckRemoveSleepEffect();
				
			}else if(effectData.EffectID == EffectIDDefine.RECOVER){
				MK = RoleSkillEffectMgr.Instance.GetMagicSkillBaseMK(attackerData, attackerSkillData, m_RoleData, inputINT,false);
				float skillValue = effectData.getEffectValue(0, skillLv);
				float attackValue = MK * skillValue;
				this.m_BeAttackedValue -= (int)System.Math.Round(attackValue, MidpointRounding.AwayFromZero) ;
			}else{
				bool isEventMiss = false;
				if(m_updateStatusMsg){
					isEventMiss = CommonEffect(effectData, attackerData, attackerSkillData, i, skillLv);
				}else{
					isEventMiss = arCommonEffect(effectData, attackerData, attackerSkillData, skillLv);
				}
				if(isEventMiss){
					eventMissNum++;
				}
			}
		}
		if(eventMissNum >= attackerSkillData.effectDatas.Length){
			this.m_MissAtk = true;
		}
	}
	
	
	
	/// <summary>
	/// Miss chance is defender dodge minus attacker hit rate, both with effect bonuses, clamped to
	/// 0..100; the attack misses when the roll is at most that chance. Example: dodge 30, hit 10
	/// gives 20, so rolls up to 20 miss.
	/// </summary>
	private void Dodge(RoleData attackerData){
		
		int attackerHit=0;
		if(attackerData!=null){
			attackerHit = attackerData.m_CardInfo.TotalValues.iHitRate + attackerData.TotalEffectValues.iHitRate;
		}
		
		int defensorDodge = m_RoleData.m_CardInfo.TotalValues.iDodge + m_RoleData.TotalEffectValues.iDodge; 
		
		int missChance = defensorDodge - attackerHit;
		if(missChance < 0){
			missChance = 0;
		}else if(missChance > 100){
			missChance = 100;
		}
		
		int rndNum= Util.GetNextRand(1,101);
		if(rndNum <= missChance){
			this.m_MissAtk = true;
		}else{
			this.m_MissAtk = false;
		}
	}
	#endregion
	
	
	/// <summary>
	/// Plays one near-attack hit using values from an earlier CalculateNearAttackHurt; on the final
	/// hit it also writes the damage line. Returns the critical flag for the attacker.
	/// </summary>
	public bool BeAttacked(float hitPercentage, bool isFinalHit, GameObject hitEffect, bool hitMySelf, int showHitMsgNum){
		if(this.m_MissAtk){
			Miss(isFinalHit, hitMySelf);
		}else{
			Hurt(hitEffect, hitPercentage, isFinalHit, true, hitMySelf, false, showHitMsgNum);
		}
		
		if(isFinalHit && !m_MissAtk){
			string displayStr= string.Empty;
			string msg=string.Empty;
			// Severity tiers are fractions of MaxHP: with MaxHP 1000, 700 or more is very big, 500
			// big, 300 normal, 100 small, below that very small.
			if(this.m_BeAttackedValue >= 0.7*this.m_RoleData.MaxHP){
				//very big hurt
				msg = GlobalString.Msg_VeryBigHurt;
			}else if(this.m_BeAttackedValue >= 0.5*this.m_RoleData.MaxHP){
				// big hurt
				msg = GlobalString.Msg_BigHurt;
			}else if(this.m_BeAttackedValue >= 0.3*this.m_RoleData.MaxHP){
				// normal hurt
				msg = GlobalString.Msg_NormalHurt;
			}else if(this.m_BeAttackedValue >= 0.1*this.m_RoleData.MaxHP){
				//small hurt
				msg = GlobalString.Msg_SmallHurt;
			}else{
				//very small hurt
				msg = GlobalString.Msg_VerySmallHurt;
			}
			// The line is formatted once with 0 and once with the real value; when only the real
			// number pushes it past 59 characters, the number moves to a new line. Example: 57
			// characters with 0 and 61 with 12345 gets the break.
			displayStr = string.Format(msg, m_attackerData.Name, m_RoleData.Name, 0);
			int preCurrMsgLen = displayStr.Length;
            displayStr = string.Format(msg, m_attackerData.Name, m_RoleData.Name, this.m_BeAttackedValue);
			int afterCurrMsgLen = displayStr.Length;
            if (afterCurrMsgLen > 59 && preCurrMsgLen < 59)
            {
                displayStr = string.Format(msg, m_attackerData.Name, m_RoleData.Name, "\n" + this.m_BeAttackedValue.ToString());
            }

			if(myBattleController!=null){
				myBattleController.battleUIController.SetCurrentMessage(displayStr);
			}else{
				myMapPlayController.myMapPlayUIController.SetCurrentMessage(displayStr);
			}
		}
		return m_IsExplosiveAtk;
	}
	
	
	/// <summary>
	/// Skill counterpart of BeAttacked; the damage or heal line for skills is written by the
	/// attacker's SkillHit instead.
	/// </summary>
	public bool BeSkillAttacked(float hitPercentage, bool isFinalHit, GameObject hitEffect, bool needShowJumpValue, bool hitMySelf, int hitMsgNum){
		if(this.m_MissAtk){
			Miss(isFinalHit, hitMySelf);
		}else{
			Hurt(hitEffect, hitPercentage, isFinalHit, needShowJumpValue, hitMySelf, true, hitMsgNum);
		}
		return m_IsExplosiveAtk;
	}
	
	
	
	/// <summary>
	/// Player deaths lower the stage rank and record the card; the role leaves the turn order in
	/// battle, or flags the map party for a reset, and loses every effect.
	/// </summary>
	private void Die(bool nofifyTargetCompleted = true){
		if(m_RoleData.bIsPlayer){
			PlayDataMgr.Instance.ReduceCurrentStageRank();
			PlayDataMgr.Instance.AddDeathCard(m_RoleData.m_CardInfo.Serial);
		}
		
		if(myBattleController!=null){
			myBattleController.RemoveRoleFromOrderList(m_RoleData);
		}else{
			myMapPlayController.needToResetMasterAndFollowers = true;
		}
		m_RoleData.RemoveAllEffects();
		
		//显示死亡动画
		if(myBattleController!=null){
			EffectManager.CreateEffectShiftPosition(deathEffectName,myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(0, 150, -1.1f),false);
		}else{
			EffectManager.CreateEffectShiftPosition(deathEffectName,myMapPlayController.characterRoot, m_ParentTransform.gameObject, new Vector3(0, 150, -1.1f),false);
		}
		
		// With notification, hiding and TargetCompleted wait 0.5 s; the poison path passes false,
		// hiding at once without TargetCompleted.
		if(nofifyTargetCompleted){
			App.startCoroutine(WaitDieCompleted(0.5f));
		}else{
			DieAction();
		}
	}

	/// <summary>
	/// Enemy deaths fly rewards to the UI, staggered at 0, 0.2 and 0.4 s, the card only when
	/// giveCard is set. The role is then hidden and reset.
	/// </summary>
	private void DieAction(){
		//死亡
		if(myBattleController!=null){
			if(m_RoleData.bIsPlayer){
				myBattleController.battleUIController.SetPlayerDead(m_RoleData.m_RolePos);
			}else{
				myBattleController.battleUIController.SetEnemyDead(m_RoleData.m_RolePos);
			}
			if(!m_RoleData.bIsPlayer){
				AddJumpReward(eJumpRewardType.JRT_MONEY, m_RoleData.giveMoney, 0);
				AddJumpReward(eJumpRewardType.JRT_EXP, m_RoleData.giveExp, 0.2f);
				if(m_RoleData.giveCard){
					AddJumpReward(eJumpRewardType.JRT_CARD, 1, 0.4f);
				}
			}
			m_ParentTransform.gameObject.SetActive(false);
		}else{
			m_ParentTransform.parent.gameObject.SetActive(false);
		}
			
		this.ResetRole();
	}

	/// <summary>
	/// Waits in scaled time, then at the end of a frame hides the role and reports the target as
	/// done.
	/// </summary>
	private IEnumerator WaitDieCompleted(float delaySec){
		yield return new WaitForSeconds(delaySec);
		App.startCoroutine(Util.runAtEndOfFrame(()=>{
			DieAction();
			TargetCompleted();
		}));
	}

	/// <summary>
	/// Starts at the spawn point of this role's slot and flies to the counter for its type; on
	/// arrival it plays a sound and adds the value. Battle only; the effect is kept in EffectList.
	/// </summary>
	private void AddJumpReward(eJumpRewardType type, int value, float delayTime){
		if(myBattleController!=null){
			Transform from= myBattleController.enemySwapnPos[m_RoleData.m_RolePos];
			Vector3 toPos = Vector3.zero;
			switch(type){
				case eJumpRewardType.JRT_MONEY:
					toPos = myBattleController.jumpRewardPosMoney.localPosition;
					break;	
				case eJumpRewardType.JRT_EXP:
					toPos = myBattleController.jumpRewardPosExp.localPosition;
					break;
				case eJumpRewardType.JRT_CARD:
					toPos = myBattleController.jumpRewardPosPartnerNumber.localPosition;
					break;
			}
			GameObject effect = EffectManager.CreateJumpRewardEffect(type, myBattleController.uiRoot, from.localPosition, toPos, 
				()=>{
					App.playSound(myBattleController.battleUIController.JumpRewardClip);
					myBattleController.battleUIController.AddGotReward(type, value);
			}, delayTime);
			if(null!= effect){
				myBattleController.battleUIController.EffectList.Add(effect);
			}
		}

	}
	
	
	/// <summary>
	/// Lowers the count of targets the current action still waits for, in the battle state or the
	/// map controller, then redraws the status icons.
	/// </summary>
	private void TargetCompleted(){
		if(myBattleController!=null){
			myBattleController.allBattleStates[(int)BattleSystemFSMManager.eBattleFlowState.FCTION_MSG].GetComponent<BattleRoleActionState>().TotalNeedTargets--;
		}else{
			myMapPlayController.TotalNeedTargets--;
		}
		
		if(null!=m_StatusMgr){
			m_StatusMgr.ReDrawCurrentStatus();
		}
	}
	
	
	/// <summary>
	/// Applies an item to this role with its effect and sound; the clip comes from the provider in
	/// battle or the AssetLoader cache otherwise.
	/// </summary>
	private void BeUsedItem(ItemInfoTabData itemInfoTabData){


		EffectManager.CreateEffect(itemInfoTabData.Effect, m_ParentTransform.gameObject);
		AudioClip clip = null;
		if(null!=battleDataProvider){
			clip = battleDataProvider.getUseItemSound(itemInfoTabData.Sound);
		}else{
			clip = AssetLoader.getCachedSound(itemInfoTabData.Sound);
		}
		if(null!= clip){
			App.playSound(clip);
		}
		// Function values 9 and 14 make the battle recalculate the action order.
		if(itemInfoTabData.Function==9 || itemInfoTabData.Function==14){
			if(myBattleController!=null){
				myBattleController.needToRecalculateActionOrder = true;
			}
		}
		switch((eItemEffectType)itemInfoTabData.Function){
		case eItemEffectType.IET_RECOVER_HP_RATE:
			// The heal is MaxHP × Values[0] / 100: MaxHP 800 and 25 give 200. HP gets the value
			// rounded away from zero, the popup the truncated one.
			float preHp = m_RoleData.MaxHP*itemInfoTabData.Values[0]/100;

			GameObject obj = null;
			if(myBattleController!=null){
				myBattleController.AddHP(m_RoleData, (int)System.Math.Round(preHp, MidpointRounding.AwayFromZero), false);
				obj = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);				
			}else{
				m_RoleData.HP += (int)System.Math.Round(preHp, MidpointRounding.AwayFromZero);
				obj = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
			}
			HitMsgController hitMsgCtrl = obj.GetComponent<HitMsgController>();
			hitMsgCtrl.ShowRecoverHP((int)preHp);
			
			break;
		case eItemEffectType.IET_RECOVER_MP_RATE:
			float preMp = m_RoleData.MaxMP*itemInfoTabData.Values[0]/100;

			GameObject obj2 = null;
			if(myBattleController!=null){
				myBattleController.AddMP(m_RoleData.bIsPlayer, m_RoleData.m_RolePos,(int)System.Math.Round(preMp, MidpointRounding.AwayFromZero));
				obj2 = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
			}else{
				m_RoleData.MP += (int)System.Math.Round(preMp, MidpointRounding.AwayFromZero);
				obj2 = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
			}
			HitMsgController hitMsgCtrl2 = obj2.GetComponent<HitMsgController>();
			hitMsgCtrl2.ShowRecoverMP((int)preMp);
			break;
		case eItemEffectType.IET_REBORN:
			float rHp = m_RoleData.MaxHP*itemInfoTabData.Values[0]/100;
			GameObject obj3=null;
			
			if(myBattleController!=null){
				myBattleController.AddHP(m_RoleData, (int)System.Math.Round(rHp, MidpointRounding.AwayFromZero), false);
				obj3 = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
			}else{
				m_RoleData.HP += (int)System.Math.Round(rHp, MidpointRounding.AwayFromZero);
				obj3 = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
			}
			HitMsgController hitMsgCtrl3 = obj3.GetComponent<HitMsgController>();
			hitMsgCtrl3.ShowRecoverHP((int)rHp);
			
			// Reborn heals first, so Live brings back a role that already has positive HP.
			Live();
			break;
		case eItemEffectType.IET_REMOVE_POISON:
			this.m_RoleData.RemoveEffect(EffectIDDefine.POSION);
			break;
		case eItemEffectType.IET_REMOVE_PALSY:
			this.m_RoleData.RemoveEffect(EffectIDDefine.PALSY);
			break;
		case eItemEffectType.IET_REMOVE_SLEEP:
			this.m_RoleData.RemoveEffect(EffectIDDefine.SLEEP);
			break;
		case eItemEffectType.IET_REMOVE_CHAOS:
			this.m_RoleData.RemoveEffect(EffectIDDefine.CHAOS);
			break;
		case eItemEffectType.IET_GET_MONEY:
			Debug.LogError( "This item can't be used here, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
			break;
		case eItemEffectType.IET_ADD_SP:
			Debug.LogError( "This item can't be used here, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
			break;
		case eItemEffectType.IET_ADD_ROLE:
			Debug.LogError( "This item can't be used here, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
			break;
		case eItemEffectType.IET_REMOVE_ALL_NEGATIVE_STATUS:
			this.m_RoleData.RemoveAllBadEffects();
			break;
		case eItemEffectType.IET_ADD_CONTEST_PT:
			Debug.LogError( "This item can't be used here, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
			break;
		case eItemEffectType.IET_ADD_EXPLORE_PT:
			Debug.LogError( "This item can't be used here, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
			break;
		default:
			Debug.LogError( "Unknown item function, id=" + itemInfoTabData.ID + " Function=" + itemInfoTabData.Function);
			break;
		}
		// Every item, including those logged as unusable here, ends this target's part of the
		// action.
		TargetCompleted();
		
	}
	
	
	#region 使用道具
	
	/// <summary>
	/// Uses the current item on one friend; a null target logs and ends without completing the
	/// action.
	/// </summary>
	private void UseItem(GameObject target){
		if (null == target) {
			Debug.Log( "Can't find target to use item");
			return;
		}
		m_currentTargets.Clear();
		m_currentTargets.Add(target);
		m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
		RoleSettings settings = target.GetComponent<RoleSettings>();
		RoleController roleCtrl = settings.myRoleController;
		roleCtrl.BeUsedItem(m_CurrentUseItemData.itemInfoTabData);
		ItemData itemData = DataStore.GetItemData(m_CurrentUseItemData.itemInfoTabData.ID);
		// A missing item record returns before the message, the move back and the removal of the
		// used item.
		if(null==itemData){
			Debug.LogError( "Can't find item id=" + m_CurrentUseItemData.itemInfoTabData.ID);
			return;
		}

		string useItemMsg= string.Format(GlobalString.Msg_UseItemToSomeone, m_RoleData.Name, roleCtrl.m_RoleData.Name, itemData.Name);
		if(myBattleController!=null){
			myBattleController.battleUIController.SetCurrentMessage(useItemMsg);
			// In battle the role waits 1 s, then returns in 0.3 s from the ready spot or 0.2 s
			// otherwise; map play completes at once.
			if (hadMovedToReadyPos){
				App.startCoroutine(WaitAndGoBack(0.3f, 1f));
			} else {
				App.startCoroutine(WaitAndGoBack(0.2f, 1f));
			}
		}else{
			myMapPlayController.myMapPlayUIController.SetCurrentMessage(useItemMsg);
			OnActionCompleted();
		}

		PlayDataMgr.Instance.DelUseItemByID(m_CurrentUseItemData.itemInfoTabData.ID);
	}

	private IEnumerator WaitAndGoBack(float goBackTime, float waitTime){
		yield return new WaitForSeconds(waitTime);
		GoBack(goBackTime);
	}
	#endregion
	#region 近身攻击
	
	/// <summary>
	/// Starts a near attack; attacking oneself plays the attack at once without moving.
	/// </summary>
	private void NearAttack(GameObject target){
		if (null == target) {
			Debug.Log( "Can't find target to attack");
			return;
		}
		m_currentTargets.Clear();
		m_currentTargets.Add(target);
		
		Vector3 oriPos = target.transform.localPosition;
		// The attacker stops 0.1 lower on z than the target and nearAttackDistance short of it on
		// x: a target at x 300 puts a player attacker at 220 and an enemy attacker at 380.
		oriPos.z -= 0.1f;
		//移动到攻击位置
		if(target == m_ParentTransform.gameObject){
			//近身攻击自身 不移动位置
			PlayNearAttckAnimation();
		}else{
			
			m_Animator.Play("RUN");
			if(m_RoleData.bIsPlayer){
				oriPos.x -= nearAttackDistance;
				EffectManager.CreateEffectShiftPosition(runDustEffectName,myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(-80, 0, 0),false);
			}else{
				oriPos.x += nearAttackDistance;
				EffectManager.CreateEffectShiftPosition(runDustEffectName,myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(-80, 0, 0),true);
			}

			// Arrival after 0.5 s plays the ATT state.
			TweenParms parms = new TweenParms().OnComplete(PlayNearAttckAnimation).Prop("localPosition",oriPos);
			HOTween.To(m_ParentTransform, 0.5f, parms);
		}
	}
	
	/// <summary>
	/// Voice clip for the cut-in, found by texture name from the provider in battle or from the
	/// AssetLoader cache otherwise; a missing clip plays nothing.
	/// </summary>
	private void PlaySpecialSkillSound()
	{
		AudioClip clip=null;
		if(null!=battleDataProvider){
			clip = battleDataProvider.getSpecialSkillSound( m_RoleData.m_CardInfo.data.RoleTextureName);
		}else{
			clip = AssetLoader.getCatchedRoleSpecialSkillSound( m_RoleData.m_CardInfo.data.RoleTextureName);
		}
		if(null!= clip){
			App.playSound(clip);
		}
	}	
	
	private void PlaySkillRdySound()
	{
		AudioClip clip=null;
		// Int Random.Range excludes the top, so one of the ready voices 1 to 3 is picked.
		int skillReadyNo = UnityEngine.Random.Range(1, 4);
		if(null!=battleDataProvider){
			clip = battleDataProvider.getSkillRdySound( m_RoleData.m_CardInfo.data.RoleInstanceName, skillReadyNo);
		}else{
			clip = AssetLoader.getCatchedRoleSkillRdySound( m_RoleData.m_CardInfo.data.RoleInstanceName, skillReadyNo);
		}
		if(null!= clip){
			App.playSound(clip);
		}
	}	
	
	private void PlayNearAttckAnimation(){
		m_Animator.Play("ATT");
	}
	
	
	#endregion	
	
	/// <summary>
	/// 回退到战斗位置
	/// </summary>
	public void GoBack(float goBackTime){ 
		// Returns to the battle position and then calls OnActionCompleted; a role already there
		// completes at once. The camera reset runs in both cases.
		if(m_ParentTransform.localPosition != m_RoleData.m_BattlePosition){
			m_Animator.Play("BACK");
			
			Vector3 backPosition = m_RoleData.m_BattlePosition;
			TweenParms parms = new TweenParms().OnComplete(OnActionCompleted).Prop("localPosition",backPosition);
			HOTween.To(m_ParentTransform, goBackTime, parms);
		} else {
			OnActionCompleted();
		}
		m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
	}
	
	
	/// <summary>
	/// Walks back over 0.3 s and completes through DefenceAndComplete; the defence flag was already
	/// set by DoCmdAction.
	/// </summary>
	private void GoBackAndDefence()
	{
		
		m_Animator.Play("BACK");
		
		Vector3 backPosition = m_RoleData.m_BattlePosition;
		TweenParms parms = new TweenParms().OnComplete(DefenceAndComplete).Prop("localPosition",backPosition);
		HOTween.To(m_ParentTransform, 0.3f, parms);
		
		m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
	}
	
	private void DefenceAndComplete(){
		OnActionCompleted();
	}
	
	/// <summary>
	/// Marks the acting role finished for the battle state machine or the map controller, then runs
	/// end-of-turn upkeep in battle.
	/// </summary>
	public void OnActionCompleted(){
		m_Animator.Play("IDLE");

		if(myBattleController!=null){
			myBattleController.allBattleStates[(int)BattleSystemFSMManager.eBattleFlowState.FCTION_MSG].GetComponent<BattleRoleActionState>().m_IsRoleActionCompleted = true;
			
			// Enemy AI advances its round only outside PvP.
			if(!m_RoleData.bIsPlayer && !PvpBattleDataProvider.IsInPvP){
				m_RoleAIMgr.OnNextRound();
			}

            //普通攻击检查是否解除自己的异常状态
            if (this.m_attackerData != m_RoleData) {
                // m_attackerData holds the last attacker of this role; when that was the role
                // itself, expired effects are not cleared here.
                CheckNeedToRemoveEffects();
            }

            // This role's skill cooldowns drop by one after each of its battle actions.
            m_RoleAIMgr.ReduceSkillCDRound();
		}else{
			myMapPlayController.m_IsRoleActionCompleted = true;
		}
	}
	
	
	
	#region 使用技能
	/// <summary>
	/// A null target array leaves the list empty; the skill still plays.
	/// </summary>
	private void UseSkill(GameObject[] targets) {
		m_currentTargets.Clear();
		if (targets != null) {
			foreach (GameObject target in targets) {
				m_currentTargets.Add(target);
			}
		}
		
		if(myBattleController!=null){
			// A role not yet at its ready spot, or any close-range skill (MoveType 1), moves
			// first; MoveToSkillPosition then calls ShowSkill.
			if(hadMovedToReadyPos == false || m_CurrentSkillData.MoveType == 1){
				MoveToSkillPosition();
			}else{
				ShowSkill();
			}
		}else{
			//关卡探索中, 技能动画面没写, 不然也不需要判断
			m_RoleData.m_BattlePosition =  m_ParentTransform.parent.localPosition;
			ShowSkill();
		}
		
	}
	
	
	
	/// <summary>
	/// Close-range skills run for 0.5 s to nearAttackDistance before the first target, which must
	/// exist; others step useSkillDistance forward in 0.2 s, so a player at x -80 with 100 ends at
	/// x 20.
	/// </summary>
	private void MoveToSkillPosition()
	{
		m_Animator.Play("RUN");
		
		Vector3 skillPosition = m_ParentTransform.localPosition;
		if(m_RoleData.bIsPlayer){

			if(m_CurrentSkillData.MoveType == 1){
				GameObject singleAttackTarget = m_currentTargets[0];
				skillPosition = singleAttackTarget.transform.localPosition;
				skillPosition.x -= nearAttackDistance;
				
			}else{
				skillPosition.x += useSkillDistance;
			}
			EffectManager.CreateEffectShiftPosition(runDustEffectName,myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(-80, 0, 0),false);
		}else{

			if(m_CurrentSkillData.MoveType == 1){
				GameObject singleAttackTarget = m_currentTargets[0];
				skillPosition = singleAttackTarget.transform.localPosition;
				skillPosition.x += nearAttackDistance;
			}else{
				skillPosition.x -= useSkillDistance;
			}
			EffectManager.CreateEffectShiftPosition(runDustEffectName,myBattleController.roleRoot, m_ParentTransform.gameObject, new Vector3(-80, 0, 0),true);
		}
		
		TweenParms parms = new TweenParms().Prop("localPosition", skillPosition).OnComplete(ShowSkill);
		if(m_CurrentSkillData.MoveType == 1){
			HOTween.To(m_ParentTransform, 0.5f, parms);
		}else{
			HOTween.To(m_ParentTransform, 0.2f, parms);
		}
	}

	private void ShowSkill()
	{
		if(m_CurrentSkillData.Cutin){
			// Both handlers unsubscribe themselves; removing a new delegate for the same method
			// works because delegates compare by target and method, so each cast adds only one
			// handler.
			cutinEffect.OnShowCutinEffectCompleted += new DelegateDefine.DelegateVoidReturnVoid(OnShowCutInEffectCompleted);
			cutinEffect.OnMoveInCompleted += new DelegateDefine.DelegateVoidReturnVoid(OnCutInMoveInCompleted);
			cutinEffect.CurrentSetting = DataStore.GetCutinEffectSetting(m_CurrentSkillData.ID);
			if(myBattleController!=null){
				m_RoleCameraController.MoveToTargetAndZoomIn(m_ParentTransform, 0.8f);

				Vector3 localPos = m_ParentTransform.localPosition;
				// The role's z is set 0.2 less than the black mask's before the mask is shown.
				localPos.z =  myBattleController.blackMask.transform.localPosition.z-0.2f;
				m_ParentTransform.localPosition = localPos;					
				myBattleController.HideAllRolesStatus();
				myBattleController.blackMask.SetActive(true);
			}else{
				m_RoleCameraController.MoveToTargetAndZoomIn(m_ParentTransform.parent, m_RoleCameraController.m_originalSize*0.8f);

				Vector3 localPos = m_ParentTransform.parent.localPosition;
				localPos.z = -1;
				myMapPlayController.blackMask.transform.localPosition = localPos;			
				localPos.z = localPos.z - 0.2f;
				m_ParentTransform.parent.localPosition = localPos;			
				myMapPlayController.HideAllRolesStatus();
				myMapPlayController.blackMask.SetActive(true);
			}
			// Battle cut-ins cull characters before showing; map play shows the cut-in only when
			// its provider exists.
			if(null!=battleDataProvider){
				Sprite spr = battleDataProvider.getRoleCutinSprite(m_RoleData.m_CardInfo.data.RoleTextureName);
				cutinEffect.CulledCharacterStart(m_RoleData.bIsPlayer, m_RoleData.bIsMercenary, m_RoleData.m_RolePos, m_currentTargets, myBattleController, battleDataProvider.isTestScene);
				cutinEffect.ShowCutinEffect(m_RoleData.bIsPlayer, spr, m_CurrentSkillData, battleDataProvider.isTestScene);
			}else if(myMapPlayController!=null){
				IMapPlayDataProvider mapPlayProvider = myMapPlayController.getMapPlayDataProvider();
				if(null!=mapPlayProvider){
					Sprite spr = mapPlayProvider.getRoleCutinSprite(m_RoleData.m_CardInfo.data.RoleTextureName);
					cutinEffect.ShowCutinEffect(m_RoleData.bIsPlayer, spr, m_CurrentSkillData, mapPlayProvider.isTestScene);
				}
			}
		}else{
			if(myBattleController!=null){
				UseSkillAnimation();
			}else{
				m_RoleCameraController.MoveToPosition(m_ParentTransform.parent.localPosition, EaseType.EaseInOutBack, 0.5f);
				// Map play pans the camera to the user first; MoveToSkillUserCompleted
				// unsubscribes itself and starts the animation.
				m_RoleCameraController.OnMoveToPositionCompleted += new DelegateDefine.DelegateVoidReturnVoid( MoveToSkillUserCompleted);
			}
		}
	}
	
	
	private void MoveToSkillUserCompleted(){
		m_RoleCameraController.OnMoveToPositionCompleted -= new DelegateDefine.DelegateVoidReturnVoid(MoveToSkillUserCompleted);
		UseSkillAnimation();
	}
	
	private void OnCutInMoveInCompleted()
	{
		cutinEffect.OnMoveInCompleted -= new DelegateDefine.DelegateVoidReturnVoid(OnCutInMoveInCompleted);
		//播放音效 声优
		PlaySpecialSkillSound();
	}
	
	private void OnShowCutInEffectCompleted()
	{
		//显示Cutin特效 声优
		cutinEffect.OnShowCutinEffectCompleted -= new DelegateDefine.DelegateVoidReturnVoid(OnShowCutInEffectCompleted);
		UseSkillAnimation();
	}
	
	
	/// <summary>
	/// Plays the ready state whose name the skill table supplies.
	/// </summary>
	private void UseSkillAnimation()
	{
		m_Animator.Play(m_CurrentSkillData.SkillRdyAction);
	}
	
	private void OnDestroy()
	{
	}
	
	#endregion
	
	
	#region 被攻击
	
	/// <summary>
	/// Shows a MISS popup and runs the usual end-of-hit handling, so a missed final hit still
	/// completes the target.
	/// </summary>
	private void Miss(bool isFinalHit, bool hitMySelf)
	{
		GameObject hitMsg=null;

		if(myBattleController!=null){
			hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
		}else{
			hitMsg = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
		}
		HitMsgController hitMsgCtrl=hitMsg.GetComponent<HitMsgController>();
		hitMsgCtrl.ShowMiss();
		
		DoBeAttackedCompleted(isFinalHit,  hitMySelf);
	}
	
	
	/// <summary>
	/// Applies one hit's share; the hit effect always plays, with its position group taken from the
	/// hit count mod 3.
	/// </summary>
	private void Hurt(GameObject hitEffect, float hurtPercentage, bool isFinalHit, bool needShowJumpValue = true, bool hitMySelf = false, bool isSkill = false, int showHitMsgNum = 1)
	{
		this.m_TotalBeHitted ++;
		// Hits that show no value change no HP and go straight to completion handling.
		if(needShowJumpValue){
			HurtBase(hurtPercentage, isFinalHit, hitMySelf, showHitMsgNum);
			if(isSkill && m_BeAttackedValue>=0){
				// Sound words appear only for skills whose value is 0 or more; the hit count mod 2
				// alternates their group.
				int groud = 	m_TotalBeHitted%2; // eSoundWordGorud.SWGROUP_01,SWGROUP_23
				if(myBattleController!=null){
					EffectManager.CreateSoundWordEffect(currentSoundWordKind, myBattleController.roleRoot, m_ParentTransform.gameObject, groud, isFinalHit);
				}else{
					EffectManager.CreateSoundWordEffect(currentSoundWordKind, myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, groud, isFinalHit);
				}
			}
			
		}else{
			DoBeAttackedCompleted(isFinalHit,  hitMySelf);
		}

	    int hitMsgPosGroup = m_TotalBeHitted%3;	    
		EffectManager.CreateHitEffect(hitEffect, m_ParentTransform.gameObject, hitMsgPosGroup);
	}
	
	
	/// <summary>
	/// Turns this hit's percentage into an HP change and shows it.
	/// </summary>
	private void HurtBase(float hurtPercentage, bool isFinalHit, bool hitMySelf, int showHitMsgNum)
	{
		//计算伤害UI
		float totalPercent= m_TotalHitPercentage+hurtPercentage;
		// The final hit takes the remainder and resets the running percentage. Example: value 101
		// over 33.33, 33.33, 33.34 shows 34, 34, then 101 − 68 = 33.
		if(isFinalHit){
			if(totalPercent != 100){
				hurtPercentage = 100 - m_TotalHitPercentage;
			}
			m_TotalHitPercentage = 0;
		}else{
			// A non-final hit that would pass 100 is cut to what is left and the total held at
			// 100, so later non-final hits add 0.
			if(totalPercent > 100){
				hurtPercentage = 100 - m_TotalHitPercentage;
				m_TotalHitPercentage = 100;
			}else{
				m_TotalHitPercentage = totalPercent;
			}
		}
		
		float showHpVal = this.m_BeAttackedValue;
		showHpVal = showHpVal * hurtPercentage/100;	
		int showConvHpVal =(int)System.Math.Round(showHpVal, MidpointRounding.AwayFromZero) ;
		// These checks keep the rounded value's sign equal to the unrounded one, with 0 counted as
		// non-negative.
		if(showHpVal<0 && showConvHpVal>0){
			showConvHpVal = -showConvHpVal;
		}else if(showHpVal >=0 && showConvHpVal<0){
			showConvHpVal = -showConvHpVal;
		}
		if(isFinalHit){
			showConvHpVal = this.m_BeAttackedValue - m_TotalHurtVal;
		}
		
		m_TotalHurtVal += showConvHpVal;

		if(myBattleController!=null){	
			// In battle the controller applies HP and damage popups are split into showHitMsgNum
			// parts started 0.05 s apart; 90 over 3 shows three 30s. A heal shows one recover
			// popup and completes at once.
			myBattleController.AddHP(m_RoleData, -showConvHpVal, isFinalHit);
	
			if(showHpVal >= 0){
				float oneShowVal = showHpVal = showHpVal/showHitMsgNum; //分开显示
				int oneShowNum = (int)System.Math.Round(oneShowVal, MidpointRounding.AwayFromZero);
				for(int i = 0; i < showHitMsgNum; i++)
				{
					base.StartCoroutine(SeparateHitMsgEffect(oneShowNum,i,showHitMsgNum-1,hitMySelf, isFinalHit));
				}
			}else{
				//补血
				GameObject hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, -1);
				HitMsgController hitMsgCtrl = hitMsg.GetComponent<HitMsgController>();
				hitMsgCtrl.ShowRecoverHP(-showConvHpVal);
				DoBeAttackedCompleted(isFinalHit, hitMySelf);
			}
		}else{
				// 一般地图探索
			m_RoleData.HP += (-showConvHpVal);
			GameObject hitMsg = EffectManager.CreateHitMsgEffect(myMapPlayController.characterRoot, m_ParentTransform.parent.gameObject, -1);
			HitMsgController hitMsgCtrl = hitMsg.GetComponent<HitMsgController>();
			
			if(showConvHpVal >= 0){
				if(m_IsExplosiveAtk){
					hitMsgCtrl.ShowExplosiveHurt(-showConvHpVal);
				}else{
					hitMsgCtrl.ShowHurt(- showConvHpVal);
				}
				HurtCommonBehavior(hitMySelf, isFinalHit);
			}else{
				hitMsgCtrl.ShowRecoverHP(-showConvHpVal);
				DoBeAttackedCompleted(isFinalHit, hitMySelf);
			}
		}
	}
	
	/// <summary>
	/// Only the part with index shotMsgNum runs HurtCommonBehavior, so the hurt animation, shake
	/// and completion happen once per hit; each part also advances m_TotalBeHitted.
	/// </summary>
	private IEnumerator SeparateHitMsgEffect(int resultHurtValue, int separateIdx, int shotMsgNum, bool hitMySelf, bool isFinalHit)
	{
		yield return new WaitForSeconds(0.05f * separateIdx);
		int hitMsgPosGroup = m_TotalBeHitted%3;
		GameObject hitMsg = EffectManager.CreateHitMsgEffect(myBattleController.roleRoot, m_ParentTransform.gameObject, hitMsgPosGroup);
		if(null != hitMsg){
			HitMsgController hitMsgCtrl = hitMsg.GetComponent<HitMsgController>();
			if(resultHurtValue >= 0){
				if(m_IsExplosiveAtk){
					hitMsgCtrl.ShowExplosiveHurt(-resultHurtValue);
				}else{
					hitMsgCtrl.ShowHurt(-resultHurtValue);
				}
			}
		}
		
		m_TotalBeHitted ++;
		if(separateIdx == shotMsgNum){
			HurtCommonBehavior(hitMySelf, isFinalHit);
		}
	}
	
	/// <summary>
	/// Plays the hurt reaction unless the role hit itself, then shakes the role and completes the
	/// hit when the shake ends.
	/// </summary>
	private void HurtCommonBehavior(bool hitMySelf, bool isFinalHit){
		//播放受击动画,受普通攻击的人不需要恢复idle，因攻击中的一些状态会被覆盖
		if(!hitMySelf){
			AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
			// When the role is already in HURT, the copy state HURT 0 is played instead.
			if(stateInfo.nameHash == Animator.StringToHash("Base Layer.HURT")){
				m_Animator.Play("HURT 0");
			}else{
				m_Animator.Play("HURT");
			}
		}
		
		//抖动UI
		Vector3 beAttardPos = m_ParentTransform.localPosition;
		
		if(m_RoleData.bIsPlayer){
			beAttardPos.x -= beAttackedShakeDistance;
		}else{
			beAttardPos.x += beAttackedShakeDistance;
		}
		// The shake pushes 30 units back, left for players and right for enemies; isFinalHit and
		// hitMySelf ride as tween parameters in that order, and BeAttackedCompleted reads them
		// back by index.
		TweenParms parms = new TweenParms().Prop("localPosition",beAttardPos)
			.OnComplete(BeAttackedCompleted,isFinalHit, hitMySelf);
		HOTween.Shake(m_ParentTransform, 0.5f,parms, 0.1f, 0.12f);
	}
	
	private void BeAttackedCompleted(TweenEvent tweenEvent)
	{
		bool isFinalHit = (bool)((object[])tweenEvent.parms)[0];
		bool hitMySelf = (bool)((object[])tweenEvent.parms)[1];
		
		DoBeAttackedCompleted(isFinalHit, hitMySelf);
	}
	
	/// <summary>
	/// Shows the role again and returns it to the turn order in battle, or flags the map party for
	/// a reset.
	/// </summary>
	public void Live()
	{
		if(myBattleController!=null){
			m_ParentTransform.gameObject.SetActive(true);
			myBattleController.AddRoleToOrderList(m_RoleData);
			
			if(m_RoleData.bIsPlayer){
				myBattleController.battleUIController.SetPlayerAlive(m_RoleData.m_RolePos);
			}else{
				myBattleController.battleUIController.SetEnemyAlive(m_RoleData.m_RolePos);
			}
			m_StatusMgr.ReDrawCurrentStatus();
		}else{
			m_ParentTransform.parent.gameObject.SetActive(true);
			myMapPlayController.needToResetMasterAndFollowers = true;
		}
	}
	
	
	/// <summary>
	/// Only the final hit decides: HP at or below 0 calls Die(true), which reports completion after
	/// its delay; positive HP revives a hidden role and reports completion now.
	/// </summary>
	private void DoBeAttackedCompleted(bool isFinalHit, bool hitMySelf){
		//死亡判定
		if(isFinalHit){
			if(m_RoleData.HP <= 0){
				Die(true);
			} else {
				//复活
				if(myBattleController!=null){
					if(!m_ParentTransform.gameObject.activeInHierarchy){
						Live();
					}
				}else{
					if(!m_ParentTransform.parent.gameObject.activeInHierarchy){
						Live();
					}
				}
				TargetCompleted();
			}
			
		}
		
		
		//恢复状态
		if(!hitMySelf){
			m_Animator.Play("IDLE");
		}
		
	}
	
	#endregion
	
	
	#region 技能
	
	/// <summary>
	/// Plays one of the role's skill-ready voices.
	/// </summary>
	private void SkillReadyBegin(){
		//播放ready声音
		PlaySkillRdySound();
	}
	
	/// <summary>
	/// Frames the camera for the attack, then plays the skill's attack state named in the table.
	/// </summary>
	private void SkillReadyCompleted()
	{
		//播动画,如果是近程攻击而且当前位置并不在正确的攻击位置上 需要移动 再进行攻击
		if(myBattleController!=null){
			if(m_CurrentSkillData.Cutin){
				hadMovedToReadyPos = true;// no need to go back to do cut in after making cut in
			}
			if(hadMovedToReadyPos){
				// Target value 0 resets the camera; a close-range cut-in frames the role 60 up and
				// 100 ahead; other skills zoom to ±75 on x.
				if((int)m_CurrentSkillData.Target == 0){
					m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
				}else if(m_CurrentSkillData.Cutin && m_CurrentSkillData.MoveType == 1){
					Vector3 cameraTarget = m_ParentTransform.localPosition;
					cameraTarget.z = myBattleController.blackMask.transform.localPosition.z -0.2f;
					cameraTarget.y += 60f;

					if(m_RoleData.bIsPlayer){
						cameraTarget.x += 100f;
					}else{
						cameraTarget.x -= 100f;
					}
					
					m_RoleCameraController.MoveToPositionAndZoomIn(cameraTarget, 0.6f);
				}else{
					Vector3 cameraTarget;
					if(m_RoleData.bIsPlayer){
						cameraTarget = new Vector3(cameraTracePlayerShiftPos, 0, 0);
					}else{
						cameraTarget = new Vector3(-cameraTracePlayerShiftPos, 0, 0);
					}
					m_RoleCameraController.MoveToPositionAndZoomIn(cameraTarget, 1f);
				}
			}else{
				m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
			}
		}else{
			if(m_CurrentSkillData.Cutin){
				myMapPlayController.ShowAllRolesStatus();
				myMapPlayController.blackMask.SetActive(false);
			}
			m_RoleCameraController.ResetRoleCamera(0.5f, EaseType.EaseOutBack);
			
		}
		m_Animator.Play(m_CurrentSkillData.SkillAtkAciton);
	}
	
	
	/// <summary>
	/// Records the hit count of the attack animation, pays the MP and lets each target calculate
	/// its result before any hit plays.
	/// </summary>
	private void ShowSkillAttackEffect(int totalHit)
	{
		this.m_TotalHit = totalHit;
		if(myBattleController!=null){


            // Mercenaries pay no MP in battle; map play subtracts the cost from the role and
            // clamps MP at 0.
            if (!m_RoleData.bIsMercenary)
            {
                // cut mercenary cost cost it's the skill for support only
                myBattleController.AddMP(m_RoleData.bIsPlayer, m_RoleData.m_RolePos, -1 * m_CurrentSkillData.MPCost);
            }

		}else{
			m_RoleData.MP -= m_CurrentSkillData.MPCost;
			if(m_RoleData.MP<0){
				m_RoleData.MP = 0;
			}
			
		}
		currentSkillHurtTotalResultValue = 0;
		// Each target calculates once per cast with a base attack of 0; a redirection only happens
		// when the list holds a single entry.
		for (int idx = 0; idx < m_currentTargets.Count; idx++) {
			GameObject target = m_currentTargets[idx];
			RoleSettings settings = target.GetComponent<RoleSettings>();
			RoleController roleCtrl = settings.myRoleController;
			RoleController hurtCtrl = roleCtrl.CalculateSkillAttackHurt(this, m_CurrentSkillData, currentSkillLevel, 0f);
			currentSkillHurtTotalResultValue += hurtCtrl.m_BeAttackedValue;
		}
	}
	
	
	/// <summary>
	/// Handles one hit event of a skill for every target and writes the result lines on the final
	/// hit.
	/// </summary>
	private void SkillHit(AnimationEvent animEvent)
	{
		this.m_TotalHit --;
		if( this.m_TotalHit < 0){
			Debug.LogError("SkillHit too much");
			return;
		}
		bool isFinalHit = false;
		float hurtPercentage=0.0f;
		if(this.m_TotalHit == 0){
			isFinalHit= true;
		}
		hurtPercentage = animEvent.floatParameter;
		if(hurtPercentage <= 0.0f){
			Debug.LogError("SkillHit's Float parameter <= 0.0");
		}
		// The event's int plus one is the popup split count, its float this hit's percentage and
		// its object the hit effect.
		int hitMsgShowNum = animEvent.intParameter + 1;
		bool isFirstMsg = false;
		if(myBattleController!=null){
			isFirstMsg=myBattleController.battleUIController.IsCurrentMsgEmpty();
		}else{
			isFirstMsg=myMapPlayController.myMapPlayUIController.IsCurrentMsgEmpty();
		}
		for(int idx= 0; idx<m_currentTargets.Count;idx++){
			GameObject target = m_currentTargets[idx];
			bool hitMySelf = false;
			if(myBattleController!=null){
				if(target == m_ParentTransform.gameObject){
					hitMySelf = true;
				}
			}else{
				if(target == m_ParentTransform.parent.gameObject){
					hitMySelf = true;
				}
			}
			RoleSettings settings = target.GetComponent<RoleSettings>();
			RoleController roleCtrl = settings.myRoleController;
			bool needShowJumpValue = false;
			// Values show for recoveries on living, injured targets, revivals on fallen targets
			// and any damage skill; otherwise the hit changes no HP.
			if((((RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_RECOVER)  && roleCtrl.m_RoleData.HP>0) && roleCtrl.m_RoleData.HP<roleCtrl.m_RoleData.MaxHP )) || 
			   (((RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_RECOVER_RATE)  && roleCtrl.m_RoleData.HP>0) && roleCtrl.m_RoleData.HP<roleCtrl.m_RoleData.MaxHP) || 
			   ((RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_REBORN)  && roleCtrl.m_RoleData.HP<=0) || 
			    RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_HURT)))
			   ){
				needShowJumpValue = true;
			}
			bool isIsExplosiveAtk = roleCtrl.BeSkillAttacked(hurtPercentage, isFinalHit, animEvent.objectReferenceParameter as GameObject, needShowJumpValue, hitMySelf, hitMsgShowNum);
			if(isIsExplosiveAtk){
				CriticalHurtEffect();
			}
			
			
			// Single-target final hits get a per-target line with the same 59-character wrap as
			// BeAttacked; recover lines negate the value to show a positive amount.
			if(isFinalHit && needShowJumpValue && m_currentTargets.Count == 1){
				int int2Show=roleCtrl.m_BeAttackedValue;
				string skillMsg= string.Empty;
				bool needShowSkillMsg=false;
				if(!roleCtrl.m_MissAtk){
					EffectMsgTabData emtd = null;
					if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_HURT) ){
						emtd= DataStore.GetEffectMsgTabData(EffectIDDefine.NORMAL_HURT);
						if(isFirstMsg){
							skillMsg= string.Format(emtd.EffectToOneMsgFirst, new object[]{this.m_RoleData.Name, this.m_CurrentSkillData.Name, roleCtrl.m_RoleData.Name,0});
							int preCurrMsgLen = skillMsg.Length;
							skillMsg = string.Format(emtd.EffectToOneMsgFirst, new object[]{this.m_RoleData.Name, this.m_CurrentSkillData.Name, roleCtrl.m_RoleData.Name,int2Show});
							int afterCurrMsgLen = skillMsg.Length;
							if(afterCurrMsgLen > 59 && preCurrMsgLen < 59) {
								skillMsg = string.Format(emtd.EffectToOneMsgFirst, new object[]{this.m_RoleData.Name, this.m_CurrentSkillData.Name, roleCtrl.m_RoleData.Name,"\n" + int2Show.ToString()});
							}
						}else{
							skillMsg= string.Format(emtd.EffectToOneMsgNonFirst, 0);
							int preCurrMsgLen = skillMsg.Length;
							skillMsg= string.Format(emtd.EffectToOneMsgNonFirst, int2Show);
							int afterCurrMsgLen = skillMsg.Length;
							if(afterCurrMsgLen > 59 && preCurrMsgLen < 59)
							{
								skillMsg = string.Format(emtd.EffectToOneMsgNonFirst, "\n" + int2Show.ToString());
							}
						}
						needShowSkillMsg = true;
					}else if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_RECOVER) ){
						emtd= DataStore.GetEffectMsgTabData(EffectIDDefine.RECOVER);
						if(isFirstMsg){
							skillMsg= string.Format(emtd.EffectToOneMsgFirst, new object[]{this.m_RoleData.Name, this.m_CurrentSkillData.Name, roleCtrl.m_RoleData.Name,0});
							int preCurrMsgLen = skillMsg.Length;
							skillMsg = string.Format(emtd.EffectToOneMsgFirst, new object[]{this.m_RoleData.Name, this.m_CurrentSkillData.Name, roleCtrl.m_RoleData.Name,-int2Show});
							int afterCurrMsgLen = skillMsg.Length;
							if(afterCurrMsgLen > 59 && preCurrMsgLen < 59) {
								skillMsg = string.Format(emtd.EffectToOneMsgFirst, new object[]{this.m_RoleData.Name, this.m_CurrentSkillData.Name, roleCtrl.m_RoleData.Name,"\n" + (-int2Show).ToString()});
							}
						}else{
							skillMsg= string.Format(emtd.EffectToOneMsgNonFirst, 0);
							int preCurrMsgLen = skillMsg.Length;
							skillMsg= string.Format(emtd.EffectToOneMsgNonFirst, -int2Show);
							int afterCurrMsgLen = skillMsg.Length;
							if(afterCurrMsgLen > 59 && preCurrMsgLen < 59)
							{
								skillMsg = string.Format(emtd.EffectToOneMsgNonFirst, "\n" + (-int2Show).ToString());
							}
						}
						needShowSkillMsg = true;
					}else if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_RECOVER_RATE)){
						emtd= DataStore.GetEffectMsgTabData(EffectIDDefine.RECOVER_RATE);
						if(isFirstMsg){
							skillMsg= string.Format(emtd.EffectToOneMsgFirst, new object[]{this.m_RoleData.Name, this.m_CurrentSkillData.Name, roleCtrl.m_RoleData.Name,0});
							int preCurrMsgLen = skillMsg.Length;
							skillMsg = string.Format(emtd.EffectToOneMsgFirst, new object[]{this.m_RoleData.Name, this.m_CurrentSkillData.Name, roleCtrl.m_RoleData.Name,-int2Show});
							int afterCurrMsgLen = skillMsg.Length;
							if(afterCurrMsgLen > 59 && preCurrMsgLen < 59) {
								skillMsg = string.Format(emtd.EffectToOneMsgFirst, new object[]{this.m_RoleData.Name, this.m_CurrentSkillData.Name, roleCtrl.m_RoleData.Name,"\n" + (-int2Show).ToString()});
							}
						}else{
							skillMsg= string.Format(emtd.EffectToOneMsgNonFirst, 0);
							int preCurrMsgLen = skillMsg.Length;
							skillMsg= string.Format(emtd.EffectToOneMsgNonFirst, -int2Show);
							int afterCurrMsgLen = skillMsg.Length;
							if(afterCurrMsgLen > 59 && preCurrMsgLen < 59)
							{
								skillMsg = string.Format(emtd.EffectToOneMsgNonFirst, "\n" + (-int2Show).ToString());
							}
						}
						needShowSkillMsg = true;
					}
					
					
					
					if(needShowSkillMsg){
						if(myBattleController!=null){
							myBattleController.battleUIController.AddCurrentMessage(skillMsg);
						}else{
							myMapPlayController.myMapPlayUIController.AddCurrentMessage(skillMsg);
						}
					}
				}
			}
		}
		
		// Multi-target final hits get one summary line carrying the sum from
		// ShowSkillAttackEffect.
		if(isFinalHit){
			if(m_currentTargets.Count > 1){
				bool needExtraCommonMsg = false;
				string skillMsg= string.Empty;
				EffectMsgTabData emtd = null;
				if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_HURT) ){
					
					emtd= DataStore.GetEffectMsgTabData(EffectIDDefine.NORMAL_HURT);
					if(isFirstMsg){
						skillMsg= string.Format(emtd.EffectToAllMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, currentSkillHurtTotalResultValue);
					}else{
						skillMsg= string.Format(emtd.EffectToAllMsgNonFirst, currentSkillHurtTotalResultValue);
					}
					needExtraCommonMsg = true;
				}else if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_RECOVER) ){
					emtd= DataStore.GetEffectMsgTabData(EffectIDDefine.RECOVER);
					if(isFirstMsg){
						skillMsg= string.Format(emtd.EffectToAllMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, -currentSkillHurtTotalResultValue);
					}else{
						skillMsg= string.Format(emtd.EffectToAllMsgNonFirst, -currentSkillHurtTotalResultValue);
					}
					needExtraCommonMsg = true;
				}else if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_RECOVER_RATE)){
					emtd= DataStore.GetEffectMsgTabData(EffectIDDefine.RECOVER_RATE);
					if(isFirstMsg){
						skillMsg= string.Format(emtd.EffectToAllMsgFirst, m_RoleData.Name, m_CurrentSkillData.Name, -currentSkillHurtTotalResultValue);
					}else{
						skillMsg= string.Format(emtd.EffectToAllMsgNonFirst,  -currentSkillHurtTotalResultValue);
					}
					needExtraCommonMsg = true;
				}
				if(needExtraCommonMsg){
					if(myBattleController!=null){
						myBattleController.battleUIController.AddCurrentMessage(skillMsg);
					}else{
						myMapPlayController.myMapPlayUIController.AddCurrentMessage(skillMsg);
					}

				}
			}
		}
	}
	
	
	/// <summary>
	/// Battle return times are 0.5 s for close range, 0.3 s from the ready spot, 0.2 s otherwise;
	/// cut-ins also restore statuses, the mask and culled characters. Map play snaps back at once.
	/// </summary>
	private void SkillAtkCompleted(){
		if(myBattleController!=null){
			if(m_CurrentSkillData.MoveType == 1){//近程
				GoBack(0.5f);
			}else if(hadMovedToReadyPos){
				GoBack(0.3f);
			}else{
				GoBack(0.2f);
			}
			if (m_CurrentSkillData.Cutin){
				myBattleController.ShowAllRolesStatus();
				myBattleController.blackMask.SetActive(false);
				cutinEffect.CulledCharacterEnd(myBattleController.battleUIController);
			}
		}else{
			m_ParentTransform.parent.localPosition = m_RoleData.m_BattlePosition;
			OnActionCompleted();
		}
	}
	
	/// <summary>
	/// Records the hit count from the event and has the single target calculate the near-attack
	/// result.
	/// </summary>
	private void ShowNearAttackEffect(AnimationEvent animEvent){
		if(m_currentTargets.Count <= 0){
			Debug.LogError("NearAttackHit no target");
			return;
		}
		
		this.m_TotalHit = animEvent.intParameter;
		
		
		GameObject target = m_currentTargets[0];
		RoleSettings settings = target.GetComponent<RoleSettings>();
		RoleController roleCtrl = settings.myRoleController;
        // The return value is not used; a protector, if any, is now m_currentTargets[0], which
        // NearAttackHit reads.
        roleCtrl.CalculateNearAttackHurt(this);
	}
	
	
	/// <summary>
	/// Handles one near-attack hit event on the first target; the hit that brings m_TotalHit to 0
	/// is final.
	/// </summary>
	private void NearAttackHit(AnimationEvent animEvent){
		
		if(m_currentTargets.Count <= 0){
			Debug.LogError("NearAttackHit no target");
			return;
		}
		
		this.m_TotalHit --;
		if( this.m_TotalHit < 0){
			Debug.LogError("NearAttackHit too much");
			return;
		}
		bool isFinalHit = false;
		float hurtPercentage=0.0f;
		if(this.m_TotalHit == 0){
			isFinalHit= true;
		}
		hurtPercentage = animEvent.floatParameter;
		if(hurtPercentage <= 0.0f){
			Debug.LogError("NearAttackHit's Float parameter <= 0.0");
		}
		int hitMsgShowNum = animEvent.intParameter + 1;
		GameObject target = m_currentTargets[0];
		bool hitMySelf = false;
		if(target == m_ParentTransform.gameObject){
			hitMySelf = true;
		}
		RoleSettings settings = target.GetComponent<RoleSettings>();
		RoleController roleCtrl = settings.myRoleController;

		bool IsExplosiveAtk = roleCtrl.BeAttacked(hurtPercentage, isFinalHit, animEvent.objectReferenceParameter as GameObject, hitMySelf, hitMsgShowNum);
		if(IsExplosiveAtk){
			CriticalHurtEffect();
		}
	}


	/// <summary>
    /// 中世界绘制暴击效果.
    /// </summary>
	private void CriticalHurtEffect()
	{
		// Shakes the camera on a critical and briefly slows time.
		m_RoleCameraController.ShakeCamera(0, 30, 0.1f);

		// At normal speed time drops to 0.3 and the physics step to 0.006 s, restored after 0.1 s
		// of scaled time, about 0.33 s real. A second critical while slowed restarts the timer;
		// any other time scale gets only the shake.
		if(Time.timeScale == PlayDataMgr.Instance.CurrentPlaySpeed){
			Time.timeScale = 0.3f;
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
			// Started by name so StopCoroutine with the same name can cancel it.
			base.StartCoroutine("SlowMotionComplete", 0.1f);
		}else if(Time.timeScale == 0.3f){
			base.StopCoroutine("SlowMotionComplete");
			Time.timeScale = PlayDataMgr.Instance.CurrentPlaySpeed;
			Time.fixedDeltaTime = 0.02f;

			Time.timeScale = 0.3f;
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
			base.StartCoroutine("SlowMotionComplete", 0.1f);
		}
		
	}
	
	private IEnumerator SlowMotionComplete(float delaySec)
	{
		yield return new WaitForSeconds(delaySec);
		Time.timeScale = PlayDataMgr.Instance.CurrentPlaySpeed;
		Time.fixedDeltaTime = 0.02f;
	}
	
	
	/// <summary>
	/// Walks back over 0.5 s; GoBack then completes the action.
	/// </summary>
	private void NearAttackAnimationCompleted()
	{
		//移动回攻击原点
		
		GoBack(0.5f);
		
	}
	
	
	#endregion
	
	
	#region 使用动画事件播放粒子特效，上述逻辑需要知道一定动作的时机
	/// <summary>
	/// 播放声音
	/// </summary>
	private void PlaySound(AnimationEvent animEvent){
		// Plays the clip carried as the event's object; a null event does nothing.
		if(null == animEvent){
			return;
		}
		App.playSound(animEvent.objectReferenceParameter as AudioClip);
	}
	
	
	/// <summary>
	/// 摄像机抖动
	/// </summary>
	private void ShakeCamera(float shakeDistance){
		// Shakes the camera by the given distance for 0.5 s.
		m_RoleCameraController.ShakeCamera(shakeDistance, 0, 0.5f);
	}
	
	
	/// <summary>
	/// 显示角色身上的粒子特效 位置等都要以角色位置为原点
	/// </summary>
	private void ShowEffectOnRole(UnityEngine.Object effect){
		// Spawns the effect on this role; a null effect is ignored.
		if(null == effect){
			return;
		}
		EffectManager.CreateEffect(effect as GameObject, m_ParentTransform.gameObject);
	}
	
	
	
	/// <summary>
	/// 显示在目标身上的粒子特效 位置等都要以角色位置为原点 近程、无条件（正攻/负攻） 攻击的目标不只一个的情况自动重复显示
	/// </summary>
	private void ShowEffectOnTarget(UnityEngine.Object effect){
		if(null == effect){
			return;
		}
		// One copy per current target.
		foreach(GameObject target in m_currentTargets){
			EffectManager.CreateEffect(effect as GameObject, target);
		}
	}
	
	
	
	/// <summary>
	/// 显示在指定位置的粒子特效 位置等都要以角色位置为原点
	/// </summary>
	private void ShowEffectOnScene(UnityEngine.Object effect){
		if(null == effect){
			return;
		}
		// The prefab's own local position is the offset, mirrored on x for enemies; map play
		// places it at the main player instead. Enemy copies also get a mirrored x scale.
		GameObject effectGameObj = effect as GameObject;
		Vector3 localPos = effectGameObj.transform.localPosition;
		if(!m_RoleData.bIsPlayer){
			localPos.x *= -1;
		}
		GameObject effectObj;
		if(myBattleController!=null){
			effectObj= EffectManager.CreateEffectAtPosition(effectGameObj,  myBattleController.roleRoot, localPos, false);
		}else{
			effectObj= EffectManager.CreateEffectAtPosition(effectGameObj,  myMapPlayController.characterRoot, myMapPlayController.mainPlayer.transform.localPosition, false);
		}
		
		if(!m_RoleData.bIsPlayer){
			Vector3 localScale= effectObj.transform.localScale;
			localScale.x *= -1;
			effectObj.transform.localScale = localScale;
		}
	}

    /// <summary>
    /// Null until the first shield has been shown.
    /// </summary>
    public GameObject GetShieldEffect() {
        return m_ShieldEffect;
    }
	#endregion 使用动画事件播放粒子特效
	
	#region Arena
	
  /// <summary>
  /// Arena near attack resolved at once: calculation, HP change and life check, with no animation.
  /// </summary>
  public void arCalculateNearAttackResult(RoleController attackRole, GameObject targetObj)
  {
	  RoleSettings settings = targetObj.GetComponent<RoleSettings>();
	  RoleController defenseCtrl = settings.myRoleController;
	  RoleController targetCtrl = defenseCtrl;
	  // Messages stay off during the calculation; both the chosen target and any protector get the
	  // flag back afterwards.
	  defenseCtrl.m_updateStatusMsg = false;
      defenseCtrl = defenseCtrl.CalculateNearAttackHurt(attackRole);
      if(!defenseCtrl.m_MissAtk){
          myBattleController.arAddHP(defenseCtrl.m_RoleData, -defenseCtrl.m_BeAttackedValue);
      }
	  arDoBeAttackedCompleted(defenseCtrl);
	  defenseCtrl.m_updateStatusMsg = true;
	  targetCtrl.m_updateStatusMsg = true;
  }
	
	/// <summary>
	/// Arena life check: HP at 0 or below removes the role, otherwise it is put back in the turn
	/// order.
	/// </summary>
	private void arDoBeAttackedCompleted(RoleController targetRole){
		//死亡判定
		if(targetRole.m_RoleData.HP <= 0){
			arDie(targetRole);
		}else{
			arLive(targetRole);
		}
	}
	
	    /// <summary>
	    /// Arena skill hit resolved at once, applying the whole value through arAddHP.
	    /// </summary>
	    public void arCalculateSkillAttackResult(RoleController attackRole, GameObject targetObj, SkillTableData currentUseSkill, int skillLv, float inputAtkValue)
	  {
	      RoleSettings settings = targetObj.GetComponent<RoleSettings>();
	      RoleController roleCtrl = settings.myRoleController;
	
	      // needShowJumpValue is true only without an attacking role; in that case damage also
	      // needs a living target to apply.
	      bool needShowJumpValue = true;
	      RoleData attackerData = null;
	      if (null != attackRole) {
	          attackerData = attackRole.m_RoleData;
	          needShowJumpValue = false;
	      }
	
	      roleCtrl.m_updateStatusMsg = false;
	      RoleController targetCtrl = roleCtrl;
	      roleCtrl = roleCtrl.CalculateSkillAttackHurt(attackRole, currentUseSkill, skillLv, inputAtkValue);
	
	      bool isShowHurt = false;
	      if (needShowJumpValue) {
	          if ((((RoleSkillEffectMgr.Instance.SkillHasSomeEffect(currentUseSkill, eEffectType.ET_RECOVER) && roleCtrl.m_RoleData.HP > 0) && roleCtrl.m_RoleData.HP < roleCtrl.m_RoleData.MaxHP)) ||
	              (((RoleSkillEffectMgr.Instance.SkillHasSomeEffect(currentUseSkill, eEffectType.ET_RECOVER_RATE) && roleCtrl.m_RoleData.HP > 0) && roleCtrl.m_RoleData.HP < roleCtrl.m_RoleData.MaxHP) ||
	              ((RoleSkillEffectMgr.Instance.SkillHasSomeEffect(currentUseSkill, eEffectType.ET_REBORN) && roleCtrl.m_RoleData.HP <= 0) ||
	              RoleSkillEffectMgr.Instance.SkillHasSomeEffect(currentUseSkill, eEffectType.ET_HURT) && roleCtrl.m_RoleData.HP > 0))) {
	              isShowHurt = true;
	          }
	      } else {
	          if ((((RoleSkillEffectMgr.Instance.SkillHasSomeEffect(currentUseSkill, eEffectType.ET_RECOVER) && roleCtrl.m_RoleData.HP > 0) && roleCtrl.m_RoleData.HP < roleCtrl.m_RoleData.MaxHP)) ||
	              (((RoleSkillEffectMgr.Instance.SkillHasSomeEffect(currentUseSkill, eEffectType.ET_RECOVER_RATE) && roleCtrl.m_RoleData.HP > 0) && roleCtrl.m_RoleData.HP < roleCtrl.m_RoleData.MaxHP) ||
	              ((RoleSkillEffectMgr.Instance.SkillHasSomeEffect(currentUseSkill, eEffectType.ET_REBORN) && roleCtrl.m_RoleData.HP <= 0) ||
	              RoleSkillEffectMgr.Instance.SkillHasSomeEffect(currentUseSkill, eEffectType.ET_HURT) ))) {
	              isShowHurt = true;
	          }
	      }
	
	      if (!roleCtrl.m_MissAtk && isShowHurt) {
	          myBattleController.arAddHP(roleCtrl.m_RoleData, -roleCtrl.m_BeAttackedValue);
	      }
	      arDoBeAttackedCompleted(roleCtrl);
	      roleCtrl.m_updateStatusMsg = true;
	      targetCtrl.m_updateStatusMsg = true;
	  }
	  
	  
	  /// <summary>
	  /// Arena form of HurtBase's split over a list of hit percentages, applying each rounded piece
	  /// through arAddHP; the last entry takes whatever percentage is left. A miss applies nothing.
	  /// </summary>
	  private void arApplyHurt(List<float> percentages, RoleController targetRole){
	      int num = percentages.Count;
	      float totalPercent = 0;
		int showConvHpValSum = 0;
	      if(false==targetRole.m_MissAtk){
			for (int idx = 0; idx < num; idx++) {
				float hurtPercentage = percentages [idx];
				float totalPercentTmp = totalPercent + hurtPercentage;
				if (idx == num - 1) { 
					if (totalPercentTmp != 100) {
						hurtPercentage = 100 - totalPercent;
					}
					totalPercent = 0;
				} else {
					if (totalPercentTmp > 100) {
						hurtPercentage = 100 - totalPercent;
						totalPercent = 100;
					} else {
						totalPercent = totalPercentTmp;
					}
				}

				float showHpVal = targetRole.m_BeAttackedValue;
				showHpVal = showHpVal * hurtPercentage / 100;	
				int showConvHpVal = (int)System.Math.Round(showHpVal, MidpointRounding.AwayFromZero) ;
				if (showHpVal < 0 && showConvHpVal > 0) {
					showConvHpVal = -showConvHpVal;
				} else if (showHpVal >= 0 && showConvHpVal < 0) {
					showConvHpVal = -showConvHpVal;
				}
					
				showConvHpValSum += showConvHpVal;
				myBattleController.arAddHP(targetRole.m_RoleData, -showConvHpVal);
			}
		}
	}
	  
	  
	  /// <summary>
	  /// Same effect handling as CommonEffect without any messages or popups.
	  /// </summary>
	  private bool arCommonEffect(EffectData effectData, RoleData attackerData, SkillTableData attackerSkillData, int skillLv)
	  {
	      bool isEventMiss = false;
	
	      if (effectData.EffectID == EffectIDDefine.NONE) {
	          return isEventMiss;
	      }
	      if (effectData.EffectID == (int)eEffectType.ET_SPEED_UP ||
	         effectData.EffectID == (int)eEffectType.ET_SLOW_DOWN ||
	         effectData.EffectID == (int)eEffectType.ET_CHG_AGI ||
	         effectData.EffectID == (int)eEffectType.ET_CHG_AGI_RATE ||
	         effectData.EffectID == (int)eEffectType.ET_REMOVE_SLOW_DOWN ||
	         effectData.EffectID == (int)eEffectType.ET_REMOVE_ALL_NEGATIVE_STATUS) {
	          if (myBattleController != null) {
	              myBattleController.needToRecalculateActionOrder = true;
	          }
	      }
	
	      if (effectData.EffectID == EffectIDDefine.RECOVER_RATE) {
	          float hurt = this.m_RoleData.MaxHP * effectData.getEffectValue(0, skillLv) / 100;
	          this.m_BeAttackedValue = -(int)System.Math.Round(hurt, MidpointRounding.AwayFromZero);
	      } else if (effectData.EffectID == (int)eEffectType.ET_REBORN) {
	          if (this.m_RoleData.HP <= 0) {
	              float hurt = this.m_RoleData.MaxHP * effectData.getEffectValue(0, skillLv) / 100;
	              this.m_BeAttackedValue = -(int)System.Math.Round(hurt, MidpointRounding.AwayFromZero);
	          }
	      } else if (effectData.EffectID == (int)eEffectType.ET_REMOVE_POISON ||
	                 effectData.EffectID == (int)eEffectType.ET_REMOVE_PALSY ||
	                 effectData.EffectID == (int)eEffectType.ET_REMOVE_SLEEP ||
	                 effectData.EffectID == (int)eEffectType.ET_REMOVE_CHAOS ||
	                 effectData.EffectID == (int)eEffectType.ET_REMOVE_SILENCE ||
	                 effectData.EffectID == (int)eEffectType.ET_REMOVE_SLOW_DOWN ||
	                 effectData.EffectID == (int)eEffectType.ET_REMOVE_WEAK) {
	          this.m_RoleData.RemoveEffect(effectData.EffectID);
	      } else if (effectData.EffectID == (int)eEffectType.ET_REMOVE_ALL_NEGATIVE_STATUS) {
	          this.m_RoleData.RemoveAllBadEffects();
	      } else {
	          if (RoleSkillEffectMgr.Instance.IsBadStatusEffect(effectData)) {
	              bool resistRet = RoleSkillEffectMgr.Instance.ResistBadStatus(m_RoleData.m_CardInfo, effectData, skillLv);
	              if (!resistRet) {
	                  this.m_RoleData.AddEffect(effectData, attackerData, attackerSkillData, skillLv);
	              } else {
	                  if (this.m_BeAttackedValue <= 0) {
	                      isEventMiss = true;
	                  }
	              }
	          } else {
	              this.m_RoleData.AddEffect(effectData, attackerData, attackerSkillData, skillLv);
	          }
	      }
	      return isEventMiss;
	  }
	  
	
	/// <summary>
	/// Arena poison tick: HP drops by the value rounded away from zero, and a result of 0 or below
	/// removes the role.
	/// </summary>
	public bool arEffectProcess(){
		bool isTargetDead = false;
		EffectInfo eff = m_RoleData.GetEffectInfo(eEffectType.ET_POISON);
		if(eff!=null){
			
			int poisonHurtVal = (int)System.Math.Round((double)eff.hurtValue, MidpointRounding.AwayFromZero);
			int currentHP = myBattleController.arAddHP(m_RoleData, -(int)System.Math.Round((double)eff.hurtValue, MidpointRounding.AwayFromZero));
			if(currentHP <= 0){
				arDie(this);
				isTargetDead = true;
			}
		}	
		return isTargetDead;
	}
	
	/// <summary>
	/// Removes the role from the turn order, clears its effects and counts player deaths.
	/// </summary>
	private void arDie(RoleController role){
		myBattleController.RemoveRoleFromOrderList(role.m_RoleData);
		role.m_RoleData.RemoveAllEffects();
		if(role.m_RoleData.bIsPlayer){
			myBattleController.arPlayerDieCount++;
		}
	}

	/// <summary>
	/// Returns the role to the turn order through the arena helper.
	/// </summary>
	private void arLive(RoleController role){
			myBattleController.arAddRoleToOrderList(role.m_RoleData);
	}
	
	
	#endregion	
}
