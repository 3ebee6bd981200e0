/// <summary>
/// Battle scene data shared by the battle's parts.
/// </summary>
public class BattleData
{
	public class BattleRuntimeData
	{
		/// <summary>
		/// Scene states by their index in BattleController.allBattleStates, as eBattleState has them.
		/// </summary>
		public enum eBattleSceneState
		{
			RoleAction = 3
		}
	}
}
