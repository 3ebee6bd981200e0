/*
 * Shows a scrollable list of gifts using NGUI and recycles a fixed pool of row objects.
 * CreateShowData adds the prefab under "UI Root" and stores it in Instance. It then attaches a
 * GiftListPresenter and subscribes the presenter's handler to OnSetDetailInfo. Start hooks the
 * wrap callback and preloads through that presenter. Each row records its data index and asks the
 * OnSetDetailInfo subscriber to fill it. RenewAll refills every row and can realign the scroll
 * position.
 */
#define ENABLE_LOG
using System;
using System.Collections.Generic;
using UnityEngine;

public class GiftList : MonoBehaviour, IGiftList{
    private const int MAX_CHILD_NUM = 7;

    public UITexture BgTexture;
    public UIScrollView ScrollViewComp;
    public UIWrapContent WrapContentComp;
    public GameObject ChildObj;

    private GiftListPresenter presenter;
    private BetterList<GameObject> mChildGroup = new BetterList<GameObject>();
    private NewbieObject _newbieObject;

    void Start() {
        _newbieObject = gameObject.GetComponent<NewbieObject>();
        // The wrap content reports indexes that run from 0 down to minIndex, so they are negative.
        // SetMinIndex sets minIndex to -(count-1), and Abs maps the indexes to 0..count-1. For
        // example, a realIndex of -2 fills the row with item 2.
        WrapContentComp.onInitializeItem = delegate(GameObject obj, int wrapIndex, int realIndex) {
            realIndex = Math.Abs(realIndex);
            SetDetailData(obj, realIndex);
        };
        // This depends on presenter having been assigned by CreateShowData before the first frame
        // in which Start runs.
        var preloader = this.presenter.preload();
        new View(this.gameObject, GlobalString.Text_SelectGift, null, preloader);
    }

    /// <summary>
    /// OnDestroy sets this back to null.
    /// </summary>
    public static GiftList Instance;// immoral one-instance-only design. avoid use this! support for 'CreateShowData' only.

    public static void CreateShowData(int cardSerial)
    {
        GameObject gameobject = GameObject.Find("UI Root");
        GameObject asset = Resources.Load("UI/FriendshipSys/GiftList") as GameObject;
        if (asset == null)
        {
            Util.LogError("could not load gift list prefab");
            return;
        }
        GameObject newobj = NGUITools.AddChild(gameobject, asset);
        if (newobj == null)
        {
            Util.LogError("could not instantiate gift List view");
            return;
        }

        Instance = newobj.GetComponent<GiftList>();
        if (Instance == null)
        {
            Util.LogError("could not get gift list view from object");
            return;
        }

        // The presenter is assigned directly after AddChild. This happens before Start runs, and
        // Start relies on it.
        Instance.presenter = new GiftListPresenter(Instance, cardSerial);
        Instance.OnSetDetailInfo += Instance.presenter.OnSetDetailInfo;
    }

    public void SetActive(bool isActive) {
        gameObject.SetActive(isActive);
    }

    public void ChangeBackground(string filename) {
        if (BgTexture) {
            BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void CreateData(List<ItemInfo> list) {

        ScrollViewComp.ResetPosition();

        if (WrapContentComp != null && ChildObj != null) {
            // Seven rows are always created, whatever the list length. Naming them "0" to "6" lets
            // SortAlphabetically put them in creation order.
            for (int i = 0; i < MAX_CHILD_NUM; i++) {
                GameObject newObj = NGUITools.AddChild(WrapContentComp.gameObject, ChildObj);
                newObj.name = i.ToString();
                // The first row's button is registered with the tutorial object only when the
                // player's newbie step is 22 or 23.
                if (_newbieObject && i == 0) {
                    if (DataStore.player.newbie == 22 || DataStore.player.newbie == 23) {
                        GiftListChild child = newObj.GetComponent<GiftListChild>();
                        _newbieObject.SetObj(0, child.BtnObj);
                    }
                }
                mChildGroup.Add(newObj);
            }

            ScrollViewComp.ResetPosition();
            WrapContentComp.SortAlphabetically();

            // When every item fits in the pool, wrapping is turned off so the rows stay fixed. The
            // surplus rows are hidden in the loop below.
            if (list.Count <= mChildGroup.size) {
                WrapContentComp.enabled = false;
            }

            //子object設定
            for (int loop = 0; loop < mChildGroup.size; loop++) {
                if (loop >= list.Count) {
                    mChildGroup[loop].SetActive(false);
                }
                else {
                    SetDetailData(mChildGroup[loop], loop);
                }
            }

            if (DataStore.player.newbie == 22 || DataStore.player.newbie == 23) {
                App.runAtNextFrame(() => {
                    NewbieView.RunAndCheckNewbie(NewbieUIKind.GiftListUI, _newbieObject, false, false);
                });
            }
        }
    }

    public void SetMinIndex(int count) {
        // For example, a count of 10 gives a minIndex of -9, which covers items 0 to 9. Counts
        // below seven make the list drag-free whenever it fits.
        WrapContentComp.minIndex = -(count - 1);
        if (count < MAX_CHILD_NUM) {
             ScrollViewComp.disableDragIfFits = true;
        }
    }

    /// <summary>
    /// indexリセットが必要かどうか調べる
    /// </summary>
    public bool GetNeedReset(int count) {
        // This is true when the list has shrunk below what minIndex allows. For example, with
        // minIndex -9 and a count of 5, -9 < -4, so it returns true.
        return WrapContentComp.minIndex < -(count - 1);
    }

    public void RenewAll(bool isReset) {
        var enabled_count = 0;
        for (var loop = 0; loop < mChildGroup.size; ++loop) {
            var child = mChildGroup[loop].GetComponent<GiftListChild>();
            // The index each row last stored is reused here. Rows whose handler returns false are
            // counted, and so are rows with no subscriber.
            if (!SetDetailInfo(child, child.dataIndex))
            {
                ++enabled_count;
            }
        }
        if (isReset && enabled_count >= 5) {
            CalculatePos();
            WrapContentComp.WrapContent();
            // After SetMinIndex, this condition means the count is at most six.
            if (WrapContentComp.minIndex >= -5){
                ScrollViewComp.ResetPosition();
            }
        }
    }

    public event Func<GiftListChild,int,bool> OnSetDetailInfo;

    private bool SetDetailInfo(GiftListChild child, int realIndex)
    {
        // When no subscriber is attached, the row is left unfilled and false is returned.
        if (this.OnSetDetailInfo != null)
        {
            bool result = this.OnSetDetailInfo(child, realIndex);
            return result;
        }
        return false;
    }

    void CalculatePos() {
        //位置設定
        if (mChildGroup.size == 0) {
            return;
}
        // minVal ends up holding the largest local y, which is the topmost row.
        float minVal = mChildGroup[0].transform.localPosition.y;
        for (int loop = 1; loop < mChildGroup.size; loop++) {
            if (minVal < mChildGroup[loop].transform.localPosition.y) {
                minVal = mChildGroup[loop].transform.localPosition.y;
            }
        }
        // The view is moved by the gap between the panel's clip offset and the topmost row.
        float posy = (ScrollViewComp.panel.clipOffset.y - minVal) / WrapContentComp.itemSize;
        posy *= WrapContentComp.itemSize;
        ScrollViewComp.MoveRelative(new Vector3(0, posy, 0));
    }

    void SetDetailData(GameObject obj, int realIndex) {
        GiftListChild child = obj.GetComponent<GiftListChild>();
        // The index is stored on the row so that RenewAll can refill the row later without the
        // wrap callback.
        child.dataIndex = realIndex;
        SetDetailInfo(child, realIndex);
    }
}
