/*
 * Returns the list of story entries for one story ID.
 */
using System.Collections.Generic;

public interface IStoryRepository
{
    IList<StoryData> GetStoryData(int storyID);
}
