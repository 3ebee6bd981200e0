/*
 * View side of the bag filter. CreateEquipFilter and CreateCardFilter get or build the single
 * instance under "UI Root" and hand it to a new BagSortingPresenter. The presenter sets up the
 * buttons through SetBtn and closes the view after a choice. CloseUI destroys the object, and
 * OnDestroy clears mInstance so the next Create builds a new one.
 */
using System;
using UnityEngine;

public class BagSortingView : MonoBehaviour, IBagSortingView
{
    public GameObject CloseBtnObj;
    
    /// <summary>
    /// BtnObj and BtnLbl are parallel arrays indexed by button position. SetBtn bounds-checks only
    /// BtnObj.
    /// </summary>
    public GameObject[] BtnObj;
    public UILabel[] BtnLbl;

    public UIGrid BtnGridComp;
    public UISprite BgFrameSp;
    public UITexture BgTexture;

    private static BagSortingView mInstance;
    private static BagSortingView Instance
    {
        get
        {
            if (mInstance == null)
            {
                var rootObj = GameObject.Find("UI Root");
                var prefab = Resources.Load("UI/Bag/BagSortingView") as GameObject;

                if (prefab == null)
                {
                    Util.LogError("could not load BagSortingView prefab");
                    return null;
                }

                var uiGo = NGUITools.AddChild(rootObj, prefab);

                if (uiGo == null)
                {
                    Util.LogError("could not instantiate BagSortingView");
                    return null;
                }

                mInstance = uiGo.GetComponent<BagSortingView>();
            }

            return mInstance;
        }
    }

    void Start()
    {
        // Closing here destroys the view without calling the result callback.
        UIEventListener.Get(this.CloseBtnObj).onClick =
          (obj) =>
          {
              this.CloseUI();
          }
        ;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public static void CreateEquipFilter(System.Action<BagFilterSelection, int> resultAct)
    {
        var ui = Instance;
        var presenter = new BagSortingPresenter(ui, resultAct);
        presenter.EquipFilterInit();
    }

    public static void CreateCardFilter(System.Action<BagFilterSelection, int> resultAct)
    {
        var ui = Instance;
        var presenter = new BagSortingPresenter(ui, resultAct);
        presenter.CardFilterInit();
    }

    public void CloseUI()
    {
        Destroy(gameObject);
    }

    public void SetBtn(int index, bool isShow = false, string text = "", System.Action<int> act = null)
    {
        // Out-of-range indexes are ignored, for example the presenter's index 5 on a five-button
        // view.
        if (index >= this.BtnObj.Length)
        {
            return;
        }
        this.BtnObj[index].SetActive(isShow);

        if (!isShow)
        {
            return;
        }

        this.BtnLbl[index].text = text;

        // Assignment replaces the previous handler, so the second menu level overwrites the first
        // level's actions on the same button.
        UIEventListener.Get(this.BtnObj[index]).onClick =
            (obj) =>
            {
                if (act != null)
                {
                    // The index passed to act comes from the first character of the clicked
                    // object's name, not from the index argument. A name starting with "3" yields
                    // 3, and a name that does not start with a digit makes the click do nothing.
                    int idx = -1;
                    if (!Int32.TryParse(obj.name.Substring(0, 1), out idx)
                      || idx == -1)
                    { 
                        return;
                    }
                    act(idx);
                }
            }
        ;
    }
}
