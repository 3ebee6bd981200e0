using System;
using UnityEngine;

/// <summary>
/// Add-energy page of the events screen: a once-a-day stamina gift taken with its OK button.
/// </summary>
public class ActivitiesAddEnergyObj : MonoBehaviour
{
    public UITexture BgTexture;
    public UITexture CharacterTexture;
    public UILabel ExplainLbl;
    public GameObject OKBtn;

    public event Action OnOKBtnClick;

    void Awake()
    {
        UIEventListener.Get(OKBtn).onClick = DoOKBtn;
    }

    private void DoOKBtn(GameObject obj)
    {
        if (OnOKBtnClick != null) OnOKBtnClick();
    }
}
