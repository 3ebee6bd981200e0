using UnityEngine;
using System;

/// <summary>
/// One voice button of the card detail popup's voice tab; a tap reports the button's index (0 to 2
/// the attack voices, 3 the special skill, 4 the gacha line).
/// </summary>
public class SoundInfoChild : MonoBehaviour
{
    public int idx;
    public UILabel NameLbl;

    public Action<int> BtnAct;

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = DoBtn;
    }

    void DoBtn(GameObject obj)
    {
        if (BtnAct != null)
        {
            BtnAct(idx);
        }
    }
}
