using UnityEngine;

/// <summary>
/// Holds no behaviour and keeps no state.
/// </summary>
public class GetCardAniPresenter : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
