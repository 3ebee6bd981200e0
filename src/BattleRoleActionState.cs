/*
 * Carries out one action for the current role or ship and reports when the battle may advance.
 * Begin picks one case: a queued ship skill, a chaos effect, a palsy or sleep effect, player AI, a
 * player command, or enemy AI. Run checks the completion flag and the remaining target count, and
 * End refreshes back lines and hides the player outline.
 */
using System;

using UnityEngine;
using BattlePlayCommonDefine;

public class BattleRoleActionState : BattleState
{
	public RoleController myRoleController {
		get;
		set;
	}

	private bool roleActionCompleted;
	public bool m_IsRoleActionCompleted
	{
		get {
			return roleActionCompleted;
		}

		// Setting this to true marks the role as having acted, except for a mercenary-skill
		// command, where the mercenary acts and the current role's flag stays unchanged.
		set {

			if ( myRoleController != null && 
			    myRoleController.m_RoleData != null &&
			    value &&
			    myBattleController.m_currentCmdData.eActionCmd != eRoleActionCommands.RAC_USE_MERCENARY_SKILL
			    ) {
				myRoleController.m_RoleData.m_HadTakenAction = true;
			}


			roleActionCompleted = value;
		}
	}
	
	public int TotalNeedTargets=0;

	public override void Init()
	{
		base.Init();
	}
	
	public override void Begin()
	{
		base.Begin();

		m_IsRoleActionCompleted = false;
		TotalNeedTargets = 0;
		
		if( BattleChooseActiveRoleState.UseShipSkill)
		{
			bool isPlayer = BattleChooseActiveRoleState.IsPlayerShip;
			ShipInfo shipInfo = BattleChooseActiveRoleState.shipInfo;
			ShipData shipData = BattleChooseActiveRoleState.shipData;
			SkillTableData skillTableData = null;
			// Example: a level 9 ship always uses SkillIDs[0]; from level 10 on, the index comes
			// from Util.GetNextRand over 0 and the array length.
			if(shipInfo.Level < 10)
			{
				skillTableData = DataStore.GetSkillTableData(shipData.SkillIDs[0]);
			}
			else
			{
				int skillIndex = Util.GetNextRand(0, shipData.SkillIDs.Length);
				skillTableData = DataStore.GetSkillTableData(shipData.SkillIDs[skillIndex]);
			}

			if ( isPlayer ) {
				myBattleController.playerBoatController.UseSkill(skillTableData);
			}
			else {
				myBattleController.enemyBoatController.UseSkill(skillTableData);
			}
 
			// The ship path returns before any role handling, so the role controller is not
			// touched.
			return;
		}
		
		if ( myRoleController == null )
			return;
		
		RoleData role = myRoleController.m_RoleData;
		if( role == null )
		{
			Debug.LogError( "No role's data!");
			return;
		}

		myRoleController.DisableShieldEffect();

		if(!role.bIsPlayer)
			myBattleController.battleUIController.ShowEnemyRoleHP(role.m_RolePos, false);
		
		if( role.EffectExists(eEffectType.ET_CHAOS))
		{
			myRoleController.StartAI();
		}
		else if( role.EffectExists(eEffectType.ET_PALSY) || role.EffectExists(eEffectType.ET_SLEEP))
		{
			// A role under palsy or sleep completes its turn without acting.
			m_IsRoleActionCompleted = true;

			myRoleController.OnActionCompleted();
		}
		else
		{
			if( role.bIsPlayer)
			{
				if( myBattleController.m_IsRunningPlayerAI )
				{
					myRoleController.StartAI();
				}
				else
				{
					RoleActCmdData cmdData = myBattleController.m_currentCmdData;
					if (cmdData.eActionCmd == eRoleActionCommands.RAC_USE_MERCENARY_SKILL) {
						// The current role steps back while the mercenary's controller carries out
						// the same command.
						myRoleController.GoBack(0.3f);
						//Find MercenaryRole to Do Cmd Action
						RoleController mercenaryRole = myBattleController.mercenaryRole.GetComponentInChildren<RoleController>();
						mercenaryRole.DoCmdAction(cmdData);

					} else {
						myRoleController.DoCmdAction(myBattleController.m_currentCmdData);
					}
				}
			}
			else
			{
				myRoleController.StartAI();
			} 
		}
		
	}
	
	public override void Run()
	{
		base.Run();
		
		// The battle advances only once the action is complete and no targets remain pending.
		if ( m_IsRoleActionCompleted && TotalNeedTargets <=0)
		{
			myBattleController.CheckNextRoundOrEndGame();
		}
	}
	
	public override void End()
	{
		base.End();

		myBattleController.UpdateAllRoleBackLine();

		if ( myRoleController == null )
			return;

		RoleData role = myRoleController.m_RoleData;
		if (role != null && role.bIsPlayer)
			myBattleController.battleUIController.HideCurrentRoleOutline();
	}

	
}
