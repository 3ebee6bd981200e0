/*
 * Sets the sibling UILabel's text once in Awake. It resolves the two inspector string keys through
 * GlobalString and fills them into the trial title template.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TrialTitleLabel : MonoBehaviour {

    public string TrialTitle;
    public string TrialLevel;

    private UILabel trialLabel = null;

    void Awake()
    {
        trialLabel = GetComponent<UILabel>();
        if (trialLabel)
        {
            string title = GlobalString.getString(TrialTitle);
            string level = GlobalString.getString(TrialLevel);
            trialLabel.text = string.Format(GlobalString.TrialPvpTitle, title, level);
        }
    }

	void Start () {
	
	}
}
