/*
 * Reward-category tab that reports its PvpRewardKind through OnTab when clicked, and shows
 * selection by recolouring its child label.
 */
using System;
using UnityEngine;

public class PvpRewardTab : MonoBehaviour
{
    public PvpRewardKind Kind;
    public Action<PvpRewardKind> OnTab;
    public GameObject Content;

    void Awake()
    {
        // Uses plain assignment, so this replaces any other click handler already set on the same
        // object's listener.
        UIEventListener.Get(this.gameObject).onClick = g =>
        {
            if (OnTab != null)
            {
                OnTab(Kind);
            }
        };
    }

    void Start()
    {
    }

    public void SetSelect(bool b)
    {
        // Takes the first UILabel under this object, so the tab needs one; selected tabs turn cyan
        // and the others white.
        var label = this.GetComponentInChildren<UILabel>();
        if (b)
        {
            label.color = Color.cyan;
        }
        else
        {
            label.color = Color.white;
        }
    }
}
