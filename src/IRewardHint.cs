/*
 * Builds reward hint entries from a list of RewardHintData.
 */
using System.Collections.Generic;

public interface IRewardHint
{
    void CreateChild(List<RewardHintData> data);
}
