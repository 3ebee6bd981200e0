/*
 * Plain data for one quest stage tag; QuestStageDetailView reads Kind to pick the stage's page
 * type.
 */
using System.Collections.Generic;
public class QuestStageTag
{
    public int ID;
    public QuestPageType Kind;
    public string Name;
    public string BGImage;
    public string TownImage;
    public string TownName;
    public List<UpdatedItemData> FirstRewards;
    public List<UpdatedItemData> PerfectRewards;
    public int StageLevel = 0;
}
