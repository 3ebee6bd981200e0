/*
 * Runs the card break screen. CreateShowData loads the prefab under UI Root, builds a
 * CardRefinePresenter for the card serial and connects the view's events to the presenter's
 * handlers. Start then maps each button to its event and builds the View from presenter.Init(), so
 * the presenter has to be set before Start runs. When the View shows, DoShow activates the object
 * and raises OnShow. The presenter then fills the screen through SetData and SetMaterialEnable.
 */
using UnityEngine;
using System;

/// <summary>
/// The card break screen (UI/Card/CardRefineView): the card, its rank value marks, its stats now
/// and after one more break, the cost and the material card. At the rank value limit it offers the
/// rank-up instead.
/// </summary>
public class CardRefineView : MonoBehaviour, ICardRefineView
{
    public event Action OnShow;
    public event Action OnSelectMaterial;
    public event Action OnRefine;
    public event Action OnRefineSp;
    public event Action OnLongPressHint;

    public UITexture BgTexture;
    public UITexture CharacterTexture;

    public UITexture IconSp;
    public UISprite IconFrameSp;
    public UILabel IconLv;
    public UILabel NameLbl;
    public StarGroup IconRankGroup;
    public UISprite[] RankValueSp;
    public GameObject HintObj;

    public UILabel[] ValueBefLbl;
    public UILabel[] ValueAfLbl;
    public UILabel CostLbl;

    public GameObject MaterialObj;
    public BoxCollider MaterialBox;
    public UITexture MaterialSp;
    public UISprite MaterialFrameSp;
    public UILabel MaterialLv;
    public GameObject MaterialRedSp;

    public GameObject RefineNObj;
    public GameObject RefineBtnObj;
    public GameObject RefineSpObj;
    public GameObject RefineSpBtnObj;
    public UILabel RefineSpInfoLbl;

    private IView view;
    private CardRefinePresenter presenter;
    private NewbieObject _newbieObject;

    /// <summary>
    /// serial is handed to the presenter unchanged. The events are connected here, right after
    /// instantiation, so clicks that Start maps to these events already reach the presenter.
    /// </summary>
    public static void CreateShowData(int serial)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject prefab = Resources.Load("UI/Card/CardRefineView") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load CardRefineView prefab");
            return;
        }
        GameObject obj = NGUITools.AddChild(uiRoot, prefab);
        if (obj == null)
        {
            Util.LogError("could not instantiate CardRefineView");
            return;
        }
        CardRefineView refineView = obj.GetComponent<CardRefineView>();
        CardRefinePresenter presenter = new CardRefinePresenter(refineView, serial);
        refineView.presenter = presenter;
        refineView.OnShow += presenter.OnShow;
        refineView.OnSelectMaterial += presenter.OnSelectMaterial;
        refineView.OnRefine += presenter.OnRefine;
        refineView.OnRefineSp += presenter.OnRefineSp;
        refineView.OnLongPressHint += presenter.OnHint;
    }

    void Start()
    {
        _newbieObject = gameObject.GetComponent<NewbieObject>();
        // The material slot and the rank-up button play a click sound; the break button and the
        // hint do not.
        UIEventListener.Get(MaterialObj).onClick = (go) => { App.playSound(AudioBox.instance.Btn03Sound); Util.trigger(OnSelectMaterial); };
        UIEventListener.Get(RefineBtnObj).onClick = (go) => Util.trigger(OnRefine);
        UIEventListener.Get(RefineSpBtnObj).onClick = (go) => { App.playSound(AudioBox.instance.Btn03Sound); Util.trigger(OnRefineSp); };
        UIEventListener.Get(HintObj).onClick = (go) => Util.trigger(OnLongPressHint);

        // presenter.Init() is read here, so this depends on CreateShowData having set presenter
        // first.
        view = new View(gameObject, GlobalString.Title_CardRefine, null, presenter.Init());
        view.OnShow += DoShow;
    }

    void DoShow()
    {
        gameObject.SetActive(true);
        Util.trigger(OnShow);
    }

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void SetCharacterTexture(string textureName)
    {
        AssetLoader.loadCardTexture(textureName, (texture) => {
            // The texture arrives through a callback, so the label may already be destroyed by
            // then; Unity's null check on the object guards the assignment.
            if (CharacterTexture)
                CharacterTexture.mainTexture = texture;
        });
    }

    public void SetNewbie()
    {
        NewbieView.RunAndCheckNewbie(NewbieUIKind.CardRefine, _newbieObject);
    }

    public void SetTitle(string title)
    {
        view.ShowBackTitle(title);
    }

    /// <summary>
    /// Closes the screen on top of the stack: a picker opened over this one, or this one itself.
    /// </summary>
    public void PopView()
    {
        ViewManager.instance.PopView();
    }

    public void SetUIActive(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Below the limit: stats now and after one more break, the cost (red when the coins fall
    /// short) and the material; at the limit: the rank-up panel.
    /// </summary>
    public void SetData(CardInfo info, int materialSerial)
    {
        if (info == null || info.data == null)
            return;

        SetCharacterTexture(info.data.RoleTextureName);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName, IconSp);
        CardDataController.SetFrame(eFrameSpKind.card, info.data.Rank, IconFrameSp);
        CardDataController.SetCardNameLabel(info, NameLbl);
        IconLv.text = string.Format("+{0}", info.RankValue);
        IconRankGroup.SetCardRankSp(info.data);
        // The marks are drawn against the card's own rank value limit, so cards with different
        // limits show different numbers of filled marks.
        byte limit = CardDataController.RankValueLimit(info.data);
        CardDataController.SetRankValueSp(limit, info.RankValue, RankValueSp, false);

        // The clone is raised by one and used only for the "after" column, which leaves info's
        // rank value untouched. For example, +2 shows the stats at +2 and at +3.
        CardInfo after = info.clone();
        after.RankValue = (byte)(info.RankValue + 1);
        SetValues(ValueBefLbl, info.TotalValues);
        SetValues(ValueAfLbl, after.TotalValues);

        // With a limit of 5 and a rank value of 5, the rank-up panel replaces the break panel, and
        // the return skips the cost and material setup.
        bool atLimit = info.RankValue >= limit;
        RefineNObj.SetActive(!atLimit);
        RefineSpObj.SetActive(atLimit);
        if (atLimit)
        {
            // RankUpIdx 0: the card has no next rank, so there is no rank-up to offer.
            bool canRankUp = info.data.RankUpIdx != 0;
            RefineSpInfoLbl.text = canRankUp ? GlobalString.CardBreakUpgradeMsg : GlobalString.CardBreakLimitMsg;
            RefineSpBtnObj.SetActive(canRankUp);
            return;
        }

        // The cost depends on the card's rank and its current rank value. When coins fall short,
        // for example a cost of 1000 with 800 coins, the NGUI colour tags show "[ff0000]1000[-]"
        // in red.
        int cost = DataStore.GetCardRefineCost(info.data.Rank, info.RankValue);
        CostLbl.text = DataStore.player.GameCoin < cost ? string.Format("[ff0000]{0}[-]", cost) : cost.ToString();

        // The material serial is looked up among the player's cards. If no card is found, the slot
        // falls back to the empty icon, frame 0 and a blank level.
        CardInfo material = DataStore.player.GetCardInfo(materialSerial);
        if (material == null || material.data == null)
        {
            ResourceMgr.SetEmptyIcon(MaterialSp);
            CardDataController.SetFrame(eFrameSpKind.card, 0, MaterialFrameSp);
            MaterialLv.text = string.Empty;
        }
        else
        {
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, material.data.RoleTextureName, MaterialSp);
            CardDataController.SetFrame(eFrameSpKind.card, material.data.Rank, MaterialFrameSp);
            MaterialLv.text = string.Format("+{0}", material.RankValue);
        }
    }

    /// <summary>
    /// HP, Str, Int, MP and Agi, the order the break animation shows them in.
    /// </summary>
    static void SetValues(UILabel[] labels, CharacterValues value)
    {
        // The array order decides which label gets which stat, so the label arrays must follow the
        // same HP, Str, Int, MP, Agi order.
        int[] values = { value.iHP, value.iStr, value.iInt, value.iMP, value.iAgi };
        // The loop stops at the shorter of the two lengths, so a shorter label array leaves the
        // later stats unshown.
        for (int i = 0; i < labels.Length && i < values.Length; i++)
        {
            labels[i].text = values[i].ToString();
        }
    }

    /// <summary>
    /// Without a material the slot turns red and cannot be tapped.
    /// </summary>
    public void SetMaterialEnable(bool isEnable)
    {
        // Turning off the collider stops NGUI from passing taps to the slot, and the red sprite
        // shows that it is locked.
        MaterialBox.enabled = isEnable;
        MaterialRedSp.SetActive(!isEnable);
    }
}
