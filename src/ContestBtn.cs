/*
 * Raises OnSelect with this button's Kind whenever its game object is clicked, and skips the call
 * when nothing has subscribed.
 */
using System;
using UnityEngine;

public class ContestBtn : MonoBehaviour
{
    public ContestKind Kind;

    private void Awake()
    {
        UIEventListener.Get(this.gameObject).onClick += delegate(GameObject g)
        {
           if(OnSelect != null)
           {
               OnSelect(Kind);
           }
        };
    }

    public event Action<ContestKind> OnSelect;

    private void Start()
    {
    }
}
