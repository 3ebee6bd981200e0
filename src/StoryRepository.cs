/*
 * Returns a new list of the stored lines, so the presenter's RemoveAt consumes this list and not
 * DataStore's.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryRepository : IStoryRepository 
{	
	#region IStoryRepository implementation
	
	public IList<StoryData> GetStoryData (int storyID)
	{
		return new List<StoryData>(DataStore.getStoryData(storyID));
	}
	
	#endregion	
}
