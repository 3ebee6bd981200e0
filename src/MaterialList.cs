/*
 * Shows a scrollable picker of refine materials and reports the chosen serial back. CreateShowData
 * creates or reuses one instance under "UI Root" and stores the list and the select action on it.
 * Start, which runs after that, sizes the wrap content. preload then fills seven recycled rows
 * once the background has loaded. Picking a row calls the stored action and closes the view.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MaterialList : MonoBehaviour
{
    private static System.Action<int> als;
    /// <summary>
    /// Rows are recycled, so only seven child objects exist however long the list is.
    /// </summary>
    private const int MAX_CHILD_NUM = 7;

    public UITexture BgTexture;
    public GameObject ListChildObj;


    public UIScrollView ScrollViewComp;
    public UIWrapContent WrapContentComp;

    private Action<int> mSelectMaterialAct;
    private List<GameObject> mChildGroup = new List<GameObject>();
    private List<ItemInfo> mMaterialList = new List<ItemInfo>();



    private IView view;

    private void Start()
    {
        // With fewer than 7 entries the range covers all seven rows, and dragging is disabled when
        // the content fits. Otherwise, 10 entries give minIndex -9, so indices 0 to -9 map to
        // items 0 to 9.
        if (mMaterialList.Count < 7)
        {
            WrapContentComp.minIndex = -(MAX_CHILD_NUM - 1);
            ScrollViewComp.disableDragIfFits = true;
        }
        else
        {
            WrapContentComp.minIndex = 1 - mMaterialList.Count;
        }

        WrapContentComp.onInitializeItem = delegate(GameObject obj, int wrapIndex, int realIndex)
        {
            // Wrap indices run from 0 downward, so their absolute value is the list index.
            realIndex = Math.Abs(realIndex);
            SetChildInfo(obj, realIndex);
        };

        // The view is built with preload, which sets the background and then builds the rows.
        view = new View(base.gameObject, GlobalString.SelectMaterial, null, preload());
    }
    /// <summary>
    /// Clearing the static reference lets CreateShowData build a new picker next time.
    /// </summary>
    private void OnDestroy() { materialList = null; }


    IEnumerator preload()
    {
        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_items", delegate(Texture2D texture)
        {
            BgTexture.mainTexture = texture;
            backgroundLoaded = true;
        });

        while (!backgroundLoaded)
            yield return null;
        SetData();
    }
    private static MaterialList materialList = null;


    public static void CreateShowData(List<ItemInfo> list, Action<int> selectMateialAct, Action exitact)
    {
        if (materialList == null)
        {
            GameObject obj = GameObject.Find("UI Root");
            GameObject viewPrefab = Resources.Load("UI/Equip/MaterialList") as GameObject;
            if (viewPrefab == null)
            {
                Util.LogError("could not load card info prefab");
                return;
            }
            GameObject temp = NGUITools.AddChild(obj, viewPrefab);
            if (temp == null)
            {
                Util.LogError("could not instantiate card info view");
                return;
            }

            materialList = temp.GetComponent<MaterialList>();
            if (materialList == null)
            {
                Util.LogError("could not get card info view from object");
                return;
            }

        }

        // These are assigned after instantiation but before Start runs, so Start and SetData see
        // this list.
        materialList.mSelectMaterialAct = selectMateialAct;
        materialList.mMaterialList = list;

    }

    private void SetData()
    {
        ScrollViewComp.ResetPosition();
        CreateChildObj();
        ScrollViewComp.ResetPosition();
    }

    private void SetChildInfo(GameObject obj, int realIndex)
    {
        MaterialListChild materialChild = obj.GetComponent<MaterialListChild>();

        // Rows past the end of the list are hidden, which covers lists shorter than seven.
        if (realIndex >= mMaterialList.Count)
        {
            materialChild.ChildObj.SetActive(false);
            return;
        }

        materialChild.Serial = mMaterialList[realIndex].Serial;
        // Row details come from the player's current item data, looked up by serial, not from the
        // list entry itself.
        ItemInfo eqInfo = DataStore.player.GetItemInfo(mMaterialList[realIndex].Serial);
        materialChild.BtnAct = SelectMaterialAct;
        materialChild.HintAct = delegate(int serial)
        {
            ItemHintView.CreateShowData(serial);
        };

        materialChild.BtnLabel.text = GlobalString.Select;
        CardDataController.SetItemNameLabel(eqInfo, materialChild.Name);
        CardDataController.SetFrame(eFrameSpKind.item, eqInfo.equipmentData.BaseRank, materialChild.FrameSp);
        materialChild.Level.text = eqInfo.SubData.Level.ToString();
        materialChild.IconLv.text = string.Format("+{0}", eqInfo.SubData.RankValue);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, eqInfo.itemData.Icon, materialChild.IconSp);
        materialChild.RankGroup.SetEquipRankSp(eqInfo.equipmentData);
    }

    private void CreateChildObj()
    {
        if (WrapContentComp != null && ListChildObj != null)
        {
            for (int i = 0; i < MAX_CHILD_NUM; i++)
            {
                GameObject child = NGUITools.AddChild(WrapContentComp.gameObject, ListChildObj);
                // The names are single-digit indices, so SortAlphabetically keeps the rows in
                // creation order.
                child.name = i.ToString();
                mChildGroup.Add(child);
                SetChildInfo(child, i);
            }
            WrapContentComp.SortAlphabetically();
        }
    }

    private void SelectMaterialAct(int serial)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        if (mSelectMaterialAct != null)
            mSelectMaterialAct(serial);

        // The view closes after the selection is reported.
        view.Close();
    }

}
