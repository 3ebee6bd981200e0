/*
 * Builds and maintains the battle item grid, with one row for each entry in PlayDataMgr's player
 * item list, and passes row clicks on through OnItemClicked. LoadAllItems clears the grid and
 * rebuilds it from a prefab loaded from Resources. When DataStore.player.newbie is 3, the first
 * row uses the newbie variant. Items added later arrive through PlayDataMgr's OnNewItemAdded
 * event, which setCallBackFunc hooks up once. The controllers list tracks rows while showFlash is
 * true and decides which row is highlighted. Closing plays a sound, raises OnCancelClicked and
 * hides itemRoot.
 */
using System.Collections.Generic;
using UnityEngine;
using BattlePlayCommonDefine;

/// <summary>
/// 战斗中使用道具的UI
/// </summary>
public class ItemUIController : MonoBehaviour , IBackUI
{

    public GameObject itemRoot;
    public UIGrid itemGrid;
    public GameObject cancelBtn;
    public UIScrollView myScrollView;

    public GameObject SlideBg;

    public event DelegateDefine.DelegateUseItemReturnVoid OnItemClicked;

    public event DelegateDefine.DelegatGameObjReturnVoid OnCancelClicked;
    public AudioClip SlideSound;
    public AudioClip BtnSound;
    public AudioClip CloseSound;
    private GameObject itemRrefab;
    private List<UseItemObjController> controllers = new List<UseItemObjController>();

    /// <summary>
    /// Start and LoadAllItems both call setCallBackFunc, and this flag keeps them from adding a
    /// second OnNewItemAdded handler.
    /// </summary>
    bool isSetCallBack = false;

    /// <summary>
    /// While this is false, rows are not added to controllers, so clicks change no highlights.
    /// </summary>
    private bool showFlash = true; //是否显示itemui中的提示效果
	void Start () 
	{
        // Rows are named after their item ID, so the grid orders them as text: ID 10 comes before
        // ID 9.
        itemGrid.sorting = UIGrid.Sorting.Alphabetic;

        UIEventListener.Get(cancelBtn).onClick = OnCancelBtnClicked;
        setCallBackFunc();
	}
    void OnDestroy()
    {
        // Both handlers are taken off: setCallBackFunc chose one by the newbie value of that time,
        // which may have changed since.
        PlayDataMgr.Instance.OnNewItemAdded -= this.AddNewbieUseItemData;
        PlayDataMgr.Instance.OnNewItemAdded -= this.AddUseItemData;

       
    }

    private void OnEnable()
    {
        myScrollView.ResetPosition();

        // The prefab is loaded only on the first enable, so the full build happens once here.
        // Later rebuilds need an explicit LoadAllItems call.
        if (itemRrefab == null)
        {
            itemRrefab = Resources.Load<GameObject>("UI/Common/UseItmeObj");
            LoadAllItems();
        }
    }

    void setCallBackFunc()
    {
        if (isSetCallBack)
            return;
        // With newbie 3, every item added later also gets a newbie row, and a click on it advances
        // the newbie guide.
        if (DataStore.player.newbie == 3)
        {
            PlayDataMgr.Instance.OnNewItemAdded += AddNewbieUseItemData;
        }
        else {
            PlayDataMgr.Instance.OnNewItemAdded += AddUseItemData;
        }
        isSetCallBack = true;
    }

    public void EnableFlash(bool enable)
    {
        showFlash = enable;
    }

    

    //加载所有道具
    public void LoadAllItems()
    {
        setCallBackFunc();
        if (itemRrefab == null)
        {
            itemRrefab = Resources.Load<GameObject>("UI/Common/UseItmeObj");
        }
        // Clearing first stops repeated calls from doubling the rows.
        ClearAllItems();
      
        List<UseItemData> playerItems = PlayDataMgr.Instance.playerItems;
        for (int i = 0; i < playerItems.Count; ++i)
        {
            UseItemData itemData = playerItems[i];
            //新手第一条添加一个假的道具
            if (DataStore.player.newbie == 3 && i == 0)
                AddNewbieUseItemData(itemData);
            else
                AddUseItemData(itemData);
        }
        // The background SlideSound is added only when there is at least one item, and the null
        // check stops a second one on a rebuild.
        if (SlideBg != null && playerItems.Count>0 && SlideBg.GetComponent<SlideSound>() == null)
            SlideBg.AddComponent<SlideSound>().Init(myScrollView, null, this.SlideSound);
    }
    //清除所有道具
    void ClearAllItems()
    {
        List<Transform> childs = itemGrid.GetChildList();

        foreach (var item in childs)
        {
            // Immediate destruction removes the old rows now, not at the end of the frame, so the
            // grid only sees the rows added after it.
            DestroyImmediate(item.gameObject);
        }
        childs.Clear();
        if(showFlash)
            controllers.Clear();
        itemGrid.repositionNow = true;
    }

    /// <summary>
    /// 添加假的道具
    /// </summary>
    /// <param name="data"></param>
    void AddNewbieUseItemData(UseItemData data)
    {
        GameObject itemObj = NGUITools.AddChild(this.itemGrid.gameObject, itemRrefab);
        itemObj.name = data.itemInfoTabData.ID.ToString();
        UseItemObjController itemObjController = itemObj.GetComponent<UseItemObjController>();
        if (showFlash)
            controllers.Add(itemObjController);
        itemObjController.SetUseItemData(data);
        itemObjController.OnItemObjDestroy += this.OnItemObjDestory;
        // The click first does the usual highlight and forwarding, then runs the next battle-scene
        // newbie step.
        itemObjController.OnItemSelected += (useItemdata, gameObj) =>
        {
            OnItemBtnClicked(useItemdata, gameObj);
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene, null);        
        };
         itemObj.AddComponent<SlideSound>().Init(myScrollView, BtnSound, this.SlideSound);
    }

    void AddUseItemData(UseItemData data)
    {
        GameObject itemObj = NGUITools.AddChild(this.itemGrid.gameObject, itemRrefab);
        itemObj.name = data.itemInfoTabData.ID.ToString();
        UseItemObjController itemObjController = itemObj.GetComponent<UseItemObjController>();
        if (showFlash)
            controllers.Add(itemObjController);
        itemObjController.SetUseItemData(data);
        itemObjController.OnItemObjDestroy += this.OnItemObjDestory;
        itemObjController.OnItemSelected += OnItemBtnClicked;
        itemObj.AddComponent<SlideSound>().Init(myScrollView,BtnSound,this.SlideSound);
        // Repositioning here places rows that arrive through OnNewItemAdded after the first build.
        itemGrid.repositionNow = true;
    }

    void OnItemBtnClicked(UseItemData data,GameObject obj)
    {
        if (showFlash)
        {
            // The clicked row's flash turns on and every other tracked row's flash turns off, so
            // at most one row shows it.
            controllers.ForEach(controller =>
            {
                if (controller.gameObject && controller.gameObject == obj)
                {
                    controller.SetFlashActive(true);
                }
                else
                {
                    controller.SetFlashActive(false);
                }
            });
        }

        if (OnItemClicked != null)
        {
            OnItemClicked(data);
        }
    }

    void OnCancelBtnClicked(GameObject obj)
    {
        Close();
    }

    public void Close()
    {
        App.playSound(CloseSound);
        if (OnCancelClicked != null)
        {
            // Listeners get null instead of the cancel button.
            OnCancelClicked(null);
        }
        ShowItemUI(false);
    }
    // 选中第一个道具 (用于新手)
    public bool SelFirstOne()
    {
        // Acts as a click on the first grid child and returns false when no child comes back.
        // Unlike a tap on a newbie row, it does not run NewbieView.RunNextNewbie.
        Transform itemObj = itemGrid.GetChild(0);
        if (itemObj == null)
        {
            return false;
        }
        UseItemObjController itemObjScript = Util.getComponent<UseItemObjController>(itemObj);
        UseItemData data = itemObjScript.GetMyUseItemData();
        OnItemBtnClicked(data, itemObj.gameObject);
        return true;
    }

    public void ShowItemUI(bool show)
    {
        itemRoot.SetActive(show);
    }

    //道具使用后删除道具
    void OnItemObjDestory(GameObject obj)
    {
        // This only unhooks the row and drops it from the list. It does not destroy the row's
        // object.
        UseItemObjController itemObjController = obj.GetComponent<UseItemObjController>();
        // The used row leaves the controllers list too, so later clicks do not reach its destroyed object.
        itemObjController.OnItemObjDestroy -= this.OnItemObjDestory;
        controllers.Remove(itemObjController);
        itemGrid.repositionNow = true;
    }

}
