/*
 * Applies a ship skill to its targets in step with its animation. Init picks enemies or partners
 * from the skill's target type and fetches them once. ShowSkillAttackEffect clears that side's
 * ship AP, works out each target's hurt and sums it. Each SkillHit event then applies one share of
 * damage or healing to every target and posts a battle message with that sum. SkillAtkCompleted
 * ends the boat skill through the BoatRootController.
 */
using UnityEngine;

using BattlePlayCommonDefine;

public class ShipSkillEffectController : MonoBehaviour
{
	//为了播放动作的时候能最快速度的找到目标
	private int m_TotalHit;
	/// <summary>
	/// Sum of every target's computed hurt, shown in the battle message. It is negated for healing
	/// skills.
	/// </summary>
	private int totalAtkValue;
	private GameObject[] m_currentTargets;
	private SkillTableData m_CurrentSkillData;
	private ShipInfo m_ShipInfo;

	private BoatRootController myBoatRootController;

	public void Init(BoatRootController controller, ShipInfo shipData,SkillTableData skillData,bool isPlayer)
	{
		myBoatRootController = controller;
		m_ShipInfo = shipData;
		m_CurrentSkillData = skillData;

		// Any target type other than enemy is treated as partners.
		eActionTargetType targetType = eActionTargetType.AT_PARTNER;
		if(m_CurrentSkillData.Target == SkillTargetType.STT_TO_ENEMY)
		{
			targetType = eActionTargetType.AT_ENEMY;
		}
		
		m_currentTargets = myBoatRootController.myBattleController.GetMyAllTargets(isPlayer,targetType,m_CurrentSkillData);
	}

	private void ShowSkillAttackEffect(int totalHit)
	{
		// The static flag lets this run once per use of the ship skill. It is cleared here, so a
		// repeated event returns early and leaves the hit count and total unchanged.
		if (BattleChooseActiveRoleState.UseShipSkill) {
			BattleChooseActiveRoleState.UseShipSkill = false;
		} else
						return;

		m_TotalHit = totalHit;

		totalAtkValue = 0;

		//只扣除技能会带来的伤害
		if(myBoatRootController.isPlayer)
			PlayDataMgr.Instance.CurrentShipAP = 0;
		else
			PlayDataMgr.Instance.EnemyCurrentShipAP = 0;

		// Each target's hurt is worked out from the ship's INT before any hit lands, so the
		// message total is known from the first hit on.
		foreach(GameObject target in m_currentTargets)
		{
			RoleSettings settings = target.GetComponent<RoleSettings>();
			RoleController targetRoleController = settings.myRoleController;
			targetRoleController.CalculateSkillAttackHurt(null,m_CurrentSkillData,1,m_ShipInfo.ShipINT,false);
			totalAtkValue += targetRoleController.m_BeAttackedValue;
		}
	}

	private void SkillHit(AnimationEvent animEvent)
	{
		//敲击次数-1
		m_TotalHit--;

		// With totalHit 3, the hits leave 2, 1 and 0, and the third hit is the last. A fourth hit
		// would reach -1 and only log.
		if(m_TotalHit < 0)
		{
			Debug.LogError("SkillHit too much");
			return;
		}

		//最后一击，看到头顶飘字
		bool isLast = false;

		//算伤害的百分比
		float fatalAtkRate = 0.0f;

		if(m_TotalHit == 0)
		{
			isLast = true;
		}

		//使用动画敲击的格式
		fatalAtkRate = animEvent.floatParameter;
		// A rate of zero or less is only logged; the hit still goes through with that rate.
		if(fatalAtkRate <= 0.0f)
		{
			Debug.LogError("SkillHit's Float parameter <= 0.0");
		}
		// The clip's int parameter counts from zero, so 0 becomes hurt type 1.
		int hurtType = animEvent.intParameter + 1;
		foreach(GameObject target in m_currentTargets)
		{
			//如果技能对此目标有死亡可以治疗的效果，保持其尸体
			bool keepCorpseOnHPZero = false;

			RoleSettings settings = target.GetComponent<RoleSettings>();
			RoleController targetRoleController = settings.myRoleController;

			//有治疗技能的，尸体要保存
			//加血的，已有血量要非满HP(如果是HP小于0，不算)
			if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData,eEffectType.ET_RECOVER) && targetRoleController.m_RoleData.HP > 0 && targetRoleController.m_RoleData.HP < targetRoleController.m_RoleData.MaxHP
			   //百分比加血的，已有血量要非满HP(如果是HP小于0，不算)
			   || RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData,eEffectType.ET_RECOVER_RATE) && targetRoleController.m_RoleData.HP > 0 && targetRoleController.m_RoleData.HP < targetRoleController.m_RoleData.MaxHP
			   //阵亡后尸体保留(此时hp不应该>=0,如果不为 <=0则会导致尸体不消失)，才能使用
			   || RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData,eEffectType.ET_REBORN) && targetRoleController.m_RoleData.HP <= 0
			   //有好伤害不为零，如对阵亡轨道炮放技能也必须保留
			   || RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData,eEffectType.ET_HURT) && targetRoleController.m_RoleData.HP > 0)
			{
				keepCorpseOnHPZero = true;
			}
			
			targetRoleController.BeSkillAttacked(fatalAtkRate,isLast,animEvent.objectReferenceParameter as GameObject, keepCorpseOnHPZero, false, hurtType);
		}
		//Message
		if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_HURT)){
			EffectMsgTabData effect = DataStore.GetEffectMsgTabData(11);
			string msg = string.Format(effect.EffectToAllMsgFirst, m_ShipInfo.shipData.Name, m_CurrentSkillData.Name, totalAtkValue);
			myBoatRootController.myBattleController.battleUIController.SetCurrentMessage(msg);
		}
		else if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_RECOVER) || RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_CurrentSkillData, eEffectType.ET_RECOVER_RATE)){
			EffectMsgTabData effect = DataStore.GetEffectMsgTabData(9);
			string msg = string.Format(effect.EffectToAllMsgFirst, m_ShipInfo.shipData.Name, m_CurrentSkillData.Name, -totalAtkValue);
			myBoatRootController.myBattleController.battleUIController.SetCurrentMessage(msg);
		}
	}	

	private void SkillAtkCompleted()
	{
		myBoatRootController.BoatSkillEnd();
	}

	private void PlaySound(Object sound)
	{
		if(null == sound)
			return;

		App.playSound(sound as AudioClip);
	}

	/// <summary>
	/// Passes the event value unchanged to the boat controller.
	/// </summary>
	private void ShakeCamera(float shakeTime)
	{
		myBoatRootController.ShakeCamera(shakeTime);
	}
}
