/*
 * Fills one row of a battle item list from a UseItemData and keeps its toggle tied to that data.
 * SetItemData looks up the display data by the item's ID and shows the usable count against
 * BFAmount. It writes each toggle change back to data.checkEquip and plays a check or erase sound
 * on click.
 */
using UnityEngine;

public class BattleItemObj : MonoBehaviour 
{
    public ItemInfo Info;
    public UILabel Name;
    public UILabel Intro;
    public UILabel Category;
    public UITexture Icon;
    public UILabel IconNum;
    public GameObject CheckObj;
    public GameObject IconObj;
    public UIToggle Toggle;

    public BattlePlayCommonDefine.UseItemData myUseItemData;

    public void SetItemData(BattlePlayCommonDefine.UseItemData data)
    {
        myUseItemData = data;

        ItemData iData = DataStore.GetItemData(myUseItemData.itemInfoTabData.ID);

        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, iData.Icon, Icon);
        gameObject.name = iData.ID.ToString();
        Name.text = iData.Name;
        Category.text = CardDataController.GetPropsCategoryStr(iData.Category);
        Intro.text = iData.Explain;

        ItemInfoTabData infoData = DataStore.GetItemInfoTabData(myUseItemData.itemInfoTabData.ID);
        // For example, canUseNum 2 with a BFAmount of 5 shows "2/5".
        IconNum.text = string.Format("{0}/{1}", data.canUseNum, infoData.BFAmount);

        Toggle.value = data.checkEquip;

        // The handler writes into the data passed in, so a toggle change is seen by whoever holds
        // that UseItemData.
        EventDelegate.Add(Toggle.onChange, () =>
        {
            data.checkEquip = Toggle.value;
        });

        UIEventListener.Get(Toggle.gameObject).onClick = delegate(GameObject isDown)
        {
            if(Toggle.value)
            {
                App.playSound(AudioBox.instance.Check01Sound);
            }
            else
            {
                App.playSound(AudioBox.instance.Erase01Sound);
            }
        };

        // A row with nothing left to use removes itself after setup. Unity performs Destroy at the
        // end of the frame.
        if( data.canUseNum == 0 )
        {
            GameObject.Destroy(gameObject);
        }
    }
}
