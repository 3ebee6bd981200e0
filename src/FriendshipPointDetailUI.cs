/*
 * Loads the friendship-point popup under the UI Root and fills it. Create instantiates the prefab
 * and calls SetData at once, before Start has wired the close button. The close button plays the
 * back sound and destroys the popup.
 */
using UnityEngine;

/// <summary>
/// Popup (UI/Card/FriendshipPointDetailUI) showing a card's friendship points against the full
/// gauge of 1000 and the levels (GlobalConst.FRIENDSHIP_POINT_CONDITION) they reach.
/// </summary>
public class FriendshipPointDetailUI : MonoBehaviour
{
    private const int MAX_POINT = 1000;

    public GameObject CloseBtnObj;
    public UILabel PointLbl;
    public UISprite PointSp;
    public GameObject MaxObj;
    public UILabel[] LevelLbl;
    public GameObject[] LevelReachedObj;

    public static void Create(int point)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject prefab = Resources.Load("UI/Card/FriendshipPointDetailUI") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load FriendshipPointDetailUI prefab");
            return;
        }
        FriendshipPointDetailUI ui = NGUITools.AddChild(uiRoot, prefab).GetComponent<FriendshipPointDetailUI>();
        ui.SetData(point);
    }

    void Start()
    {
        UIEventListener.Get(CloseBtnObj).onClick = (go) => {
            App.playSound(AudioBox.instance.BackBtnSound);
            Destroy(gameObject);
        };
    }

    void SetData(int point)
    {
        PointLbl.text = string.Format("{0}/{1}", point, MAX_POINT);
        // Float division gives the gauge fraction, so 250 points fill 0.25 of the bar.
        PointSp.fillAmount = (float)point / MAX_POINT;
        MaxObj.SetActive(point >= MAX_POINT);
        int[] levels = GlobalConst.FRIENDSHIP_POINT_CONDITION;
        // The loop runs over the shorter of the labels and the level table. LevelReachedObj is
        // read with the same index, so it needs at least as many entries as the labels used.
        for (int i = 0; i < LevelLbl.Length && i < levels.Length; i++)
        {
            LevelLbl[i].text = levels[i].ToString();
            LevelReachedObj[i].SetActive(point >= levels[i]);
        }
    }
}
