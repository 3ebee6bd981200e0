/*
 * Shows a reward hint window as a lazily created singleton under the scene's UI Root, and fills
 * its grid with one icon child for each reward record built by RewardHintPresenter.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardHintUI : MonoBehaviour,IRewardHint
{
    public GameObject CloseBtnObj;
    public UIGrid GridComp;
    public UIScrollView ScrollViewComp;
    public GameObject IconChildObj;

    private static RewardHintUI mInstance;

    void OnDestroy()
    {
        mInstance = null;
    }

    /// <summary>
    /// The prefab is instantiated on first use, and any failure to load it, instantiate it or find
    /// the component returns null. OnDestroy clears the field, so the next access builds a new
    /// window.
    /// </summary>
    private static RewardHintUI Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject uiRoot = GameObject.Find("UI Root");
                GameObject prefab = Resources.Load("UI/Equip/RewardHintUI") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load card info prefab");
                    return null;
                }

                GameObject go = NGUITools.AddChild(uiRoot, prefab);
                if (go == null)
                {
                    Util.LogError("could not instantiate card info view");
                    return null;
                }

                RewardHintUI view = go.GetComponent<RewardHintUI>();
                if (view == null)
                {
                    Util.LogError("could not get card info view from object");
                    return null;
                }

                mInstance = view;
            }

            return mInstance;
        }
    }

    public static void CreateShowData(List<ItemGroup> data)
    {
        // The presenter is not kept, because its constructor already calls back into CreateChild
        // on the instance.
        new RewardHintPresenter(Instance, data);
    }

    public void CreateChild(List<RewardHintData> data)
    {
        if (GridComp == null || IconChildObj == null)
        {
            return;
        }
        // Children are appended without removing earlier ones, and the icon prefab must carry an
        // IconSet. Each child gets a drag script so that dragging it scrolls the view. Reposition
        // runs before the second ResetPosition so that the grid is laid out before the scroll view
        // resets to it.
        ScrollViewComp.ResetPosition();
        for (int i = 0; i < data.Count; i++)
        {
            GameObject iconChild = NGUITools.AddChild(GridComp.gameObject, IconChildObj);
            iconChild.name = i.ToString();
            iconChild.AddComponent<UIDragScrollView>();
            IconSet iconSet = iconChild.GetComponent<IconSet>();
            iconSet.SetData(data[i].Icon, data[i].Name, data[i].Num, data[i].FrameCategory, data[i].IconKind,data[i].isFragment);
        }
        GridComp.Reposition();
        ScrollViewComp.ResetPosition();
    }


    public void DoClose()
    {
        App.playSound(AudioBox.instance.Sure01Sound);
        // Destroying the object triggers OnDestroy, so the singleton is rebuilt on the next call.
        Destroy(this.gameObject);
    }
}
