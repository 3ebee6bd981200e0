/// <summary>
/// Battle flow slots; each value indexes BattleController.allBattleStates the way
/// BattlePlayCommonDefine.eBattleState does.
/// </summary>
public class BattleSystemFSMManager
{
	public enum eBattleFlowState
	{
		/// <summary>
		/// The slot of BattleRoleActionState, eBattleState.BS_ROLE_ACTION.
		/// </summary>
		FCTION_MSG = 3
	}
}
