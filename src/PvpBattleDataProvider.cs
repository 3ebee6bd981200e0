/// <summary>
/// The PvpBattle scene's data provider; the global flag tells the battle code that the fight is
/// against another player's team (enemy ship, no boss skills, AI on both sides).
/// </summary>
public class PvpBattleDataProvider : BattleDataProvider
{
    public static bool IsInPvP { get; set; }
}
