/*
 * Plain data for one team member: the character ID used for the icon, the level and the display
 * name.
 */
using UnityEngine;

public class TrialMemberData
{
	public int ID;
	public int LV;
	public string Name;
}
