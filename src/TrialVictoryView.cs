/*
 * Shows the victory panel for a trial. SetData fills the crystal count, the item amount and the
 * icon. Tapping the item opens its details, and OK either returns to the trial select panel
 * through the Main scene or just hides this panel.
 */
using System;
using UnityEngine;

public class TrialVictoryView : MonoBehaviour {
    
    public UILabel CrystalAmountLabel;
    public UILabel AmountLabel;
    public UITexture ItemSprite;
    public GameObject OkBtn;

    public AudioClip OkSoundClip;

    public GameObject Item;
    int ItemID;

    private static Action callback = null;

	void Awake () {
        UIEventListener.Get(OkBtn).onClick += OnClickOk;
        UIEventListener.Get(Item).onClick += OnItemClick;
	}

    void Start()
    {
    }

    /// <summary>
    /// Keeps the item id so that a tap on the item can open its detail popup.
    /// </summary>
    public void SetData(int crystal, UpdatedItemData item)
    {
        ItemID = item.item;
        CrystalAmountLabel.text = crystal.ToString();
        AmountLabel.text = item.amount.ToString();

        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, item.item, ItemSprite);
    }

    void OnClickOk(GameObject g)
    {
        App.playSound(OkSoundClip);

        // After a real battle, the panel is destroyed and the Main scene reopens the contest trial
        // select panel. After an instant clear it is only hidden, and the extra-reward panel opens
        // when the stored reward item id is positive.
        if (TrialBattleDataProvider.IsInTrial)
        {
            Destroy(gameObject);

            App.changeSceneUI("Main",
                () =>
                {
                    MainUI.ChangePage(MainFuncKind.Contest);
                    ContestView.SetFunc(ContestKind.Trial);
                    TrialSelectView.Create(TrialMainView.StageLv);
                });
        }
        else
        {
            gameObject.SetActive(false);
            if (DataStore.player.InfiniteBattleExtraReward.item > 0)
                TrialRewardView.Create();
        }
    }

    void OnItemClick(GameObject g)
    {
        ItemHintView.CreateShowDataByID(ItemID, 1, 0, null);
    }
}
