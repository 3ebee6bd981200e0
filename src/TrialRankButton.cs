/*
 * Tab button for one of the four rank levels. A click calls OnClick with its RankKind, and
 * SetSelect colours the label cyan when selected and white otherwise.
 */
using UnityEngine;
using System;

public enum TrialRankKind
{
	LevelA,
	LevelB, 
	LevelC, 
	LevelD, 
}
public class TrialRankButton : MonoBehaviour {

	public Action<TrialRankKind> OnClick;
	public TrialRankKind RankKind;
	public UILabel RankLabel;
	void Awake()
	{
		// Assigned with = rather than +=, so it replaces any click handler already on this object.
		UIEventListener.Get (this.gameObject).onClick = (g) => { if(OnClick!=null){OnClick.Invoke(RankKind);}};
	}
	
	void Start () {
	
	}
	public void SetSelect(bool b)
	{
		if (b) {
			RankLabel.color = Color.cyan;
		} else {
			RankLabel.color = Color.white;
		}
	}
}
