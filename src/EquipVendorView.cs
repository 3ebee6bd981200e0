using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The equipment vendor screen: slots of equipment for sale, a reset button and the countdown to
/// the next stock. It raises events for EquipVendorPresenter and shows what it is given.
/// </summary>
public class EquipVendorView : MonoBehaviour, IEquipVendorView
{
    public List<EquipVendorItem> ItemBtns;
    public GameObject ResetBtn;
    public UILabel TimeLabel;
    public UILabel TipLabel;
    public UILabel ResetItemInfoLabel;

    public static EquipVendorView mInstance;
    IView view;

    public event Action<int> OnItemInfo;
    public event Action<int, int> OnBuyItem;
    public event Action OnUseResetItem;
    public event Action OnResetItemTime;

    public bool CanUpdateItem { get; set; }

    /// <summary>
    /// The panel is built once the repository has the stock from the server, as TavernView does.
    /// </summary>
    public static void Create()
    {
        EquipVendorRepository repository = null;
        repository = new EquipVendorRepository(() =>
        {
            GameObject container = GameObject.Find("UI Root");
            if (container == null)
            {
                Util.LogError("UI Root not found.");
                return;
            }
            GameObject prefab = Resources.Load("UI/EquipVendor/EquipVendorPanel") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load EquipVendorPanel prefab");
                return;
            }
            GameObject go = NGUITools.AddChild(container, prefab);
            if (go == null)
            {
                Util.LogError("could not instantiate EquipVendorPanel");
                return;
            }
            new EquipVendorPresenter(go.GetComponentInChildren<EquipVendorView>(), repository);
        });
    }

    void Awake()
    {
        mInstance = this;
        ItemData item = DataStore.GetItemData(10503001);
        TipLabel.text = string.Format(GlobalString.UseItemToGetNewEquip, item.Name);

        for (int i = 0; i < ItemBtns.Count; ++i)
        {
            UIEventListener.Get(ItemBtns[i].gameObject).onClick = OnClickItemBtn;
            UIEventListener.Get(ItemBtns[i].PriceObject).onClick = OnClickBuyItemBtn;
        }
        UIEventListener.Get(ResetBtn).onClick = OnClickResetBtn;

        view = new View(gameObject, GlobalString.EquipmentVendor);
    }

    /// <summary>
    /// The tutorial's smith chapter runs here, as the tavern's runs in TavernView.
    /// </summary>
    void Start()
    {
        if (NewbieView.CheckNewbieTown(eNewbieChapter.NBS_TOWN_SYSTEM_SMITH))
        {
            NewbieView.RunAndCheckNewbie(NewbieUIKind.ExploreUI);
        }
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    void OnClickItemBtn(GameObject g)
    {
        EquipVendorItem slot = g.GetComponent<EquipVendorItem>();
        if (slot != null && slot.Item != null && OnItemInfo != null)
        {
            OnItemInfo(slot.Item.ID);
        }
    }

    void OnClickBuyItemBtn(GameObject g)
    {
        PriceComponent price = g.GetComponent<PriceComponent>();
        if (price != null && OnBuyItem != null)
        {
            OnBuyItem(price.Index, price.ItemID);
        }
    }

    void OnClickResetBtn(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        if (OnUseResetItem != null)
        {
            OnUseResetItem();
        }
    }

    #region IEquipVendorView Members

    /// <summary>
    /// Slots past the stock stay blank; a bought item is greyed and its price can't be clicked.
    /// </summary>
    public void SetEquipVendorItems(IList<EquipVendorItemType> items)
    {
        for (int i = 0; i < ItemBtns.Count; ++i)
        {
            EquipVendorItem slot = ItemBtns[i];
            PriceComponent price = slot.PriceObject.GetComponent<PriceComponent>();
            Color color = Color.white;
            slot.Item = i < items.Count ? items[i] : null;
            slot.ItemSprite.mainTexture = null;
            slot.NameLbl.text = string.Empty;
            price.Index = -1;
            price.ItemID = 0;
            price.Price = 0;
            price.PriceLabel.color = Color.yellow;
            price.collider.enabled = slot.Item != null;

            if (slot.Item != null)
            {
                CardDataController.SetItemTextureWithFrame(slot.Item.ID, slot.ItemSprite, slot.FrameSp, slot.NameLbl);
                price.Currency = slot.Item.Currency;
                price.Index = i;
                price.ItemID = slot.Item.ID;
                price.Price = slot.Item.Price;
                if (slot.Item.Bought)
                {
                    color = Color.gray;
                    price.PriceLabel.text = GlobalString.Text_AlreadyBought;
                    price.collider.enabled = false;
                }
                else if (DataStore.NotEnoughMoney(slot.Item.Currency, slot.Item.Price))
                {
                    price.PriceLabel.color = Color.red;
                }
            }
            slot.ButtonBackground.color = color;
            slot.IconBackground.color = color;
            slot.ItemSprite.color = color;
        }
    }

    public void ShowMessage(string s)
    {
        CentralMsg.ShowMsg(s);
    }

    public void UpdateResetItemCount(int count)
    {
        ItemData item = DataStore.GetItemData(10503001);
        ResetItemInfoLabel.text = string.Format(GlobalString.ResetItemName, item.Name, count);
    }

    #endregion

    int lastSeconds = -1;
    /// <summary>
    /// Shows the time left until the next stock. When it runs out while the screen is open, asks
    /// for the new stock (the presenter holds further asks back until it comes).
    /// </summary>
    void LateUpdate()
    {
        int seconds = DataStore.player.EquipUpdateSeconds;
        if (seconds == lastSeconds)
        {
            return;
        }
        TimeLabel.text = string.Format(GlobalString.NextEquipVendorItem, seconds / 3600, (seconds % 3600) / 60, seconds % 60);
        if (seconds == 0 && lastSeconds > 0 && CanUpdateItem && OnResetItemTime != null)
        {
            OnResetItemTime();
        }
        lastSeconds = seconds;
    }
}
