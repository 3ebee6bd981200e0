/*
 * Friendship card icon slot that passes its stored Index to OnIconClickAct, if one is set, when it
 * is clicked.
 */
using UnityEngine;

public class EqFriendshipSubChild : MonoBehaviour
{
    public UISprite FrameSp;
    public UITexture IconTexture;
    public UILabel StateLbl;
    public System.Action<int> OnIconClickAct;
    public int Index;

    private void Start()
    {
        UIEventListener.Get(gameObject).onClick = DoClick;
    }

    private void DoClick(GameObject obj)
    {
        if (null != OnIconClickAct) OnIconClickAct.Invoke(Index);
    }
}
