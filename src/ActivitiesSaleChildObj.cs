/*
 * Binds one sale row's click targets to its public callbacks: the target icon, each resource icon
 * and the main button raise their callback only when one is assigned.
 */
using UnityEngine;
using System;

public class ActivitiesSaleChildObj : MonoBehaviour
{
    public int ID;
    public UILabel NameLbl;
    public UILabel NumInfoLbl;
    public UISprite BgFrameSp;
    public UILabel[] ResNameLbl;
    public UILabel[] ResNumLbl;
    public UITexture[] ResIconSp;
    public UISprite[] ResFrameSp;
    public GameObject[] ResIconObj;
    public GameObject TargetIconObj;
    public UILabel TargetNameLbl;
    public UILabel TargetNumLbl;
    public UITexture TargetIconSp;
    public UISprite TargetFrameSp;
    public UILabel BtnLbl;
    public UIButton BtnComp;

    public Action<int> BtnAct;
    public Action<int> ResIconAct;
    public Action TargetIconAct;

    void Start()
    {
        // All resource icons share DoResHint and are told apart by their object names.
        UIEventListener.Get(TargetIconObj).onClick = DoTargetHint;
        for (int i = 0; i < ResIconObj.Length; i++)
        {
            UIEventListener.Get(ResIconObj[i]).onClick = DoResHint;
        }
    }

    private void DoTargetHint(GameObject obj)
    { 
        if(TargetIconAct != null)
            TargetIconAct();
    }

    private void DoResHint(GameObject obj)
    {
        if (ResIconAct != null)
        {
            int index = 0;
            // Reads the name from its fifth character on as a one-based slot, e.g. a suffix of 3
            // sends 2; names with no number there are ignored, and names shorter than four
            // characters make Substring throw.
            if (int.TryParse(obj.name.Substring(4), out index))
            {
                ResIconAct(index - 1);
            }
        }
    }

    public void DoBtn()
    {
        if (BtnAct != null)
        {
            BtnAct(ID);
        }
    }
}
