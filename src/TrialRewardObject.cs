using UnityEngine;

/// <summary>
/// Component with no behaviour of its own; the constructor and Start are empty.
/// </summary>
public class TrialRewardObject : MonoBehaviour {

	public TrialRewardObject()
	{}
		
	// Use this for initialization
	void Start () {
	
	}
}
