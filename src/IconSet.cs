/*
 * Fills one UI slot with an icon texture, a frame, a count label and a name, or resets it to a
 * blank framed slot. SetData picks the texture kind and frame style from the kind and fragment
 * flag. Kinds other than character or prop leave the texture and frame as they were but still set
 * both labels. SetEmptyData clears the labels, hides the icon and sets ID back to -1, which
 * SetData never changes.
 */
using UnityEngine;

public class IconSet : MonoBehaviour{

    public UILabel RankValue;
    public UITexture IconSp;
    public UILabel Name;
    public UISprite FrameSp;
    
    public int ID = -1;
    public void SetData(string iconName, string name, string num, byte category = 0, ResourceMgr.IconKind kind = ResourceMgr.IconKind.IK_PROP, bool isFragment = false)
    {
        // The icon is re-enabled first because SetEmptyData hides it.
        IconSp.gameObject.SetActive(true);
        if (kind == ResourceMgr.IconKind.IK_CHARACTER)
        {
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, iconName, IconSp);
            // Character icons always get the card frame style, coloured by category.
            CardDataController.SetFrame(eFrameSpKind.card, category, FrameSp);
        }
        else if (kind == ResourceMgr.IconKind.IK_PROP)
        {
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, iconName, IconSp);
            if (isFragment)
            {
                CardDataController.SetFrame(eFrameSpKind.fragment, category, FrameSp);
            }
            else
            {
                CardDataController.SetFrame(eFrameSpKind.item, category, FrameSp);
            }
           
        }
        RankValue.text = num;
        Name.text = name;
    }

    public void SetEmptyData(eFrameSpKind kind = eFrameSpKind.item)
    {
        ID = -1;
        IconSp.gameObject.SetActive(false);
        // Category 0 is passed so the empty frame uses the base style of the given kind.
        CardDataController.SetFrame(kind, 0, FrameSp);
        RankValue.text = string.Empty;
        Name.text = string.Empty;
    }
}
