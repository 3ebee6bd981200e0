/*
 * Builds and drives the level-up screen for one equipment serial, as the view half of a
 * view–presenter pair. CreateShowData instantiates the prefab under UI Root, creates an
 * EquipLvUpPresenter and wires this view's events to its handlers. Start hooks the buttons to
 * those events and hands DoShow and the background preload to View, so the presenter's OnShow
 * handler runs only once the screen is shown. The presenter calls back into the Set methods to
 * fill the labels and into StartEquipmentLvUpEffect, whose coroutine reports each level step and
 * the end through the effect events.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The equipment level-up screen (UI/Equip/EquipLvUp): the item, its level against its cap, its
/// effect now and at the next level, and the cost. A level-up plays one step of the success effect
/// per level gained, then shows the change in battle power; the skip button ends the effect at
/// once.
/// </summary>
public class EquipLvUp : MonoBehaviour, IEquipLvUp
{
    /// <summary>
    /// Pause between two level steps, so the effect's length grows with the levels gained: three
    /// levels take about 0.9 seconds.
    /// </summary>
    private const float EFFECT_STEP_SECONDS = 0.3f;

    public event Action OnShow;
    public event Action OnHint;
    public event Action OnAutoLvUp;
    public event Action OnLvUp;
    public event Action<EffectLvUpParam> OnEffectPerLvUpAct;
    public event Action OnEffectEndAct;
    public event Action OnBattlePowerAct;

    public UITexture BgTexture;
    public UITexture IconSp;
    public UISprite IconFrameSp;
    public UILabel IconLv;
    public StarGroup IconRankGroup;
    public UILabel NameLbl;
    public UILabel LvLbl;
    public UILabel LimitLvInfo;
    public UISprite AttrIcon;
    public UILabel AttrName;
    public UILabel EffectLbl;
    public UILabel NextEffectLbl;
    public UILabel CostLbl;
    public GameObject HintObj;
    public GameObject LvUpBtnObj;
    public GameObject AutoLvUpBtnObj;
    public GameObject SkipBtnObj;
    public GameObject EffectObj;

    private IView view;
    private EquipLvUpPresenter presenter;
    private NewbieObject _newbieObject;
    /// <summary>
    /// Set when an effect starts and cleared by StopEquipmentLvUpEffect or SetIsPlayingEffect; the
    /// coroutine reaching its end does not clear it.
    /// </summary>
    private bool mIsPlayingEffect;

    public static void CreateShowData(int serial)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject prefab = Resources.Load("UI/Equip/EquipLvUp") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load EquipLvUp prefab");
            return;
        }
        GameObject obj = NGUITools.AddChild(uiRoot, prefab);
        if (obj == null)
        {
            Util.LogError("could not instantiate EquipLvUp view");
            return;
        }
        EquipLvUp lvUp = obj.GetComponent<EquipLvUp>();
        EquipLvUpPresenter presenter = new EquipLvUpPresenter(lvUp, serial);
        // The presenter is stored here, synchronously after instantiation, so it is already set
        // when Start wires the skip button to it.
        lvUp.presenter = presenter;
        lvUp.OnShow += presenter.OnShow;
        lvUp.OnHint += presenter.DoHint;
        lvUp.OnLvUp += presenter.DoLvUp;
        lvUp.OnAutoLvUp += presenter.DoAutoLvUp;
        lvUp.OnEffectPerLvUpAct += presenter.DoEffectPerLvUpAct;
        lvUp.OnEffectEndAct += presenter.DoEffectEndAct;
        lvUp.OnBattlePowerAct += presenter.DoBattlePowerAct;
    }

    void Start()
    {
        _newbieObject = gameObject.GetComponent<NewbieObject>();
        UIEventListener.Get(HintObj).onClick = (go) => Util.trigger(OnHint);
        UIEventListener.Get(LvUpBtnObj).onClick = (go) => Util.trigger(OnLvUp);
        UIEventListener.Get(AutoLvUpBtnObj).onClick = (go) => Util.trigger(OnAutoLvUp);
        // Skip calls the presenter directly rather than raising an event.
        UIEventListener.Get(SkipBtnObj).onClick = (go) => presenter.DoSkipLvUp();
        // Hidden until a level-up starts its effect.
        SetEffectInvisible();

        // DoShow goes in with the view: a preload with its background cached ends, and shows the screen, at once.
        view = new View(gameObject, GlobalString.Title_EquipmentLvUp, DoShow, Preload());
    }

    IEnumerator Preload()
    {
        // Waits for the loader's callback, then reads the texture back from the background cache.
        bool loaded = false;
        AssetLoader.loadUiBackground("UI_bg_player", (texture) => loaded = true);
        while (!loaded)
            yield return null;
        ChangeBackground("UI_bg_player");
    }

    void DoShow()
    {
        gameObject.SetActive(true);
        Util.trigger(OnShow);
        SetNewbie();
    }

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void SetTitle(string title)
    {
        view.ShowBackTitle(title);
    }

    public void SetNewbie()
    {
        NewbieView.RunAndCheckNewbie(NewbieUIKind.EquipemntLvUp, _newbieObject);
    }

    /// <summary>
    /// In the equipment tutorial one level-up is enough, so the buttons lock after it.
    /// </summary>
    public void SetNewbieLockBtn()
    {
        // Outside that tutorial chapter the buttons are left as they are.
        if (DataStore.player.newbie != (int)eNewbieChapter.NBS_ENHANCE_EQUIPMENT)
            return;
        Util.enableButton(LvUpBtnObj, false);
        Util.enableButton(AutoLvUpBtnObj, false);
    }

    public void SetData(ItemInfo info)
    {
        // Without equipment data the screen keeps whatever it showed before.
        if (info == null || info.equipmentData == null)
            return;
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, info.itemData.Icon, IconSp);
        CardDataController.SetFrame(eFrameSpKind.item, info.equipmentData.BaseRank, IconFrameSp);
        CardDataController.SetItemNameLabel(info, NameLbl);
        // The rank value as a plus number, for example RankValue 2 gives "+2".
        IconLv.text = string.Format("+{0}", info.SubData.RankValue);
        IconRankGroup.SetEquipRankSp(info.equipmentData);
        ResourceMgr.SetSkillAgainstSp(info.equipmentData.EffectKind, AttrIcon);
        AttrName.text = CardDataController.GetEffectStr(info.equipmentData.EffectKind);
        SetNormalDetailData(info);
    }

    /// <summary>
    /// The effect's current step: the level reached so far and its effect value.
    /// </summary>
    public void SetEffectDetailData(ItemInfo info, EffectLvUpParam paraData)
    {
        // Only the level-dependent labels follow the step; the cost label keeps its value until
        // SetNormalDetailData runs again.
        SetLevelData(info, paraData.AfLv);
    }

    public void SetNormalDetailData(ItemInfo info)
    {
        // The cost is for the next level from the current one and the base rank; it turns red with
        // NGUI colour markup when the player's coins fall short.
        SetLevelData(info, info.SubData.Level);
        int cost = DataStore.GetEquipLvUpCost(info.SubData.Level, info.equipmentData.BaseRank);
        CostLbl.text = DataStore.player.GameCoin < cost ? string.Format("[ff0000]{0}[-]", cost) : cost.ToString();
    }

    /// <summary>
    /// The level against the cap, the effect at that level and at the next one.
    /// </summary>
    void SetLevelData(ItemInfo info, ushort level)
    {
        LvLbl.text = string.Format("{0}/{1}", level, info.equipmentData.LimitLv);
        CardDataController.SetEquipLimitLvInfo(info, LimitLvInfo);
        EffectLbl.text = CardDataController.GetEquipEffectValue(info.equipmentData, level, info.SubData.RankValue).ToString();
        // At the cap there is no next level, so the label is empty: with LimitLv 20 and level 20
        // nothing is shown.
        NextEffectLbl.text = level >= info.equipmentData.LimitLv ? string.Empty
            : CardDataController.GetEquipEffectValue(info.equipmentData, level + 1, info.SubData.RankValue).ToString();
    }

    public void StartEquipmentLvUpEffect(EffectLvUpParam list)
    {
        // Stopping first ensures only one effect coroutine runs, so a new level-up restarts the
        // effect rather than overlapping it.
        StopEquipmentLvUpEffect();
        mIsPlayingEffect = true;
        // Started by name so StopCoroutine("PlayLvUpEffect") can stop it.
        StartCoroutine("PlayLvUpEffect", list);
    }

    /// <summary>
    /// One step per level from BefLv to AfLv; an empty parameter ends at once.
    /// </summary>
    IEnumerator PlayLvUpEffect(EffectLvUpParam param)
    {
        SkipBtnObj.SetActive(true);
        // With BefLv 5 and AfLv 8 this runs for levels 6, 7 and 8; if AfLv is not above BefLv the
        // loop is skipped.
        for (int lv = param.BefLv + 1; lv <= param.AfLv; lv++)
        {
            // Deactivating before activating restarts the effect object for each level rather than
            // leaving the previous step's effect running.
            EffectObj.SetActive(false);
            EffectObj.SetActive(true);
            // Each step is reported as a single level, from lv-1 to lv, so the presenter's handler
            // sees the levels one by one.
            EffectLvUpParam step = new EffectLvUpParam();
            step.BefLv = (ushort)(lv - 1);
            step.AddLv = 1;
            step.AfLv = (ushort)lv;
            Util.trigger(OnEffectPerLvUpAct, step);
            yield return new WaitForSeconds(EFFECT_STEP_SECONDS);
        }
        // The end and battle-power events are raised only when the loop finishes; a stopped
        // coroutine raises neither.
        SkipBtnObj.SetActive(false);
        Util.trigger(OnEffectEndAct);
        Util.trigger(OnBattlePowerAct);
    }

    public void StopEquipmentLvUpEffect()
    {
        StopCoroutine("PlayLvUpEffect");
        SkipBtnObj.SetActive(false);
        mIsPlayingEffect = false;
    }

    public void SetEffectInvisible()
    {
        EffectObj.SetActive(false);
    }

    public bool GetIsPlayingEffect()
    {
        return mIsPlayingEffect;
    }

    public void SetIsPlayingEffect(bool isPlaying)
    {
        mIsPlayingEffect = isPlaying;
    }
}
