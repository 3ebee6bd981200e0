/// <summary>
/// Supplies the total point count, the cards of a given rank and the reward entries.
/// </summary>
public interface IIllustrationsRepository
{
    uint GetAllPointNum();
    BetterList<IllustrationData> GetRankCardData(int rank);
    BetterList<IllustrationRewardData> GetRewardData();
}
