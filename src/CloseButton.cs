/*
 * Destroys the Target object when this object is clicked, using NGUI's click listener.
 */
using UnityEngine;

public class CloseButton : MonoBehaviour {
    public GameObject Target;

	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(gameObject).onClick = (go) =>
        {
            Object.Destroy(Target);
        };
	}
}
