/*
 * Runs the card refine screen for one target card, identified by a serial number. It keeps the
 * chosen material serial and the refine cost, pulls both from the repository and pushes them to
 * the view. Init loads the backgrounds, then defers the data load and the newbie step over the
 * next two frames. OnRefine checks the material and the coins before SendRefineOK sends the
 * request and plays the before/after animation. OnRefineSp opens the special refine flow, whose
 * callback RefineSpAct checks coins and props and then sends its own request through the
 * repository.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;


public class CardRefinePresenter
{
    private ICardRepository repository;
    private ICardRefineView view;

    /// <summary>
    /// Both serials use -1 to mean none; OnRefine checks each one against -1 before acting.
    /// </summary>
    private int mSerial = -1;
    private int mMaterialSerial = -1;
    /// <summary>
    /// Set only by SetData, so OnRefine's coin check uses the cost from the last SetData call.
    /// </summary>
    private int mCost;
    List<CardInfo> mMaterialList = new List<CardInfo>();

    /// <summary>
    /// Uses the concrete CardRepository; the other constructor accepts any ICardRepository.
    /// </summary>
    public CardRefinePresenter(ICardRefineView view, int serial) : this(view, new CardRepository(), serial)
    {
    }

    public CardRefinePresenter(ICardRefineView view, ICardRepository repository, int serial)
    {
        this.view = view;
        this.repository = repository;
        this.mSerial = serial;
    }

    /// <summary>
    /// Steps the wait enumerator by hand and yields each value, so the outer coroutine waits on the
    /// inner one; the extra yield null waits one more frame before the view is touched.
    /// </summary>
    public IEnumerator Init()
    {
        CallbackGroup group = new CallbackGroup();
        group.add<string, Texture2D>(AssetLoader.loadUiBackground, "UI_bg_player", t => t);
        group.add<string, Texture2D>(AssetLoader.loadUiBackground, "BG_for_UI", t => t);
        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
            yield return wait.Current;
        yield return null;
        view.SetTitle(GlobalString.Title_CardRefine);
        view.ChangeBackground("UI_bg_player");

        // SetData runs one frame later and SetNewbie a frame after that, so the newbie step sees
        // data that has already been pushed.
        App.runAtNextFrame(() =>
        {
            SetData();
            App.runAtNextFrame(() => view.SetNewbie());
        });
    }

    public void OnShow()
    {
        SetData();
    }

    /// <summary>
    /// Keeps a chosen material if there is one; with none chosen, it takes the first entry of the
    /// repository's sorted list. For example, with mMaterialSerial -1 and candidates [42, 57], it
    /// picks 42. An empty list clears the selection.
    /// </summary>
    public void SetData()
    {
        mMaterialList = repository.GetRefineMaterial(mSerial, mMaterialSerial);

        if (mMaterialList.Count > 0)
        {
            if (mMaterialSerial == -1)
                mMaterialSerial = mMaterialList[0].Serial;
            view.SetMaterialEnable(true);
        }
        else
        {
            mMaterialSerial = -1;
            view.SetMaterialEnable(false);
        }

        // If the target card is missing, the cost and the view data are not updated, but material
        // enabling has already been applied.
        CardInfo info = DataStore.player.GetCardInfo(mSerial);
        if (info == null)
            return;

        mCost = repository.GetRefineCost(info);
        view.SetData(info, mMaterialSerial);
    }

    void GoToExchangeMoney()
    {
        MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
    }

    /// <summary>
    /// Checks in order: no target card returns silently, no material explains why, too few coins
    /// offers the exchange page, and otherwise the refine is confirmed or sent.
    /// </summary>
    public void OnRefine()
    {
        if (mSerial == -1)
            return;

        if (mMaterialSerial == -1)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CardInfo info = DataStore.player.GetCardInfo(mSerial);
            // GetRefineMaterial excludes team members, so a same-ID copy held in the team (other
            // than the target itself) gets its own message; team entries of zero or less are
            // skipped.
            for (int i = 0; i < DataStore.player.Team.Length; i++)
            {
                if (DataStore.player.Team[i] <= 0)
                    continue;
                CardInfo card = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
                if (card != null && card.ID == info.ID && mSerial != DataStore.player.Team[i])
                {
                    CentralMsg.ShowMsg(GlobalString.Text_CardRefineMaterialInTeam);
                    return;
                }
            }
            CentralMsg.ShowMsg(GlobalString.Text_NoMaterial);
            return;
        }

        if (DataStore.player.GameCoin < mCost)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            string jumpString = GlobalString.Button_JumpTo;
            // Picking OK runs GoToExchangeMoney, which switches to the coin exchange activity
            // page.
            SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney,
                GoToExchangeMoney, null,
                SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
                string.Empty, jumpString);
            return;
        }

        App.playSound(AudioBox.instance.Magic02Sound);
        {
            CardInfo info = DataStore.player.GetCardInfo(mMaterialSerial);
            // A material with RankValue above zero asks for confirmation, and SendRefineOK runs
            // only as its OK callback; otherwise the request goes out at once.
            if (info.RankValue > 0) {
                SimpleMsgBox.ShowMsg(GlobalString.Text_CheckCardRefineMaterialMsg,
                    SendRefineOK, null,
                    SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty, false);
            }
            else {
                SendRefineOK();
            }
        }

    }

    /// <summary>
    /// Returns 0 for null cards and non-team cards. If both cards are in the team with 1200 before
    /// and 1350 after, the popup shows 150.
    /// </summary>
    int GetBattlePower(CardInfo info)
    {
        if (info == null || !DataStore.player.IsTeamMember(info.Serial))
            return 0;
        return info.FightingPoint;
    }

    void SendRefineOK()
    {
        // The material, the target and the newbie flag are read before the request; the after-card
        // is read again inside the success callback.
        CardInfo Material = DataStore.player.GetCardInfo(mMaterialSerial);
        CardInfo BefInfo = DataStore.player.GetCardInfo(mSerial);
        bool isInNewbie = (DataStore.player.newbie == 16);

        ServerProxy.cardRefine(mSerial, mMaterialSerial, result =>
        {
            if (result == Result.SUCCEED)
            {
                CardInfo AfInfo = DataStore.player.GetCardInfo(mSerial);
                // Clears the selection so the next SetData picks a material again from the fresh
                // list.
                mMaterialSerial = -1;
                view.SetUIActive(false);
                CardRefineAniView.CreateShowData(new CardInfo[] { BefInfo, AfInfo }, Material, null,
                    () =>
                    {
                        // Runs as the animation's before-end action and shows the power change
                        // only while the target is still a team member.
                        if (DataStore.player.IsTeamMember(mSerial))
                            BattlePowerValueUI.ShowMsg(GetBattlePower(AfInfo) - GetBattlePower(BefInfo));
                    }, isInNewbie);
            }
        });

    }

    /// <summary>
    /// Passes the enable flag and RefineSpAct as the confirm action to the special refine popup.
    /// </summary>
    public void OnRefineSp()
    {
        view.PopView();
        RefineSp.CreateShowData(mSerial, true, CheckRefineSpEnable(mSerial), RefineSpAct, null); 
    }

    /// <summary>
    /// Each failed check plays the error sound and returns: missing card, too few coins for
    /// GetCardRefineCost(rank, 9), missing prop data, or too few props.
    /// </summary>
    void RefineSpAct(int serial)
    {
        CardInfo CurInfo = DataStore.player.GetCardInfo(serial);
        if (CurInfo == null)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        if (DataStore.player.GameCoin < DataStore.GetCardRefineCost(CurInfo.data.Rank, 9))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            string jumpString = GlobalString.Button_JumpTo;
            SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney,
                GoToExchangeMoney, null,
                SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
                string.Empty, jumpString);
            return;
        }

        CardRefinePropData Prop = DataStore.GetCardReinfeProp(CurInfo.data.RankUpItem);
        if (Prop == null)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        if (DataStore.CheckPropEnough(Prop) == false)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_NoMaterial);
            return;
        }

        App.playSound(AudioBox.instance.Magic01Sound);

        bool isInNewbie = (DataStore.player.newbie == 17);
        // The card's ID is saved before the request, because the success callback reads the card
        // after the change.
        int OldID = CurInfo.ID;

        repository.SetCardRefineServerProxy(serial, (cost) =>
        {
            int BefId = OldID;
            MarqueeView.AddMarqueeMySelf(MarqueeType.CardRankUp, 0, BefId);
            CardInfo newInfo = DataStore.player.GetCardInfo(serial);
            view.PopView();
            // The before and after cards go to the animation; EndRefineSpAniAct is its end action,
            // and the lambda shows the power change.
            CardRefineSpAniView.CreateShowData(new CardInfo[] { CurInfo.clone(), newInfo }, EndRefineSpAniAct,
                () =>
                {
                    if (DataStore.player.IsTeamMember(serial))
                        BattlePowerValueUI.ShowMsg(GetBattlePower(newInfo) - GetBattlePower(CurInfo));
                }, isInNewbie);
        });

    }

    /// <summary>
    /// Plays the rank-up story indexed by the card's data, then calls act when the story finishes;
    /// act may be null.
    /// </summary>
    void EndRefineSpAniAct(CardInfo cardinfo, System.Action act)
    {
        int StoryID = cardinfo.data.RankUpStoryIdx;
        StoryView.PlayStory(StoryID, () =>
        {
            if (act != null)
                act();
        }, false);
    }
    
    /// <summary>
    /// Makes the same card and prop checks as RefineSpAct, but without the coin check.
    /// </summary>
    bool CheckRefineSpEnable(int serial)
    {
        CardInfo CurInfo = DataStore.player.GetCardInfo(serial);
        if (CurInfo == null)
            return false;
        CardRefinePropData Prop = DataStore.GetCardReinfeProp(CurInfo.data.RankUpItem);
        if (Prop == null)
            return false;
        return DataStore.CheckPropEnough(Prop);
    }

    public void OnSelectMaterial()
    {
        view.SetUIActive(false);
        // A pick only stores the serial; closing the list pops the view.
        CardList.CreateShowData(repository.GetRefineMaterial(mSerial, mMaterialSerial), (int serial) =>
        {
            mMaterialSerial = serial;
        }, () =>
        {
            view.PopView();
        }, serial => false, GlobalString.SelectBtnChoose, GlobalString.SelectBtnChoose);
    }

    public void OnHint()
    {
        CardDataController.ShowCardHint(mSerial, null);
    }

}
