/*
 * Shows one treasure box on the reward panel. It plays IDLE, WAIT_LONG or OPEN on its Animator,
 * and a tap on its collider passes Index to OnOpen.
 */
using System;
using UnityEngine;

public class TrialTreasureBox : MonoBehaviour {

    public int Index;
    public Action<int> OnOpen;

    public Animator aniObj;
    public BoxCollider treasureCollider;

    void Awake()
    {
        UIEventListener.Get(treasureCollider.gameObject).onClick += OnClickTreasureBox;
    }

	void Start () {
        Idle();
    }

    void OnClickTreasureBox(GameObject g)
    {
        if (OnOpen != null)
            OnOpen(Index);
    }

    /// <summary>
    /// Disabling the collider keeps an opened box from being tapped again.
    /// </summary>
    public void Open()
    {
        Debug.Log(Index);
        treasureCollider.enabled = false;
        aniObj.Play("OPEN");
    }

    public void Wait()
    {
        aniObj.Play("WAIT_LONG");
    }

    public void Idle()
    {
        aniObj.Play("IDLE");
    }
	
    public void EnableCollider(bool b)
    {
        treasureCollider.enabled = b;
    }
}
