/*
 * Receives a list of quest stages for an explore screen to display.
 */
using System.Collections.Generic;

public interface IExploreQuestListView
{
    void AddQuests(IList<QuestStageData> quests);
}
