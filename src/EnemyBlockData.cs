using UnityEngine;

/// <summary>
/// Grid cell of an enemy tile.
/// </summary>
public class EnemyBlockData : MonoBehaviour 
{
    public int x;
    public int y;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
};
