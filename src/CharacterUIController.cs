using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the party's characters as rows a player picks from (a skill user, a skill or item
/// target); a pick raises OnSelCharacter, the cancel button or the back key OnCancelSelCharacter.
/// </summary>
public class CharacterUIController : MonoBehaviour, IBackUI {
    public UIGrid myGrid;
    public GameObject cancelButton;

    private GameObject characterItemPrefab;
    private List<GameObject> characterItemList = new List<GameObject>();

    public event DelegateDefine.DelegateRoleDataReturnVoid OnSelCharacter;
    public event DelegateDefine.DelegateVoidReturnVoid OnCancelSelCharacter;

    void Start () {
        UIEventListener.Get(cancelButton).onClick = OnCancelBtnClicked;
    }

    public void Close()
    {
        Show(false);
        if (OnCancelSelCharacter != null)
        {
            OnCancelSelCharacter();
        }
    }

    /// <summary>
    /// Rebuilds the list; null entries are skipped.
    /// </summary>
    public void LoadRoleDatas(RoleData[] roleDatas, CharacterItemObjController.eHPBarStyle showStyle)
    {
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
        myGrid.repositionNow = true;
    }

    public CharacterItemObjController AddCharacter(RoleData data, CharacterItemObjController.eHPBarStyle showStyle)
    {
        if (characterItemPrefab == null)
        {
            characterItemPrefab = Resources.Load<GameObject>("UI/Common/CharacterItemObj");
        }
        GameObject obj = NGUITools.AddChild(myGrid.gameObject, characterItemPrefab);
        CharacterItemObjController controller = obj.GetComponent<CharacterItemObjController>();
        controller.SetData(data, showStyle);
        controller.OnRoleSelected += (role, go) => {
            if (OnSelCharacter != null)
            {
                OnSelCharacter(role);
            }
        };
        characterItemList.Add(obj);
        myGrid.repositionNow = true;
        return controller;
    }

    /// <summary>
    /// A row of the first battle's tutorial: it flashes to show where to tap, and a tap on it
    /// moves the tutorial's step on (the next step runs when the commands come back).
    /// </summary>
    public void AddNewbieCharacter(RoleData data, CharacterItemObjController.eHPBarStyle showStyle)
    {
        CharacterItemObjController item = AddCharacter(data, showStyle);
        item.SetFlashActive(true);
        item.OnRoleSelected += (role, go) => NewbieView.JumpNextStep(NewbieUIKind.BattleScene);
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
