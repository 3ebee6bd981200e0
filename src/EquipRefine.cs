/*
 * Shows the refine screen for one equipment item as a lazily created singleton instantiated from a
 * prefab under the UI root. CreateShowData must run first: it builds the presenter for the item
 * serial and subscribes it to this view's events, and Start, which Unity calls later, uses that
 * presenter to build the surrounding View. SetData fills the panel and picks between the normal
 * refine panel and the special or limit panel. SetPageAni starts or stops a coroutine that
 * alternates the before and after values once a second.
 */
using UnityEngine;
using System.Collections;
using System;

public class EquipRefine : MonoBehaviour, IEquipRefine
{
    public event System.Action OnRefine;
    public event System.Action OnRefineSp;
    public event System.Action OnSelectMaterial;
    public event System.Action OnHint;

    public UITexture BgTexture;
    public UITexture BgTexture2;
    public UILabel LimitLvInfo;
    public UILabel IconLv;
    public StarGroup IconRankGroup;
    public UITexture IconSp;
    public UISprite IconFrameSp;

    public UILabel RefineInfo;
    public UILabel AfterRefineInfo;
    public UISprite[] RankValueSp;

    public UILabel Cost;

    public BoxCollider MaterialBox;
    public GameObject MaterialObj;
    public UITexture MaterialSp;
    public GameObject MaterialRedSp;
    public UISprite MaterialFrameSp;
    public UILabel MaterialLv;

    public UIButton RefineBtn;
    public UILabel RefineLabel;

    public GameObject RefineNObj;
    public GameObject RefineSpObj;
    public GameObject RefineSpBtnObj;
    public UILabel RefineSpLabel;
    public UILabel RefineSpInfoLbl;

    public GameObject HintObj;

    public UISprite AttrIcon;

    public GameObject BeforeValueGroup;

    public GameObject AfterValueGroup;

    public UILabel AttrName;

    /// <summary>
    /// Which value group SwitchValue shows on its next tick; flipped after every tick.
    /// </summary>
    bool valueGroupActive = true;

    private ItemInfo info;
    private IView view;
    private EquipRefinePresenter presenter;

    static EquipRefine mInstance;
    /// <summary>
    /// Instantiates the prefab as a child of the object named "UI Root" on first access; logs and
    /// returns null when loading or instantiating fails. OnDestroy clears the cache, so the next
    /// access builds a fresh view.
    /// </summary>
    private static EquipRefine Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject uiRoot = GameObject.Find("UI Root");
                GameObject objResource = Resources.Load("UI/Equip/EquipRefine") as GameObject;

                if (objResource == null)
                {
                    Util.LogError("could not load card info prefab");
                    return null;
                }

                GameObject obj = NGUITools.AddChild(uiRoot, objResource);

                if (obj == null)
                {
                    Util.LogError("could not instantiate card info view");
                    return null;
                }

                mInstance = obj.GetComponent<EquipRefine>();
            }

            return mInstance;
        }
    }

    void Start()
    {
        RefineLabel.text = GlobalString.EquipmentRefine;
        RefineSpLabel.text = GlobalString.EquipmentGod;

        UIEventListener.Get(MaterialObj).onClick = DoSelectMaterial;
        UIEventListener.Get(RefineSpBtnObj).onClick = DoRefineSp;
        UIEventListener.Get(HintObj).onClick = DoHint;

        // Instance.presenter must already have been set by CreateShowData when this runs.
        view = new View(gameObject, GlobalString.EquipmentRefineTitle, null, Instance.presenter.preload());
        view.OnShow += OnShow;
    }

    void OnDestroy()
    {
        // Stopped by name because it is started with the string overload of StartCoroutine.
        StopCoroutine("SwitchValue");
        mInstance = null;
    }

    void OnShow()
    {
        // Unity's object test is false for a destroyed object, so a show event after destruction
        // does nothing.
        if (gameObject)
        {
            gameObject.SetActive(true);
            Instance.presenter.ShowPageAni();
        }
    }

    public static void CreateShowData(int serial, System.Action<int, int, System.Action , System.Action> refineAct, System.Action exitAct)
    {
        EquipRefine msgbox = Instance;
        msgbox.presenter = new EquipRefinePresenter(msgbox, serial, refineAct);
        // The presenter receives user actions only through these events, which DoRefine and the
        // click handlers raise.
        msgbox.OnSelectMaterial += msgbox.presenter.OnSelectMaterial;
        msgbox.OnHint += msgbox.presenter.OnHint;
        msgbox.OnRefine += msgbox.presenter.OnRefine;
        msgbox.OnRefineSp += msgbox.presenter.OnRefineSp;
        
    }

    public void ChangeBackground(string filename, string filename2)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
        BgTexture2.mainTexture = AssetLoader.getCachedUiBackground(filename2);
    }

    public void SetUIActive(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void CloseUI()
    {
        view.Close();
    }

    /// <summary>
    /// Swaps the before and after groups each second until stopped, redrawing the rank-value
    /// sprites with the last argument true while the after group is visible. It reads the info
    /// field, so SetData must have run first.
    /// </summary>
    System.Collections.IEnumerator SwitchValue()
    {
        while (true)
        {
            BeforeValueGroup.SetActive(valueGroupActive);
            AfterValueGroup.SetActive(!valueGroupActive);
            CardDataController.SetRankValueSp(CardDataController.RankValueLimit(info.equipmentData), info.SubData.RankValue, RankValueSp, !valueGroupActive);
            valueGroupActive = !valueGroupActive;
            yield return new WaitForSeconds(1.0f);
        }
    }

    public void SetData(ItemInfo info)
    {
        this.info = info;

        if (info == null || info.SubData == null)
        {
            Debug.Log("SetData info = null");
            return;
        }

        IconLv.text = string.Format("+{0}", info.SubData.RankValue);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, info.itemData.Icon, IconSp);
        CardDataController.SetFrame(eFrameSpKind.item, info.equipmentData.BaseRank, IconFrameSp);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, info.itemData.Icon, MaterialSp);
        CardDataController.SetFrame(eFrameSpKind.item, info.equipmentData.BaseRank, MaterialFrameSp);

        ResourceMgr.SetSkillAgainstSp(info.equipmentData.EffectKind, AttrIcon);
        AttrName.text = CardDataController.GetEffectStr(info.equipmentData.EffectKind);

        RefineInfo.text = CardDataController.GetEquipEffectValue(info.equipmentData, info.SubData.Level, info.SubData.RankValue).ToString();
        // Preview of the next rank's value, computed with RankValue + 1 narrowed to byte.
        AfterRefineInfo.text = CardDataController.GetEquipEffectValue(info.equipmentData, info.SubData.Level, (byte)(info.SubData.RankValue + 1)).ToString();

        IconRankGroup.SetEquipRankSp(info.equipmentData);

        CardDataController.SetEquipLimitLvInfo(info, LimitLvInfo);
        CardDataController.SetRankValueSp(CardDataController.RankValueLimit(info.equipmentData), info.SubData.RankValue, RankValueSp, false);

        // At the rank cap the special panel replaces the normal one: a RankUpNextID of 0 shows
        // only the limit message, any other ID shows the god refine message and its button.
        if (info.SubData.RankValue >= CardDataController.RankValueLimit(info.equipmentData))
        {
            if (info.equipmentData.RankUpNextID == 0)
            {
                RefineSpInfoLbl.text = GlobalString.EquipmentRefineLimitMsg;
                SetSpActive(true);
            }
            else
            {
                RefineSpInfoLbl.text = GlobalString.EquipmentRefineGodMsg;
                SetSpActive(true, true);
            }
        }
        else
        {
            SetSpActive(false);

            int cost = DataStore.GetEquipRefineCost(info.equipmentData.BaseRank, info.SubData.RankValue);

            // An unaffordable cost is wrapped in NGUI colour markup so the number shows in red.
            if (DataStore.player.GameCoin < cost)
            {
                Cost.text = string.Format("[ff0000]{0}[-]", cost);
            }
            else
            {
                Cost.text = cost.ToString();
            }
            MaterialLv.text = string.Empty;

            // When the refine check passes, the material slot is clickable and the red marker is
            // hidden; otherwise the slot is disabled and the marker shown.
            if (RemindManager.instance.CheckEquipmentRefine(info))
            {
                MaterialBox.enabled = true;
                MaterialRedSp.SetActive(false);
            }
            else
            {
                MaterialBox.enabled = false;
                MaterialRedSp.SetActive(true);
            }

            // Only the normal refine path restarts the page animation; the special panel paths
            // skip it.
            presenter.ShowPageAni();
        }
    }

    /// <summary>
    /// A serial of -1 means no material is chosen, so the before values show without alternating.
    /// Any other serial draws that material's icon, frame and rank in the slot and restarts the
    /// alternating display; if that item no longer exists, the display stays as the stopped
    /// coroutine left it.
    /// </summary>
    public void SetPageAni(int materialSerial)
    {
        if (materialSerial == -1)
        {
            StopCoroutine("SwitchValue");
            BeforeValueGroup.SetActive(true);
            AfterValueGroup.SetActive(false);
        }
        else
        {
            StopCoroutine("SwitchValue");
            ItemInfo info = DataStore.player.GetItemInfo(materialSerial);
            if (info == null)
                return;
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, info.itemData.Icon, MaterialSp);
            CardDataController.SetFrame(eFrameSpKind.item, info.equipmentData.BaseRank, MaterialFrameSp);
            MaterialLv.text = string.Format("+{0}", info.SubData.RankValue);
            StartCoroutine("SwitchValue");
        }
    }

    /// <summary>
    /// Shows either the normal or the special object; the special button's state changes only when
    /// the special object is shown.
    /// </summary>
    void SetSpActive(bool SpObjActive, bool btnActive = false)
    {
        RefineNObj.SetActive(!SpObjActive);
        RefineSpObj.SetActive(SpObjActive);
        if (SpObjActive == false)
            return;

        RefineSpBtnObj.SetActive(btnActive);
    }
    public void SetRefineBtnEnable(bool isEnable)
    {
        Util.enableButton(RefineBtn.gameObject, isEnable);
    }

    public void DoRefine()
    {
        if (OnRefine != null)
            OnRefine();
    }

    void DoSelectMaterial(GameObject obj)
    {
        if(OnSelectMaterial != null)
            OnSelectMaterial();
    }

    void DoRefineSp(GameObject obj)
    {
        // The screen closes before the special refine handlers run.
        view.Close();
        if (OnRefineSp != null)
            OnRefineSp();
    }

    /// <summary>
    /// False when the item no longer exists; otherwise whether the player holds enough of the
    /// item's rank-up prop.
    /// </summary>
    public bool CheckRefineSpBtnEnable(int serial)
    {
        ItemInfo itemInfo = DataStore.player.GetItemInfo(serial);
        if (itemInfo == null)
            return false;

        return DataStore.CheckPropEnough(itemInfo.equipmentData.RankUpProp);
    }

    void DoHint(GameObject obj)
    {
        if (OnHint != null)
            OnHint();
    }
}
