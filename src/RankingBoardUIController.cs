/*
 * Shows the end-of-stage result board. On a win it chains HOTween sequences that pop in the stars,
 * count up money and experience, pop in the gained partners and reward items, and finally reveal
 * the OK button. On a loss it shows the final numbers at once and offers give-up, a reborn paid
 * with store coin, or a boss strategy view. CreateUI instantiates the prefab, and LoadingData
 * loads the victory music and effects before handing the controller to the caller, which then uses
 * ShowWin or ShowLose. The three sequences run in order: upperSeq ends by playing cardsSeq, and
 * cardsSeq ends by playing itemsSeq. After the win OK, control goes through the level-up cards
 * page, a possible friend invite, and then FinishStage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RankingBoardUIController : MonoBehaviour
{
    public UISprite top;
    public GameObject boardBase;

    public SimpleCountingNumber getMoneyLabel;
    public SimpleCountingNumber getPlayerExpLabel;
    public SimpleCountingNumber getPartnerExpLabel;

    public GameObject rebornMsgBase;

    public UITexture[] getPartners;
    public UISprite[] getPartnersFrame;
    public GameObject[] getPartnersBases;
    public UITexture[] getItems;
    public UISprite[] getItemsFrame;
    public GameObject[] getItemBGs;
	public GameObject getItemBase;
	
	public GameObject winOKBtn;
    public GameObject loseCancelBtn;
    public GameObject loseRebornBtn;
    public BattleController myBattleController;

    public UISprite[] starSprites;
    public UILabel[] getItemNums;

    public GameObject allScreenBoxCollider;

    public UILabel rebornMoneyLabel; // for show how much money need to reborn.

    public AudioClip OKSoundClip;
    public AudioClip CloseSoundClip;
    public AudioClip RebornSoundClip;
    public AudioClip ErrorSoundClip;
    public AudioClip WinSoundClip;
    public AudioClip LoseSoundClip;

    public AudioClip StarShowClip;
    public AudioClip WordShowClip;
    public AudioClip ItemGetClip;

    public GameObject mapItemUI;
    public UIScrollView myItemScrollView;
    public UIGrid myItemGrid;
	
	public BossStrategyView bossStrategyUI; //boss的攻略视图
	public GameObject bossStrategyBtn; //boss攻略按钮

    /// <summary>
    /// Level and SP before and after the battle, stored by ShowWin. ShowWinUI reads them to choose
    /// max-level text and to decide whether to insert the level-up popup.
    /// </summary>
    private uint m_OldLV = 1;
    private uint m_NewLV = 1;
    private uint m_OldSP = 1;
    private uint m_NewSP = 1;

    /// <summary>
    /// Filled by LoadingData. If the load gave no clip, ShowWinUI plays no victory music.
    /// </summary>
    private AudioClip VictoryBgMusic;

    void Start()
    {
        // Wires the buttons. The reborn cost label is computed once here from the reborn count at
        // that moment; OnLoseRebornClicked recomputes the cost when clicked.
        UIEventListener.Get(winOKBtn).onClick = OnWinOKClicked;
        UIEventListener.Get(loseCancelBtn).onClick = OnLoseCancelClicked;
        UIEventListener.Get(loseRebornBtn).onClick = OnLoseRebornClicked;
		
		UIEventListener.Get(bossStrategyBtn).onClick = OnBossStrategy;

        int RebornMoney = GetRebornMoney();  // get How much money need to reborn.
        rebornMoneyLabel.text = RebornMoney.ToString();
    }

	void OnDestroy()
	{
        // Drops the store close handler that GoToBuyCoinPage subscribes, so the store view no
        // longer calls into a destroyed board.
        if(StoreView.Instance != null){
		    StoreView.Instance.OnClose -= OnCloseChargePage;
        }
	}

    /// <summary>
    /// Adds the RankingBoard prefab under "UI Root" and starts loading on the new controller. If
    /// the prefab fails to load or to instantiate, it logs and returns, and onLoadCompleted is
    /// never called.
    /// </summary>
    public static void CreateUI(BattleController battleController, Action<RankingBoardUIController> onLoadCompleted)
    {
        var stage = GameObject.Find("UI Root");
        var prefab = Resources.Load("UI/BattlePlay/RankingBoard") as GameObject;

        if (prefab == null)
        {
            Util.LogError("could not load RankingBoard prefab");
            return;
        }
        var board = NGUITools.AddChild(stage, prefab);


        if (board == null)
        {
            Util.LogError("could not instantiate RankingBoard");
            return;
        }
        var rankingController = board.GetComponent<RankingBoardUIController>();
        rankingController.myBattleController = battleController;

        rankingController.StartCoroutine(rankingController.LoadingData(onLoadCompleted));
    }

    /// <summary>
    /// Registers the victory music load and three effect loads in one CallbackGroup, waits until
    /// the group completes, then passes this controller to onLoadCompleted. The music lambda stores
    /// the clip and returns true only when a clip arrived.
    /// </summary>
    private IEnumerator LoadingData(Action<RankingBoardUIController> onLoadCompleted)
    {
        var group = new CallbackGroup();

        group.add<string, AudioClip>(AssetLoader.loadMusic, "VictoryBG_01", clip => (VictoryBgMusic = clip) != null);

        var effectNames = new string[] { EffectManager.fxOverStar01EffectName, EffectManager.fxOverStar02EffectName, EffectManager.fxReward01EffectName };
        AssetLoader.loadEffects(effectNames, group);

        var wait = AssetLoader.waitGroupComplete(group);
        // Steps the nested enumerator by hand and yields each value it produces, so Unity waits on
        // each one inside this coroutine.
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }

        if (onLoadCompleted != null)
        {
            onLoadCompleted(this);
        }
    }


    /// <summary>
    /// Builds upperSeq but does not play it; OnShowMoveCompleted plays it once the board has slid
    /// in. SetGetIteams must run before LoadGotItems, because LoadGotItems appends to the itemsSeq
    /// that SetGetIteams creates.
    /// </summary>
    private void ShowWinUI()
    {

        if (VictoryBgMusic != null)
        {
            App.playMusic(VictoryBgMusic);
        }

        // Stays hidden until the last callback that LoadGotItems appends to itemsSeq.
        winOKBtn.SetActive(false);

        upperSeq = new Sequence();
        TweenParms newTweenParm = null;
        // Stars with an index below the stage rank pop in one after another, 0.3 s each. For
        // example, rank 2 with three sprites animates stars 0 and 1 and hides star 2.
        byte count = (byte)PlayDataMgr.Instance.GetCurrentStageRank();
        for (int i = 0; i < starSprites.Length; ++i)
        {
            if (i < count)
            {
                starSprites[i].gameObject.SetActive(true);
                starSprites[i].transform.localScale = Vector3.zero;
                //NOTE: 在Start前只能使用OnStart 及setDelay...
                newTweenParm = new TweenParms()
                                    .Prop("localScale", Vector3.one)
                                    .Ease(EaseType.EaseOutElastic)
                                    .OnStart(ShowFxEffect, EffectManager.fxOverStar01EffectName, starSprites[i].gameObject, 3.0f, StarShowClip);
                upperSeq.Append(HOTween.To(starSprites[i].transform, 0.3f, newTweenParm));
            }
            else
            {
                starSprites[i].gameObject.SetActive(false);
            }
        }
        // The money counter starts inside a callback. The interval after it waits the counter's
        // stopTime so that the next label begins after it.
        upperSeq.AppendCallback(() => { App.playSound(WordShowClip); getMoneyLabel.SetNumber(PlayDataMgr.Instance.gotMoney); });
        
        upperSeq.AppendInterval(Util.getComponent<SimpleCountingNumber>(getMoneyLabel).stopTime);
        
        int rolemaxlv =DataStore.GetConstantTabData(DataStore.CONSTANT_ID.CONST_ROLE_MAX_LEVEL);
        // At or above the max role level, the label shows max-level text and no exp count step or
        // interval is added to the sequence.
        if (m_OldLV >= rolemaxlv)
        {
            getPlayerExpLabel.SetText(GlobalString.Text_MaxLevel);
        }
        else
        {

            upperSeq.AppendCallback(() => { App.playSound(WordShowClip); getPlayerExpLabel.SetNumber(MapPlayCommonDefine.StaticDatas.questStageData.RewardPlrExp); });
            upperSeq.AppendInterval(Util.getComponent<SimpleCountingNumber>(getPlayerExpLabel).stopTime);
        }

        // The callback pauses upperSeq while LevelUpUI is shown, and the popup's OnOk resumes it.
        // A 0.1 s interval follows the callback.
        if (m_NewLV > m_OldLV)
        {
            upperSeq.AppendCallback(() =>
            {
                upperSeq.Pause();
                LevelUpUI lvUI = LevelUpUI.Create(gameObject);
                lvUI.ShowLevelUp(m_OldLV, m_NewLV, m_OldSP, m_NewSP);
                lvUI.OnOk = () =>
                {
                    upperSeq.Play();
                };
            }
            );
            upperSeq.AppendInterval(0.1f);
        }
        upperSeq.AppendCallback(() => { App.playSound(WordShowClip); getPartnerExpLabel.SetNumber(PlayDataMgr.Instance.gotExp); });
        upperSeq.AppendInterval(Util.getComponent<SimpleCountingNumber>(getPartnerExpLabel).stopTime);

        // Builds cardsSeq, whose final callback starts itemsSeq.
        SetGetPartners(true);
        SetGetIteams();
        LoadGotItems(true);
    }

    /// <summary>
    /// No tweens run here. Each counter is given its value and stopped at once. LoadGotItems(false)
    /// adds nothing to itemsSeq. upperSeq is not built on this path, so OnShowMoveCompleted does
    /// not enable the skip collider.
    /// </summary>
    private void ShowLoseUI()
    {
        for (int i = 0; i < starSprites.Length; ++i)
        {
            starSprites[i].gameObject.SetActive(false);
        }

        getMoneyLabel.SetNumber(PlayDataMgr.Instance.gotMoney);
        getMoneyLabel.StopCounting();
        getPlayerExpLabel.SetNumber(MapPlayCommonDefine.StaticDatas.questStageData.RewardPlrExp);
        getPlayerExpLabel.StopCounting();
        getPartnerExpLabel.SetNumber(PlayDataMgr.Instance.gotExp);
        getPartnerExpLabel.StopCounting();
        
        SetGetPartners(false);

        LoadGotItems(false);

        winOKBtn.SetActive(false);
		
		//如果是boss战且该关卡有攻略,则显示boss攻略按钮
		if(myBattleController.m_IsBossFight && MapPlayCommonDefine.StaticDatas.questStageData.BossStrategys != null && MapPlayCommonDefine.StaticDatas.questStageData.BossStrategys.Count > 0)
			bossStrategyBtn.SetActive(true);
    }


    /// <summary>
    /// Toggles the widgets that belong only to the lose or only to the win layout, fills in the
    /// content, then slides the board in. The content must come first so that upperSeq exists when
    /// the slide completes.
    /// </summary>
    private void ShowCurrentBoard(bool showWin, string boardSpriteName)
    {
        top.spriteName = boardSpriteName;
        loseCancelBtn.SetActive(!showWin);
        rebornMsgBase.gameObject.SetActive(!showWin);
        getItemBase.SetActive(showWin);

        if (showWin)
        {
            ShowWinUI();
        }
        else
        {
            ShowLoseUI();
        }

        ShowBoard(true, showWin);
    }


    /// <summary>
    /// Unpacks the OnStart parameters in the fixed order effect name, parent object, lifetime and
    /// sound, which every OnStart call in this class follows. It spawns the effect under the
    /// parent, destroys it after showTime seconds and plays the clip.
    /// </summary>
    private void ShowFxEffect(TweenEvent tweenEvent)
    {
        string effectName = (string)((object[])tweenEvent.parms)[0];
        GameObject parentObj = (GameObject)((object[])tweenEvent.parms)[1];
        float showTime = (float)((object[])tweenEvent.parms)[2];
        AudioClip clip = (AudioClip)((object[])tweenEvent.parms)[3];
        GameObject effect = EffectManager.CreateEffect(effectName, parentObj);
        GameObject.Destroy(effect, showTime);
        App.playSound(clip);
    }

    /// <summary>
    /// Pauses cardsSeq while the card animation panel plays. The panel's callback resumes the
    /// sequence. The parameters are the card ID and the new-card flag.
    /// </summary>
    private void ShowNewCardGetEffect(TweenEvent tweenEvent)
    {
        cardsSeq.Pause();

        sGetCardData cardData = new sGetCardData();
        cardData.ID = (int)((object[])tweenEvent.parms)[0];
        cardData.HintFlag = (bool)((object[])tweenEvent.parms)[1];
        GetCardAniPanel.CreateByCardID(() => { cardsSeq.Play(); }, new sGetCardData[] { cardData });
    }

    Sequence cardsSeq;
    Sequence upperSeq;
    Sequence itemsSeq;
    /// <summary>
    /// One flag per partner slot, true where that partner triggers the card animation.
    /// OnAllScreenBoxColliderClicked reads it to decide whether cardsSeq may be skipped.
    /// </summary>
    public bool[] getNewPartnerEffect;
    /// <summary>
    /// Set by a skip click. When it is set, the final callback of cardsSeq completes itemsSeq as
    /// soon as it starts it.
    /// </summary>
    private bool isClickSkip = false;
    /// <summary>
    /// For each slot that has a gotten partner ID, this attaches a click handler (only the first
    /// three slots have handlers) and sets the icon and frame. Slots past the gotten count are
    /// hidden. On a win it also starts the slot at zero scale, appends a 0.5 s pop tween and
    /// records the card in OldCardBook.
    /// </summary>
    private void SetGetPartners(bool win)
    {
        cardsSeq = new Sequence();
        getNewPartnerEffect = new bool[getPartners.Length];
        for (int i = 0; i < getPartners.Length; ++i)
        {
            if (i < PlayDataMgr.Instance.gotPartnerIDs.Count)
            {
                switch (i)
                {
                    case 0:
                        UIEventListener.Get(getPartnersFrame[0].gameObject).onClick += OnGetPartner1Click;
                        break;
                    case 1:
                        UIEventListener.Get(getPartnersFrame[1].gameObject).onClick += OnGetPartner2Click;
                        break;
                    case 2:
                        UIEventListener.Get(getPartnersFrame[2].gameObject).onClick += OnGetPartner3Click;
                        break;
                }

				if (win)
				{
					getPartnersBases[i].SetActive(true);

					getPartnersBases[i].transform.localScale = Vector3.zero;
					
					CardData cardData = DataStore.GetCardData(PlayDataMgr.Instance.gotPartnerIDs[i]);
					if (cardData == null)
					{
	                    ResourceMgr.SetEmptyIcon(getPartners[i]);
	                    CardDataController.SetFrame(eFrameSpKind.card, 0, getPartnersFrame[i]);
						Debug.Log("Can't find the gotten card data! id=" + PlayDataMgr.Instance.gotPartnerIDs[i]);
					}
					else
					{
						ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, cardData.RoleTextureName, getPartners[i]);
                        CardDataController.SetFrame(eFrameSpKind.card, cardData.Rank, getPartnersFrame[i]);
					}					
					
					bool isNewCard = false;
					// A card is new when its ID is absent from OldCardBook, or present with a
					// value other than Own; in both cases it is then marked Own. An ID already
					// marked Own is not new. Because this writes to the book, a later pass over
					// the same ID sees it as owned.
					if(PlayDataMgr.Instance.OldCardBook.ContainsKey(PlayDataMgr.Instance.gotPartnerIDs[i]))
					{
						if(PlayDataMgr.Instance.OldCardBook[PlayDataMgr.Instance.gotPartnerIDs[i]] != (byte)IllustrationKind.Own)
						{
							isNewCard = true;
							PlayDataMgr.Instance.OldCardBook[PlayDataMgr.Instance.gotPartnerIDs[i]] = (byte)IllustrationKind.Own;
						}
					}
					else
					{
						isNewCard = true;
						PlayDataMgr.Instance.OldCardBook.Add(PlayDataMgr.Instance.gotPartnerIDs[i], (byte)IllustrationKind.Own);
					}
					
					TweenParms newTweenParm = new TweenParms()
									.Prop("localScale", Vector3.one)
									.Ease(EaseType.EaseOutElastic)
									.OnStart(ShowFxEffect, EffectManager.fxOverStar02EffectName, getPartnersBases[i], 3.0f, ItemGetClip);

                    // The card animation runs only when the card data exists, RankLimit is at
                    // least 5 and CheckIsMainRole is false for RankDownIdx. In that case the
                    // tween's OnComplete pauses cardsSeq, and a 0.1 s interval is appended after
                    // it.
                    getNewPartnerEffect[i] = cardData != null && (cardData.RankLimit >= 5) && !CardDataController.CheckIsMainRole(cardData.RankDownIdx);
                    if (getNewPartnerEffect[i])
                    {
						newTweenParm.OnComplete(ShowNewCardGetEffect, PlayDataMgr.Instance.gotPartnerIDs[i], isNewCard);
                    }
					
                    cardsSeq.Append(HOTween.To(getPartnersBases[i].transform, 0.5f, newTweenParm));
                    if (getNewPartnerEffect[i])
                    {
                        cardsSeq.AppendInterval(0.1f);
                    }
				}
				else
				{
					// On a loss the slot is shown at full scale, with no tween and no OldCardBook
					// update.
					getPartnersBases[i].SetActive(true);

					CardData cardData = DataStore.GetCardData(PlayDataMgr.Instance.gotPartnerIDs[i]);
					if (cardData == null)
					{
	                    ResourceMgr.SetEmptyIcon(getPartners[i]);
	                    CardDataController.SetFrame(eFrameSpKind.card, 0, getPartnersFrame[i]);
						Debug.Log("Can't find the gotten card data! id=" + PlayDataMgr.Instance.gotPartnerIDs[i]);
					}
					else
					{
						ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, cardData.RoleTextureName, getPartners[i]);
                        CardDataController.SetFrame(eFrameSpKind.card, cardData.Rank, getPartnersFrame[i]);
					}					
				}
			}
			else
			{
				getPartnersBases[i].SetActive(false);
			}
		}
        // Chains the item pops after the partner pops. If the skip flag is already set, itemsSeq
        // is completed immediately after it is started.
        cardsSeq.AppendCallback(delegate() {
            itemsSeq.Play(); 
            if(isClickSkip){
                itemsSeq.Complete();
            }
        });

    }

    /// <summary>
    /// Lays out the stage reward items in the fixed slots. Reward items beyond the slot count are
    /// not shown, and only the first two slots get click handlers. The count text is set only when
    /// the item data is found. Each shown slot starts at zero scale and gets a 0.5 s pop tween in
    /// itemsSeq.
    /// </summary>
    private void SetGetIteams()
    {
        itemsSeq = new Sequence();

        List<ItemGroup> items = PlayDataMgr.Instance.getEnterStageData().RewardItems;
        int itemsCount = items.Count;
        for (int i = 0; i < getItemBGs.Length; ++i)
        {
            if (i < itemsCount)
            {
                switch (i)
                {
                    case 0:
                        UIEventListener.Get(getItemsFrame[0].gameObject).onClick += OnGetItem1Click;
                        break;
                    case 1:
                        UIEventListener.Get(getItemsFrame[1].gameObject).onClick += OnGetItem2Click;
                        break;
                }

                getItemBGs[i].SetActive(true);
				
				getItemBGs[i].transform.localScale = Vector3.zero;

                ItemData itemData = DataStore.GetItemData(items[i].ID);
                if (itemData != null)
                {
                    CardDataController.SetItemTextureWithFrame(itemData, getItems[i], getItemsFrame[i]);
                    getItemNums[i].text = items[i].Num.ToString();

                }
                else
                {
                    ResourceMgr.SetEmptyIcon(getItems[i]);
                    CardDataController.SetFrame(eFrameSpKind.item, 0, getItemsFrame[i]);
                    Debug.Log("Can't find the gotten item data! id=" + items[i].ID);
                }

				TweenParms newTweenParm = new TweenParms()
				.Prop("localScale", Vector3.one)
				.Ease(EaseType.EaseOutElastic);
				
				newTweenParm.OnStart(ShowFxEffect, EffectManager.fxOverStar02EffectName, getItemBGs[i], 3.0f, ItemGetClip);
				
				itemsSeq.Append(HOTween.To(getItemBGs[i].transform, 0.5f, newTweenParm));
            }
            else
            {
                getItemBGs[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Nets addItemsList against delItemsList per item ID. For example, adds of (5, 3) and (5, 2)
    /// followed by a delete of (5, 4) leave item 5 with 1. An entry whose total drops to 0 or below
    /// is removed, and a delete for an ID that was never added is ignored. One item view is created
    /// in the grid for each remaining entry.
    /// </summary>
    public void LoadGotItems(bool win)
    {
        Dictionary<int, int> resultGetItems = new Dictionary<int, int>();
        PlayDataMgr.Instance.addItemsList.ForEach(data =>
        {
            int dataAmount = 0;
            if (resultGetItems.TryGetValue(data.item, out dataAmount))
            {
                // Removing and then re-adding the key stores the new total.
                dataAmount += data.amount;
                resultGetItems.Remove(data.item);
                resultGetItems.Add(data.item, dataAmount);
            }
            else
            {
                resultGetItems.Add(data.item, data.amount);
            }
        });

        PlayDataMgr.Instance.delItemsList.ForEach(data =>
        {
            int dataAmount = 0;
            if (resultGetItems.TryGetValue(data.item, out dataAmount))
            {
                resultGetItems.Remove(data.item);
                dataAmount -= data.amount;
                if (dataAmount > 0)
                {
                    resultGetItems.Add(data.item, dataAmount);
                }
            }
        });

        // mapItemUI is activated only when at least one item remains; otherwise it keeps its
        // current state.
        if (resultGetItems.Count > 0)
        {
            foreach (KeyValuePair<int, int> item in resultGetItems)
            {
                ItemObjViewController objViewController = ItemObjViewController.CreateUI(myItemGrid.gameObject);
                objViewController.SetItemID(item.Key);
                objViewController.SetItemNumber(item.Value);
            }
            myItemGrid.repositionNow = true;
            myItemScrollView.ResetPosition();

            mapItemUI.SetActive(true);
			
			if(win)
			{
				mapItemUI.transform.localScale = Vector3.zero;
				
				TweenParms newTweenParm = new TweenParms()
					.Prop("localScale", Vector3.one)
					.Ease(EaseType.EaseOutElastic);
				
				newTweenParm.OnStart(ShowFxEffect, EffectManager.fxOverStar02EffectName, mapItemUI, 3.0f, ItemGetClip);
				
				itemsSeq.Append(HOTween.To(mapItemUI.transform, 0.5f, newTweenParm));
			}
        }
		
		// Appended after any map item tween, so the OK button appears as the last step even when
		// no map items remain.
		if(win)
		{
			itemsSeq.AppendCallback(
                delegate() { 
                    winOKBtn.SetActive(true);
                }
            );
		}
    }

    /// <summary>
    /// Stores the level values before the board is built, because ShowWinUI reads them while
    /// building upperSeq.
    /// </summary>
    public void ShowWin(uint oldLV, uint newLV, uint oldSP, uint newSP)
    {
        m_OldLV = oldLV;
        m_NewLV = newLV;
        m_OldSP = oldSP;
        m_NewSP = newSP;
        ShowCurrentBoard(true, "UI_BASE_VICTORY");
    }

    public void ShowLose()
    {
        ShowCurrentBoard(false, "UI_BASE_lose");
    }

    /// <summary>
    /// Tweens boardBase to the origin to show it, or up to y 1178 to hide it, over 0.5 s. Showing
    /// activates this object first, plays the win or lose sound at the tween start and passes the
    /// win flag to OnShowMoveCompleted. Hiding deactivates this object when the tween completes.
    /// </summary>
    private void ShowBoard(bool show, bool win = false)
    {
        TweenParms newTweenParm = new TweenParms();
        if (show)
        {
            gameObject.SetActive(true);
            newTweenParm.Ease(EaseType.EaseOutBack).Prop("localPosition", Vector3.zero).OnStart(() => { if (win) App.playSound(WinSoundClip); else App.playSound(LoseSoundClip); }).OnComplete(OnShowMoveCompleted, win);
        }
        else
        {
            newTweenParm.Ease(EaseType.EaseOutBack).Prop("localPosition", new Vector3(0.0f, 1178.0f, 0.0f)).OnComplete(OnHideMoveCompleted);
        }
        HOTween.To(boardBase.transform, 0.5f, newTweenParm);
    }

    /// <summary>
    /// Spawns the reward effect on a win and clears the skip flag. It then appends a callback to
    /// upperSeq that starts cardsSeq, plays upperSeq and enables the full-screen skip collider.
    /// </summary>
    private void OnShowMoveCompleted(TweenEvent tweenEvent)
    {
        bool showWin = (bool)((object[])tweenEvent.parms)[0];
        if (showWin)
        {
            EffectManager.CreateEffect(EffectManager.fxReward01EffectName, boardBase);
        }
        isClickSkip = false;
        if (upperSeq != null)
        {
            upperSeq.AppendCallback(delegate() {
                cardsSeq.Play();
            });
            upperSeq.Play();
            UIEventListener.Get(allScreenBoxCollider).onClick = OnAllScreenBoxColliderClicked;
        }
    }

    /// <summary>
    /// The handler clears itself, so only one skip is taken. It completes upperSeq, but completes
    /// cardsSeq only when no slot needs the card animation, so the pausing card animations are not
    /// skipped. Each counter is then stopped.
    /// </summary>
    void OnAllScreenBoxColliderClicked(GameObject obj)
    {
        isClickSkip = true;
        UIEventListener.Get(allScreenBoxCollider).onClick = null;
        upperSeq.Complete();

        bool haveNewCard = false;
        for (int i = 0; i < getNewPartnerEffect.Length; ++i)
        {
            if (getNewPartnerEffect[i])
            {
                haveNewCard = true;
                break;
            }
        }
        if (!haveNewCard)
        {
            cardsSeq.Complete();
        }

        getMoneyLabel.StopCounting();
        getPlayerExpLabel.StopCounting();
        getPartnerExpLabel.StopCounting();
    }


    private void OnHideMoveCompleted()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides boardBase, while this object stays active to parent the next pages. It shows the
    /// level-up cards page first when any cards leveled up, and otherwise goes straight to the
    /// invite or finish step.
    /// </summary>
    void OnWinOKClicked(GameObject obj)
    {
        App.playSound(OKSoundClip);

        boardBase.SetActive(false);

        if (PlayDataMgr.Instance.levelUpCardList.Count > 0)
        {
            ShowLevelUpCardsUI();
        }
        else
        {
            ShowFriendInviteUIOrFinishStage();
        }
    }

    /// <summary>
    /// When the level-up page's OK fires, the flow continues to the invite or finish step.
    /// </summary>
    private void ShowLevelUpCardsUI()
    {
        var page = LevelUpCardUI.CreateUI(gameObject);
        page.LoadAllLevelUpCardInfos();
        page.OnOKEvent += ShowFriendInviteUIOrFinishStage;
    }

    private void ShowFriendInviteUIOrFinishStage()
    {
        // A player whose newbie value is below ENTER_STAGE finishes the stage with no invite
        // offer.
        if (DataStore.player.newbie < (int)DataStore.NewbieMask.ENTER_STAGE)
        {
            FinishStage();
            return;
        }

        MercenaryData mercenaryData = PlayDataMgr.Instance.GetCurrentMercenaryData();
        PlayerInfo playerInfo = DataStore.player;
        // The invite is offered only when a mercenary exists, it is not a friend-kind mercenary,
        // the friend list has room and no invite was already sent this stage.
        if (mercenaryData != null && mercenaryData.kind != MercenaryData.eMercenaryKind.MK_FRIEND && playerInfo.FriendDatas.Count < playerInfo.MaxFriendNum && !CheckHadInvitedFriend())
        {
            ShowFriendInviteUI();
        }
        else
        {
            FinishStage();
        }
    }

    bool CheckHadInvitedFriend()
    {
        // Returns false when there is no enter-stage data.
        EnterStageData enterData = PlayDataMgr.Instance.getEnterStageData();
        if (enterData == null)
        {
            return false;
        }
        else
        {
            return enterData.hadInvitedAllay;
        }
    }

    private void ShowFriendInviteUI()
    {
        FriendInviteUI fInvite = FriendInviteUI.CreateShowData(gameObject);
        fInvite.SetData(PlayDataMgr.Instance.GetCurrentMercenaryData(), PlayDataMgr.Instance.GetMercenaryRoleData());
        fInvite.OnAbort += FinishStage;
        fInvite.OnInvite += OnInviteFriend;
    }

    void OnInviteFriend(MercenaryData data)
    {
        // Each outcome other than ERR_HANDLED shows a message whose close calls FinishStage. On
        // ERR_HANDLED nothing here finishes the stage.
        ServerProxy.inviteFriend(data.accountID, (Result result, eFRIEND resultReason) =>
        {
            if (result == Result.SUCCESS)
            {
                SimpleMsgBox.ShowMsg(GlobalString.Msg_HadSentInvite, () => FinishStage());
            }
            else if (result != Result.ERR_HANDLED)
            {
                switch (resultReason)
                {
                    case eFRIEND.SELF_FRIEND_FULL:
                        SimpleMsgBox.ShowMsg(GlobalString.Msg_PlayerFriendListIsFull, () => FinishStage());
                        break;

                    case eFRIEND.TARGET_FRIEND_FULL:
                        SimpleMsgBox.ShowMsg(GlobalString.Msg_AllyFriendListIsFull, () => FinishStage());
                        break;

                    case eFRIEND.INVITATION_DUPLICATE:
                        SimpleMsgBox.ShowMsg(GlobalString.Msg_Duplivate_Invitation, () => FinishStage());
                        break;

                    default:
                        SimpleMsgBox.ShowMsg(GlobalString.Msg_InviteFailed, () => FinishStage());
                        break;
                }
            }
        });
    }

    private void AbortStage()
    {
        // Passed to GiveUpStage as its completion callback.
        PlayDataMgr.Instance.FinishStage(null);
    }

    private void FinishStage()
    {
        // Plays the stage end story first when stories are enabled and EndStory is positive, then
        // finishes; otherwise it finishes at once.
        Action onFinish = () => PlayDataMgr.Instance.FinishStage(null);

        if (MapPlayCommonDefine.StaticDatas.playStory && MapPlayCommonDefine.StaticDatas.questStageData.EndStory > 0)
        {
            StoryView.PlayStory(MapPlayCommonDefine.StaticDatas.questStageData.EndStory, onFinish);
        }
        else
        {
            onFinish.Invoke();
        }
    }

    void OnLoseCancelClicked(GameObject obj)
    {
        App.playSound(CloseSoundClip);
        DoLoseCancel();
    }

    int GetRebornMoney()
    {
        // For example, a BuyRebornTimes of 2 looks up recover row 3.
        int nextRebornTimes = DataStore.player.BuyRebornTimes + 1;  // BuyRebornTimes is Start with 0,but in DB,it is always start with 1.
        RecoverData rebornData = DataStore.GetRecoverData(nextRebornTimes); // get New Reborn Times
        // When no row exists for that count, the cost comes from the max row.
        if(rebornData == null)
        {
            rebornData = DataStore.GetRecoverDataMax(); //超出數量上限,給最大值
        }

        return rebornData.Reborn;
    }

    /// <summary>
    /// The cost is recomputed at click time. With enough store coin, RebornAll runs. On success it
    /// shows the cost message and destroys this board without waiting for the message; the
    /// message's OK restores the AI button, the stored play speed and the choose-role state.
    /// Without enough coin, an OK/Cancel box whose OK opens the coin page is shown.
    /// </summary>
    void OnLoseRebornClicked(GameObject obj)
    {
        int rebornMoney = GetRebornMoney();  // get New Reborn's Money
        PlayerInfo player = DataStore.player;
        if (player.StoreCoin >= rebornMoney)
        {
            App.playSound(RebornSoundClip);
            RebornAll(
                delegate()
                {
                    SimpleMsgBox.ShowMsg(string.Format(GlobalString.Msg_ConsumeCoinToReborn, rebornMoney, GlobalString.StoreCoin),
                    delegate()
                    {
                        if (myBattleController.m_IsRunningPlayerAI)
                        {
                            myBattleController.battleUIController.EnableAIBtn(true);
                        }

                        Time.timeScale = PlayDataMgr.Instance.CurrentPlaySpeed;

                        //因為重生會讓人物站起來 需要回到選人物階段 才能再出發
                        myBattleController.ChangeState(BattlePlayCommonDefine.eBattleState.BS_CHOOSE_ACTIVE_ROLE);   //回到選角色階段
                    });
                    GameObject.Destroy(gameObject);                                         //重生結束 就關閉本視窗
                });
        }
        else
        {
            App.playSound(ErrorSoundClip);
            SimpleMsgBox.ShowMsg(GlobalString.Msg_NotEnoughMoney, GoToBuyCoinPage, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, "", "");
        }
    }
	
	//点击了boss攻略按钮
	void OnBossStrategy(GameObject g)
    {
		// Opens only when the strategy view is not already active. The board is hidden while it is
		// open, and the OnClose handler shows the board again.
		if(!bossStrategyUI.gameObject.activeInHierarchy)
		{
			boardBase.SetActive(false);
			bossStrategyUI.SetData(MapPlayCommonDefine.StaticDatas.questStageData.ID);
			bossStrategyUI.gameObject.SetActive(true);
			
			bossStrategyUI.OnClose += delegate() {
				bossStrategyUI.gameObject.SetActive(false);
				boardBase.SetActive(true);
			};
		}
    }

    void DoLoseCancel()
    {
        PlayDataMgr.Instance.GiveUpStage(AbortStage);
    }
	
	/// <summary>
	/// Goes to buy coin page.
	/// </summary>
    void GoToBuyCoinPage()
    {
		gameObject.SetActive(false);	// hide current page (RankingBoard UI)
		StoreView.CreateChargePage(true, true, true);
		StoreView.Instance.OnClose += OnCloseChargePage;	// close callback:show current page( RankingBoard UI)
        
    }
	
	/// <summary>
	/// 關閉回到顯示物品Page
	/// Called when [close charge page]. Shows RankingBoard UI
	/// </summary>
	void OnCloseChargePage()
	{
		StoreView.Instance.OnClose -= OnCloseChargePage; // stop event
		// The handler destroys the store view itself before showing the board again.
		GameObject.Destroy(StoreView.Instance.gameObject);
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Reborns all.
	/// </summary>
	/// <param name='onRebornFinish'>
	/// On reborn finish.
	/// </param>
    private void RebornAll(Action onRebornFinish)
    {
        // Roles are revived, and the board slides out, only when the server reports success and
        // the battle controller exists. A success with no battle controller falls to the else
        // branch and shows the failure message, as does any result other than ERR_HANDLED.
        ServerProxy.rebornAll((Result result) =>
        {
            if (result == Result.SUCCESS && myBattleController != null)
            {
                myBattleController.RebornAllRoles(true);
                ShowBoard(false);

                if (onRebornFinish != null)
                {
                    onRebornFinish();
                }
            }
            else if (result != Result.ERR_HANDLED)
            {
                SimpleMsgBox.ShowMsg(GlobalString.MsgRebornFailed);
            }
        });
    }
    /// <summary>
    /// These handlers are attached only to slots that hold an item, so indexes 0 and 1 exist when
    /// they fire.
    /// </summary>
    void OnGetItem1Click(GameObject g)
    {
        List<ItemGroup> items = PlayDataMgr.Instance.getEnterStageData().RewardItems;
        ItemHintView.CreateShowDataByID(items[0].ID, 1);
    }

    void OnGetItem2Click(GameObject g)
    {
        List<ItemGroup> items = PlayDataMgr.Instance.getEnterStageData().RewardItems;
        ItemHintView.CreateShowDataByID(items[1].ID, 1);
    }

    /// <summary>
    /// Looks up the gotten partner for this slot and shows the card hint for its ID. The handler is
    /// attached only when the slot holds a partner.
    /// </summary>
    void OnGetPartner1Click(GameObject g)
    {
        CardData cardData = DataStore.GetCardData(PlayDataMgr.Instance.gotPartnerIDs[0]);
        CardDataController.ShowCardHintByID(cardData.ID, 0, 1);
    }

    void OnGetPartner2Click(GameObject g)
    {
        CardData cardData = DataStore.GetCardData(PlayDataMgr.Instance.gotPartnerIDs[1]);
        CardDataController.ShowCardHintByID(cardData.ID, 0, 1);
    }

    void OnGetPartner3Click(GameObject g)
    {
        CardData cardData = DataStore.GetCardData(PlayDataMgr.Instance.gotPartnerIDs[2]);
        CardDataController.ShowCardHintByID(cardData.ID, 0, 1);
    }
}
