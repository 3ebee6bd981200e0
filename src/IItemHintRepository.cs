/// <summary>
/// Supplies friendship data per group and stage-entry checks by tag or player level.
/// </summary>
public interface IItemHintRepository
{
    BetterList<sEqFriendshipData> GetEqFriendshipInfo(int friendshipGroup);
    bool CheckCanEnterStage(int tag, int tagNum);
    bool CheckPlayerLvCanEnterStage(int lv);
}
