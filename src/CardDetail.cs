using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The team formation screen (UI/Equip/CardDetail): the team's portraits along the top, the
/// selected member's card art below (swiped to change member), its stats, friendships and
/// equipment, and the buttons to change the member, level it, break it, give it a gift and go on to
/// the ship posts. One instance at a time.
/// </summary>
public class CardDetail : MonoBehaviour, ICardDetail
{
    public event Action OnShow;
    public event Action<int> OnDragAct;
    public event Action<int> OnUpperSetPosIdx;
    public event Action<CardInfo> OnCardHint;
    public event Action OnFinishSelect;
    public event Action OnLevelUp;
    public event Action OnBreak;
    public event Action OnSource;
    public event Action OnFriendshipPoint;
    public event Action<int> OnEquipmentHint;
    public event Action<int> OnSelectEquip;
    public event Action OnGift;
    public event Action OnChangeCard;
    public event Func<CardInfo, int, bool> CheckFriendshipRemind;
    public event Func<CardInfo, FriendshipData, int, string> CheckGotFriendshipData;

    public UITexture BgTexture;

    public UIScrollView UpperScrollView;
    public UIGrid UpperGrid;
    public GameObject UpperChildObj;

    public UIScrollView BelowScrollView;
    public UIGrid BelowGrid;
    public UICenterOnChild BelowCenterOnChildComp;
    public GameObject BelowChildObj;

    public UILabel NameLbl;
    public UILabel LevelLbl;
    public UILabel RankValueLbl;
    public UISprite JobSp;
    public StarGroup RankGroup;
    public UILabel HPLbl;
    public UILabel MPLbl;
    public UILabel StrLbl;
    public UILabel IntLbl;
    public UILabel AgiLbl;
    public UILabel FriendshipPointLbl;
    public UILabel SingleBattlePowerLbl;
    public UILabel TotalBattlePowerLbl;

    public GameObject LeadPageObj;
    public UILabel LeadSkillLbl;
    public UILabel[] FriendshipLbl;

    public GameObject[] EquipObj;
    public UITexture[] EquipIcon;
    public UISprite[] EquipFrameSp;
    public GameObject[] EquipRemindObj;
    public GameObject[] EquipHintObj;

    public GameObject LevelUpBtn;
    public GameObject BreakBtn;
    public GameObject BreakRemindObj;
    public GameObject GiftBtn;
    public GameObject SourceBtn;
    public GameObject FriendshipPointBtn;
    public GameObject ChangeCardBtn;
    public GameObject FinishBtn;

    private IView view;
    private CardDetailPresenter presenter;
    private NewbieObject _newbieObject;

    private List<CardInfo> mCards = new List<CardInfo>();
    private List<TweenScaleIconChild> mUpperChild = new List<TweenScaleIconChild>();
    private List<CardDetailHintChild> mBelowChild = new List<CardDetailHintChild>();
    private int mPosIdx;

    private static CardDetail mInstance;

    /// <summary>
    /// The team screen as the team menu opens it, on the first slot.
    /// </summary>
    public static void Create()
    {
        Create(-1);
    }

    /// <summary>
    /// The team screen opened on slot pos, as a home portrait or an upgrade hint opens it.
    /// </summary>
    public static void CreateHomeDetail(int pos)
    {
        Create(pos);
    }

    static void Create(int pos)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject prefab = Resources.Load("UI/Equip/CardDetail") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load CardDetail prefab");
            return;
        }
        GameObject obj = NGUITools.AddChild(uiRoot, prefab);
        if (obj == null)
        {
            Util.LogError("could not instantiate CardDetail view");
            return;
        }
        mInstance = obj.GetComponent<CardDetail>();
        mInstance.presenter = new CardDetailPresenter(mInstance, new CardDetailRepository(), true, pos);
    }

    /// <summary>
    /// Whether the team screen is open.
    /// </summary>
    public static bool IsUIExit()
    {
        return mInstance != null;
    }

    /// <summary>
    /// Scrolls the portraits back to the first one, for the tutorial's pointer.
    /// </summary>
    public static void ResetUpperPosition()
    {
        if (mInstance != null)
            mInstance.UpperScrollView.ResetPosition();
    }

    void Start()
    {
        _newbieObject = gameObject.GetComponent<NewbieObject>();

        UIEventListener.Get(LevelUpBtn).onClick = (go) => { App.playSound(AudioBox.instance.Btn03Sound); Util.trigger(OnLevelUp); };
        UIEventListener.Get(BreakBtn).onClick = (go) => { App.playSound(AudioBox.instance.Btn03Sound); Util.trigger(OnBreak); };
        UIEventListener.Get(GiftBtn).onClick = (go) => { App.playSound(AudioBox.instance.Btn03Sound); Util.trigger(OnGift); };
        UIEventListener.Get(SourceBtn).onClick = (go) => Util.trigger(OnSource);
        UIEventListener.Get(FriendshipPointBtn).onClick = (go) => Util.trigger(OnFriendshipPoint);
        UIEventListener.Get(ChangeCardBtn).onClick = (go) => { App.playSound(AudioBox.instance.Btn01Sound); Util.trigger(OnChangeCard); };
        UIEventListener.Get(FinishBtn).onClick = (go) => { App.playSound(AudioBox.instance.Btn01Sound); Util.trigger(OnFinishSelect); };
        for (int i = 0; i < EquipObj.Length; i++)
        {
            int idx = i;
            // Equipment slots are one-based for the presenter; a slot's hint button shows its item.
            UIEventListener.Get(EquipObj[i]).onClick = (go) => { App.playSound(AudioBox.instance.Btn03Sound); Util.trigger(OnSelectEquip, idx + 1); };
            UIEventListener.Get(EquipHintObj[i]).onClick = (go) => Util.trigger(OnEquipmentHint, idx);
        }

        view = new View(gameObject, GlobalString.Button_Team, null, presenter.Init());
        view.OnShow += DoShow;
    }

    void OnDestroy()
    {
        if (mInstance == this)
            mInstance = null;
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

    public void SetUIActive(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Closes the screen on top of the stack: a picker opened over this one, or this one itself.
    /// </summary>
    public void Close()
    {
        ViewManager.instance.PopView();
    }

    public void SetNewbie()
    {
        NewbieView.RunAndCheckNewbie(NewbieUIKind.CardDetailUI, _newbieObject);
    }

    /// <summary>
    /// One portrait and one card picture per team slot, empty slots included; act runs once the
    /// portraits are laid out.
    /// </summary>
    public void CreateChildObj(List<CardInfo> cards, bool showDetailHint = true, Action act = null, bool isPvpCardInfo = false)
    {
        mCards = cards;
        for (int i = 0; i < cards.Count; i++)
        {
            int pos = i;

            GameObject upper = NGUITools.AddChild(UpperGrid.gameObject, UpperChildObj);
            upper.name = i.ToString();
            upper.SetActive(true);
            TweenScaleIconChild upperChild = upper.GetComponent<TweenScaleIconChild>();
            upperChild.ID = i;
            upperChild.SelectAct = (idx) => {
                App.playSound(AudioBox.instance.Btn02Sound);
                Util.trigger(OnUpperSetPosIdx, idx);
            };
            mUpperChild.Add(upperChild);
            if (i == 3 && _newbieObject)
                _newbieObject.SetObj(3, upper);
            SetUpperChildData(i, upperChild, cards[i], isPvpCardInfo);

            GameObject below = NGUITools.AddChild(BelowGrid.gameObject, BelowChildObj);
            below.name = i.ToString();
            below.SetActive(true);
            mBelowChild.Add(below.GetComponent<CardDetailHintChild>());
            SetBelowTexturePic(i, cards[i]);
            if (showDetailHint)
            {
                UIEventListener.Get(below).onClick = (go) => Util.trigger(OnCardHint, mCards[pos]);
            }
        }

        UpperGrid.onReposition = () => {
            UpperGrid.onReposition = null;
            UpperScrollView.ResetPosition();
            Util.trigger(act);
        };
        UpperGrid.Reposition();
        BelowGrid.Reposition();
        BelowScrollView.ResetPosition();
        BelowCenterOnChildComp.onFinished = DoDragAct;
    }

    /// <summary>
    /// The slot whose picture a swipe stopped on.
    /// </summary>
    void DoDragAct()
    {
        GameObject obj = BelowCenterOnChildComp.centeredObject;
        int pos;
        if (obj == null || !int.TryParse(obj.name, out pos) || pos == mPosIdx)
            return;
        Util.trigger(OnDragAct, pos);
    }

    public void SelectUpperChild(int idx)
    {
        mPosIdx = idx;
        for (int i = 0; i < mUpperChild.Count; i++)
        {
            mUpperChild[i].SetFlashActive(i == idx);
        }
    }

    /// <summary>
    /// The selected member's portrait shows the remind dot while a friendship of it can be got.
    /// </summary>
    public void SetUpperChildFriendshipRemind(int curPosIdx)
    {
        for (int i = 0; i < mUpperChild.Count; i++)
        {
            bool remind = false;
            CardInfo info = i == curPosIdx ? mCards[i] : null;
            if (info != null && info.friendshipData != null && CheckFriendshipRemind != null)
            {
                for (int j = 0; j < info.friendshipData.Data.Length && !remind; j++)
                {
                    remind = CheckFriendshipRemind(info, j);
                }
            }
            NGUITools.SetActive(mUpperChild[i].RemindObj, remind);
        }
    }

    /// <summary>
    /// Centres the card picture of slot pos; the centring this starts does not count as a swipe.
    /// </summary>
    public void BelowCenterOnChild(int pos)
    {
        mPosIdx = pos;
        if (pos < 0 || pos >= mBelowChild.Count)
            return;
        BelowCenterOnChildComp.onFinished = () => BelowCenterOnChildComp.onFinished = DoDragAct;
        BelowCenterOnChildComp.CenterOn(mBelowChild[pos].transform);
    }

    public void SetBelowTexturePic(int pos, CardInfo curCardInfo)
    {
        if (pos < 0 || pos >= mBelowChild.Count)
            return;
        if (pos < mCards.Count)
            mCards[pos] = curCardInfo;
        CardDetailHintChild child = mBelowChild[pos];
        if (curCardInfo == null || curCardInfo.data == null)
        {
            child.CardPic.mainTexture = null;
            return;
        }
        AssetLoader.loadCardTexture(curCardInfo.data.RoleTextureName, (texture) => {
            if (child && child.CardPic)
                child.CardPic.mainTexture = texture;
        });
    }

    /// <summary>
    /// The member's name, level, job, rank and stats; an empty slot clears them and turns off the
    /// buttons that need a card.
    /// </summary>
    public void SetBelowDetailInfo(int pos, CardInfo curCardInfo, string playerName = null)
    {
        bool hasCard = curCardInfo != null && curCardInfo.data != null;
        Util.enableButton(LevelUpBtn, hasCard);
        Util.enableButton(BreakBtn, hasCard);
        Util.enableButton(GiftBtn, hasCard && curCardInfo.CheckCanBeGift());
        Util.enableButton(SourceBtn, hasCard);
        Util.enableButton(FriendshipPointBtn, hasCard);
        RankGroup.gameObject.SetActive(hasCard);
        JobSp.gameObject.SetActive(hasCard);
        if (!hasCard)
        {
            NameLbl.text = string.Empty;
            LevelLbl.text = string.Empty;
            RankValueLbl.text = string.Empty;
            HPLbl.text = MPLbl.text = StrLbl.text = IntLbl.text = AgiLbl.text = string.Empty;
            FriendshipPointLbl.text = string.Empty;
            return;
        }

        CardDataController.SetCardNameLabel(curCardInfo, NameLbl, playerName);
        LevelLbl.text = curCardInfo.Lv.ToString();
        RankValueLbl.text = string.Format("+{0}", curCardInfo.RankValue);
        JobSp.spriteName = CardDataController.GetCardJobSp(curCardInfo.data.Job);
        RankGroup.SetCardRankSp(curCardInfo.data);
        CharacterValues values = curCardInfo.TotalValues;
        HPLbl.text = values.iHP.ToString();
        MPLbl.text = values.iMP.ToString();
        StrLbl.text = values.iStr.ToString();
        IntLbl.text = values.iInt.ToString();
        AgiLbl.text = values.iAgi.ToString();
        FriendshipPointLbl.text = curCardInfo.FriendshipPoint.ToString();
    }

    public void SetSingleBattlePower(string str)
    {
        SingleBattlePowerLbl.text = str;
    }

    public void SetTotalBattleValueLbl(string str)
    {
        TotalBattlePowerLbl.text = str;
    }

    public void ResetUpperChildData(int pos, CardInfo info, bool isPvpCardInfo)
    {
        if (pos < 0 || pos >= mUpperChild.Count)
            return;
        if (pos < mCards.Count)
            mCards[pos] = info;
        SetUpperChildData(pos, mUpperChild[pos], info, isPvpCardInfo);
        SetBelowTexturePic(pos, info);
    }

    /// <summary>
    /// A member's portrait shows its icon and level; an empty slot shows the empty icon.
    /// </summary>
    public void SetUpperChildData(int pos, TweenScaleIconChild listchild, CardInfo info, bool isPvpCardInfo)
    {
        if (info == null || info.data == null)
        {
            ResourceMgr.SetEmptyIcon(listchild.IconSp);
            listchild.IconLbl.text = string.Empty;
        }
        else
        {
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName, listchild.IconSp);
            listchild.IconLbl.text = info.Lv.ToString();
        }
        NGUITools.SetActive(listchild.RemindObj, false);
    }

    /// <summary>
    /// The leader skill page, for a member that has a leader skill.
    /// </summary>
    public void SetLeadPageActive(CardInfo info)
    {
        SkillTableData skill = info == null || info.data == null ? null : DataStore.GetSkillTableData(info.data.LeaderSkill);
        LeadPageObj.SetActive(skill != null);
        LeadSkillLbl.text = skill == null ? string.Empty : skill.Name;
    }

    public void SetFriendshipData(CardInfo info)
    {
        FriendshipData data = info == null ? null : info.friendshipData;
        for (int i = 0; i < FriendshipLbl.Length; i++)
        {
            if (data == null || data.Data == null || i >= data.Data.Length || CheckGotFriendshipData == null)
            {
                FriendshipLbl[i].text = string.Empty;
                continue;
            }
            FriendshipLbl[i].text = CheckGotFriendshipData(info, data, i);
        }
    }

    /// <summary>
    /// Each equipment slot shows its item's icon and frame, or the empty icon; the remind dot tells
    /// of a refine or a friendship the slot could bring.
    /// </summary>
    public void SetEquipmentIconData(CardInfo info, ItemInfo[] equips)
    {
        for (int i = 0; i < EquipObj.Length; i++)
        {
            ItemInfo item = equips != null && i < equips.Length ? equips[i] : null;
            if (item == null || item.itemData == null)
            {
                ResourceMgr.SetEmptyIcon(EquipIcon[i]);
                CardDataController.SetFrame(eFrameSpKind.item, 0, EquipFrameSp[i]);
            }
            else
            {
                CardDataController.SetItemTextureWithFrame(item.itemData, EquipIcon[i], EquipFrameSp[i]);
            }
            bool remind = info != null && !presenter.isPvpCardInfo()
                && !string.IsNullOrEmpty(presenter.GetEquipmentRemidStr(info, i, item));
            NGUITools.SetActive(EquipRemindObj[i], remind);
        }
    }

    public void SetBreakRemind(CardInfo info, bool isPvpCardInfo)
    {
        NGUITools.SetActive(BreakRemindObj, !isPvpCardInfo && RemindManager.instance.CheckPartnerRefineRemind(info, true));
    }
}
