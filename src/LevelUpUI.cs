/*
 * Shows a level-up popup under the UI root. Create instantiates the prefab and returns its
 * LevelUpUI, the caller fills it with ShowLevelUp and may chain SetAutoEnd, and an OK click or the
 * timer runs OnOKClicked. ShowLevelUp records whether the level jump crossed either unlock
 * threshold. OnOKClicked reads those flags to show unlock messages, then invokes OnOk and destroys
 * the popup.
 */
using UnityEngine;
using System;

public class LevelUpUI : MonoBehaviour 
{
	public UILabel myOldLv = null;
	public UILabel myNewLv = null;

	public UILabel myOldSp = null;
	public UILabel myNewSp = null;
	
	public GameObject okBtn = null;

    public Action OnOk;

    public AudioClip OkSoundClip;
    public AudioClip LvUpClip;

    public UILabel apRecoverLabel;
    public UILabel epRecoverLabel;

    private bool isShowPvpMsg = false;
    private bool isShowTrialMsg = false;

	/// <summary>
	/// Uses the given parent, or else the object named "UI Root". Any failed step logs an error and
	/// returns null, so callers must check the result.
	/// </summary>
	public static LevelUpUI Create(GameObject inputParent = null)
	{
		GameObject UIRoot = null;

		if (inputParent == null)
		{
			UIRoot = GameObject.Find("UI Root");
		}
		else
		{
			UIRoot = inputParent;
		}
		
		if (UIRoot == null)
		{
			Util.LogError("UI Root not found.");
			return null;	
		}
                
        GameObject LevelUpPrefab = Resources.Load("UI/MapPlay/LevelUp") as GameObject;
        if (LevelUpPrefab == null)
        {
            Util.LogError("could not load LevelUp prefab");
            return null;
        }

        GameObject LevelUpInst = NGUITools.AddChild(UIRoot, LevelUpPrefab);
        if (LevelUpInst == null)
        {
            Util.LogError("could not create LevelUpUI gameobject");
            return null;
        }

        return LevelUpInst.GetComponent<LevelUpUI>();
	}

    void Start()
    {      
        App.playSound(LvUpClip);
        UIEventListener.Get(okBtn).onClick = OnOKClicked;
    }

    public void ShowLevelUp(uint oldLv, uint newLv, uint oldSP, uint newSP)
    {
        myOldLv.text = oldLv.ToString();
        myNewLv.text = newLv.ToString();

        myOldSp.text = oldSP.ToString();
        myNewSp.text = newSP.ToString();

        // The recovery labels are shown only when the new level's percent is nonzero. If no base
        // data exists for that level, they keep their prefab state.
        PlayerBaseData baseData = DataStore.GetPlayerBaseData(newLv);

        if (baseData != null)
        {
            NGUITools.SetActive(apRecoverLabel.cachedGameObject, baseData.SPRestorePercent != 0);
            apRecoverLabel.text = string.Format(GlobalString.Text_LvUp_AP_Recover, baseData.SPRestorePercent);

            NGUITools.SetActive(epRecoverLabel.cachedGameObject, baseData.EPRestorePercent != 0);
            epRecoverLabel.text = string.Format(GlobalString.Text_LvUp_EP_Recover, baseData.EPRestorePercent);
        }

        int pvpSystemLv = DataStore.GetConstantTabData(40);
        // Fires only on crossing the threshold: with a threshold of 10, going from 9 to 10 or from
        // 8 to 12 sets the flag, while 10 to 11 does not.
        if (oldLv < pvpSystemLv && newLv >= pvpSystemLv)
            isShowPvpMsg = true;

        int trialSystemLv = DataStore.GetConstantTabData(41);
        if (oldLv < trialSystemLv && newLv >= trialSystemLv)
            isShowTrialMsg = true;
    }

    /// <summary>
    /// Returns this so the call can be chained after Create. When the wait ends, the same close
    /// path as the OK button runs.
    /// </summary>
    public LevelUpUI SetAutoEnd(float setTime)
    {
        StartCoroutine(Util.runAt(() =>
        {
            OnOKClicked(gameObject);
        }, (new WaitForSeconds(setTime))));

        return this;
    }

    void OnOKClicked(GameObject obj)
    {
        App.playSound(OkSoundClip);

        if(isShowPvpMsg)
            SimpleMsgBox.ShowMsg(GlobalString.Text_PVPSystemOpen);

        if (isShowTrialMsg)
            SimpleMsgBox.ShowMsg(GlobalString.Text_TrialSystemOpen);

        // The callback runs before Destroy, so it still sees this popup alive.
        if (OnOk != null)
        {
            OnOk();
        }

        Destroy(this.gameObject);
    }
}
