/*
 * Builds and drives a card-detail popup: a static entry point lazily instantiates a single prefab
 * under "UI Root", wraps the chosen cards in CardDetailHintData, hands them to a new
 * CardDetailHintPresenter and subscribes that presenter to this view's events. Button clicks and
 * carousel drags are raised as events for the presenter, which calls back into the public Set and
 * Create methods to fill the tabs. Each tab's child widgets are built once behind an IsCreate
 * flag, and the fill step runs only after the grid or table finishes its first reposition.
 * Destroying the object clears the cached instance, so the next Create call builds a fresh popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class CardDetailHint : MonoBehaviour , ICardDetailHint
{
    #region Event
    public event Action OnSkill;
    public event Action OnFriend;
    public event Action OnIntro;
    public event Action OnProperty;
    public event Action OnSoundInfo;
    public event Action OnExit;
    public event Action OnDetailGroupInvisible;

    /// <summary>
    /// Raised with the centered card's position and the carousel's current children after a drag
    /// settles on a new card.
    /// </summary>
    public event Action<int, List<Transform>> OnDragAct;

    /// <summary>
    /// Raised with the card and the sound slot index when one of the sound-info buttons is pressed.
    /// </summary>
    public event Action<CardInfo, int> OnPlaySound;
    #endregion
    #region Variable
    /// <summary>
    /// One display row of the skill tab, filled by SetSkillList from GetSkillLvInfo. The contidion
    /// text is the learn requirement shown as the skill's level info.
    /// </summary>
    struct sSkillShowInfo
    {
        public bool learned;
        public string contidion;
        public string skillIntro;
        public SkillTableData skilldata;
    }

    /// <summary>
    /// Skill slots 0 to 3 are normal skills, slot 4 is the friend skill and slot 5 is the leader
    /// skill, as GetSkillLvInfo switches on them. This is also the number of skill widgets created.
    /// </summary>
    const int MAX_SKILL_NUM = 6;        // skill number

    // Button gameObject
    public GameObject ExitBtnObj;
    public UILabel NameTitle;
    public UISprite JobSp;
    public UITexture BgTexture;

    public GameObject TabFriendBtnObj;
    public GameObject TabSimInfoBtnObj;
    public GameObject TabSkillBtnObj;
    public GameObject TabPropertyBtnObj;
    public GameObject TabSoundIntroBtnObj;
    public UIGrid TabBtnGrid;

    public GameObject DetailGroupInvisibleBtnObj;

    public UILabel SkillName;
    public UILabel SkillLvInfo;
    public MarqueeEffect SkillMarquee;

    public UILabel FriendBtnLbl;
    public UILabel SimInfoBtnLbl;
    public UILabel SkillBtnLbl;
    public UILabel PropertyBtnLbl;
    public UILabel SoundInfoBtnLbl;
    public UILabel CardLvLimitLbl;
    public StarGroup RankGroup;
    public UISprite[] RankValueSp;
    public UILabel InfoHpLbl;
    public UILabel InfoPowerLbl;
    public UILabel InfoIntelligentLbl;
    public UILabel InofMPLbl;
    public UILabel InfoSpeedLbl;
    public UILabel TalentLbl;

    /// <summary>
    /// Passed to the marquee together with MarqueeMovingDist whenever a skill is selected in
    /// SetSkillInfo.
    /// </summary>
    public float MarqueeDelay = 5f;
    public float MarqueeMovingDist = 2f;

    // Skill 
    public GameObject TabSkillObj;
    /// <summary>
    /// Holds only the skills that resolved, packed together, so an entry's index can differ from
    /// its skill slot. It is never longer than MAX_SKILL_NUM.
    /// </summary>
    private BetterList<sSkillShowInfo> mSkillGroup = new BetterList<sSkillShowInfo>();
    /// <summary>
    /// The six skill widgets created once in CreateSkillChild and reused for every card.
    /// SetSkillChild hides those that have no entry in mSkillGroup.
    /// </summary>
    private BetterList<SkillSubObj> mSkillSubObj = new BetterList<SkillSubObj>();

    // Friend
    public GameObject TabFriendshipObj;
    /// <summary>
    /// Set at the start of the first CreateFriendChild call, so the four friendship rows are
    /// created only once for the life of this object.
    /// </summary>
    private bool IsCreateFriendChild = false;
    private BetterList<CardFriendshipChild> mFriendChildObj = new BetterList<CardFriendshipChild>();

    // Story
    public GameObject TabStoryObj;
    public UIScrollView StoryScrollViewComp;
    public UILabel StoryLbl;
    public BoxCollider StoryCollider;

    public GameObject TabPropertyObj;

    public GameObject TabSoundInfoObj;

    // Friend
    public GameObject CardFriendObj;
    public UIScrollView ScrollViewComp;
    public UIGrid GridComp;

    // Skill
    public GameObject SkillChildObj;
    public UIScrollView SkillScrollViewComp;
    public UIGrid SkillGridComp;

    public UIScrollView CardPicScrollViewComp;
    public UIGrid CardPicGridComp;
    public UICenterOnChild centerOnChild;
    public GameObject CardPicChildObj;

    // Property
    public GameObject PropertyChildObj;
    public UIScrollView PropertyScrollViewComp;
    public UITable PropertyTableComp;
    /// <summary>
    /// Fifteen property rows created once in CreatePropertyChild. Row i shows the stat picked by
    /// case i of SetPropertyChild.
    /// </summary>
    private BetterList<SkillPropertyChild> mSkillPropertyChildObj = new BetterList<SkillPropertyChild>();
    private bool IsCreatePropertyChild = false;

    // SoundInfo
    public GameObject SoundInfoChildObj;
    public UIGrid SoundInfoGridComp;
    private bool IsCreateSoundInfoChild = false;
    /// <summary>
    /// Five sound buttons created once. Index 4 is the last one, the one SetSoundInfoChild hides
    /// for the main role.
    /// </summary>
    private BetterList<SoundInfoChild> mSoundInfoChildObj = new BetterList<SoundInfoChild>();

    public TweenPosition RightInfoTween;
    public TweenPosition DetailTween;
    public GameObject DetailGroup;

    private bool IsCreateSkillChild = false;

    private CardDetailHintPresenter presenter;
    /// <summary>
    /// Optional override for friendship names, set only by the list-based CreateShowData. When it
    /// is null, GetFriendshipName falls back to CardDataController.
    /// </summary>
    private Func<CardInfo, int, FriendshipData, string> GetFriendshipNameAct;
    #endregion

    #region Unity Callback
    /// <summary>
    /// Awake runs while NGUITools.AddChild is still instantiating the prefab, so this happens
    /// before any static Create method has assigned the presenter.
    /// </summary>
    private void Awake()
    {
        centerOnChild.Recenter();   
    }
    // Use this for initialization
    void Start()
    {
    	// set lable text
    	FriendBtnLbl.text = GlobalString.Friendship;
    	SimInfoBtnLbl.text = GlobalString.Text_Story;
    	SkillBtnLbl.text = GlobalString.Text_Skill;
    	PropertyBtnLbl.text = GlobalString.Text_Property;
    	SoundInfoBtnLbl.text = GlobalString.Text_SoundInfo;

    	// register 
    	UIEventListener.Get(TabSkillBtnObj).onClick = DoSkill;
    	UIEventListener.Get(TabFriendBtnObj).onClick = DoFriend;
    	UIEventListener.Get(TabSimInfoBtnObj).onClick = DoIntro;
    	UIEventListener.Get(TabPropertyBtnObj).onClick = DoProperty;
        UIEventListener.Get(TabSoundIntroBtnObj).onClick = DoSoundInfo;

    	// set delegate
    	UIEventListener.Get(ExitBtnObj).onClick = DoExit;
        UIEventListener.Get(DetailGroupInvisibleBtnObj).onClick = DoDetailGroupInvisible;

    	// Hides the detail group and snaps its tween to the start position, so the first
    	// SetDetailTweenTrigger(true) plays forward from the hidden pose instead of returning
    	// early.
    	DetailGroup.SetActive(false);
        DetailTween.gameObject.transform.localPosition = DetailTween.from;
        SetDetailGroupInvisibleBtn(false);

        // Start runs after the static Create method has set the presenter, so presenter is
        // available here. Wiring the drag event or starting the preload earlier would dereference
        // a null presenter.
        OnDragAct += presenter.OnDragAct;

        App.startCoroutine(presenter.preload());
    }
    #endregion

    #region Static
    /// <summary>
    /// Shows a single card built from a table ID instead of an owned card. The CardInfo is created
    /// here with the given rank and level, and ResetTotalValues computes its stats. Position 0 is
    /// centered and the player's current team is passed along.
    /// </summary>
    public static void CreateShowDataByID(int ID, byte rankValue = 0, int lv = 1, Action AdditionAct = null, Action<int> ChangeDragResultAct = null)
    { 
        CardDetailHint instance = CardDetailHint.Instance;

        CardDetailHintData data = new CardDetailHintData();
        CardInfo info = new CardInfo();
        info.ID = ID;
        info.RankValue = rankValue;
        info.Lv = lv;
        info.ResetTotalValues();
        data.info = info;

        // No player name is passed, and the presenter receives the team from DataStore for
        // leader-skill checks.
        instance.presenter = new CardDetailHintPresenter(instance, 0,
            DataStore.player.Team, AdditionAct,
            ChangeDragResultAct,
            null,
            new CardDetailHintData[] { data });

        instance.SetDelegate();       
    }

    /// <summary>
    /// Shows cards from a caller-supplied list. Null entries are skipped but each kept card keeps
    /// its list index as Pos. For example, [A, null, C] yields Pos 0 and Pos 2, and pos must refer
    /// to one of those indices to be centered.
    /// </summary>
    public static void CreateShowData(List<CardInfo> list, int[] team, int pos = 0, Action AdditionAct = null, Action<int> ChangeDragResultAct = null, string playerName = null, Func<CardInfo, int, FriendshipData, string> getFriendshipNameAct = null)
    {
        CardDetailHint instance = CardDetailHint.Instance;

        // Capacity is list.Count, though skipped nulls can leave the array shorter.
        List<CardDetailHintData> datalist = new List<CardDetailHintData>(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
                continue;
            CardDetailHintData data = new CardDetailHintData();
            data.info = list[i];
            data.Pos = i;
            datalist.Add(data);
        }

        instance.GetFriendshipNameAct = getFriendshipNameAct;

        instance.presenter = new CardDetailHintPresenter(instance, pos, 
            team, AdditionAct, 
            ChangeDragResultAct, 
            playerName,
            datalist.ToArray());

        instance.SetDelegate();
    }

    /// <summary>
    /// Shows the player's own cards. With isListData it walks DataStore.player.Team and uses each
    /// team index as Pos. Otherwise it shows only the card whose serial is given, and that lone
    /// entry keeps its default Pos.
    /// </summary>
    public static void CreateShowData(int serial, bool isListData = false, int pos = 0, Action AdditionAct = null, Action<int> ChangeDragResultAct = null)
    {
        CardDetailHint instance = CardDetailHint.Instance;
        BetterList<CardDetailHintData> datalist = new BetterList<CardDetailHintData>();
        if (isListData)
        {
            // With no team there is nothing to list, so no presenter is created and no delegates
            // are set.
            if (DataStore.player.Team == null)
                return;
            for (int i = 0; i < DataStore.player.Team.Length; i++)
            {

                // A zero serial marks an empty team slot. Like slots whose card lookup returns
                // null, it is skipped while the other entries keep their team indices.
                if (DataStore.player.Team[i] == 0)
                    continue;
                CardDetailHintData data = new CardDetailHintData();
                CardInfo info = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
                if (info == null)
                    continue;
                data.info = info;
                data.Pos = i;
                datalist.Add(data);
            }
        }
        else
        {
            CardDetailHintData data = new CardDetailHintData();
            CardInfo info = DataStore.player.GetCardInfo(serial);
            // The lookup result may be null. CreateCardChild later skips entries without info, so
            // no card picture is made for it.
            data.info = info;
            datalist.Add(data);
        }

        instance.presenter = new CardDetailHintPresenter(instance, pos, 
            DataStore.player.Team, AdditionAct, 
            ChangeDragResultAct,
            null,
            datalist.ToArray());

        instance.SetDelegate();
    }
    #endregion

    #region Delegate
    /// <summary>
    /// Subscribes the current presenter to every button event except OnDragAct, which Start wires.
    /// Handlers are added with +=, so each call adds one more subscription to the same instance.
    /// </summary>
    void SetDelegate()
    {

        CardDetailHint instance = CardDetailHint.Instance;


        instance.OnSkill += presenter.OnSkill;
        instance.OnFriend += presenter.OnFriend;
        instance.OnProperty += presenter.OnProperty;
        instance.OnIntro += presenter.OnIntro;
        instance.OnSoundInfo += presenter.OnSoundInfo;
        instance.OnPlaySound += presenter.OnPlaySound;
        instance.OnExit += presenter.OnExit;
        instance.OnDetailGroupInvisible += presenter.OnDetailGroupInvisible;
    }

    /// <summary>
    /// Clearing the cached instance makes the next Instance access load and instantiate a new
    /// prefab after the popup is destroyed by DoExit.
    /// </summary>
    void OnDestroy()
    {
        mInstance = null;
    }
    #endregion

    #region Getter
    static CardDetailHint mInstance;
    /// <summary>
    /// Lazy singleton. The first access loads the prefab from Resources and parents it under the
    /// "UI Root" object. If the prefab cannot be loaded or instantiated, it logs the error and
    /// returns null without caching anything.
    /// </summary>
    static CardDetailHint Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject root = GameObject.Find("UI Root");
                GameObject go = Resources.Load("UI/Card/CardDetailHint") as GameObject;
                if (go == null)
                {
                    Util.LogError("could not load card detail hint prefab");
                    return null;
                }

                GameObject insta = NGUITools.AddChild(root, go);
                if (insta == null)
                {
                    Util.LogError("could not instantiate card detail hint");
                    return null;
                }

                mInstance = insta.GetComponent<CardDetailHint>();

            }

            return mInstance;
        }
    }
    #endregion
    #region ICardDetailHint implement
    public void ChangeBgTexture(Texture2D texture)
    { 
        BgTexture.mainTexture = texture;
    }

    /// <summary>
    /// Centers the carousel on the child whose name matches targetPos, the Pos that CreateCardChild
    /// gives each card. The onFinished handler replaces itself, so finishing this programmatic
    /// centering does not raise OnDragAct, while every later finish, such as after a user drag,
    /// calls DoDragAct.
    /// </summary>
    public void SetCardChild(int targetPos)
    {
        // check if sliding , do action after slide complete
        centerOnChild.onFinished = () => {

            centerOnChild.onFinished = DoDragAct;
        };
        List<Transform> ChildList = CardPicGridComp.GetChildList();
        for (int i = 0; i < ChildList.Count; i++)
        {
            if (ChildList[i].name == targetPos.ToString())
            {
                centerOnChild.CenterOn(ChildList[i]);
            }
        }
    }

    /// <summary>
    /// Creates one carousel child per entry that has card info and names it by the entry's Pos so
    /// SetCardChild and DoDragAct can match it. The scroll view is reset before the children are
    /// added and again after the grid repositions, so the view starts at the first card.
    /// </summary>
    public void CreateCardChild(CardDetailHintData[] dataArray)
    {
    	if (CardPicGridComp == null || CardPicChildObj == null)
    		return;
        
        CardPicScrollViewComp.ResetPosition();
    	// create 
    	for (int i = 0; i < dataArray.Length; i++)
    	{
            if (dataArray[i].info == null)
                continue;
    		GameObject obj = NGUITools.AddChild(CardPicGridComp.gameObject, CardPicChildObj);
    		obj.name = dataArray[i].Pos.ToString();
            // Drags on a card picture scroll the carousel rather than being swallowed by the
            // child.
            obj.GetComponent<UIDragScrollView>().scrollView = CardPicScrollViewComp;

            CardDetailHintChild listchild = obj.GetComponent<CardDetailHintChild>();

            if (dataArray.Length > 0)
            {
                SlideSound slideSound = obj.AddComponent<SlideSound>();
                slideSound.Init(CardPicScrollViewComp, AudioBox.instance.Btn03Sound, AudioBox.instance.Slide02Sound);
            }

            // Set texture
            AssetLoader.loadCardTexture(dataArray[i].info.data.RoleTextureName, (Texture2D texture) =>
            {
                if (listchild && listchild.CardPic)
                {
                    listchild.CardPic.mainTexture = texture;
                }
            });

            // Tapping any card picture closes the popup through the same path as the exit button.
            UIEventListener.Get(obj).onClick = (GameObject go) =>
            {
                DoExit(go);
            };
    	}

    	CardPicGridComp.Reposition();
        CardPicScrollViewComp.ResetPosition();
    }

    /// <summary>
    /// Shows one widget per resolved skill in mSkillGroup and hides the rest. Each visible widget
    /// gets SetSkillInfo as its selection callback and starts unhighlighted. A null info hides
    /// every widget.
    /// </summary>
    private void SetSkillChild(CardInfo info)
    {
        for (int i = 0; i < mSkillSubObj.size; i++)
        {
            if (info == null || i >= mSkillGroup.size)
            { 
                mSkillSubObj[i].gameObject.SetActive(false);
            }
            else
            { 
                mSkillSubObj[i].gameObject.SetActive(true);
                mSkillSubObj[i].SetData(i, mSkillGroup[i].learned, mSkillGroup[i].contidion, mSkillGroup[i].skilldata, SetSkillInfo);
                mSkillSubObj[i].SetFlashActive(false);
            }
        }
        SkillGridComp.Reposition();
    }

    /// <summary>
    /// Creates the six skill widgets once. On the first call, act runs after the grid's first
    /// reposition through a one-shot onReposition handler. On later calls it runs immediately. The
    /// flag is set before the null check, so a missing grid or prefab returns without running act.
    /// </summary>
    private void CreateSkillChild(Action act)
    { 
        if (IsCreateSkillChild)
        {
            if (act != null)
                act();
            return;
        }

        IsCreateSkillChild = true;
        if (SkillGridComp == null || SkillChildObj == null)
            return;
        
        // create 
        SkillScrollViewComp.ResetPosition();
        for (int i = 0; i < MAX_SKILL_NUM; i++)
        {
            GameObject obj = NGUITools.AddChild(SkillGridComp.gameObject, SkillChildObj);
            obj.name = i.ToString();
            SkillSubObj skillobj = obj.GetComponent<SkillSubObj>();
            SlideSound slideSound = obj.AddComponent<SlideSound>();
            slideSound.Init(SkillScrollViewComp, AudioBox.instance.Btn03Sound, AudioBox.instance.Slide03Sound);
            skillobj.SetFlashActive(false);
            mSkillSubObj.Add(skillobj);
        }
        // The handler clears itself before invoking act, so later repositions of the skill grid do
        // not refill the list again.
        SkillGridComp.onReposition = () =>
        {
            SkillGridComp.onReposition = null;
            if (act != null)
                act();
        };
        SkillGridComp.Reposition();
    }

    /// <summary>
    /// Fills the four friendship rows from the card's FriendshipData. A row is shown only when the
    /// matching Data entry exists. For example, a card with two friendship entries shows rows 0 and
    /// 1 and hides rows 2 and 3.
    /// </summary>
    private void SetFriendChild(CardInfo info)
    {
        if (info == null || GridComp == null || CardFriendObj == null)
            return;
        FriendshipData friendshipData = info.friendshipData;
        if (friendshipData == null)
            return;
        
        // create 
        ScrollViewComp.ResetPosition();
        for (int i = 0; i < mFriendChildObj.size; i++)
        {
            // get Card data
            string conditionVal = string.Empty;
            if (friendshipData == null || i >= friendshipData.Data.Length || friendshipData.Data[i] == null)
            {
                mFriendChildObj[i].gameObject.SetActive(false);
            }
            else
            {
                mFriendChildObj[i].gameObject.SetActive(true);
                // Condition 1 looks up a card and condition 2 an equipment for the requirement
                // text. Any other value leaves the requirement empty.
                switch (friendshipData.Data[i].Condition)
                {
                case 1: // card 
                    CardData carddata = DataStore.GetCardData(friendshipData.Data[i].ConditionVal);
                    if (carddata != null)
                    {
                        conditionVal = string.Format(GlobalString.Text_TalentParty, carddata.FriendshipName);
                    }
                    break;
                case 2: // equip
                    EquipmentData eqpdata = DataStore.GetEquipmentData(friendshipData.Data[i].ConditionVal);
                    if (eqpdata != null)
                    {
                        conditionVal = string.Format(GlobalString.Text_TalentEqp, eqpdata.FriendshipName);
                    }
                    break;
                }
                // The effect text is taken from the skill table. If the intro contains a {0}
                // placeholder, the card's skill intensity for that skill is formatted into it.
                SkillTableData skillTableData = DataStore.GetSkillTableData(friendshipData.Data[i].EffectID);

                string friendshipName = GetFriendshipName(info, i, friendshipData);
                if (skillTableData == null)
                    mFriendChildObj[i].SetData(friendshipName, string.Empty, conditionVal);
                else if (skillTableData.Intro.Contains("{0}"))
                    mFriendChildObj[i].SetData(friendshipName, string.Format(skillTableData.Intro, info.GetSkillIntensity(skillTableData)), conditionVal);
                else
                    mFriendChildObj[i].SetData(friendshipName, skillTableData.Intro, conditionVal);
            }
        }
        
        ScrollViewComp.ResetPosition();

        GridComp.Reposition();
    }

    /// <summary>
    /// Uses the caller's naming function when one was given to CreateShowData. Otherwise it asks
    /// CardDataController for the team-based friendship name.
    /// </summary>
    string GetFriendshipName(CardInfo info, int friendshipIndex, FriendshipData friendshipData)
    {
        if (GetFriendshipNameAct != null)
            return GetFriendshipNameAct(info, friendshipIndex, friendshipData);

        return CardDataController.GetTeamFriendshipName(info, friendshipIndex, friendshipData);
    }

    /// <summary>
    /// Creates the fifteen property rows once, then runs act after the table's first reposition,
    /// resetting the scroll view first. Later calls run act immediately.
    /// </summary>
    private void CreatePropertyChild(Action act)
    {
        if (IsCreatePropertyChild)
        {
            if (act != null)
                act();
            return;
        }

        IsCreatePropertyChild = true;

        for (int i = 0; i < 15; i++)
        { 
            GameObject obj = NGUITools.AddChild(PropertyTableComp.gameObject, PropertyChildObj);
            // Names are built as (i / 2) followed by (i % 2). For example, i = 5 gives "21" and i
            // = 14 gives "70".
            obj.name = (i / 2).ToString() + (i % 2).ToString();
            SkillPropertyChild child = obj.GetComponent<SkillPropertyChild>();

            mSkillPropertyChildObj.Add(child);
        }
        PropertyTableComp.onReposition = () =>
        {
            PropertyTableComp.onReposition = null;
            PropertyScrollViewComp.ResetPosition();
            if (act != null)
                act();
        };
        PropertyTableComp.Reposition();
    }

    /// <summary>
    /// Calls CheckLearnSkill before reading TotalValues, which SetData also does before showing
    /// stats, then fills each of the fifteen rows by index.
    /// </summary>
    private void SetPropertyChild(CardInfo info)
    {
        info.CheckLearnSkill();
        for (int i = 0; i < mSkillPropertyChildObj.size; i++)
        {
            SetPropertyChild(info.TotalValues, mSkillPropertyChildObj[i], i, info.data);
        }
    }

    /// <summary>
    /// Maps row index 0 to 14 to one stat from CharacterValues and an effect index. The effect
    /// index selects the label text and icon through CardDataController. An index outside 0 to 14
    /// shows 0 with effect index 0.
    /// </summary>
    private void SetPropertyChild(CharacterValues cardValue, SkillPropertyChild child, int idx, CardData cardData)
    {
        const byte MAGICATTACK = 19;
        const byte HITRATE = 6;
        const byte BLOCKRATE = 4;
        const byte IGNOREDEFENCE = 2;
        const byte AC = 18;
        const byte CRITRATE = 3;
        const byte CIRRESIST = 5;
        const byte POISONRESIST = 7;
        const byte SILENCERESIST = 11;
        const byte PARALYSISRESIST = 8;
        const byte SLOWRESIST = 12;
        const byte SEEPRESIST = 9;
        const byte WEEKRESIST = 13;
        const byte CHAOSRESIST = 10;
        const byte SKILLPENETRATE = 1;
        byte effectIdx = 0;
        int value = 0;
        switch (idx)
        {
            case 0:
                value = cardValue.iSkillPenetrate;
                effectIdx = SKILLPENETRATE;
                break;
            case 1:
                value = cardValue.iMR;
                effectIdx = MAGICATTACK;
                break;
            case 2:
                value = cardValue.iHitRate;
                effectIdx = HITRATE;
                break;
            case 3:
                value = cardValue.iDodge;
                effectIdx = BLOCKRATE;
                break;
            case 4:
                value = cardValue.iArmorBreak;
                effectIdx = IGNOREDEFENCE;
                break;
            case 5:
                value = cardValue.iAC;
                effectIdx = AC;
                break;
            case 6:
                value = cardValue.iCri;
                effectIdx = CRITRATE;
                break;
            case 7:
                value = cardValue.iCirResistance;
                effectIdx = CIRRESIST;
                break;
            case 8:
                value = cardValue.iPoisonResistance;
                effectIdx = POISONRESIST;
                break;
            case 9:
                value = cardValue.iSilenceResistance;
                effectIdx = SILENCERESIST;
                break;
            case 10:
                value = cardValue.iParalysisResistance;
                effectIdx = PARALYSISRESIST;
                break;
            case 11:
                value = cardValue.iSlowResistance;
                effectIdx = SLOWRESIST;
                break;
            case 12:
                value = cardValue.iSleepResistance;
                effectIdx = SEEPRESIST;
                break;
            case 13:
                value = cardValue.iWeakResistance;
                effectIdx = WEEKRESIST;
                break;
            case 14:
                value = cardValue.iChaosResistance;
                effectIdx = CHAOSRESIST;
                break;
            default:
                break;
        }
        child.PropertyValueLbl.text = value.ToString();
        child.PropertyNameLbl.text = CardDataController.GetEffectStr(effectIdx);
        child.PropertyIcon.spriteName = CardDataController.GetEffectSpriteName(effectIdx);
    }

    /// <summary>
    /// Creates four friendship rows, hidden at first, then runs act after the grid's first
    /// reposition, resetting the scroll view first. It follows the same one-time and null-check
    /// pattern as CreateSkillChild.
    /// </summary>
    private void CreateFriendChild(Action act)
    {
        if (IsCreateFriendChild)
        {
            if (act != null)
                act();
            return;
        }

        IsCreateFriendChild = true;
        if (GridComp == null || CardFriendObj == null)
            return;
        
        // create 
        for (int i = 0; i < 4; i++)
        { 
            GameObject obj = NGUITools.AddChild(GridComp.gameObject, CardFriendObj);
            obj.name = i.ToString();
            CardFriendshipChild child = obj.GetComponent<CardFriendshipChild>();
            mFriendChildObj.Add(child);
            child.gameObject.SetActive(false);
        }
        GridComp.onReposition = () =>
        {
            GridComp.onReposition = null;
            ScrollViewComp.ResetPosition();
            if (act != null)
                act();
        };
        GridComp.Reposition();
    }

    /// <summary>
    /// Binds each sound button to raise OnPlaySound with this card and the button's index. For the
    /// main role, the last button is hidden and left unbound. For example, with five buttons, only
    /// indices 0 to 3 are bound.
    /// </summary>
    public void SetSoundInfoChild(CardInfo info)
    {
        // This relies on CreateSoundInfoChild having added the buttons, because the list's last
        // element is indexed directly.
        int length = mSoundInfoChildObj.size;
        if (CardDataController.CheckIsMainRole(info.ID))
        {
            --length;
            mSoundInfoChildObj[mSoundInfoChildObj.size - 1].gameObject.SetActive(false);
        }
        else
        {
            mSoundInfoChildObj[mSoundInfoChildObj.size - 1].gameObject.SetActive(true);
        }


        for (int i = 0; i < length; i++)
        {
            mSoundInfoChildObj[i].BtnAct = (int idx) =>
            {
                if (OnPlaySound != null)
                    OnPlaySound(info, idx);
            };
        }
    }

    /// <summary>
    /// Buttons 0 to 2 share one attack label numbered idx + 1, so they read 1, 2 and 3. Indices
    /// above 4 keep the prefab's label.
    /// </summary>
    private void GetSoundInfoBtnInfo(int idx, ref SoundInfoChild child)
    {
        switch (idx)
        {
            case 0:     // attack 1 string/attack2 string/attack 3 string
            case 1:
            case 2:
                child.NameLbl.text = string.Format(GlobalString.Text_AttackSoundInfo, idx + 1);
                break;
            case 3:     // special skill
                child.NameLbl.text = GlobalString.Text_SpecialSkillSoundInfo;
                break;
            case 4:    // gacha
                child.NameLbl.text = GlobalString.Text_GachaSoundInfo;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Creates the five sound buttons once, storing each button's index and label, then runs act
    /// after the grid's first reposition. Later calls run act immediately.
    /// </summary>
    public void CreateSoundInfoChild(Action act)
    { 

        if (IsCreateSoundInfoChild)
        {
            if (act != null)
                act();
            return;
        }

        IsCreateSoundInfoChild = true;
        if (SoundInfoGridComp == null || SoundInfoChildObj == null)
            return;
        // create 
        for (int i = 0; i < 5; i++)
        { 
            GameObject obj = NGUITools.AddChild(SoundInfoGridComp.gameObject, SoundInfoChildObj);
            obj.name = i.ToString();
            SoundInfoChild child = obj.GetComponent<SoundInfoChild>();

            child.idx = i;
            GetSoundInfoBtnInfo(i, ref child);

            mSoundInfoChildObj.Add(child);
        }
        SoundInfoGridComp.onReposition = () =>
        {
            SoundInfoGridComp.onReposition = null;
            if (act != null)
                act();
        };
        SoundInfoGridComp.Reposition();
    }

    /// <summary>
    /// Plays the right-side info tween forward to move it up, or in reverse to move it down. It
    /// returns early when the panel already sits at the target end, so the tween is not restarted.
    /// </summary>
    public void SetRightTweenTrigger(bool isUp)
    {
        if (isUp)
        {
            if (RightInfoTween.gameObject.transform.localPosition == RightInfoTween.to)
                return;
            RightInfoTween.enabled = true;
            RightInfoTween.PlayForward();
        }
        else
        {
            if (RightInfoTween.gameObject.transform.localPosition == RightInfoTween.from)
                return;
            RightInfoTween.enabled = true;
            RightInfoTween.PlayReverse();
        }
    }

    /// <summary>
    /// Shows or hides the detail panel by playing its tween forward or in reverse, skipping the
    /// call when the panel is already at that end. The group is activated before playing so the
    /// tween has a visible object to move.
    /// </summary>
    public void SetDetailTweenTrigger(bool isShow)
    {
        if (isShow)
        {
            if (DetailTween.gameObject.transform.localPosition == DetailTween.to)
                return;
            DetailGroup.SetActive(true);
            DetailTween.enabled = true;
            DetailTween.PlayForward();
        }
        else
        { 
            if (DetailTween.gameObject.transform.localPosition == DetailTween.from)
                return;
            DetailGroup.SetActive(true);
            DetailTween.enabled = true;
            DetailTween.PlayReverse();
        }
    }

    /// <summary>
    /// Each Set...GroupActive pairs the tab label's selected look with the visibility of its
    /// content object, so the presenter can switch tabs by turning one on and the others off.
    /// </summary>
    public void SetFriendGroupActive(bool isActive)
    {
        CardDataController.SetTabLbl(FriendBtnLbl, isActive);
        TabFriendshipObj.SetActive(isActive);
    }
    public void SetIntoGroupActive(bool isActive)
    {
        CardDataController.SetTabLbl(SimInfoBtnLbl, isActive);
        TabStoryObj.SetActive(isActive);
    }
    public void SetSkillGroupActive(bool isActive)
    {
        CardDataController.SetTabLbl(SkillBtnLbl, isActive);
        TabSkillObj.SetActive(isActive);
    }
    public void SetPropertyGroupActive(bool isActive)
    {
        CardDataController.SetTabLbl(PropertyBtnLbl, isActive);
        TabPropertyObj.SetActive(isActive);
    }
    public void SetSoundInfoGroupActive(bool isActive)
    {
        CardDataController.SetTabLbl(SoundInfoBtnLbl, isActive);
        TabSoundInfoObj.SetActive(isActive);
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so OnExit still runs while this object
    /// exists. OnDestroy later clears the cached instance.
    /// </summary>
    private void DoExit(GameObject obj)
    {
        App.playSound(AudioBox.instance.BackBtnSound);
        GameObject.Destroy(gameObject);
        if (OnExit != null)
            OnExit();      
    }

    private void DoSkill(GameObject obj)
    {
        if (OnSkill != null)
            OnSkill();
    }
    private void DoFriend(GameObject obj)
    {
        if (OnFriend != null)
            OnFriend();
    }
    private void DoIntro(GameObject obj)
    {
        if (OnIntro != null)
            OnIntro();  
    }
    private void DoProperty(GameObject obj)
    {
        if (OnProperty != null)
            OnProperty();
    }
    private void DoSoundInfo(GameObject obj)
    {
        if (OnSoundInfo != null)
            OnSoundInfo();
    }

    /// <summary>
    /// Highlights the widget at idx and shows that skill's name, requirement and scrolling intro.
    /// An idx past the resolved skills, including the default 0 when none resolved, clears the
    /// labels and stops the marquee.
    /// </summary>
    public void SetSkillInfo(int idx = 0)
    {
        if (idx >= mSkillGroup.size)
        {
            SkillLvInfo.text = string.Empty;
            SkillName.text = string.Empty;
            SkillMarquee.enabled = false;
            return;
        }

        for (int i = 0; i < mSkillGroup.size; i++)
        {
            if (i == idx)
            { 
                mSkillSubObj[i].SetFlashActive(true);
            }
            else
            { 
                mSkillSubObj[i].SetFlashActive(false);
            }
        }
        SkillLvInfo.text = mSkillGroup[idx].contidion;
        SkillName.text = mSkillGroup[idx].skilldata.Name;
        SkillMarquee.enabled = true;
        SkillMarquee.ReSet();
        SkillMarquee.SetData(mSkillGroup[idx].skillIntro, MarqueeDelay, MarqueeMovingDist, true, false);
    }

    /// <summary>
    /// Rebuilds mSkillGroup for slots 0 to 5, keeping only skills that resolve. The level array is
    /// indexed by slot, not by list position. For example, if only two normal skills exist, the
    /// friend skill becomes entry 2 but uses lvs[4] when lvs has that many entries.
    /// </summary>
    public void SetSkillList(CardInfo info, int[] team)
    {
        mSkillGroup.Clear();
        CharacterSkill skills = DataStore.GetCharacterSkillData(info.data.SkillGroupIdx);
        int[] lvs = info.GetSkillLevel();
        for (int i = 0; i < MAX_SKILL_NUM; i++)
        {
            SkillTableData skilldata;
            string lvinfo;
            bool islearned = false;
            if (GetSkillLvInfo(info, i, skills, team, out skilldata, out lvinfo, out islearned))
            {
                sSkillShowInfo skillinfo = new sSkillShowInfo();
                skillinfo.contidion = lvinfo;
                skillinfo.skilldata = skilldata;
                skillinfo.learned = islearned;
                if(i < lvs.Length && skilldata.Intro.Contains("{0}"))
                    skillinfo.skillIntro = string.Format(skilldata.Intro, info.GetSkillIntensity(skilldata, lvs[i]));
                else
                    skillinfo.skillIntro = skilldata.Intro;
                mSkillGroup.Add(skillinfo);
            }
        }
    }

    /// <summary>
    /// Resolves the skill for one slot. It returns false when the slot is empty or the skill ID has
    /// no table row, and only then are the out values left at their defaults.
    /// </summary>
    private bool GetSkillLvInfo(CardInfo info, int skillPos, CharacterSkill cardSkill, int[] team, out SkillTableData skilldata, out string lvinfo, out bool learned)
    {
        int skillId = -1;
        // init
        skilldata = null;
        lvinfo = string.Empty;
        learned = false;

        if (skillPos < 0 || skillPos > 5 || cardSkill == null)
            return false;

        switch (skillPos)
        {
            // A friend skill ID of 0 means the card has none. Its learned state comes from
            // HasFSkill, and the requirement text names the quest stage, or is left blank when the
            // stage is not found.
            case 4: // FriendSkill
                if (cardSkill.FriendSkillID == 0)
                    return false;
                skillId = cardSkill.FriendSkillID;
                learned = info.HasFSkill;
                QuestStageTag questTag = DataStore.GetQuestStageTag(info.data.FriendStage);
                if (questTag == null)
                {
                    lvinfo = string.Format(GlobalString.Text_LearnStage, string.Empty);
                }
                else
                {
                    lvinfo = string.Format(GlobalString.Text_LearnStage, questTag.Name);
                }
                break;
            // The leader skill counts as learned only when this card's serial is in team slot 0.
            // For example, team [57, 12, ...] marks the leader skill learned for the card with
            // serial 57 only.
            case 5: // LeaderSkill
                if (info.data == null || info.data.LeaderSkill == -1)
                    return false;
                if (team == null || team.Length < 1)
                {
                    return false;
                }
                
                skillId = info.data.LeaderSkill;
                lvinfo = GlobalString.Text_CaptainSkill;
                if (team[0] == info.Serial)
                {
                    learned = true;
                }
                else
                {
                    learned = false;
                }

                break;
            // Slots 0 to 3 map to NormalSkill by index. The skill is learned once the card's level
            // reaches LimitLv, so level 20 with LimitLv 15 counts as learned, while level 14 does
            // not.
            default:
                if (cardSkill.NormalSkill == null || skillPos >= cardSkill.NormalSkill.Length)
                    return false;
                lvinfo = string.Format(GlobalString.Text_SkillLearnLevel, cardSkill.NormalSkill[skillPos].LimitLv);
                if (info.Lv >= cardSkill.NormalSkill[skillPos].LimitLv)
                { 
                    learned = true;
                }
                skillId = cardSkill.NormalSkill[skillPos].SkillID;
                break;
        }
        SkillTableData tdata = DataStore.GetSkillTableData(skillId);
        if (tdata == null)
            return false;
        skilldata = tdata;
        return true;
    }

    /// <summary>
    /// Shows or hides the sound tab button. The tab grid is repositioned on the next frame so the
    /// remaining tab buttons are laid out again. Calling it with the current state does nothing.
    /// </summary>
    public void SetSoundIntroTabActive(bool isActive)
    {
        if (TabSoundIntroBtnObj.activeSelf == isActive)
            return;
        TabSoundIntroBtnObj.SetActive(isActive);
        App.runAtNextFrame(() =>
        {
            TabBtnGrid.repositionNow = true;
        });
    }

    private void DoDetailGroupInvisible(GameObject obj)
    {
        if (OnDetailGroupInvisible != null)
            OnDetailGroupInvisible();
    }

    public void SetDetailGroupInvisibleBtn(bool isActive)
    {
        DetailGroupInvisibleBtnObj.SetActive(isActive);
    }
    #endregion
    #region Presenter -> View

    /// <summary>
    /// Fills the header, stats, talent and story for one card. The name label is set even when the
    /// card has no table data, but everything after that needs info.data.
    /// </summary>
    public void SetData(CardInfo info)
    {
        if (info == null)
            return;
        CardDataController.SetCardNameLabel(info, NameTitle, presenter.playerName);

        if (info.data == null)
        	return;

        info.CheckLearnSkill();

        // Set Card Name/ Level-Limit/ Job/ Lv Rank Info
        CardDataController.SetCardLimitLvInfo(info, CardLvLimitLbl);
        JobSp.spriteName = CardDataController.GetCardJobSp(info.data.Job);

        RankGroup.SetCardRankSp(info.data);
        CardDataController.SetRankValueSp(CardDataController.RankValueLimit(info.data), info.RankValue, RankValueSp);

        CharacterValues cardValue = info.TotalValues;
        if (cardValue == null)
        {
            InfoHpLbl.text = string.Empty;
            InfoPowerLbl.text = string.Empty;
            InfoIntelligentLbl.text = string.Empty;
            InofMPLbl.text = string.Empty;
            InfoSpeedLbl.text = string.Empty;
        }
        else
        {
            InfoHpLbl.text = cardValue.iHP.ToString();
            InfoPowerLbl.text = cardValue.iStr.ToString();
            InfoIntelligentLbl.text = cardValue.iInt.ToString();
            InofMPLbl.text = cardValue.iMP.ToString();
            InfoSpeedLbl.text = cardValue.iAgi.ToString();
        }

        // set Talent
        SkillTableData talentData = DataStore.GetSkillTableData(info.data.Talent);
        if (talentData == null)
        {
            TalentLbl.gameObject.SetActive(false);
        }
        else
        {
            TalentLbl.gameObject.SetActive(true);
            TalentLbl.text = talentData.Name;
        }

        // Set basic Story
        StoryLbl.text = info.data.Story;

        // Sizes the story collider to the label and offsets its center by half the width and minus
        // half the height. For example, a 400 by 600 label gets a center of (200, -300), so the
        // box extends right and down from the label's origin and the whole text can be dragged.
        StoryCollider.size = new Vector3(StoryLbl.width, StoryLbl.height, 0f);
        StoryCollider.center = new Vector3(StoryLbl.width / 2f, -StoryLbl.height / 2f, 0f);
        StoryScrollViewComp.ResetPosition();
    }

    /// <summary>
    /// The four SetDetailData methods create their tab's children on the first call, then fill them
    /// for the given card once layout is done.
    /// </summary>
    public void SetDetailDataFriendChild(CardInfo info)
    {
        CreateFriendChild(() => SetFriendChild(info));
    }

    public void SetDetailDataSkillChild(CardInfo info, int[] team)
    {
        CreateSkillChild(() =>
        { 
            SetSkillList(info, team);
            SetSkillChild(info);
        });
        
    }

   public void SetDetailDataPropertyChild(CardInfo info)
   {
       CreatePropertyChild(() => SetPropertyChild(info));
   }

   public void SetDetailDataSoundInfoChild(CardInfo info)
   {
       CreateSoundInfoChild(() =>
           SetSoundInfoChild(info)
       );
   }

   /// <summary>
   /// Converts the centered carousel child back to its Pos by parsing its name. Children with
   /// non-numeric names, or a position of -1, raise nothing.
   /// </summary>
   void DoDragAct()
   {
       GameObject obj = centerOnChild.centeredObject;
       if (obj == null)
           return;

       int pos = -1;
       if (!int.TryParse(obj.name, out pos))
           return;
       if (pos == -1)
           return;
       if (OnDragAct != null)
       {
           OnDragAct(pos, CardPicGridComp.GetChildList());
       }
   }
    #endregion
    #region public function

   /// <summary>
   /// Runs act once after the carousel grid's next reposition, which repositionNow requests. The
   /// handler clears itself so it fires only once, and a null act changes nothing.
   /// </summary>
   public void SetCardPicReposition(Action act)
   {
       if (act == null)
           return;
       CardPicGridComp.onReposition = () =>
       {
           CardPicGridComp.onReposition = null;
           act();
       };
       CardPicGridComp.repositionNow = true;
   }
    #endregion
}
