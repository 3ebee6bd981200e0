/*
 * Fills one member slot with the level label, the name, and the character icon looked up by ID
 * through ResourceMgr.
 */
using UnityEngine;

public class TrialMemberObject : MonoBehaviour {

	public ParseStringLabel level;
	public UILabel MemberName;
	public UITexture Icon;
	public void SetData(TrialMemberData data)
	{
		level.SetData (data.LV);
		MemberName.text = data.Name;
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER,data.ID, Icon);
	}
	void Start () {
		
	}
}
