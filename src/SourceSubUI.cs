/*
 * Create loads the popup prefab from Resources, adds it under "UI Root" and fills its grid with
 * one copy of SourceChildObj per hint entry. Both the close button and every row button destroy
 * the popup. Rows are named by their list index, then the grid lays them out and the scroll view
 * is reset.
 */
using UnityEngine;

/// <summary>
/// Popup (UI/Card/SourceSubUI) listing where a card's fragments come from; a row's button closes
/// the popup and runs the row's action (a stage, the events screen, the tavern).
/// </summary>
public class SourceSubUI : MonoBehaviour
{
    public GameObject CloseBtnObj;
    public UIScrollView ScrollViewComp;
    public UIGrid GridComp;
    public GameObject SourceChildObj;

    public static void Create(BetterList<sItemHintData> list)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject prefab = Resources.Load("UI/Card/SourceSubUI") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load SourceSubUI prefab");
            return;
        }
        SourceSubUI ui = NGUITools.AddChild(uiRoot, prefab).GetComponent<SourceSubUI>();
        ui.CreateChild(list);
    }

    void Start()
    {
        UIEventListener.Get(CloseBtnObj).onClick = (go) => {
            App.playSound(AudioBox.instance.BackBtnSound);
            Destroy(gameObject);
        };
    }

    void CreateChild(BetterList<sItemHintData> list)
    {
        for (int i = 0; i < list.size; i++)
        {
            sItemHintData data = list[i];
            // SourceChildObj serves as a template; each row is a copy under the grid, activated
            // explicitly so it shows even while the template is inactive.
            GameObject childObj = NGUITools.AddChild(GridComp.gameObject, SourceChildObj);
            childObj.name = i.ToString();
            childObj.SetActive(true);
            ItemHintSourceObj script = childObj.GetComponent<ItemHintSourceObj>();
            script.NameLbl.text = data.NameStr;
            // data is declared inside the loop, so each row's closure keeps its own entry. Unity
            // defers Destroy to the end of the frame, so the action still runs after it.
            script.BtnAct = () => {
                Destroy(gameObject);
                if (data.Act != null)
                    data.Act();
            };
            // A row's button can be disabled (BtnEnable) and hidden (BtnActive) independently.
            Util.enableButton(script.BtnComp.gameObject, data.BtnEnable);
            script.BtnComp.gameObject.SetActive(data.BtnActive);
        }
        GridComp.Reposition();
        ScrollViewComp.ResetPosition();
    }
}
