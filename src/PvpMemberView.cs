/*
 * Opens a panel showing another player's battle team. Create adds the panel prefab under the UI
 * root and passes the name, fighting points and cards to SetData, which fills the member slots and
 * the summed battle power. The close button shuts the panel through the View made in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Another player's battle team: name, total battle power and one slot per team card.
/// </summary>
public class PvpMemberView : MonoBehaviour
{
    public TrialMemberView memberView;
    public UILabel BattlePowerLabel;
    public GameObject CloseBtn;

    IView view;

    /// <summary>
    /// If the root isn't found, the prefab doesn't load or the child isn't added, it logs an error
    /// and opens nothing.
    /// </summary>
    public static void Create(string accountID, string playerName, int[] fightingPoints, List<CardInfo> cards, List<CardSharedData> cardSharedDatas)
    {
        var root = GameObject.Find("UI Root");
        if (root == null)
        {
            Util.LogError(root + " not found.");
            return;
        }

        var prefab = Resources.Load("UI/PVP/PvpMemberPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load PvpMemberPanel prefab");
            return;
        }

        var go = NGUITools.AddChild(root, prefab);
        if (go == null)
        {
            Util.LogError("could not instantiate PvpMemberPanel");
            return;
        }

        go.GetComponent<PvpMemberView>().SetData(playerName, fightingPoints, cards);
    }

    void Awake()
    {
        view = new View(gameObject);
        UIEventListener.Get(CloseBtn).onClick += OnClose;
    }

    void SetData(string playerName, int[] fightingPoints, List<CardInfo> cards)
    {
        // Makes one member per card, in card order, naming each through GetCardNameReplace with
        // the player's name.
        var members = new List<TrialMemberData>();
        for (int i = 0; i < cards.Count; i++)
        {
            members.Add(new TrialMemberData()
            {
                ID = cards[i].ID,
                LV = cards[i].Lv,
                Name = CardDataController.GetCardNameReplace(cards[i].ID, cards[i].data.Name, playerName)
            });
        }
        memberView.SetDatas(playerName, members);

        // Sums every fighting point, so 1200 and 800 give 2000; null points give 0.
        int power = 0;
        if (fightingPoints != null)
        {
            for (int i = 0; i < fightingPoints.Length; i++)
                power += fightingPoints[i];
        }
        BattlePowerLabel.text = string.Format(GlobalString.Text_BattlePowerValueChange, power);
    }

    void OnClose(GameObject g)
    {
        App.playSound(AudioBox.instance.Close01Sound);
        view.Close();
    }
}
