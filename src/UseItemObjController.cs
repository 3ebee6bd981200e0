using UnityEngine;
using BattlePlayCommonDefine;

/// <summary>
/// One item of the battle and map item picker (UI/Common/UseItmeObj): its icon and the uses left.
/// It follows the item's use count and destroys itself when the last use is spent.
/// </summary>
public class UseItemObjController : MonoBehaviour
{
    public UITexture itemIcon;                 //道具图标
    public UISprite itemFrameSp;               //道具图标边框
    public UILabel numLabel;                   //可用数量
    public GameObject frameTween;              //选中提示光效

    private UseItemData myUseItemData;

    public event DelegateDefine.DelegateUseItemAndGameObjectReturnVoid OnItemSelected;
    public event DelegateDefine.DelegatGameObjReturnVoid OnItemObjDestroy;

    void Start()
    {
        UIEventListener.Get(this.gameObject).onClick = this.OnItemBtnClicked;
    }

    void OnDestroy()
    {
        if (myUseItemData != null)
        {
            myUseItemData.OnCanUseNumChanged -= OnCanUseNumChanged;
        }
    }

    public UseItemData GetMyUseItemData()
    {
        return myUseItemData;
    }

    public void SetUseItemData(UseItemData data)
    {
        if (myUseItemData != null)
        {
            myUseItemData.OnCanUseNumChanged -= OnCanUseNumChanged;
        }
        myUseItemData = data;
        myUseItemData.OnCanUseNumChanged += OnCanUseNumChanged;

        ItemData itemData = DataStore.GetItemData(data.itemInfoTabData.ID);
        if (itemData != null)
        {
            CardDataController.SetItemTextureWithFrame(itemData, itemIcon, itemFrameSp, null);
        }
        numLabel.text = data.canUseNum.ToString();
    }

    void OnCanUseNumChanged(int num)
    {
        numLabel.text = num.ToString();
        // The last use spent: the row goes, and the picker re-lays its grid out.
        if (num <= 0)
        {
            if (OnItemObjDestroy != null)
            {
                OnItemObjDestroy(gameObject);
            }
            Destroy(gameObject);
        }
    }

    private void OnItemBtnClicked(GameObject obj)
    {
        if (OnItemSelected != null)
        {
            OnItemSelected(myUseItemData, obj);
        }
    }

    public void SetFlashActive(bool isFlash)
    {
        frameTween.SetActive(isFlash);
    }
}
