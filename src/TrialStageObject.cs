/*
 * Shows one difficulty card on the trial select panel. The card displays the crystal and item
 * reward for its difficulty and turns a start-button tap into an OnStartTrial event carrying its
 * Kind.
 */
using System;
using UnityEngine;

public class TrialStageObject : MonoBehaviour {

    public UILabel CrystalLabel;
    public UILabel ItemLabel;

    public UILabel CrystalAmountLabel;
    public UILabel ItemAmountLabel;

    public UITexture ItemSprite;
    public GameObject StartBtn;

    public DifficultyKind Kind;

    public event Action<DifficultyKind> OnStartTrial;

    void Awake()
    {
        UIEventListener.Get(StartBtn).onClick += OnClickStart;
    }

	void Start () {
	
	}

    /// <summary>
    /// A null reward is ignored, so the current labels stay. The crystal amount comes from constant
    /// table entry 37, 38 or 39 by difficulty, and any other Kind shows 0. The amount, name and
    /// icon all come from the reward's item id.
    /// </summary>
    public void SetReward(UpdatedItemData itemData)
    {
        if (itemData == null)
            return;

        int crystalAmount = 0;
        switch (Kind)
        {
            case DifficultyKind.Easy:
                crystalAmount = DataStore.GetConstantTabData(37);
                break;
            case DifficultyKind.Normal:
                crystalAmount = DataStore.GetConstantTabData(38);
                break;
            case DifficultyKind.Hard:
                crystalAmount = DataStore.GetConstantTabData(39);
                break;
        }
        CrystalAmountLabel.text = crystalAmount.ToString();
        ItemAmountLabel.text = itemData.amount.ToString();

        ItemData item = DataStore.GetItemData(itemData.item);

        ItemLabel.text = item.Name;

        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemData.item, ItemSprite);
    }
	
    void OnClickStart(GameObject g)
    {
        if (OnStartTrial != null)
            OnStartTrial(Kind);
    }
}
