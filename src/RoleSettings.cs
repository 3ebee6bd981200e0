using UnityEngine;

/// <summary>
/// Holds the RoleController for a target object, so skill code can reach it through
/// GetComponent&lt;RoleSettings&gt;().
/// </summary>
public class RoleSettings : MonoBehaviour {

	public RoleController myRoleController;

	void Start () {
	
	}
	
	public void SetRoleController (RoleController controller) {
		myRoleController = controller;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
