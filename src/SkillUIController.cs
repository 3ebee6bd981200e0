/*
 * Builds a scrollable grid of skill items for a role and reports which one is picked. Each of the
 * three loaders clears the grid, loads the shared item prefab if it is not yet cached, and adds
 * items that carry a pos index and the role's current MP. A pick, whether from an item or from
 * SelFirstOne, goes through SkillSelected, which lights only the chosen item and raises
 * OnSkillSelected. Close plays a sound, hides the panel and raises OnSkillCanceled. Start wires
 * the cancel button, so cancel clicks only reach Close after Start has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillUIController : MonoBehaviour, IBackUI {
    public UIGrid myGrid;
    public GameObject skillCaneclBtn;
    public UIScrollView myScrollView;
    public GameObject SlideBg;
    public AudioClip SlideSound;
    public AudioClip BtnSound;
    public AudioClip CloseSound;

    private GameObject skillItemPrefab;
    /// <summary>
    /// Items and their controllers are appended in the same order, so index 0 of each is the first
    /// item added.
    /// </summary>
    private List<GameObject> skillItemList = new List<GameObject>();
    private List<SkillItemObjController> skillItemControllers
        = new List<SkillItemObjController>();

    public event DelegateDefine.DelegateSkillItemDataReturnVoid OnSkillSelected;
    public event DelegateDefine.DelegateVoidReturnVoid OnSkillCanceled;
    public void Close()
    {
        App.playSound(CloseSound);
        Show(false);
        if (OnSkillCanceled != null)
        {
            OnSkillCanceled();
        }
    }

	void Start () {
        UIEventListener.Get(skillCaneclBtn).onClick = OnSkillCancelClicked;
        // SlideBg is optional. When it is present, it gets the same sliding and button sounds that
        // each item gets.
        if (SlideBg != null)
        {
            SlideBg.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);
        }
	}

    void OnEnable()
    {
        myScrollView.ResetPosition();
    }

    public void LoadAllSkillDatas(RoleData data)
    {
        ClearAllSkillItems();
        if (skillItemPrefab == null)
        {
            skillItemPrefab = Resources.Load<GameObject>("UI/Common/SkillItemObj");
        }
        for (int i = 0; i < data.roleSkillDatas.Length; i++)
        {
            if (data.roleSkillDatas[i] == null)
            {
                continue;
            }
            // Only active skills are listed. Passing the loop index as pos keeps each item's slot,
            // so a null or skipped entry leaves a gap rather than shifting later positions.
            if (data.roleSkillDatas[i].SkillType == SkillTableType.active)
            {
                // When newbie equals 3, slots 0 and 3 take the newbie path. For example, active
                // skills at 0, 1 and 3 send 0 and 3 there and 1 to AddSkillItem. The newbie path
                // differs only in subscribing SkillSelected through a lambda.
                if (DataStore.player.newbie == 3)
                {
                    if (i == 0 || i == 3)
                    {
                        AddNewbieSkillItem(data.roleSkillDatas[i], data.MP, i);
                        continue;
                    }
                }
                AddSkillItem(data.roleSkillDatas[i], data.MP, i);
            }
        }
        myGrid.repositionNow = true;
    }

    /// <summary>
    /// Map-play list. It holds only active skills that target a partner; pos is still the
    /// roleSkillDatas index.
    /// </summary>
    public void LoadAllSkillDatasForMapPlay(RoleData data)
    {
        ClearAllSkillItems();
        if (skillItemPrefab == null)
        {
            skillItemPrefab = Resources.Load<GameObject>("UI/Common/SkillItemObj");
        }
        for (int i = 0; i < data.roleSkillDatas.Length; i++)
        {
            if (data.roleSkillDatas[i] == null)
            {
                continue;
            }
            if (data.roleSkillDatas[i].SkillType 
                == SkillTableType.active && 
                data.roleSkillDatas[i].Target==SkillTargetType.STT_TO_PARTNER)
            {
                AddSkillItem(data.roleSkillDatas[i], data.MP, i);
            }
        }
        myGrid.repositionNow = true;
    }

    public void LoadAllSKillDatasForNonPlayUI(RoleData data)
    {
        ClearAllSkillItems();
        if (skillItemPrefab == null)
        {
            skillItemPrefab = Resources.Load<GameObject>("UI/Common/SkillItemObj");
        }

        // This list comes from the role's skill group table rather than from roleSkillDatas.
        CharacterSkill cs = DataStore.GetCharacterSkillData(data.m_CardInfo.data.SkillGroupIdx);

        SkillTableData skillData = null;

        SkillItemObjController scont = null;

        // Normal skills use their index as pos, while the friend and leader skills use the fixed
        // positions 4 and 5. Three normal skills therefore give pos 0, 1, 2, 4, 5.
        for (int i = 0; i < cs.NormalSkill.Length; i++)
        {
            skillData = DataStore.GetSkillTableData(cs.NormalSkill[i].SkillID);

            if (skillData == null)
            {
                continue;
            }

            // scont is not null here, because AddSkillItem returns null only for null data, which
            // was skipped above.
            scont = AddSkillItem(skillData, data.MP, i);

            // A skill not yet learned is still listed, but under a mask.
            if (!data.m_CardInfo.HadLearnedSkillAtPos(i))
            {
                scont.ShowNotLearnedMask();
            }                                                  
        }

        skillData = DataStore.GetSkillTableData(cs.FriendSkillID);
        if (skillData != null)
        {
            scont = AddSkillItem(skillData, data.MP, 4);
            if (!data.m_CardInfo.HasFSkill)
            {
                scont.ShowNotLearnedMask();
            }
        }
        
        skillData = DataStore.GetSkillTableData(data.m_CardInfo.data.LeaderSkill);
        if (skillData == null)
        {
            // A missing leader skill is logged and adds no item.
            Debug.LogError("Leader skilldata is null, roleID=" + data.m_CardInfo.ID);
        }
        else
        {
            AddSkillItem(skillData, data.MP, 5);
        }

        myGrid.repositionNow = true;
    }

    private void ClearAllSkillItems()
    {
        foreach (GameObject tmp in skillItemList)
        {
            Destroy(tmp);
        }
        skillItemList.Clear();
        skillItemControllers.Clear();
        myGrid.repositionNow = true;
    }

    private SkillItemObjController AddNewbieSkillItem(
        SkillTableData data, int currentMP, int pos)
    {
        // Null data is logged and returns null before any object is created, so the two lists stay
        // aligned.
        if (data == null)
        {
            Debug.LogError("SkillTableData is null at pos=" + pos);
            return null;
        }
        BattlePlayCommonDefine.SkillItemData skillItemData=new BattlePlayCommonDefine.SkillItemData();
        skillItemData.pos = pos;
        skillItemData.data = data;
        skillItemData.currentMP = currentMP;
        GameObject obj=NGUITools.AddChild(myGrid.gameObject,skillItemPrefab);
        skillItemList.Add(obj);
        SkillItemObjController controller = obj.GetComponent<SkillItemObjController>();
        skillItemControllers.Add(controller);
        controller.OnSkillSelected += (skillitemData, gameobj) =>
        {
            SkillSelected(skillitemData, gameobj);
        };
        // Each item gets its own SlideSound, tied to the shared scroll view.
        obj.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);
        controller.SetData(skillItemData);
        return controller;
    }

    private SkillItemObjController AddSkillItem(SkillTableData data, int currentMP, int pos)
    {
        if (data == null)
        {
            Debug.LogError("SkillTableData is null at pos="+pos);
            return null;
        }
        BattlePlayCommonDefine.SkillItemData skillItemData=new BattlePlayCommonDefine.SkillItemData();
        skillItemData.pos = pos;
        skillItemData.data = data;
        skillItemData.currentMP = currentMP;
        GameObject obj=NGUITools.AddChild(myGrid.gameObject,skillItemPrefab);
        skillItemList.Add(obj);
        SkillItemObjController controller = obj.GetComponent<SkillItemObjController>();
        skillItemControllers.Add(controller);
        controller.OnSkillSelected += SkillSelected;
        obj.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);
        controller.SetData(skillItemData);
        return controller;
    }

    public BattlePlayCommonDefine.SkillItemData SelFirstOne()
    {
        // An empty grid returns null and raises no event.
        if (skillItemList.Count <= 0)
            return null;
        GameObject obj = skillItemList[0];
        SkillItemObjController controller = obj.GetComponent<SkillItemObjController>();
        BattlePlayCommonDefine.SkillItemData skillItemData = controller.GetMySkillItemData();
        SkillSelected(skillItemData, obj);
        // The scroll view is reset after selection so the list shows from its start.
        myScrollView.ResetPosition();
        return skillItemData;
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }


    private void SkillSelected(BattlePlayCommonDefine.SkillItemData data, GameObject obj)
    {
        // Items are matched by GameObject, so only the picked item flashes and every other item
        // has its flash turned off.
        skillItemControllers.ForEach(controller =>
        {
            if (controller.gameObject == obj)
            {
                controller.SetFlashActive(true);
            }
            else
            {
                controller.SetFlashActive(false);
            }
        });

        // Listeners are notified only after the highlight has been updated.
        if (OnSkillSelected != null)
        {
            OnSkillSelected(data);
        }
    }

    private void OnSkillCancelClicked(GameObject obj)
    {
        Close();
    }
}
