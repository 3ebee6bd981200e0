/*
 * Runs the trial tower extra-reward panel. Three treasure boxes idle, and every two seconds one of
 * them at random plays a waiting animation, until the player taps a box. The tap asks the server
 * for the extra reward. On success the boxes lock, the tapped box opens, and a second later the
 * reward icon fades in above it along with the item label and the OK button. The reward item and
 * the floor number come from DataStore.player, read in Awake and Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrialRewardView : MonoBehaviour {

    public List<TrialTreasureBox> treasureBox;
    public GameObject OkBtn;
    public UILabel TitleLabel;
    public UILabel HintLabel;
    public UITexture Icon;
    public UILabel GetItemLabel;
    int RewardID;

    public static TrialRewardView instance = null;

    /// <summary>
    /// Keeps a single panel. While an instance registered in Awake exists, its object is returned.
    /// Otherwise the prefab is added under the UI root. Null is returned after a log if the root,
    /// the prefab or the new object is missing.
    /// </summary>
    public static GameObject Create()
    {
        if (instance != null)
            return instance.gameObject;

        GameObject parent = GameObject.Find("UI Root");
        if (parent == null)
        {
            Util.LogError("UI Root not found.");
            return null;
        }

        GameObject prefab = Resources.Load("UI/Trial/TrialRewardPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load TrialRewardPanel prefab");
            return null;
        }

        GameObject go = NGUITools.AddChild(parent, prefab);
        if (go == null)
        {
            Util.LogError("could not instantiate TrialRewardPanel");
            return null;
        }

        return go;
    }

    void Awake()
    {
        for (int i = 0; i < treasureBox.Count; i++)
        {
            treasureBox[i].OnOpen += OpenTreasureBox;
        }

        instance = this;
        // The OK button destroys the whole panel, and it stays hidden until ShowReward reveals it.
        UIEventListener.Get(OkBtn).onClick += g => Destroy(gameObject);
        OkBtn.SetActive(false);
        RewardID = DataStore.player.InfiniteBattleExtraReward.item;
        GetItemLabel.enabled = false;
    }

	void Start () {
        // The item label text is prepared here but stays hidden until the reward is shown.
        StartCoroutine("PlayAni");
        SetFloor(DataStore.player.InfiniteBattleTopFloor);
        ItemData data = DataStore.GetItemData(RewardID);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, data.Icon, Icon);
        GetItemLabel.text = string.Format(GlobalString.GetItem, data.Name, DataStore.player.InfiniteBattleExtraReward.amount);
    }

    /// <summary>
    /// Loops by starting a fresh copy of itself after each two-second wait. Range(0, 3) yields 0, 1
    /// or 2, so only one of the first three boxes waits in each cycle. Starting it by name is what
    /// lets StopCoroutine("PlayAni") end the loop.
    /// </summary>
    IEnumerator PlayAni()
    {
        int index = UnityEngine.Random.Range(0, 3);
        for (int i = 0; i < treasureBox.Count; i++)
        {
            if (i == index)
                treasureBox[i].Wait();
            else
                treasureBox[i].Idle();
        }

        yield return new WaitForSeconds(2f);
        StartCoroutine("PlayAni");
    }

    IEnumerator ShowReward()
    {
        yield return new WaitForSeconds(1f);
        Icon.gameObject.SetActive(true);
        // Fades the icon's alpha up to 1 over 1.5 seconds, then swaps the hint label for the item
        // label.
        TweenAlpha.Begin(Icon.gameObject, 1.5f, 1f);
        OkBtn.SetActive(true);
        HintLabel.enabled = false;
        GetItemLabel.enabled = true;
    }

    void SetFloor(int floor)
    {
        TitleLabel.text = string.Format(GlobalString.TrialReward, floor);
    }

    void OpenTreasureBox(int index)
    {
        ServerProxy.getExtraReward(result =>
        {
            if (result == Result.OK)
            {
                // Disabling every collider keeps a second tap from requesting the reward again.
                StopCoroutine("PlayAni");
                for (int i = 0; i < treasureBox.Count; i++)
                {
                    treasureBox[i].EnableCollider(false);
                }
                treasureBox[index].Open();

                ItemData data = DataStore.GetItemData(RewardID);
                // Places the icon 90 units above the tapped box's parent, so it appears over the
                // opened box.
                Icon.transform.localPosition = new Vector3(treasureBox[index].transform.parent.localPosition.x, treasureBox[index].transform.parent.localPosition.y + 90f, treasureBox[index].transform.parent.localPosition.z);
                StartCoroutine("ShowReward");
            }
            else if (result != Result.ERR_HANDLED)
            {
                SimpleMsgBox.ShowMsg(result);
                DataStore.player.InfiniteBattleExtraReward = new UpdatedItemData();
            }
        });
    }

    int GetRewardID()
    {
        return 0;
    }

    int GetItemID()
    {
        return 0;
    }
}
