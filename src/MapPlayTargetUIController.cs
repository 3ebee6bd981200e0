/*
 * Shows a scrollable grid of character items built from role data. LoadRoleDatas clears the grid
 * and adds one item per non-null entry, and the item prefab is loaded on the first add. Close
 * hides the panel and then raises the cancel event, and each enable resets the scroll position.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapPlayTargetUIController : MonoBehaviour, IBackUI {
    public UIGrid myGrid;
    public UIScrollView myScrollView;

    private GameObject characterItemPrefab;
    /// <summary>
    /// This list and characterItemController are added to together in AddCharacter and cleared
    /// together, so the same index refers to the same item in both.
    /// </summary>
    private List<GameObject> characterItemList = new List<GameObject>();
    private List<CharacterItemObjController> characterItemController 
        = new List<CharacterItemObjController>();
	
    public event DelegateDefine.DelegateRoleDataReturnVoid OnSelCharacter;
    public event DelegateDefine.DelegateVoidReturnVoid OnCancelSelCharacter;
	
	void Start () {
	}
	
	/// <summary>
	/// The panel is hidden before the cancel listeners run, so handlers see it already inactive.
	/// </summary>
	public void Close()
    {
        Show(false);
        if (OnCancelSelCharacter != null)
        {
            OnCancelSelCharacter();
        }
    }

    /// <summary>
    /// This runs each time Show(true) reactivates the object, so a reopened list starts from its
    /// reset scroll position.
    /// </summary>
    void OnEnable()
    {
        myScrollView.ResetPosition();
    }

    public void LoadRoleDatas(RoleData[] roleDatas, CharacterItemObjController.eHPBarStyle showStyle)
    {
        // Clearing first makes each load replace the grid rather than append. Skipping null
        // entries means three entries with one null give two items.
        ClearAllCharacterItems();
        for (int i = 0; i < roleDatas.Length; i++)
        {
            if (roleDatas[i] != null)
            {
                AddCharacter(roleDatas[i], showStyle);
            }
        }
    }

    public void ClearAllCharacterItems()
    {
        foreach (GameObject tmp in characterItemList)
        {
            Destroy(tmp);
        }
        characterItemList.Clear();
        characterItemController.Clear();
        myGrid.repositionNow = true;
    }

    public void AddCharacter(RoleData data, CharacterItemObjController.eHPBarStyle showStyle)
    {
        if (characterItemPrefab == null)
        {
            // The prefab is loaded once and cached in the field for later adds.
            characterItemPrefab = Resources.Load<GameObject>("UI/Common/CharacterItemObj");
        }
        GameObject obj = NGUITools.AddChild(myGrid.gameObject, characterItemPrefab);
        CharacterItemObjController controller = obj.GetComponent<CharacterItemObjController>();
        controller.SetData(data, showStyle);

        characterItemList.Add(obj);
        characterItemController.Add(controller);

        UIButtonScale scale = obj.GetComponent<UIButtonScale>();
        // The press-scale effect is turned off on every item.
        scale.enabled = false;
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    private void OnCancelBtnClicked(GameObject obj)
    {
        Close();
    }
}
