/*
 * Base for every battle state, giving each one its BattleController reference.
 */
using UnityEngine;
using BattlePlayCommonDefine;

public class BattleState : SimpleStateMachine
{
	public BattleController myBattleController;
}
