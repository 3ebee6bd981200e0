/*
 * Opens a battle by fixing the action order and moving every enemy to its battle position, after a
 * boss warning when there is one. A counter of moving enemies is decremented through a static
 * completion event. When the counter reaches zero, the play speed is applied; PvP and trial
 * battles then compute a step, and other battles move on to choosing the active role. End starts
 * the first round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattlePlayCommonDefine;

public class BattleInitState : BattleState
{
	private uint uiCurrentRunToBattleRoles;

	public override void Init()
	{
		base.Init();
	}
	
	public override void Begin()
	{
		base.Begin();

		myBattleController.battleUIController._EnableBattleCommand(false);

		uiCurrentRunToBattleRoles = 0;

		// Calculate role action order
		myBattleController.CalculateActionOrder();

		if( DataStore.player.newbie != Newbie.StepData.END) {
			myBattleController.battleUIController.EnableAIBtn ( true );
		}

		if ( myBattleController.m_IsBossFight ) {
			App. playSound( myBattleController.BossComingSoundClip );
			GameObject bossEffPrefab = EffectManager.CreateEffect( EffectManager.SHOW_BOSS_EFFECT_NAME, myBattleController.battleUIController.gameObject );
			if ( bossEffPrefab != null ) {
				// The two-second delay runs only when the boss effect was created; otherwise the
				// enemies move at once.
				App.startCoroutine( WaitForEnemyRunToBattlePosition(2.0f) );
			}
			else {
				EnemyRunToBattlePosition();
			}
		}
		else {
			EnemyRunToBattlePosition();
		}

	}

	IEnumerator WaitForEnemyRunToBattlePosition ( float waitSec ) {
		yield return new WaitForSeconds( waitSec );
		EnemyRunToBattlePosition();
	}
	
	
	
	public override void Run()
	{
		base.Run();
	}
	
	public override void End()
	{
		base.End();

		myBattleController.FirstRound();
	}
	
	void EnemyRunToBattlePosition()
	{
		// The event is static, so the handler is removed when the count reaches zero and again in
		// OnDestroy, leaving no handler attached to a destroyed state.
		RoleController.OnRoleRunToBattlePosCompleted += OnEnemyRunToBattleCompleted;

		uiCurrentRunToBattleRoles = 0;

		for (uint i=0; i < myBattleController.enemyRoles.Length; i++ )
		{
			if ( myBattleController.enemyRoles[i] == null )	continue;

			RoleSettings settings = myBattleController.enemyRoles[i].GetComponent<RoleSettings>();
			RoleController roleController = settings.myRoleController;
			roleController.RunToBattlePosition();

			uiCurrentRunToBattleRoles++;
		}

	}
	
	void OnEnemyRunToBattleCompleted( GameObject role )
	{
		// Example: three non-null enemies set the count to 3, and the third completion brings it
		// to 0 and advances the battle.
		uiCurrentRunToBattleRoles--;
		if ( uiCurrentRunToBattleRoles <= 0 )
		{
			Time.timeScale = PlayDataMgr.Instance.CurrentPlaySpeed;

			RoleController.OnRoleRunToBattlePosCompleted -= OnEnemyRunToBattleCompleted;
			if ( PvpBattleDataProvider.IsInPvP || TrialBattleDataProvider.IsInTrial ) {
				myBattleController.OneStepCalculation();
			}
			else {
				myBattleController.ChangeState ( eBattleState.BS_CHOOSE_ACTIVE_ROLE );
			}
		}
	}

	void OnDestroy() {
		RoleController.OnRoleRunToBattlePosCompleted -= OnEnemyRunToBattleCompleted;

	}
}
