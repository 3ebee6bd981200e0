/*
 * Marks a map object with the ID of the NPC event it starts.
 */
using UnityEngine;

public class NpcEventTrigger : MonoBehaviour 
{
	public int ID = 0;

	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}
