/*
 * Prepares the current role's turn: it defaults the command to attack and shows the role outline.
 * It then either hands control straight to the role action state or, when the player wants
 * control, waits for the role to reach its ready position before enabling the battle commands.
 */
using UnityEngine;
using BattlePlayCommonDefine;

public class BattlePlayerChooseActionState : BattleState
{
	RoleController currentRole;
	
	public override void Init () {
	}

	public override void Begin () {
		myBattleController .m_currentCmdData.eActionCmd = eRoleActionCommands.RAC_ATTACK;

		// Reuses the role controller held by the role action state, so both states act on the same
		// role.
		currentRole = myBattleController.allBattleStates[(int)eBattleState.BS_ROLE_ACTION].GetComponent<BattleRoleActionState>().myRoleController;
		currentRole.ResetRole();

		RoleData roleData = myBattleController.GetCurrentRoleData();

		if (null != roleData) {
			myBattleController.battleUIController.ShowCurrentRoleOutline ( roleData.m_RolePos );

			if ( !PvpBattleDataProvider.IsInPvP && !TrialBattleDataProvider.IsInTrial ) {
				myBattleController.battleUIController.SetupRoleSkills ( roleData );
			}
		}

		// A null role goes straight to the action state, as does a role under a disabling effect.
		if ( null == roleData
		    || roleData. EffectExists ( eEffectType.ET_CHAOS ) 
		    || roleData. EffectExists ( eEffectType.ET_PALSY ) 
		    || roleData. EffectExists ( eEffectType.ET_SLEEP ) ) {
			myBattleController .ChangeState ( eBattleState.BS_ROLE_ACTION );
		}
		else {
			// The ready-position handler removes itself on its first call, so each turn subscribes
			// afresh.
			if ( myBattleController.m_PlayerWantToControl ) {
				RoleController.OnRoleRunToReadyPosCompleted += OnPlayerRoleRunToReadyCompletedForUserControl;
				currentRole.RunToReadyPosition();
			}
			else {
				myBattleController .ChangeState ( eBattleState.BS_ROLE_ACTION );
			}
		}

	}
	
	public override void Run () {
	}
	
	public override void End () {

		// Commands are left as they are while player AI runs; otherwise they are turned off as the
		// state ends.
		if ( ! myBattleController.m_IsRunningPlayerAI ) {
			myBattleController.battleUIController._EnableBattleCommand(false);
		}

	}

	void OnPlayerRoleRunToReadyCompletedForUserControl( GameObject obj ) {
		RoleController.OnRoleRunToReadyPosCompleted -= OnPlayerRoleRunToReadyCompletedForUserControl;

		myBattleController.m_IsRunningPlayerAI = false;
		myBattleController.battleUIController._EnableBattleCommand(true);
		currentRole.AttachArrow( myBattleController.battleUIController.arrowToRole );
		myBattleController.battleUIController.ShowCurrentRoleArrow();
	}

	void OnDestroy() {
		RoleController.OnRoleRunToReadyPosCompleted -= OnPlayerRoleRunToReadyCompletedForUserControl;
	}
}
