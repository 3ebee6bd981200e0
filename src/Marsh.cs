/*
 * Trigger zone that passes itself to the MapPlayPlayer on or above any collider that enters.
 */
using UnityEngine;

public class Marsh : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	void OnTriggerEnter(Collider other){
		MapPlayPlayer player = other.gameObject.GetComponentInParent<MapPlayPlayer>();
		if (player) {
			player.OnTriggerEvent (this);
		}
	}
}
