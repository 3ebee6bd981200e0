/*
 * Drives the player-facing side of a battle screen. Button taps, picks from the character, skill
 * and item lists, and taps on role models are turned into fields of
 * myBattleController.m_currentCmdData: the command, iActinoID, the target type and the target
 * position. UserSelActionCompleted then hands control back by switching the battle to
 * BS_ROLE_ACTION. The class also mirrors role HP, MP and AP into bars and labels, keeps one status
 * object per enemy, and runs the post-win reward sequence from a timer or screen taps.
 * _CurrentSelRoleState decides what a pick in the character list means, and the command data is
 * reset on every cancel path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class BattleUIController : MonoBehaviour
{
    /// <summary>
    /// Which kind of target the character list is currently picking for. ST_MAX means no pick is in
    /// progress, and passing it to SetSelRoleState hides the list.
    /// </summary>
    private enum eSelRoleStates
    {
    	ST_SEL_SKILL_EFFECTED_ROLE,
    	ST_SEL_ITEM_EFFECTED_ROLE,
        ST_SEL_ATTACK_TARGET_ROLE,
    	ST_MAX,
    };

    /// <summary>
    /// Stages of the win sequence, advanced one at a time by DoNextRankingStep in declaration
    /// order. RS_MAX means the sequence is not running, and DoNextRankingStep ignores any call made
    /// in that state.
    /// </summary>
    private enum eRankingSteps
    {
    	RS_BEGIN,
        RS_SHOW_WIN,
    	RS_GET_PARTNER,
    	RS_FINISH,
    	RS_MAX,
    };

	public BattleController myBattleController;
	/// <summary>
	/// One slot per enemy position, indexed by RoleData.m_RolePos. Slots stay null until
	/// SetEnemyRoleData fills them, which is why every accessor checks for null first. The fixed
	/// length of 6 means an enemy position of 6 or more throws IndexOutOfRangeException.
	/// </summary>
	private EnemyStatusObj[] enemyStatusObjs = new EnemyStatusObj[6];
	
	public SimpleCountingNumber gotMoneyLabel;
	public SimpleCountingNumber gotExpLabel;
	public SimpleCountingNumber gotPartnerNumLabel;
    public GameObject menuButton;

    public UILabel msgLabel;

    public CharacterUIController characterUI;
    public CharacterItemObjController mercenaryCharacterItem;
    public UIButton mercenaryCharacterBtn;
    public ItemUIController itemUI;
    public SkillUIController skillUI;
    public SkillUIController mercenarySkillUI;

    public GameObject battleRoot;

    public GameObject attackButton;
    public GameObject defenceButton;
    public GameObject itemButton;
    public GameObject AIButton;
    public GameObject SkipButton;
    public UILabel atkBtnLabel;
    public UILabel defenceBtnLabel;
    public UILabel itemBtnLabel;
    public UILabel AIBtnLabel;

    /// <summary>
    /// UIButton components cached in Awake from the attack, defence, item and AI button objects.
    /// Each use is null-checked because GetComponent returns null when the component is missing.
    /// </summary>
    UIButton m_AttackBtn;
    UIButton m_SkillBtn;
    UIButton m_defenceBtn;
    UIButton m_ItemBtn;
    UIButton m_AIBtn;

    /// <summary>
    /// Changed only through SetSelRoleState. OnCharacterSelBtnClick and OnCharacterCancelBtnClick
    /// read it to route a list pick or a cancel.
    /// </summary>
    eSelRoleStates _CurrentSelRoleState = eSelRoleStates.ST_MAX;

    /// <summary>
    /// The RoleImgs, RoleFrame, HP and MP arrays below run in parallel with RoleBase and are all
    /// indexed by a player role's m_RolePos. Every array needs an entry for each position in use.
    /// </summary>
    public GameObject[] RoleBase;
    public UITexture[] RoleImgs;
    public UISprite[] RoleFrame;
    public UILabel[] HPLabels;
    public UISlider[] HPProcessBars;
    public UISprite[] HPForegrounds;
    public UILabel[] MPLabels;
    public UISlider[] MPProcessBars;
    public GameObject APBase;
    public UISprite APBar;
    public GameObject[] playerTombStones;  // 玩家的墓碑

    public BoxCollider allScreenCollider;
    public GameObject messageDialog;

    public GameObject msgOKBtn;
    public GameObject msgCancelBtn;
    
    /// <summary>
    /// The looping colour tween on roleOutline. It is kept here so HideCurrentRoleOutline can kill
    /// it, because the tween was started with infinite loops.
    /// </summary>
    Tweener m_currentPlayerRoleBaseSpriteTweener = null;  // 除了hp、mp之外的角色首像光圈
    public UISprite roleOutline;                          // 角色首像的边框，方便控制亮灭
    public GameObject arrowToRole;                        // 战斗中，表示轮到的角色的箭头

    /// <summary>
    /// Local x of each RoleBase, recorded in Awake. PlayerRoleBeAttacked snaps each base back to
    /// this value after its shake.
    /// </summary>
    float[] RoleOriPos;

    private NewbieObject _newbieObject; // 新手教学UI

    public GameObject[] SkillBtnBase;
    public SkillItemObjController[] SkillItems;
    /// <summary>
    /// Effects spawned during the win sequence. goBackToMap destroys them and then clears the list.
    /// </summary>
    public List<GameObject> EffectList = new List<GameObject>();

    #region Awake/Start/OnDestory

    public GetPartnerController getPartnerController;
    /// <summary>
    /// Starts at RS_MAX so that taps on the full-screen collider do nothing until WinRankingBegin
    /// sets RS_BEGIN.
    /// </summary>
    eRankingSteps m_CurrentRankingStep = eRankingSteps.RS_MAX;
    public SimpleTimer rewardProcessTimer;

    public AudioClip BtnClip;
    public AudioClip JumpRewardClip;
    public AudioClip WinClip;
    public AudioClip BossWinClip;
    public AudioClip MsgOKClip;
    public AudioClip MsgCancelClip;

    /// <summary>
    /// Panels opened from this UI, most recent on top. Update pops one of them for each Escape
    /// press.
    /// </summary>
    Stack<GameObject> UIObjects = new Stack<GameObject>();

    /// <summary>
    /// Wires every button and sub-panel event. The menu button is hooked up only when the player's
    /// newbie value is 99; otherwise its parent object is hidden. The skip button and the
    /// full-screen collider start disabled and the reward timer starts stopped.
    /// </summary>
    void Start()
    {
        m_CurrentRankingStep = eRankingSteps.RS_MAX;
        ClearCurrentMessage();
        
        if (DataStore.player.newbie == 99)
        {
            UIEventListener.Get(menuButton).onClick = OnMenuButtonClick;
        }
        else
        {
            menuButton.transform.parent.gameObject.SetActive(false);
        }

        UIEventListener.Get(attackButton).onClick = OnAttackButtonClick;
        UIEventListener.Get(defenceButton).onClick = OnDefenceButtonClick;
        UIEventListener.Get(itemButton).onClick = OnItemButtonClick;
        // The AI button goes to _OnAIButtonClick, which also updates PlayDataMgr's auto-battle
        // flag. OnAIButtonClick is a separate method and is not wired here.
        UIEventListener.Get(AIButton).onClick = _OnAIButtonClick;
        UIEventListener.Get(SkipButton).onClick = _OnSkipButtonClick;
        Util.enableButton(SkipButton, false);  
        

        characterUI.OnCancelSelCharacter += OnCharacterCancelBtnClick;
        characterUI.OnSelCharacter       += OnCharacterSelBtnClick;

        skillUI.OnSkillCanceled += OnSkillCancelBtnClick;
        skillUI.OnSkillSelected += OnSkillSelBtnClick;

        UIEventListener.Get(msgOKBtn).onClick = OnClickOKUseSkillToAll;
        UIEventListener.Get(msgCancelBtn).onClick = OnClickCancelUseSkillToAll;

        // This collider covers the screen during the win sequence. Each tap on it advances one
        // ranking step, and it stays disabled until WinRankingBegin.
        UIEventListener.Get(allScreenCollider.gameObject).onClick = OnNextRankingStep;
        allScreenCollider.enabled = false;

        itemUI.OnItemClicked   += OnItemSelBtnClick;
        itemUI.OnCancelClicked += OnItemCancelBtnClick;
        itemUI.EnableFlash(false);

        // PlayDataMgr.Instance outlives this component, so OnDestroy removes this subscription
        // again. Without that, the manager would keep calling into a destroyed object.
        PlayDataMgr.Instance.OnAPChanged += OnAPChanged;

        mercenaryCharacterItem.OnRoleSelected += OnMercenaryCharacterItemClicked;
        mercenarySkillUI.OnSkillSelected += OnMercenarySkillItemClicked;
        mercenarySkillUI.OnSkillCanceled += OnMercenarySkillCancelBtnClick;

        AIBtnLabel.text = GlobalString.Text_AutoPlay;
        rewardProcessTimer.EnableTimer(false);

        ResetPlaySpeedLabel();
    }
    public UIButton playSpeedBtn;
    public UILabel playSpeedLabel;
    /// <summary>
    /// Shows the current play speed as "X" followed by its integer value, so a speed of 2 shows
    /// "X2". The cast to int drops any fractional part.
    /// </summary>
    public void ResetPlaySpeedLabel()
    {
        if (playSpeedLabel != null)
        {
            playSpeedLabel.text = string.Format("X{0}", (int)PlayDataMgr.Instance.CurrentPlaySpeed);
        }
    }

    /// <summary>
    /// Caches button components and prepares the tutorial view. It also records each role base's
    /// starting x, which Start and the later handlers rely on.
    /// </summary>
    void Awake()
    {
        m_AttackBtn = this.attackButton.GetComponent<UIButton>();
        m_defenceBtn = this.defenceButton.GetComponent<UIButton>();
        m_ItemBtn = this.itemButton.GetComponent<UIButton>();
        m_AIBtn = this.AIButton.GetComponent<UIButton>();

        // The tutorial view and NewbieObject are set up for the first battle, and also when the
        // player's ignoreNewbieSteps contains 26.
        if (this.CheckIsFirstBattle() ||
            DataStore.player.ignoreNewbieSteps.Contains(26))
        {
            NewbieView.Create(this.gameObject.transform.parent.gameObject);
            NewbieView.SetShow(false, true);
            
            if (_newbieObject == null)
            {
                _newbieObject = this.gameObject.GetComponent(typeof(NewbieObject)) as NewbieObject;
            }
        }
        
        for (int i = 0; i < enemyStatusObjs.Length; i++)
        {
            enemyStatusObjs[i] = null;
            
        }

        // Skill buttons stay hidden until SetupRoleSkills shows them for the acting role.
        EnableSkillBtns(false);

        this.RoleOriPos = new float[RoleBase.Length];
        for(uint i = 0; i < RoleBase.Length; i++)
        {
            RoleOriPos[i] = RoleBase[i].transform.localPosition.x;
        }
    }

    /// <summary>
    /// Runs the battle tutorial only in the first battle. The NewbieObject is fetched here if Awake
    /// did not already fetch it.
    /// </summary>
    public void RunNewbie()
    {
        if (this.CheckIsFirstBattle())
        {
            if (_newbieObject == null)
            {
                _newbieObject = this.gameObject.GetComponent(typeof(NewbieObject)) as NewbieObject;
            }
            
            NewbieView.RunAndCheckNewbie(NewbieUIKind.BattleScene, _newbieObject, true, false);
        }
    }

    #endregion
    #region public member

    public void ShowCurrentRoleArrow()
    {
        this.arrowToRole.SetActive(true);
    }

    /// <summary>
    /// The arrow is hidden inside a coroutine started from Util.runAtEndOfFrame, not on this line
    /// directly.
    /// </summary>
    public void HideCurrentRoleArrorw()
    {
        StartCoroutine(Util.runAtEndOfFrame( () =>
            { this.arrowToRole.SetActive(false); } ));
    }

    /// <summary>
    /// Moves the outline onto the given player's base and pulses its colour between its current
    /// value and gray. Each half of the pulse lasts 0.5 seconds, and Loops(-1) makes it repeat with
    /// no end.
    /// </summary>
    public void ShowCurrentRoleOutline(uint idx)
    {
        this.roleOutline.gameObject.SetActive(true);
        this.roleOutline.transform.localPosition = RoleBase[idx].transform.localPosition;

        TweenParms parms = new TweenParms().Loops(-1, LoopType.Yoyo)
                                           .Prop("color", Color.gray);
        m_currentPlayerRoleBaseSpriteTweener = HOTween.To(roleOutline, 0.5f, parms);
    }

    /// <summary>
    /// Kills the pulse and resets the colour to white. Without the reset, the outline would keep
    /// whatever gray shade the tween left it at the next time it is shown.
    /// </summary>
    public void HideCurrentRoleOutline()
    {
        if (null != m_currentPlayerRoleBaseSpriteTweener)
        {
            m_currentPlayerRoleBaseSpriteTweener.Kill();
            m_currentPlayerRoleBaseSpriteTweener = null;
        }

        if (null != roleOutline)
        {
            this.roleOutline.color = Color.white;
            this.roleOutline.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets portrait and frame from the card data, then fills the HP and MP bars for that position.
    /// </summary>
    public void SetPlayerRoleData(RoleData data)
    {
        SetRoleImgByRoleData(RoleImgs[data.m_RolePos], RoleFrame[data.m_RolePos], data);
        ChangeRoleUI(data);
    }

    /// <summary>
    /// A null role hides the mercenary item completely. Otherwise the item, the button sprite and
    /// the mercenary skill panel are all filled from the same RoleData.
    /// </summary>
    public void SetMercenaryRoleData(RoleData data)
    {
        if (data == null)
        {
            this.mercenaryCharacterItem.gameObject.SetActive(false);
            return;
        }

        mercenaryCharacterItem.SetData(data, CharacterItemObjController.eHPBarStyle.DO_NOT_SHOW);
        mercenaryCharacterBtn.normalSprite = data.m_CardInfo.data.RoleTextureName;
        mercenarySkillUI.LoadAllSkillDatas(data);// 初始化支援技能界面
    }

    private void SetRoleImgByRoleData(UITexture roleImg, UISprite sp, RoleData data)
    {
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.m_CardInfo.data.RoleTextureName, roleImg);

        CardDataController.SetFrame(eFrameSpKind.card,data.m_CardInfo.data.Rank, sp);
    }

    // 设置玩家角色死亡
    public void SetPlayerDead(uint idx)
    {
        RoleImgs[idx].color = Color.gray;
        if (null != playerTombStones[idx])
        {
            playerTombStones[idx].SetActive(true);
        }
    }

    // 设置玩家角色复活
    public void SetPlayerAlive(uint idx)
    {
        RoleImgs[idx].color = Color.white;
        ChangeRoleUI(myBattleController.playerRoleDatas[idx]);
        if (null != playerTombStones[idx])
        {
            playerTombStones[idx].SetActive(false);
        }
    }

    // 设置敌人角色死亡
    public void SetEnemyDead(uint idx)
    {
        if (null != enemyStatusObjs[idx])
        {
            enemyStatusObjs[idx].ShowTombStone(true);
        }

        ShowBossSkillRound(idx, false);
        ShowEnemyRoleHP(idx, false);
    }

    // 设置敌人角色复活
    public void SetEnemyAlive(uint idx)
    {
        if (null != enemyStatusObjs[idx])
        {
            enemyStatusObjs[idx].ShowTombStone(false);
        }
    }

    /// <summary>
    /// Loops over every enemy slot in the battle controller. Dead or missing enemies stay hidden
    /// even when show is true, because the two callees check HP.
    /// </summary>
    public void ShowEnemyInfo(bool show)
    {
        for(uint i = 0; i < myBattleController.enemyRoleDatas.Length; i++)
        {
            ShowBossSkillRound(i, show);
            ShowEnemyRoleHP(i, show);
        }
    }

    /// <summary>
    /// Creates a status object under the battle controller's roleRoot at the enemy's battle
    /// position, marks bosses, and sets the starting HP. The new object replaces whatever was
    /// stored in that slot.
    /// </summary>
    public void SetEnemyRoleData(RoleData data)
    {
        this.enemyStatusObjs[data.m_RolePos] = EnemyStatusObj.Create(myBattleController.roleRoot, data.m_BattlePosition);
        if (data.isBoss)
        {
            this.enemyStatusObjs[data.m_RolePos].SetAsBoss();
        }
        this.enemyStatusObjs[data.m_RolePos].SetHPValue(data.HP, data.MaxHP);
    }

    public void SetEnemyRoleHP(uint uiIdx, int currentHP, int maxHP)
    {
        if(null != enemyStatusObjs[uiIdx])
        {
            enemyStatusObjs[uiIdx].SetHPValue(currentHP, maxHP);
        }
    }

    /// <summary>
    /// Rule: a bar is shown only for an enemy that exists and has HP above 0. For any other enemy
    /// the bar is forced hidden, whatever show says.
    /// </summary>
    public void ShowEnemyRoleHP(uint uiIdx, bool show)
    {
        if (myBattleController.enemyRoleDatas[uiIdx] != null &&
            myBattleController.enemyRoleDatas[uiIdx].HP > 0)
        {
            if (null != enemyStatusObjs[uiIdx])
            {
                enemyStatusObjs[uiIdx].ShowHPBar(show);
            }
        }
        else
        {
            if (null != enemyStatusObjs[uiIdx])
            {
                enemyStatusObjs[uiIdx].ShowHPBar(false);
            }
        }
    }

    /// <summary>
    /// Pushes the role's HP and MP into the bars at its m_RolePos.
    /// </summary>
    public void ChangeRoleUI(RoleData data)
    {
        SetRoleHP(data.m_RolePos, data.HP, data.MaxHP);
        SetRoleMP(data.m_RolePos, data.MP, data.MaxMP);
    }

    /// <summary>
    /// Passing a maximum of 1 makes both bars read 0/1 = 0. A maximum of 0 would make the float
    /// division produce NaN.
    /// </summary>
    public void SetNoPlayerRole(uint pos)
    {
        ResourceMgr.SetEmptyIcon(RoleImgs[pos]);
        SetRoleHP(pos, 0, 1);
        SetRoleMP(pos, 0, 1);
    }
    
    /// <summary>
    /// Jumps the three reward counters straight to the totals stored in PlayDataMgr, without the
    /// counting animation.
    /// </summary>
    public void SetHadGotRewards()
    {
        SetGotMoneyInstantly(PlayDataMgr.Instance.gotMoney);
        SetGotExpInstantly(PlayDataMgr.Instance.gotExp);
        SetGotPartnerInstantly(PlayDataMgr.Instance.gotPartnerIDs.Count);
    }

    /// <summary>
    /// The AP maximum is the current ship's Burst value. If there is no ship or no ship data, the
    /// change is ignored.
    /// </summary>
    void OnAPChanged(int ap)
    {
        ShipInfo ck = DataStore.player.GetCurrentShip();
        if (ck == null || ck.shipData == null)
        {
            return;
        }

        SetAPValue(ap, ck.shipData.Burst);
    }

    public void InitAPValue(int value, int maxValue)
    {
        SetAPValue(value, maxValue);
    }

    public void ShowAP(bool show)
    {
        APBase.SetActive(show);
    }

    /// <summary>
    /// The bar never drops below 16% fill, and the remaining 84% scales with the ratio. For
    /// example, 5 of 10 gives 0.16 + 0.84 × 0.5 = 0.58, 0 gives 0.16, and full gives 1.0. A
    /// maxValue of 0 produces Infinity or NaN rather than an exception, because the division is
    /// done in floats.
    /// </summary>
    void SetAPValue(int value, int maxValue)
    {
        float percent = (float)value / (float)maxValue;
        float fillAmount = 0.16f + 0.84f * percent;
        APBar.fillAmount = fillAmount;
    }

    /// <summary>
    /// Flashes the portrait green for a good status and red otherwise, each for 0.25 s, then
    /// returns it to white in the same sequence. On a bad status the base also shakes 20 units
    /// right in a separate 0.5 s tween.
    /// </summary>
    public void PlayerRoleBeAttacked(uint uiIdx, bool goodStatus)
    {
        TweenParms parms = null;
        var seq = new Sequence();
        if (goodStatus)
        {
            parms = new TweenParms().Prop("color", Color.green);
            seq.Append(HOTween.To(RoleImgs[uiIdx], 0.25f, parms));
        }
        else
        {
            parms = new TweenParms().Prop("color", Color.red);
            seq.Append(HOTween.To(RoleImgs[uiIdx], 0.25f, parms));

            Vector3 vt3 = new Vector3(RoleBase[uiIdx].transform.localPosition.x + 20, RoleBase[uiIdx].transform.localPosition.y, RoleBase[uiIdx].transform.localPosition.z);
            // On completion x is reset to RoleOriPos, not to the x the shake started from.
            // Overlapping hits each add 20 to the current x, and this reset stops that drift from
            // building up.
            parms = new TweenParms().Ease(EaseType.EaseInOutBack).Prop("localPosition", vt3).OnComplete(() =>
            {
                RoleBase[uiIdx].transform.localPosition = new Vector3(RoleOriPos[uiIdx], RoleBase[uiIdx].transform.localPosition.y, RoleBase[uiIdx].transform.localPosition.z);
            });
            HOTween.To(RoleBase[uiIdx].transform, 0.5f, parms);
        }

        parms = new TweenParms().Prop("color", Color.white);
        seq.Append(HOTween.To(RoleImgs[uiIdx], 0.25f, parms));
        seq.Play();
    }

    /// <summary>
    /// Shows the enemy's HP and boss counter, then schedules them to hide after 3 seconds.
    /// </summary>
    public void EnemyRoleBeAttacked(uint uiIdx)
    {
        ShowBossSkillRound(uiIdx, true);
        ShowEnemyRoleHP(uiIdx, true);
        StartCoroutine(HideEnemyRoleInfoDelay(uiIdx, 3));
    }

    /// <summary>
    /// After the delay the info is hidden only if the player is not choosing an action. In that
    /// state the command UI keeps enemy info visible through ShowEnemyInfo.
    /// </summary>
    IEnumerator HideEnemyRoleInfoDelay(uint idx, float delaySec)
    {
        yield return new WaitForSeconds(delaySec);
        if (myBattleController.GetCurrentState() != BattlePlayCommonDefine.eBattleState.BS_PLAYER_CHOOSE_ACTION)
        {
            ShowBossSkillRound(idx, false);
            ShowEnemyRoleHP(idx, false);
        }
    }

    /// <summary>
    /// Turns the attack, defence, item and AI commands on or off for the current turn. It does the
    /// same work as _EnableBattleCommand, minus the first-battle tutorial handling.
    /// </summary>
    public void EnableBattleCommand(bool enable)
    {
        ShowEnemyInfo(enable);

		if(null != m_AttackBtn)
		{
	        m_AttackBtn.isEnabled = enable;
		}

		if(null != m_defenceBtn)
		{
	        m_defenceBtn.isEnabled = enable;
		}

		if(null != m_ItemBtn)
		{
	        m_ItemBtn.isEnabled = enable;
		}

        if (null != AIButton)
        {
            Util.enableButton(AIButton, enable);
        }

        // The mercenary button is touched only while its item is active and the mercenary skill is
        // still unused. Once hadUsedMercenarySkill is true the button stays disabled.
        if (null != mercenaryCharacterItem && mercenaryCharacterItem.gameObject.activeInHierarchy &&
            !myBattleController.hadUsedMercenarySkill)
        {
            mercenaryCharacterBtn.isEnabled = enable;
        }

        if ( enable )
        {
            // When enabling, the current role data is dereferenced without a null check, so the
            // battle controller must have an acting role at that point.
            RoleData cData = myBattleController.GetCurrentRoleData();
            
            atkBtnLabel.color = Color.white;
            defenceBtnLabel.color = Color.white;
            itemBtnLabel.color = Color.white;

            if (cData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SILENCE))
            {
                if(null != m_SkillBtn)
                {
                    m_SkillBtn.isEnabled = false;
                }
            }
            else
            {
                if(null != m_SkillBtn)
                {
                    m_SkillBtn.isEnabled = true;
                }
            }
                
        }
        else
        {          
            atkBtnLabel.color = Color.gray;
            defenceBtnLabel.color = Color.gray;
            itemBtnLabel.color = Color.gray;

            if(null != m_SkillBtn)
            {
                m_SkillBtn.isEnabled = false;
            }

            this.EnableSkillBtns(false);
        }

        // Calls must come in matching pairs. Each enable adds one more OnRoleClicked subscription,
        // and each disable removes one, so two enables in a row would make a single tap run
        // OnRoleClicked twice.
        if (enable)
        {
			RoleController.OnRoleClicked += OnRoleClicked;
        }
        else
        {
			RoleController.OnRoleClicked -= OnRoleClicked;
        }
    }

    /// <summary>
    /// Removes this object's handlers from the static RoleController.OnRoleClicked event, the
    /// PlayDataMgr singleton and the sub-panels, so none of them calls into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
		RoleController.OnRoleClicked -= OnRoleClicked;

        this.itemUI.OnItemClicked   -= OnItemSelBtnClick;
        this.itemUI.OnCancelClicked -= OnItemCancelBtnClick;
        PlayDataMgr.Instance.OnAPChanged -= OnAPChanged;
        this.skillUI.OnSkillCanceled -= OnSkillCancelBtnClick;
        this.skillUI.OnSkillSelected -= OnSkillSelBtnClick;

        this.mercenaryCharacterItem.OnRoleSelected -= OnMercenaryCharacterItemClicked;
        this.mercenarySkillUI.OnSkillSelected -= OnMercenarySkillItemClicked;
        this.mercenarySkillUI.OnSkillCanceled -= OnMercenarySkillCancelBtnClick;
    }

    #endregion

    #region ui messages

    /// <summary>
    /// Adds value to the counter for the reward type, which animates the count. JRT_CARD adds to
    /// the partner count, and any other type is ignored.
    /// </summary>
    public void AddGotReward(BattlePlayCommonDefine.eJumpRewardType type, int value)
    {
        switch (type)
        {
            case BattlePlayCommonDefine.eJumpRewardType.JRT_MONEY:
                {
                    gotMoneyLabel.AddNumber(value);
                    break;
                }
            case BattlePlayCommonDefine.eJumpRewardType.JRT_EXP:
                {
                    gotExpLabel.AddNumber(value);
                    break;
                }
            case BattlePlayCommonDefine.eJumpRewardType.JRT_CARD:
                {
                    gotPartnerNumLabel.AddNumber(value);
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// SetNumber followed by StopCounting makes the label show the value at once rather than
    /// counting up to it.
    /// </summary>
    void SetGotMoneyInstantly(int iMoney)
    {
        gotMoneyLabel.SetNumber(iMoney);
        gotMoneyLabel.StopCounting();
    }

    void SetGotExpInstantly(int iExp)
    {
        gotExpLabel.SetNumber(iExp);
        gotExpLabel.StopCounting();
    }

    void SetGotPartnerInstantly(int iNum)
    {
        gotPartnerNumLabel.SetNumber(iNum);
        gotPartnerNumLabel.StopCounting();
    }

    public void SetCurrentMessage(string sMsg) { this.msgLabel.text = sMsg; }
    /// <summary>
    /// A newline goes in only when the label already has text. For example, "A" plus "B" becomes
    /// "A\nB", while "" plus "B" becomes just "B".
    /// </summary>
    public void AddCurrentMessage(string sMsg)
    {
        if (!IsCurrentMsgEmpty()) 
        { 
            msgLabel.text += "\n"; 
        }
        msgLabel.text += sMsg;
    }

    public void ClearCurrentMessage() { this.msgLabel.text = string.Empty; }

    public bool IsCurrentMsgEmpty() 
    {
        if (msgLabel.text.Length == 0) { return true; }
        return false;
    }

    /// <summary>
    /// The sprite is chosen from the value read back from the slider. Above 0.5 uses the normal
    /// sprite, above 0.25 the middle one, and anything else the low one. For example, 30/100 = 0.3
    /// gives middle, while 25/100 and 0 both give low. Exactly 0.5 is middle.
    /// </summary>
    void SetRoleHP(uint uiIdx, int uiHP, int uiMaxHP)
    {
        HPLabels[uiIdx].text = uiHP.ToString();
        HPProcessBars[uiIdx].value = (float)uiHP / (float)uiMaxHP;

        if (HPProcessBars[uiIdx].value > 0.5f)
        {
            HPForegrounds[uiIdx].spriteName = CharacterItemObjController.HPSpriteName;
        }
        else if (HPProcessBars[uiIdx].value > 0.25f)
        {
            HPForegrounds[uiIdx].spriteName = CharacterItemObjController.HPMiddleSpriteName;
        }
        else
        {
            HPForegrounds[uiIdx].spriteName = CharacterItemObjController.HPLowSpriteName;
        }
    }

    void SetRoleMP(uint uiIdx, int uiMP, int uiMaxMP)
    {
        MPLabels[uiIdx].text = uiMP.ToString();
        MPProcessBars[uiIdx].value = (float)uiMP / (float)uiMaxMP;
    }

    /// <summary>
    /// The counter is shown only for an enemy flagged in enemyHasBossSkill that is still alive. For
    /// a flagged slot, enemyRoleDatas at that index is dereferenced without a null check.
    /// </summary>
    public void ShowBossSkillRound(uint uiIdx, bool show)
    {
        if(myBattleController.enemyHasBossSkill[uiIdx])
        {
            if(null != enemyStatusObjs[uiIdx])
            {
                //如果敌方角色的死亡，连同SkillRound一起隐藏
                if (myBattleController.enemyRoleDatas[uiIdx].HP > 0)
                {
                    enemyStatusObjs[uiIdx].ShowBossSkillRound(show);
                }
                else
                {
                    enemyStatusObjs[uiIdx].ShowBossSkillRound(false);
                }
            }
        }
        else
        {
            if(null != enemyStatusObjs[uiIdx])
            {
                enemyStatusObjs[uiIdx].ShowBossSkillRound(false);
            }
        }
    }

    public void SetBossSkillRoundNum(uint uiIdx, int remainRound)
    {
        if(null != enemyStatusObjs[uiIdx])
        {
            enemyStatusObjs[uiIdx].SetBossSkillRoundNum(remainRound);
        }
    }
    #endregion

    #region select role

    /// <summary>
    /// Rebuilds the character list with every role the item can affect. Players or enemies are
    /// listed depending on the command's target type. Returns false, with the list left empty, when
    /// nothing qualifies or the item id is unknown.
    /// </summary>
    private bool ShowItemTargetRoles()
    {
        characterUI.ClearAllCharacterItems();
        bool hasTarget = false;

        BattlePlayCommonDefine.UseItemData useItemData = PlayDataMgr.Instance.GetUseItemDataByID(myBattleController.m_currentCmdData.iActinoID);
        if (useItemData == null)
        {
            Debug.LogError("Can't find useItemData id=" + myBattleController.m_currentCmdData.iActinoID);
            return false;
        }

        RoleData[] roleDatas = null;
        if (myBattleController.m_currentCmdData.eTargetType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER)
        {
            roleDatas = myBattleController.playerRoleDatas;
        }
        else
        {
            roleDatas = myBattleController.enemyRoleDatas;
        }

        for (uint i = 0; i < roleDatas.Length; i++)
        {
            RoleData roleData = roleDatas[i];
            if (roleData == null)
            {
                continue;
            }

            if (ItemEffectMgr.Instance.RoleCanBeItemTarget(roleData, useItemData.itemInfoTabData))
            {
                hasTarget = true;
                // In the first battle the tutorial variant of the list entry is used. Otherwise
                // items whose Function is 2 show the MP bar instead of the HP bar.
                if (CheckIsFirstBattle())
                {
                    characterUI.AddNewbieCharacter(roleData, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
                else if (useItemData.itemInfoTabData.Function == 2)
                {
                    characterUI.AddCharacter(roleData, CharacterItemObjController.eHPBarStyle.SHOW_MP);
                }
                else
                {
                    characterUI.AddCharacter(roleData, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
            }
        }
        return hasTarget;
    }

    /// <summary>
    /// The skill is looked up on the caster: the mercenary for RAC_USE_MERCENARY_SKILL, otherwise
    /// the acting role. iActinoID serves as the slot index into roleSkillDatas.
    /// </summary>
    private bool ShowSkillTargetRoles()
    {
        characterUI.ClearAllCharacterItems();
        bool hasTarget = false;

        RoleData cData = null;
        if (myBattleController.m_currentCmdData.eActionCmd == BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_MERCENARY_SKILL)
        {
            cData = PlayDataMgr.Instance.GetMercenaryRoleData();
        }
        else
        {
            cData = myBattleController.GetCurrentRoleData();
        }

        SkillTableData skillData = cData.roleSkillDatas[myBattleController.m_currentCmdData.iActinoID];

        RoleData[] roleDatas = null;
        if (myBattleController.m_currentCmdData.eTargetType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER)
        {
            roleDatas = myBattleController.playerRoleDatas;
        }
        else
        {
            roleDatas = myBattleController.enemyRoleDatas;
        }

        for (uint i = 0; i < roleDatas.Length; i++)
        {
            RoleData roleData = roleDatas[i];
            if (roleData == null)
            {
                continue;
            }

            if (RoleSkillEffectMgr.Instance.RoleCanBeSkillTarget(roleData, skillData))
            {
                hasTarget = true;
                if (CheckIsFirstBattle())
                {
                    characterUI.AddNewbieCharacter(roleData, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
                else
                {
                    characterUI.AddCharacter(roleData, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
            }
        }
        return hasTarget;
    }

    /// <summary>
    /// Lists living enemies only. It returns false when every enemy slot is empty or at 0 HP.
    /// </summary>
    private bool ShowAttackTargetRoles()
    {
        characterUI.ClearAllCharacterItems();
        bool hasTarget = false;

        RoleData[] roleDatas = myBattleController.enemyRoleDatas;
        for (uint i = 0; i < roleDatas.Length; i++)
        {
            RoleData roleData = roleDatas[i];
            if (roleData == null)
            {
                continue;
            }

            if (roleData.HP > 0)
            {
                hasTarget = true;
                if (CheckIsFirstBattle())
                {
                    characterUI.AddNewbieCharacter(roleData, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
                else
                {
                    characterUI.AddCharacter(roleData, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
            }
        }
        return hasTarget;
    }

    /// <summary>
    /// Records the new state before doing anything else. When the chosen list has no targets, the
    /// command data is reset, a notice is appended, the list is hidden, and the method returns
    /// before anything is pushed onto UIObjects. On success the list is shown and pushed so Escape
    /// can close it.
    /// </summary>
    private void SetSelRoleState(eSelRoleStates state)
    {
        this._CurrentSelRoleState = state;
        switch (state)
        {
            case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
            {
                if (ShowItemTargetRoles())
                {
                    // Item and skill prompts are appended below the item or skill description
                    // already on screen. The attack prompt below replaces the message text
                    // instead.
                    AddCurrentMessage(GlobalString.Msg_ChooseItemTarget);
                    itemUI.ShowItemUI(false);
                }else
                {
                    myBattleController.m_currentCmdData.Reset();
                    AddCurrentMessage(GlobalString.Msg_NotNeedUseItem);
                    characterUI.Show(false);
                    return;
                }
                break;
            }
            case eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE:
            {
                if (ShowSkillTargetRoles())
                {
                    AddCurrentMessage(GlobalString.Msg_ChooseSkillTarget);
                }else
                {
                    myBattleController.m_currentCmdData.Reset();
                    AddCurrentMessage(GlobalString.Msg_NoSkillTarget);
                    characterUI.Show(false);
                    return;
                }
                break;
            }
            case eSelRoleStates.ST_SEL_ATTACK_TARGET_ROLE:
            {
                if (ShowAttackTargetRoles())
                {
                    this.SetCurrentMessage(GlobalString.Msg_ChooseAttackTarget);
                }else
                {
                    myBattleController.m_currentCmdData.Reset();
                    this.SetCurrentMessage(GlobalString.Msg_NoAttackTarget);
                    characterUI.Show(false);
                    return;
                }
                break;
            }
            case eSelRoleStates.ST_MAX:
            {
                characterUI.Show(false);
                return;
            }
            default:
            break;
        }
        characterUI.Show(true);
        UIObjects.Push(characterUI.gameObject);
    }

    void OnMenuButtonClick(GameObject obj)
    {
        this.OnMenu();
    }
    void OnMenu()
    {
        App.playSound(BtnClip);
        PlayMenuUI.CreateUI(this.gameObject);
    }
    /// <summary>
    /// The command is set before the list opens. The target can then be picked from the list or by
    /// tapping an enemy model in OnRoleClicked.
    /// </summary>
    void OnAttackButtonClick(GameObject obj)
    {
        App.playSound(this.BtnClip);

        myBattleController.m_currentCmdData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_ATTACK;
        this.SetSelRoleState(eSelRoleStates.ST_SEL_ATTACK_TARGET_ROLE);
    }

    /// <summary>
    /// True when the player's newbie value is 3. Many tutorial-only branches in this class depend
    /// on it.
    /// </summary>
    bool CheckIsFirstBattle()
    {
        return 3 == DataStore.player.newbie;
    }

    /// <summary>
    /// Opens the skill panel only when the acting role has at least one skill slot. Otherwise it
    /// just shows the no-skill message.
    /// </summary>
    void OnSkillButtonClick(GameObject obj)
    {
        App.playSound(this.BtnClip);
        

        RoleData cData = myBattleController.GetCurrentRoleData();
        if(cData.roleSkillDatas.Length > 0)
        {
            this.skillUI.LoadAllSkillDatas(cData);
            this.skillUI.Show(true);
            this.SetCurrentMessage(GlobalString.Msg_ChooseSkill);
            UIObjects.Push(skillUI.gameObject);
        }
        else
        {
            this.SetCurrentMessage(GlobalString.Msg_NoSkill);
        }
    }

    /// <summary>
    /// Defence needs no target, so the choice is completed at once.
    /// </summary>
    void OnDefenceButtonClick(GameObject obj)
    {
        App.playSound(this.BtnClip);
        myBattleController.m_currentCmdData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_DEFENCE;
        this.UserSelActionCompleted();
    }

    /// <summary>
    /// The item panel opens only when the player holds items. Otherwise only the no-item message is
    /// shown.
    /// </summary>
    void OnItemButtonClick(GameObject obj)
    {
        App.playSound(this.BtnClip);

        if (PlayDataMgr.Instance.playerItems.Count > 0)
        {
            itemUI.ShowItemUI(true);
            SetCurrentMessage(GlobalString.Msg_ChooseItem);
            UIObjects.Push(itemUI.gameObject);
        }
        else
        {
            SetCurrentMessage(GlobalString.Msg_NoItme);
        }
    }

    public void EnableAIBtn(bool enable)
    {
        if (null != this.AIButton)
        {
            Util.enableButton(AIButton, enable);
        }
    }

    /// <summary>
    /// The label names the mode a tap will switch to. While auto-play is on it shows the
    /// manual-play text.
    /// </summary>
    public void SetAIBtnLabel(bool isAuto)
    {
        this.AIBtnLabel.text = isAuto ? GlobalString.Text_ManualPlay : GlobalString.Text_AutoPlay;
    }

    /// <summary>
    /// Toggles player AI without closing panels or touching PlayDataMgr's auto-battle flag. When
    /// turning AI on, it completes the current choice right away.
    /// </summary>
    void OnAIButtonClick(GameObject obj)
    {
        App.playSound(this.BtnClip);
        if (this.myBattleController.m_IsRunningPlayerAI)
        {
            this.SetCurrentMessage(GlobalString.Msg_CancelAutoPlay);
            this.myBattleController.m_PlayerWantToControl = true;
            this.AIBtnLabel.text = GlobalString.Text_AutoPlay;

            if (this.myBattleController.GetCurrentState() == BattlePlayCommonDefine.eBattleState.BS_PLAYER_CHOOSE_ACTION)
            {
                this._EnableBattleCommand(true);
            }
            else
            {
                this.EnableAIBtn(false);
            }
        }
        else
        {
            this.SetCurrentMessage(GlobalString.Msg_RunAutoPlay);
            this.myBattleController.m_IsRunningPlayerAI = true;
            this.myBattleController.m_PlayerWantToControl = false;
            this._EnableBattleCommand(false);

            this.EnableAIBtn(true);

            this.AIBtnLabel.text = GlobalString.Text_ManualPlay;

            this.UserSelActionCompleted();
        }
        
        if(CheckIsFirstBattle())
        {
            this.EnableAIBtn(false);
        }
    }

    /// <summary>
    /// Item use is always aimed at partners here, so ShowItemTargetRoles lists player roles. The
    /// item's name and explanation are shown first, and the target prompt is appended after them.
    /// </summary>
    void OnItemSelBtnClick(BattlePlayCommonDefine.UseItemData data)
    {
        this.myBattleController.m_currentCmdData.iActinoID  = data.itemInfoTabData.ID;
        this.myBattleController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
        this.myBattleController.m_currentCmdData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_ITEM;

        ItemData itemData = DataStore.GetItemData(this.myBattleController.m_currentCmdData.iActinoID);
        var msg = itemData.Name + '\n' + itemData.Explain;
        SetCurrentMessage(msg);
        this.SetSelRoleState(eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE);
    }

    void OnItemCancelBtnClick(GameObject obj)
    {
        this.SetSelRoleState(eSelRoleStates.ST_MAX);
        this.ClearCurrentMessage();
    }

    /// <summary>
    /// Cancelling a target pick for an item reopens the item panel so another item can be chosen.
    /// For an attack it closes the list; for a skill it only clears the message. In every case the
    /// command data is reset afterwards.
    /// </summary>
    void OnCharacterCancelBtnClick()
    {
        switch (_CurrentSelRoleState)
        {
            case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
            {
                itemUI.ShowItemUI(true);
                SetCurrentMessage(GlobalString.Msg_ChooseItem);
                SetSelRoleState(eSelRoleStates.ST_MAX);
                break;
            }
            case eSelRoleStates.ST_SEL_ATTACK_TARGET_ROLE:
            {
                this.SetSelRoleState(eSelRoleStates.ST_MAX);
                this.ClearCurrentMessage();
                break;
            }
            case eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE:
            {
                this.ClearCurrentMessage();
                break;
            }
            default:
            break;
        }
        myBattleController.m_currentCmdData.Reset();
    }

    /// <summary>
    /// Routes a pick to the handler for the current state, using the picked role's m_RolePos as the
    /// target. Any other state ignores the pick.
    /// </summary>
    void OnCharacterSelBtnClick(RoleData data)
    {
        switch (_CurrentSelRoleState)
        {
            case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
            {
                SelItemEfectedRole((int)data.m_RolePos);
                break;
            }
            case eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE:
            {
                this.SelSkillEffectedRole((int)data.m_RolePos);
                break;
            }
            case eSelRoleStates.ST_SEL_ATTACK_TARGET_ROLE:
            {
                this.SelAttackTargetRole((int)data.m_RolePos);
                break;
            }
            default:
            break;
        }
    }
    
    /// <summary>
    /// Closes the item panel and the list before recording the target and completing the choice.
    /// </summary>
    private void SelItemEfectedRole(int iSelIdx)
    {
        itemUI.ShowItemUI(false);
        this.SetSelRoleState(eSelRoleStates.ST_MAX);

        this.myBattleController.m_currentCmdData.iTargetPos = iSelIdx;

        UserSelActionCompleted();
    }

    private void SelSkillEffectedRole(int iSelIdx)
    {
        this.SetSelRoleState(eSelRoleStates.ST_MAX);

        this.myBattleController.m_currentCmdData.iTargetPos = iSelIdx;

        UserSelActionCompleted();
    }
    
    /// <summary>
    /// The target type is set here because OnAttackButtonClick only sets the command.
    /// </summary>
    private void SelAttackTargetRole(int iSelIdx)
    {
        this.SetSelRoleState(eSelRoleStates.ST_MAX);
        this.myBattleController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
        this.myBattleController.m_currentCmdData.iTargetPos = iSelIdx;

        UserSelActionCompleted();
    }

    /// <summary>
    /// Every completed player choice passes through this method. A mercenary skill disables its
    /// button and sets hadUsedMercenarySkill, after which neither enable method re-enables the
    /// button. The last step switches the battle to BS_ROLE_ACTION.
    /// </summary>
    void UserSelActionCompleted()
    {
        this.HideCurrentRoleArrorw();
        if(myBattleController.m_currentCmdData.eActionCmd == BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_MERCENARY_SKILL)
        {
            myBattleController.hadUsedMercenarySkill = true;
            this.mercenaryCharacterBtn.isEnabled = false;
        }

        this.myBattleController.ChangeState(BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION);
    }

    void OnSkillCancelBtnClick(){ myBattleController.m_currentCmdData.Reset();ClearCurrentMessage(); }

    /// <summary>
    /// Restores the outline and arrow that OnMercenaryCharacterItemClicked hid, and stops the
    /// mercenary flash.
    /// </summary>
    private void OnMercenarySkillCancelBtnClick()
    {
        myBattleController.m_currentCmdData.Reset();

        this.mercenaryCharacterItem.SetFlashActive(false);
        ClearCurrentMessage();
        RoleData cData = myBattleController.GetCurrentRoleData();
        if(cData != null)
        {
            this.ShowCurrentRoleOutline(cData.m_RolePos);
        }
        this.ShowCurrentRoleArrow();

    }
    /// <summary>
    /// Builds the message from the bracketed skill name, a newline and the skill text. When the
    /// text contains "{0}", the placeholder is filled with the caster's skill intensity for that
    /// slot.
    /// </summary>
    void OnSkillSelBtnClick(BattlePlayCommonDefine.SkillItemData data)
    {
        RoleData cData = myBattleController.GetCurrentRoleData();
        SkillTableData skillData = cData.roleSkillDatas[data.pos];
        
        string msg = string.Empty;
        if (skillData.SkillText.Contains("{0}"))
        {
            msg = string.Format(GlobalString.Symbol_SquareBrackets, skillData.Name) + '\n' + string.Format(skillData.SkillText, cData.m_CardInfo.GetSkillIntensity(data.pos));
        }
        else
        {
            msg = string.Format(GlobalString.Symbol_SquareBrackets, skillData.Name) + '\n' + skillData.SkillText;
        }
        SetCurrentMessage(msg);

        // With too little MP, for example a cost of 12 against 10 MP, a warning is appended and
        // the method returns. The skill panel stays open and the command data is left unchanged.
        if (skillData.MPCost > cData.MP)
        {
            AddCurrentMessage(GlobalString.Msg_NotEnoughMP);
            return;
        }

        myBattleController.m_currentCmdData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL;
        myBattleController.m_currentCmdData.iActinoID  = data.pos;
        
        skillUI.Show(false);

        string confirmMsg = string.Empty;
        if(skillData.Target == SkillTargetType.STT_TO_PARTNER)
        {
            myBattleController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
            confirmMsg = GlobalString.Msg_SureToUseSKillToAllPartners;
        }
        else
        {
            myBattleController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
            confirmMsg = GlobalString.Msg_SureToUseSKillToAllEnemys;
        }

        // An all-target skill records -1 as its target position and asks for confirmation in the
        // dialog. A single-target skill opens the target list instead.
        if(skillData.Amount == SkillAmountType.SAT_TARGET_TO_ALL)
        {
            myBattleController.m_currentCmdData.iTargetPos = -1;
            AddCurrentMessage(confirmMsg);
            messageDialog.SetActive(true);
        }
        else
        {
            this.SetSelRoleState(eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE);
        }

        
    }

    /// <summary>
    /// Sets -1 again so the all-target position holds even if it changed while the dialog was open.
    /// </summary>
    void OnClickOKUseSkillToAll(GameObject obj)
    {
        App.playSound(this.MsgOKClip);

        messageDialog.SetActive(false);

        myBattleController.m_currentCmdData.iTargetPos = -1;
        this.UserSelActionCompleted();
    }

    void OnClickCancelUseSkillToAll(GameObject obj)
    {
        App.playSound(this.MsgCancelClip);

        messageDialog.SetActive(false);

        myBattleController.m_currentCmdData.Reset();
        ClearCurrentMessage();
    }

    /// <summary>
    /// Receives taps on role models only while the command UI is enabled, because the subscription
    /// is added and removed by the enable methods. All panels close before the tap is checked. A
    /// tap that is then ignored still leaves the panels closed, while the chosen command stays set.
    /// </summary>
    void OnRoleClicked(GameObject role)
    {
        if (this.CheckIsFirstBattle())
        {
            NewbieView.JumpNextStep(NewbieUIKind.BattleScene);
        }

        characterUI.Show(false);
        skillUI.Show(false);
        itemUI.ShowItemUI(false);
        messageDialog.SetActive(false);
        mercenarySkillUI.Show(false);
        
        this.mercenaryCharacterItem.SetFlashActive(false);

        RoleSettings roleSettings = role.GetComponent<RoleSettings>();
        
        RoleController rc = roleSettings.myRoleController;
        RoleData roleData = rc.m_RoleData;
        switch (myBattleController.m_currentCmdData.eActionCmd)
        {
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_ATTACK:
            {
                    if (roleData.bIsPlayer)
                    {
                        return;
                    }
                    myBattleController.m_currentCmdData.iTargetPos = (int)roleData.m_RolePos;
                    myBattleController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
                break;
            }
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL:
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_MERCENARY_SKILL:
            {
                // A tap on a role from the wrong side for the skill's target type is ignored.
                if ((myBattleController.m_currentCmdData.eTargetType == BattlePlayCommonDefine.eActionTargetType.AT_ENEMY) && roleData.bIsPlayer)
                {
                    return;
                }

                //技能目标是角色
                if (myBattleController.m_currentCmdData.eTargetType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER && !roleData.bIsPlayer)
                {
                    return;
                }

                RoleData cData = null;

                if(myBattleController.m_currentCmdData.eActionCmd == BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_MERCENARY_SKILL)
                {
                    cData = PlayDataMgr.Instance.GetMercenaryRoleData();
                }
                else
                {
                    cData = myBattleController.GetCurrentRoleData();
                }

                SkillTableData skillData = cData.roleSkillDatas[myBattleController.m_currentCmdData.iActinoID];
                //资料表的目标amount是拿来记录技能目标是全体还是单一目标
                if (skillData.Amount == SkillAmountType.SAT_TARGET_TO_ONE)
                {
                    myBattleController.m_currentCmdData.iTargetPos = (int)roleData.m_RolePos;
                }
                break;
            }
            case BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_ITEM:
            {
                if ((myBattleController.m_currentCmdData.eTargetType == BattlePlayCommonDefine.eActionTargetType.AT_ENEMY) && roleData.bIsPlayer)
                {
                    return;
                }

                //道具目标是角色
                if (myBattleController.m_currentCmdData.eTargetType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER && !roleData.bIsPlayer)
                {
                    return;
                }
                myBattleController.m_currentCmdData.iTargetPos = (int)roleData.m_RolePos;
                break;
            }
            // With no command chosen yet, tapping an enemy role starts a normal attack on it.
            default:
            {
                if (roleData.bIsPlayer)
                {
                    return;
                }
                myBattleController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
                myBattleController.m_currentCmdData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_ATTACK;
                myBattleController.m_currentCmdData.iTargetPos = (int)roleData.m_RolePos;

                break;
            }
        }

        this.UserSelActionCompleted();
    }

    /// <summary>
    /// Closes the other panels, flashes the mercenary, and hides the acting role's outline and
    /// arrow while the mercenary skill panel is open.
    /// </summary>
    void OnMercenaryCharacterItemClicked(RoleData data, GameObject obj)
    {
        itemUI.ShowItemUI(false);
        characterUI.Show(false);
        skillUI.Show(false);

        mercenaryCharacterItem.SetFlashActive(true);

        this.HideCurrentRoleOutline();
        this.HideCurrentRoleArrorw();

        App.playSound(this.BtnClip);

        this.mercenarySkillUI.Show(true);

        this.SetCurrentMessage(GlobalString.Msg_ChooseSkill);

        if (this.CheckIsFirstBattle())
        {
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene, this._newbieObject);
        }
    }

    /// <summary>
    /// Mirrors OnSkillSelBtnClick for the mercenary, with two differences: it has no MP check and
    /// shows the name without brackets. It also restores the acting role's outline and arrow. The
    /// Amount check reads the mercenary's own skill slot, while the text comes from data.data.
    /// </summary>
    void OnMercenarySkillItemClicked(BattlePlayCommonDefine.SkillItemData data)
    {
        mercenaryCharacterItem.SetFlashActive(false);
        RoleData cData = myBattleController.GetCurrentRoleData();
        if(cData != null)
        {
            ShowCurrentRoleOutline(cData.m_RolePos);
        }

        ShowCurrentRoleArrow();
        
        RoleData mercenaryRoleData = PlayDataMgr.Instance.GetMercenaryRoleData();
        SkillTableData skillData = data.data;

        string msg = string.Empty;
        if (skillData.SkillText.Contains("{0}"))
        {
            msg = skillData.Name + '\n' + string.Format(skillData.SkillText, mercenaryRoleData.m_CardInfo.GetSkillIntensity(data.pos));
        }
        else
        {
            msg = skillData.Name + '\n' + skillData.SkillText;
        }
        SetCurrentMessage(msg);

        myBattleController.m_currentCmdData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_MERCENARY_SKILL;
        myBattleController.m_currentCmdData.iActinoID  = data.pos;

        mercenarySkillUI.Show(false);

        string confirmMsg = string.Empty;
        if(skillData.Target == SkillTargetType.STT_TO_PARTNER)
        {
            myBattleController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
            confirmMsg = GlobalString.Msg_SureToUseSKillToAllPartners;
        }
        else
        {
            myBattleController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
            confirmMsg = GlobalString.Msg_SureToUseSKillToAllEnemys;
        }

        if(mercenaryRoleData.roleSkillDatas[data.pos].Amount == SkillAmountType.SAT_TARGET_TO_ALL)
        {
            myBattleController.m_currentCmdData.iTargetPos = -1;
            this.AddCurrentMessage(confirmMsg);
            messageDialog.SetActive(true);
        }
        else
        {
            this.SetSelRoleState(eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE);
        }

        if (this.CheckIsFirstBattle())
        {
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene, this._newbieObject);
        }
    }

    #endregion

    #region Game ranking

    /// <summary>
    /// Starts the win sequence at RS_BEGIN. After that, either a tap on the full-screen collider or
    /// the 2-second timer advances it one step.
    /// </summary>
    public void WinRankingBegin()
    {
        this.allScreenCollider.enabled = true;
        m_CurrentRankingStep = eRankingSteps.RS_BEGIN;
        this.rewardProcessTimer.SetEndTime(2.0f);
        this.rewardProcessTimer.SetTimesUpWork(this.DoNextRankingStep);
        this.rewardProcessTimer.EnableTimer(true);
        this.rewardProcessTimer.StartTimer();
    }

    /// <summary>
    /// In the first battle taps are ignored, so only the timer and the partner-completion callback
    /// move the sequence forward.
    /// </summary>
    void OnNextRankingStep(GameObject obj)
    {
        if (3 == DataStore.player.newbie)
        {
            return;
        }

        DoNextRankingStep();
    }

    /// <summary>
    /// Each call stops the timer and advances one step. Trace: BEGIN to SHOW_WIN plays the win
    /// sound, spawns the effect and restarts the timer. SHOW_WIN to GET_PARTNER either leaves the
    /// battle when no partners were won, or starts the partner display. In GET_PARTNER, each call
    /// shows the next partner until all have been shown, and then the sequence moves to FINISH,
    /// which returns to the map. One more call moves the step to RS_MAX, after which every call
    /// returns at once.
    /// </summary>
    void DoNextRankingStep()
    {
        if( eRankingSteps.RS_FINISH < m_CurrentRankingStep )
        {
            return;
        }

        this.rewardProcessTimer.StopTimer();
        
        //如果类型是显示伙伴列表，但是伙伴的列表尚未显示完，那么不进行切换到下一类型，留在显示伙伴列表的类型
        if (m_CurrentRankingStep == eRankingSteps.RS_GET_PARTNER)
        {
            if (getPartnerController.hadShowTotalPartners)
            {
                m_CurrentRankingStep = m_CurrentRankingStep + 1;
            }
            else
            {
                getPartnerController.ShowNextPartner();
                return;
            }
        }
        else
        {
            m_CurrentRankingStep = m_CurrentRankingStep + 1;
        }

        switch( m_CurrentRankingStep )
        {
        case eRankingSteps.RS_SHOW_WIN:
        {
            if (myBattleController.m_IsBossFight)
            {
                App.playSound(this.BossWinClip);
            }
            else
            {
                App.playSound(this.WinClip);
            }

            EffectList.Add(EffectManager.CreateEffect(myBattleController.GetBattleDataProvider().getWinEffect(), this.gameObject, false));
            rewardProcessTimer.StartTimer();
            break;
        }
        case eRankingSteps.RS_GET_PARTNER:
        {
                    if (PlayDataMgr.Instance.currentGotPartnerIds.Count <= 0)
                    {
                        goBackToMap();
                        return;
                    }
            // The subscription is removed again in OnShowGetPartnerCompleted, so each display adds
            // exactly one handler.
            getPartnerController.OnShowGetPartnerCompleted += OnShowGetPartnerCompleted;
            getPartnerController.ShowGetPartner();
            break;
        }
        case eRankingSteps.RS_FINISH:
        {
                    goBackToMap();
            break;
        }
        default:break;
        }
    }

    /// <summary>
    /// Destroys the spawned effects before asking the battle controller to go back. The null check
    /// skips entries whose objects were already destroyed, since Unity reports those as null.
    /// </summary>
    void goBackToMap()
    {
        foreach (var go in EffectList)
        {
            if (null != go)
            {
                Destroy(go);
            }
        }

        this.EffectList.Clear();

        myBattleController.GoBackToMapPlay();
    }
    
    public void ReplayNewbiePartnerAni()
    {
        this.getPartnerController.ReplayNewbiePartnerAni();    
    }
    
    void OnShowGetPartnerCompleted()
    {
        getPartnerController.OnShowGetPartnerCompleted -= OnShowGetPartnerCompleted;
        this.DoNextRankingStep();
    }

    /// <summary>
    /// Advances PlayDataMgr to its next play speed and refreshes the label from it.
    /// </summary>
    public void OnPlaySpeedBtnClicked(UILabel speedLabel)
    {
        App.playSound(BtnClip);
        PlayDataMgr.Instance.NextPlaySpeed();
        ResetPlaySpeedLabel();
    }
    #endregion

	#region switch battle UI

	/// <summary>
	/// Shows or hides every skill button base. It does nothing when the base array is not assigned.
	/// </summary>
	private void EnableSkillBtns(bool enable)
	{
		if(null == this.gameObject || null == SkillBtnBase)
		{
			return;
		}

		for(int i=0; i<SkillBtnBase.Length; i++)
		{
			SkillBtnBase[i].SetActive(enable);
		}
	}

	/// <summary>
	/// Hides all skill buttons, then, for player roles only, sets up at most the first three skill
	/// slots. Null and non-active slots are skipped and keep their button hidden. For example, with
	/// five skills where slot 1 is passive, only buttons 0 and 2 appear. SkillItems and
	/// SkillBtnBase must have an entry for each slot index used.
	/// </summary>
	public void SetupRoleSkills(RoleData roleData)
	{
		EnableSkillBtns(false);

        if (!roleData.bIsPlayer)
        {
            return;
        }

		int skillMaxNum = 3;
		int currentMP = roleData.MP;

		{
            SkillTableData skillTabData;
			for(int i=0; i<roleData.roleSkillDatas.Length; i++)
			{
                if (i >= skillMaxNum)
                {
                    break;
                }

                if (null == roleData.roleSkillDatas[i])
                {
                    Debug.Log("skilldata is null, pos=" + i + " roleID=" + roleData.m_CardInfo.ID);
                    continue;
                }

                if (roleData.roleSkillDatas[i].SkillType != SkillTableType.active)
                {
                    continue;
                }


				skillTabData = roleData.roleSkillDatas[i];
				if(null == skillTabData)
				{
					Debug.LogError("SkillTableData is null at pos=" + i);
					continue;
				}

                BattlePlayCommonDefine.SkillItemData skillItemData = new BattlePlayCommonDefine.SkillItemData();
				skillItemData.pos = i;
				skillItemData.data = skillTabData;
				skillItemData.currentMP = currentMP;


                SkillItemObjController item = SkillItems[i];
                //先移除首先，避免多次添加
                item.OnSkillSelected -= SkillSelected;
                item.OnSkillSelected += SkillSelected;

                item.SetData(skillItemData);

				// Buttons become visible only while the player controls the role, not while AI
				// runs it. The items are still filled either way.
				if(myBattleController.m_PlayerWantToControl)
				{
                    SkillBtnBase[i].SetActive(true);
				}

                // A silenced role gets its buttons disabled and masked, but they stay visible.
                if (roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SILENCE))
                {
                    EnableSkillBtn(SkillBtnBase[i], false);
                    item.EnableBalckMask(true);
                }
                else
                {
                    EnableSkillBtn(SkillBtnBase[i], true);
                    item.EnableBalckMask(false);
                }
			}
		}
	}

    /// <summary>
    /// Uses the object's UIButton when one is found. Otherwise it toggles the collider of each
    /// UIWidget that Util.forEachComponent visits on the object.
    /// </summary>
    void EnableSkillBtn(GameObject obj, bool enabled = false)
    {
        var btn = Util.getComponent<UIButton>(obj);
        if (btn)
        {
            btn.isEnabled = enabled;
        }
        else
        {
            Util.forEachComponent<UIWidget>(obj, (w) =>
                {
                    var col = w.gameObject.collider;
                    if (col)
                    {
                        col.enabled = enabled;
                    }
                });
        }
    }

	/// <summary>
	/// In the first battle, tutorial steps 5 and 18 advance the tutorial before the skill is
	/// handled like a normal skill pick.
	/// </summary>
	void SkillSelected(BattlePlayCommonDefine.SkillItemData data, GameObject obj)
	{
		App.playSound(BtnClip);
        if (CheckIsFirstBattle())
        {
            int step = NewbieView.Instance.CurrentStep();
            if (step == 5 || step == 18)
            {
                NewbieView.RunNextNewbie(NewbieUIKind.BattleScene, this._newbieObject);
            }
        }
        OnSkillSelBtnClick(data);
	}

    #endregion

    #region switch AI

    /// <summary>
    /// Closes open panels, then toggles player AI. Switching it off hands control back: commands
    /// are enabled if the player is choosing an action right now, otherwise the AI button is
    /// disabled. Switching it on drops a pending mercenary skill and disables the commands. It then
    /// re-enables only the AI button, because _EnableBattleCommand(false) disabled it, and
    /// completes the current choice. PlayDataMgr's auto-battle flag follows each switch.
    /// </summary>
    void _OnAIButtonClick(GameObject obj)
    {
        App.playSound(this.BtnClip);
        this.characterUI.Show(false);
        this.itemUI.ShowItemUI(false);
        this.messageDialog.SetActive(false);

        if (this.myBattleController.m_IsRunningPlayerAI)
        {
            this.SetCurrentMessage(GlobalString.Msg_CancelAutoPlay);
            this.myBattleController.m_PlayerWantToControl = true;
            this.AIBtnLabel.text = GlobalString.Text_AutoPlay;

            if (this.myBattleController.GetCurrentState() == BattlePlayCommonDefine.eBattleState.BS_PLAYER_CHOOSE_ACTION)
            {
                this._EnableBattleCommand(true);
            }
            else
            {
                this.EnableAIBtn(false);
            }
            PlayDataMgr.Instance.SetAutoBattle(false);
        }
        else
        {
            this.mercenarySkillUI.Show(false);

            if(myBattleController.m_currentCmdData.eActionCmd == BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_MERCENARY_SKILL)
            {
                myBattleController.m_currentCmdData.Reset();
                characterUI.Show(false);
            }
            this.SetCurrentMessage(GlobalString.Msg_RunAutoPlay);
            this.myBattleController.m_IsRunningPlayerAI = true;
            this.myBattleController.m_PlayerWantToControl = false;
            this._EnableBattleCommand(false);
            
            this.EnableAIBtn(true);

            this.AIBtnLabel.text = GlobalString.Text_ManualPlay;
            PlayDataMgr.Instance.SetAutoBattle(true);

            this.UserSelActionCompleted();
        }

        // In the first battle auto-play cannot stay on: the AI button ends up disabled and the
        // auto-battle flag cleared, whichever branch ran.
        if (this.CheckIsFirstBattle())
        {
            this.EnableAIBtn(false);
            PlayDataMgr.Instance.SetAutoBattle(false);
        }
    }

    void SetupSkillButton()
    {
        App.playSound(this.BtnClip);

        
        RoleData cData = myBattleController.GetCurrentRoleData();
    }

    /// <summary>
    /// The button is disabled first so repeated taps cannot request BS_BATTLE_END more than once.
    /// </summary>
    void _OnSkipButtonClick(GameObject obj)
    {
        Util.enableButton(SkipButton, false);
        myBattleController.ChangeState(BattlePlayCommonDefine.eBattleState.BS_BATTLE_END);
    }

    
    /// <summary>
    /// 开关战斗状态的指令UI
    /// </summary>
    public void _EnableBattleCommand(bool enable)
    {
        // Does the same enabling work as EnableBattleCommand. In addition, in the first battle it
        // re-runs the tutorial for certain steps after the commands are enabled.
        this.ShowEnemyInfo(enable);

        if (null != m_AttackBtn)
        {
            m_AttackBtn.isEnabled = enable;
        }

        if (null != m_defenceBtn)
        {
            m_defenceBtn.isEnabled = enable;
        }

        if (null != m_ItemBtn)
        {
            m_ItemBtn.isEnabled = enable;
        }

        if (null != this.AIButton)
        {
            Util.enableButton(this.AIButton, enable);
        }

        if (null != mercenaryCharacterItem && mercenaryCharacterItem.gameObject.activeInHierarchy &&
            !myBattleController.hadUsedMercenarySkill)
        {
            mercenaryCharacterBtn.isEnabled = enable;
        }

        if (enable)
        {
            this.atkBtnLabel.color = Color.white;
            this.itemBtnLabel.color = Color.white;
            this.defenceBtnLabel.color = Color.white;
            RoleData cData = myBattleController.GetCurrentRoleData();

            if(cData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SILENCE))
            {
                if(null != m_SkillBtn)
                {
                    m_SkillBtn.isEnabled = false;
                }
            }
            else
            {
                if(null != m_SkillBtn)
                {
                    m_SkillBtn.isEnabled = true;
                }
            }
        }
        else
        {
            this.atkBtnLabel.color = Color.gray;
            this.itemBtnLabel.color = Color.gray;
            this.defenceBtnLabel.color = Color.gray;

            if(null != m_SkillBtn)
            {
                m_SkillBtn.isEnabled = false;
            }

            this.EnableSkillBtns(false);
        }
        
        if (enable)
        {
            // The same pairing rule as in EnableBattleCommand applies: each enable adds one
            // subscription to the static event.
            RoleController.OnRoleClicked += OnRoleClicked;
        }
        else
        {
            RoleController.OnRoleClicked -= OnRoleClicked;
        }

        // On the listed tutorial steps the tutorial check is deferred to the next frame, after the
        // buttons have been enabled. On step 5 the AI button's colour transition duration is set
        // to 0, so its state changes at once.
        if (this.CheckIsFirstBattle() && enable)
        {
            int step = NewbieView.Instance.CurrentStep();
            if (step == 0  ||
                step == 4  || step == 5 || step == 6  || step == 7 ||
                step == 14 ||
                step == 17 || step == 18
                || step == 20)
            {
                if (step == 5 && this.m_AIBtn)
                {
                    this.m_AIBtn.duration = 0;
                }
                
                App.runAtNextFrame(()=>
                {
                    NewbieView.RunAndCheckNewbie(NewbieUIKind.BattleScene, this._newbieObject, true, false);
                });
            }
        }
    }

    #endregion

    /// <summary>
    /// Escape is handled only when the newbie value is 99. With no panel recorded it opens the
    /// menu. Otherwise it pops the most recent panel and closes it if that panel implements
    /// IBackUI.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && DataStore.player.newbie == 99)
        {
            if (UIObjects.Count == 0)
            {
                OnMenu();
            }
            else
            {
                GameObject topObj = UIObjects.Pop();
                IBackUI backUI = topObj.GetComponent(typeof(IBackUI)) as IBackUI;
                if (backUI != null)
                {
                    backUI.Close();
                }
            }
        }
    }

    /// <summary>
    /// Returns the live array itself, not a copy, so any change a caller makes to it also changes
    /// this controller's enemy slots.
    /// </summary>
    public EnemyStatusObj[] GetEnemyStatusObjs()
    {
        return this.enemyStatusObjs;
    }
}
