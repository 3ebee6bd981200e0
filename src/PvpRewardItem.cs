using UnityEngine;

public class PvpRewardItem : MonoBehaviour
{
    public UITexture Icon;
    public UILabel ItemName;
    public UILabel AmountLabel;
    public int ItemID;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Shows one reward item; an unknown item id shows the name and id of the ItemData.Null
    /// placeholder that DataStore.GetItemData returns.
    /// </summary>
    public void SetData(UpdatedItemData data)
    {
        var itemData = DataStore.GetItemData(data.item);
        if (itemData != null)
        {
            ItemName.text = itemData.Name;
        }
        // ItemID is what OnItemClick in PvpRewardInfo uses to open the item hint.
        ItemID = itemData.ID;
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, data.item, Icon);
        AmountLabel.text = data.amount.ToString();
    }
}
