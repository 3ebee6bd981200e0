using UnityEngine;

/// <summary>
/// One item gained in a stage, as the pause menu and the win board list them: icon, frame and
/// count.
/// </summary>
public class ItemObjViewController : MonoBehaviour
{
    public UITexture itemIcon;
    public UISprite itemFrameSp;
    public UILabel numLabel;

    /// <summary>
    /// Adds a new item object (UI/Common/ItemObj) under parent.
    /// </summary>
    public static ItemObjViewController CreateUI(GameObject parent)
    {
        GameObject prefab = Resources.Load<GameObject>("UI/Common/ItemObj");
        if (prefab == null)
        {
            Util.LogError("could not load ItemObj prefab");
            return null;
        }
        GameObject go = NGUITools.AddChild(parent, prefab);
        return go.GetComponent<ItemObjViewController>();
    }

    public void SetItemID(int id)
    {
        CardDataController.SetItemTextureWithFrame(id, itemIcon, itemFrameSp, null);
    }

    public void SetItemNumber(int num)
    {
        numLabel.text = num.ToString();
    }
}
