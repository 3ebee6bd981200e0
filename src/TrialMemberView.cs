/*
 * Shows a player's name and fills the preset member slots in order from a list of TrialMemberData;
 * Create has an empty body.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrialMemberView : MonoBehaviour {
	public UILabel PlayerLabel;
	public List<TrialMemberObject>memberObjects;
	public static void Create()
	{
	}
	public void SetDatas(string playerName, List<TrialMemberData>members)
	{
		PlayerLabel.text = playerName;
		// Members map to slots by index, so the list must not be longer than memberObjects.
		for(int i = 0; i < members.Count; i++)
		{
			if(i<members.Count)
			{
				memberObjects[i].SetData(members[i]);
			}
		}
	}

	void Start () {
	}
}
