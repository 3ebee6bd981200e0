/*
 * Top-level PvP view tab that reports its PvpViewKind through OnClick when clicked, and shows
 * selection by recolouring its child label.
 */
using System;
using UnityEngine;

public class PvpTabBtn : MonoBehaviour
{
    public PvpViewKind Kind;
    public GameObject Content;
    public Action<PvpViewKind> OnClick;

    void Awake()
    {
        // Plain assignment replaces any earlier click handler on this object's listener; the
        // owning view subscribes to OnClick instead.
        UIEventListener.Get(this.gameObject).onClick = g =>
        {
            if (OnClick != null)
            {
                OnClick(Kind);
            }
        };
    }

    void Start()
    {
    }

    public void SetSelect(bool b)
    {
        // Takes the first UILabel in the children, so the button needs one; selected shows cyan,
        // unselected white.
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
