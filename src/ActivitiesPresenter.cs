/*
 * Builds and drives an activity panel made of one page per activity tab. Init queues the event
 * music, every tab background and the catalog background in a CallbackGroup and waits for them. It
 * then asks the view to create the pages, passing SetBelowChildObj as the per-page callback.
 * SetBelowChildObj picks a setter by the tab's Function code. Each setter fills labels from cached
 * textures and tables and wires button delegates that call repository Send_ methods; their success
 * callbacks re-run a matching RenewInfo method and the page's UpdateRemindAct. Every setter reads
 * textures with getCachedActivityBackground, so Init's loading must finish before any page is
 * built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Presenter for IActivitiesView; all server calls and player-progress queries go through the
/// repository, while static player and table data come from DataStore.
/// </summary>
public class ActivitiesPresenter
{
    /// <summary>
    /// View that creates pages and grid rows and then calls back into this presenter to configure
    /// each one.
    /// </summary>
    private IActivitiesView view;
    /// <summary>
    /// Source of activity state checks and of the Send_ requests; it is fixed at construction and
    /// exposed read-only through Repository.
    /// </summary>
    private IActivitiesRepository repository;

    /// <summary>
    /// Grid cell height for limited-sale rows; SetLimitSaleSubChild writes it to
    /// GridComp.cellHeight before the rows are created.
    /// </summary>
    private float GRID_SALE_HEIGHT = 283f;
    /// <summary>
    /// Grid cell height shared by every reward-list kind (accumulated days, charge, login, charge
    /// amount, consume) and written the same way.
    /// </summary>
    private float GRID_REWARD_HEIGHT = 233f;

    /// <summary>
    /// Convenience overload that chains to the two-argument constructor with a new
    /// ActivitiesRepository.
    /// </summary>
    public ActivitiesPresenter( IActivitiesView view) : this( view, new ActivitiesRepository())
    {}

    /// <summary>
    /// Takes any IActivitiesRepository, so a caller can supply a different implementation; neither
    /// argument is checked for null.
    /// </summary>
    public ActivitiesPresenter( IActivitiesView view, IActivitiesRepository repository )
    {
        this.view = view;
        this.repository = repository;
    }

    public IActivitiesRepository Repository
    {
        get { return repository; }
    }

    // 初始化Scrollview中的各個子元素
    public IEnumerator Init()
    {
        // The loading icon stays visible until every queued asset has reported back and the pages
        // are built at the end of this coroutine.
        LoadingTransition.ShowLoadingIcon(true);

        // Every load added to this group reports through a callback that returns a bool, and
        // waitGroupComplete waits on the whole group.
        CallbackGroup group = new CallbackGroup();

        // This list is used only to queue background loads; CreateChild later fetches the list
        // again from the repository.
        List<SaleEventTabData> activities = repository.GetActivitiesKindList();

        string bgmStr = "UI_Level_Events";
        // The music load is queued only when App.CheckMusic returns false for this name, so no
        // request is made in the other case.
        if (!App.CheckMusic(bgmStr))
        {
            group.add(AssetLoader.loadMusic, bgmStr, delegate (AudioClip clip)
            {
                if (null != clip)
                {
                    App.playMusic(clip);
                }
                // Returns whether a clip arrived; this is the same bool-per-load result the
                // texture callbacks give below.
                return (null != clip);
            });
        }

        activities.ForEach(data =>
        {
            // One background load per tab, keyed by data.BG. (bool)t uses UnityEngine.Object's
            // implicit conversion, which is false for a null or destroyed texture.
            group.add(AssetLoader.loadActivityBackground, data.BG, (Texture2D t) => (bool)t);
        });

        // Loaded here because SetInviteCodeChild reads it with getCachedUiBackground and never
        // loads it itself.
        group.add(AssetLoader.loadUiBackground, "catalog_BG", (Texture2D t) => (bool)t);

        // The inner enumerator is stepped by hand and each value it yields is forwarded, so the
        // caller's coroutine waits exactly as long as the group takes.
        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }

        // By now the textures are cached. The view creates one page per tab and calls
        // SetBelowChildObj for each, with that page's GameObject and ActivitiesBelowData.
        view.CreateChild(repository.GetActivitiesKindList(), SetBelowChildObj);
        // Runs after all pages exist, so the view can center on one of them.
        view.SetCenterOnChild();
        LoadingTransition.ShowLoadingIcon(false);
    }

    // 初始化單一功能活動內容
    public void SetBelowChildObj(SaleEventTabData data, GameObject obj, ActivitiesBelowData belowData)
    {
        // Function is an int compared with eActivityFunction values. Unknown codes hit default and
        // leave the page untouched, with no delegates wired.
        switch (data.Function)
        {
            case (int)eActivityFunction.ACT_MonthCard:
                ActivitiesMonthCardObj monthCardObj = obj.GetComponent<ActivitiesMonthCardObj>();
                // Only the reminder refresh action is passed on; month cards do not use the page's
                // scroll view or timer.
                SetMonthCardChild(data, monthCardObj, belowData.UpdateRemindAct);
                break;
            case (int)eActivityFunction.ACT_GameCoin:
                ActivitiesExchangeObj exchangeObj = obj.GetComponent<ActivitiesExchangeObj>();
                SetExchangeChild(data, exchangeObj, belowData.UpdateRemindAct);
                break;
            case (int)eActivityFunction.ACT_Invite:
                ActivitiesInviteCodeObj inviteChild = obj.GetComponent<ActivitiesInviteCodeObj>();
                // Drags on the invite page are forwarded to the outer page scroll view, so swiping
                // its content still moves between pages.
                inviteChild.DragScrollViewComp.scrollView = belowData.BelowScrollViewComp;
                // Added with +=, so each page adds its own handler to pageSelectAct; selecting a
                // page resets this page's inner list to its start.
                belowData.pageSelectAct += delegate ()
                {
                    inviteChild.ScrollViewComp.ResetPosition();
                };
                SetInviteCodeChild(data, inviteChild, belowData.UpdateRemindAct);
                break;
            case (int)eActivityFunction.ACT_LimitSale:
            case (int)eActivityFunction.ACT_AccuDaysCharge:
            case (int)eActivityFunction.ACT_AccuCharge:
            case (int)eActivityFunction.ACT_AccuLogin:
            case (int)eActivityFunction.ACT_ChargeAmount:
            case (int)eActivityFunction.ACT_Consume:
                // These six kinds share the ActivitiesListObj layout and differ only in the rows
                // CreateListSubChild builds.
                ActivitiesListObj listChild = obj.GetComponent<ActivitiesListObj>();
                listChild.DragScrollViewComp.scrollView = belowData.BelowScrollViewComp;
                belowData.pageSelectAct += delegate ()
                {
                    listChild.ScrollViewComp.ResetPosition();
                };
                // The filter starts hidden; the countdown in SetListChild turns it on once the
                // activity's end time has passed.
                listChild.BgFilterObj.SetActive(false);
                // The filter overlay also forwards drags to the outer scroll view, so a page that
                // has ended can still be swiped past.
                listChild.BgFilterDragComp.scrollView = belowData.BelowScrollViewComp;
                // Receives the whole belowData because SetListChild needs its act delegate for the
                // countdown as well as UpdateRemindAct.
                SetListChild(data, listChild, belowData);
                break;
            case (int)eActivityFunction.ACT_AddEngery:
                ActivitiesAddEnergyObj eneObj = obj.GetComponent<ActivitiesAddEnergyObj>();
                SetAddEnergyChild(data, eneObj, belowData.UpdateRemindAct);
                break;
            case (int)eActivityFunction.ACT_GiftCode:
                ActivitiesGiftCodeObj giftCodeObj = obj.GetComponent<ActivitiesGiftCodeObj>();
                SetGiftCodeChild(data, giftCodeObj, belowData.UpdateRemindAct);
                break;
            default:
                break;
        }
    }

    #region monthCard
    // 設置月卡子元素
    private void SetMonthCardChild(SaleEventTabData data, ActivitiesMonthCardObj child, System.Action UpdateRemindAct)
    {
        // Static part of the month card page: title, cached background and the two daily amounts
        // from the constants table. The per-card state is set by the two dynamic-info methods.
        child.TitleLbl.text = data.Name;
        child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);

        child.DailyGetNumLbl1.text = DataStore.GetConstantTabData((int)eConst.Const240).ToString();
        child.DailyGetNumLbl2.text = DataStore.GetConstantTabData((int)eConst.Const241).ToString();

        // Both cards are set independently from the player's SmallMonthCardInfo and
        // HugeMonthCardInfo, and each re-runs only itself after a purchase.
        SetSmallMonthCardDynamicInfo(child, UpdateRemindAct);
        SetHugeMonthCardDynamicInfo(child, UpdateRemindAct);

        // The detail buttons are wired with +=, so each call to this method adds one more handler.
        child.DetailBtnAct1 += delegate ()
        {
            view.DoOpenDetailIntro(GlobalString.Text_MonthDetailIntro1);
        };

        child.DetailBtnAct2 += delegate ()
        {
            view.DoOpenDetailIntro(GlobalString.Text_MonthDetailIntro2);
        };
    }

    // 設置月卡動態資料(小月)
    private void SetSmallMonthCardDynamicInfo(ActivitiesMonthCardObj child, System.Action UpdateRemindAct)
    {
        // GetMonthCardState returns a byte compared with eMonthCardState. A state outside the
        // three cases leaves button 1's labels and action as they were.
        switch (repository.GetMonthCardState(DataStore.player.SmallMonthCardInfo))
        {
            case (byte)eMonthCardState.Enabel:
                child.BuyBtn1Comp.isEnabled = true;
                child.BuyCostLbl1.text = string.Empty;
                child.ReminderDays1.text = string.Empty;
                // Assigned with =, so re-running this method after a purchase replaces the buy
                // action instead of stacking it.
                child.BuyCostAct1 = delegate ()
                {
                    // The refresh runs only in the success callback. It calls this method again so
                    // the card moves to its next state from the updated player info, then
                    // refreshes reminders.
                    repository.Send_BuyMonthCard(eMonthCardKind.MC_SMALL, delegate ()
                    {
                        SetSmallMonthCardDynamicInfo(child, UpdateRemindAct);
                        if (UpdateRemindAct != null)
                        {
                            UpdateRemindAct();
                        }
                    });
                };
                break;
            case (byte)eMonthCardState.HasEffect:
                child.BuyBtn1Comp.isEnabled = true;
                child.BuyCostLbl1.text = string.Empty;
                // Active card: the cost label is blanked and the remaining-days count is formatted
                // into Text_RemainderOfDays. The empty delegate makes a click do nothing.
                child.ReminderDays1.text = string.Format(GlobalString.Text_RemainderOfDays, repository.GetMonthCardReminderDays(DataStore.player.SmallMonthCardInfo));
                child.BuyCostAct1 = delegate ()
                {
                };
                break;
            case (byte)eMonthCardState.GotReward:
                child.BuyBtn1Comp.isEnabled = true;
                // The reward is marked as taken: the bought text goes in the cost label, and
                // BuyCostAct1 is set to null instead of to an empty delegate.
                child.BuyCostLbl1.text = GlobalString.Text_MonthCardBought;
                child.ReminderDays1.text = string.Format(GlobalString.Text_RemainderOfDays, repository.GetMonthCardReminderDays(DataStore.player.SmallMonthCardInfo));
                child.BuyCostAct1 = null;
                break;
            default:
                break;
        }
    }

    // 設置月卡動態資料(大月)
    private void SetHugeMonthCardDynamicInfo(ActivitiesMonthCardObj child, System.Action UpdateRemindAct)
    {
        // Same state machine as SetSmallMonthCardDynamicInfo, but it reads HugeMonthCardInfo,
        // drives the suffix-2 widgets and buys MC_BIG.
        switch (repository.GetMonthCardState(DataStore.player.HugeMonthCardInfo))
        {
            case (byte)eMonthCardState.Enabel:
                child.BuyBtn2Comp.isEnabled = true;
                child.BuyCostLbl2.text = string.Empty;
                child.ReminderDays2.text = string.Empty;
                child.BuyCostAct2 = delegate ()
                {
                    repository.Send_BuyMonthCard(eMonthCardKind.MC_BIG, delegate ()
                    {
                        // Refreshes only the huge card, so the small card's widgets stay as they
                        // were.
                        SetHugeMonthCardDynamicInfo(child, UpdateRemindAct);
                        if (UpdateRemindAct != null)
                        {
                            UpdateRemindAct();
                        }
                    });
                };
                break;
            case (byte)eMonthCardState.HasEffect:
                child.BuyBtn2Comp.isEnabled = true;
                child.BuyCostLbl2.text = string.Empty;
                child.ReminderDays2.text = string.Format(GlobalString.Text_RemainderOfDays, repository.GetMonthCardReminderDays(DataStore.player.HugeMonthCardInfo));
                child.BuyCostAct2 = delegate ()
                {
                };
                break;
            case (byte)eMonthCardState.GotReward:
                child.BuyBtn2Comp.isEnabled = true;
                child.BuyCostLbl2.text = GlobalString.Text_MonthCardBought;
                child.ReminderDays2.text = string.Format(GlobalString.Text_RemainderOfDays, repository.GetMonthCardReminderDays(DataStore.player.HugeMonthCardInfo));
                child.BuyCostAct2 = null;
                break;
            default:
                break;
        }
    }
    #endregion monthCard

    /// <summary>
    /// Recomputes the exchange cost, the daily count and the button state. It runs once at setup
    /// and again after each successful exchange.
    /// </summary>
    private void SetExchangeRenewInfo( ActivitiesExchangeObj child )
    {
        int consumeStoreCoinNumber = repository.GetExchangeCoinNum();
        child.CostLbl.text = consumeStoreCoinNumber.ToString();

        int dailyExchangeNum = repository.GetMaxChargeDailyExchangeNum();
        // Remaining count = daily max minus today's used count. For example, max 5 and used 2
        // gives 3, shown as (3, 5) through Text_DailyExchangeNum.
        int remainExchangeNum = dailyExchangeNum - repository.GetChargeDailyExchangeNum();

        // The amount of game coin received is looked up by the player's current level, so it
        // follows level changes on each refresh.
        child.ExchangeNumLbl.text = DataStore.GetGameCoinExchangeNum(DataStore.player.Level).ToString();
        child.DailyExchangeInfoLbl.text = string.Format(GlobalString.Text_DailyExchangeNum, remainExchangeNum, dailyExchangeNum);

        // The button is enabled only while the remaining count is above zero; a used count above
        // the max gives a negative value, which also disables it.
        Util.enableButton(child.DailyExchangeBtnComp.gameObject, remainExchangeNum > 0);
    }

    // 設置單一活動子元素
    private void SetExchangeChild( SaleEventTabData data, ActivitiesExchangeObj child, System.Action UpdateRemindAct )
    {
        child.TitleLbl.text = data.Name;
        child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);

        // The UITexture is captured locally; the async load's callback checks it with Unity's null
        // test, so a page destroyed before the load finishes is skipped.
        UITexture texture = child.CharacterTexture;
        AssetLoader.loadCardTexture("Star1_09_v3", delegate (Texture2D p_texture)
            {
                if (texture)
                {
                    texture.mainTexture = p_texture;
                }
            });

        // The charge button exists only when DataStore.OpenVIP is set.
        if (DataStore.OpenVIP)
        {
            child.ChargeBtnObj.SetActive(true);
        }
        else
        {
            child.ChargeBtnObj.SetActive(false);
        }

        SetExchangeRenewInfo(child);

        // Opens the store's charge tab on top and hides this UI through the view. The handler is
        // added with +=.
        child.ChargeAct += delegate ()
        {
            StoreView.CreateChargePage(false, false, true);

            App.playSound(AudioBox.instance.Btn04Sound);

            StoreView.Create(false);
            StoreView.Instance.DoChargeTab();
            view.SetUIActive(false);
        };

        // The local StoreCoin is checked against the current cost before anything is sent; when it
        // is short, only the error sound and message play and no request goes out.
        child.ExchangeAct += delegate ()
        {
            int costStoreCoinNumber = repository.GetExchangeCoinNum();
            if (DataStore.player.StoreCoin < costStoreCoinNumber)
            {
                App.playSound(AudioBox.instance.Error01Sound);
                CentralMsg.ShowMsg(GlobalString.Text_GameCoinNotEnough);
                return;
            }
            App.playSound(AudioBox.instance.Buy01Sound);
            // Only a success callback is given, so on failure none of the steps below run and the
            // labels keep their old values.
            repository.Send_ExchangeCoin( delegate ()
            {
                // 以下本機敵對玩家在當天每日任務將兌換遊戲幣視為已完成步驟
                UpdateManager.instance.isUpdateEverydayMission = true;

                CentralMsg.ShowMsg(GlobalString.Text_SuccessExchange);
                // Refreshing here shows the new remaining count and disables the button once the
                // daily limit is reached.
                SetExchangeRenewInfo(child);
                // 刷新提醒GUI小刷新
                if (UpdateRemindAct != null)
                {
                    UpdateRemindAct();
                }
            });
        };
    }

    // 設置邀請碼子元素
    private void SetInviteCodeChild( SaleEventTabData data, ActivitiesInviteCodeObj child, System.Action UpdateReimindAct )
    {
        // The invite page needs the catalog background in its upper area, which Init loads
        // alongside the activity backgrounds.
        child.TitleLbl.text = data.Name;
        child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);

        child.UpperBgTexture.mainTexture = AssetLoader.getCachedUiBackground("catalog_BG");

        // The code-entry sub UI starts hidden. SetInviteCodeSubChild shows it when an enter-code
        // row is clicked before any code has been entered.
        child.SetSubUIActive(false);

        // My own code and the current invite count are read once here; they are not refreshed
        // after later requests in this file.
        child.InviteCodeLbl.text = repository.GetMyInviteCode();
        child.InviteInfoLbl.text = string.Format( GlobalString.Text_CurInviteNum, repository.GetInviteCodeNum());

        // A null or empty code returns without a request or message.
        child.CodeOkAct += delegate (string code)
        {
            if( string.IsNullOrEmpty(code)) return;

            // On success the entry UI is hidden and child.RenewAct runs. RenewAct is the
            // row-refresh set through SetRenewAct when the sub UI was opened.
            repository.Send_InputInviteCode( code, delegate () {
                CentralMsg.ShowMsg(GlobalString.Text_SuccessEnter);
                child.SetSubUIActive(false);
                child.RenewAct();
            });
        };

        child.CodeCancelAct += delegate ()
        {
            child.SetSubUIActive(false);
        };

        // The reward rows come from repository.GetInviteDataList and are built after the page's
        // own handlers are wired.
        SetInviteCodeSubChild(repository.GetInviteDataList(), child, UpdateReimindAct);
    }

    // 設置限時特惠子元素
    private void SetListChild( SaleEventTabData data, ActivitiesListObj child, ActivitiesBelowData belowData)
    {
        child.TitleLbl.text = data.Name;
        child.IntroLbl.text = data.Text;
        child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);

        // An EndTime of 0 marks an endless activity that gets a fixed label; any other value adds
        // a countdown handler to belowData.act.
        if (0 != data.EndTime)
        {
            // The handler reads its time window from the saleData argument it is called with, not
            // from the captured data, and uses DataStore.serverTime as now.
            belowData.act += delegate (SaleEventTabData saleData)
            {
                if (DataStore.serverTime >= saleData.StartTime)
                {
                    DateTime dt = Util.longToDateTime(DataStore.serverTime);
                    // Remaining = end time minus server time. For example, 1 day 2 h 3 min 4 s
                    // left gives Days=1, Hours=2, Minutes=3, Seconds=4 for Text_TimeCounter.
                    TimeSpan ts = saleData.GetEndTime().Subtract(dt);
                    // At or past the end the page freezes: time-up text, list reset to its start,
                    // filter shown.
                    if (ts.TotalSeconds <= 0)
                    {
                        child.TimeLbl.text = GlobalString.Text_ActivityIsTimeUp;
                        child.ScrollViewComp.ResetPosition();
                        child.BgFilterObj.SetActive(true);
                        // Setting belowData.act to null removes every handler on that delegate,
                        // not only this one, so the countdown stops being called after expiry.
                        belowData.act = null;
                        return;
                    }
                    child.TimeLbl.text = string.Format(GlobalString.Text_TimeCounter, ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
                }
                else
                {
                    // Before StartTime the page shows the not-open text and keeps waiting for the
                    // next call.
                    child.TimeLbl.text = GlobalString.Text_ActivityNotOpen;
                }
            };
        }
        else
        {
            child.TimeLbl.text = GlobalString.Text_ActivityEndless;
        }

        // The rows are built whether or not the activity has ended; the filter shown at expiry is
        // what covers them.
        CreateListSubChild(data, child, belowData.UpdateRemindAct);
    }

    private void SetAddEnergyChild(SaleEventTabData data, ActivitiesAddEnergyObj child, System.Action UpdateRemindAct)
    {
        // The OK button is disabled when LastGotChickenTime falls on the current server date, so
        // it can be claimed once per server day.
        System.Action ResetUI = delegate ()
        {
            if (Util.equalServerDate(DataStore.player.LastGotChickenTime) == true)
            {
                Util.enableButton(child.OKBtn, false);
            }
            else
            {
                Util.enableButton(child.OKBtn, true);
            }
        };

        // The character texture loads asynchronously; unlike the exchange page, the callback
        // writes to the texture without checking it.
        AssetLoader.loadCardTexture("Role_03_v3", delegate (Texture2D texture)
            {
                child.CharacterTexture.mainTexture = texture;
            });

        // Sets the button state before any click, from the player data as it is now.
        ResetUI();
        child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);
        // The explanation text is formatted with constant Const257 from the constants table.
        child.ExplainLbl.text = string.Format(GlobalString.Text_ExplainAddEnergy, DataStore.GetConstantTabData((int)eConst.Const257));

        child.OnOKBtnClick += delegate ()
        {
            App.playSound(AudioBox.instance.Sure01Sound);
            // Only Result.SUCCEEDED refreshes the button and notifies player listeners; any other
            // result leaves the UI unchanged.
            ServerProxy.eatChicken(delegate (Result result)
                {
                    if (result == Result.SUCCEEDED)
                    {
                        ResetUI();
                        // Notifies player listeners after the button has been disabled for today.
                        DataStore.player.notifyChanged();
                        //刷新提醒GUI小刷新
                        if (UpdateRemindAct != null)
                        {
                            UpdateRemindAct();
                        }
                    }
                });
        };
    }

    private void SetGiftCodeChild(SaleEventTabData data, ActivitiesGiftCodeObj child, System.Action UpdateRemindAct)
    {
        // The character art is loaded asynchronously, and the callback writes to the texture
        // without a null check.
        AssetLoader.loadCardTexture("Star3_36_v1", delegate (Texture2D texture)
            {
                child.CharacterTexture.mainTexture = texture;
            });

        child.TitleLbl.text = data.Name;
        child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);

        // Added with +=. An empty code string sends nothing and shows no message.
        child.CodeSubmitAct += delegate ()
        {
            if (child.GiftCode.value.Length > 0)
            {
                // A clone of the card book is taken before the request, so the animation panel
                // gets the collection as it was before the rewards were added.
                Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

                ServerProxy.getGiftCodePresents(data.EventIdx, child.GiftCode.value, delegate (Result result, object res)
                {
                    if(Result.SUCCEEDED == result)
                    {
                        // On success the result is read as a dictionary. When "GotItems" is
                        // missing, the reward panel is skipped, but player listeners and the done
                        // message still run.
                        Dictionary<String, object> resultDict = res as Dictionary<String, object>;
                        object gotItems;
                        if(resultDict.TryGetValue("GotItems", out gotItems))
                        {
                            // The raw list is converted to ItemGroup entries; the same list feeds
                            // the card animation and then RewardHintUI once the animation's
                            // callback fires.
                            List<ItemGroup> rewardList = Util.toList<ItemGroup>(gotItems as List<object>);
                            GetCardAniPanel.Create(rewardList, checkCardRewardAniData, () => RewardHintUI.CreateShowData(rewardList));
                        }
                        DataStore.player.notifyChanged();
                        CentralMsg.ShowMsg(GlobalString.getString("Msg_GiftCodeDone"));
                    }
                    else if(Result.ERR_REQUEST_FAILED == result)
                    {
                        // On a failed request the error sound always plays, and the "reason"
                        // entry, if present, chooses the message.
                        Dictionary<String, object> dict = res as Dictionary<String, object>;
                        App.playSound(AudioBox.instance.Error01Sound);

                        object obj;
                        if(dict.TryGetValue("reason", out obj))
                        {
                            // Convert.ToInt32 accepts any boxed numeric type. Codes -1 to -5 each
                            // map to one message, and any other code shows no message.
                            switch(Convert.ToInt32(obj))
                            {
                                case -1:
                                    CentralMsg.ShowMsg(GlobalString.getString("Msg_HadGot"));
                                    break;
                                case -2:
                                    CentralMsg.ShowMsg(GlobalString.getString("Msg_WrongCode"));
                                    break;
                                case -3:
                                    CentralMsg.ShowMsg(GlobalString.getString("Msg_ExpireCode"));
                                    break;
                                case -4:
                                    CentralMsg.ShowMsg(GlobalString.Text_ActivityNotOpen);
                                    break;
                                case -5:
                                    CentralMsg.ShowMsg(GlobalString.getString("Msg_HadGotBySomeone"));
                                    break;
                            }
                        }
                    }
                });


            }
        };
    }

    // 設置單一限時特惠類型的子元素
    private void CreateListSubChild( SaleEventTabData data, ActivitiesListObj child, System.Action UpdateRemindAct )
    {
        // Fetches the table rows for this activity by EventIdx and builds the grid for the
        // matching kind. A null table returns without building rows, and unlisted Function values
        // do nothing.
        switch( data.Function )
        {
            case (int)eActivityFunction.ACT_LimitSale:
            {
                LimitedSaleSubData[] subData = DataStore.GetLimitedSaleTabData( data.EventIdx );
                if(subData == null) return;
                SetLimitSaleSubChild( data.EventIdx, subData, child, UpdateRemindAct );
            } break;
            case (int)eActivityFunction.ACT_AccuDaysCharge:
            {
                AccumulationDaysChargeSubData[] subData = DataStore.GetAccumulationDaysChargeTabData( data.EventIdx );
                if(subData == null) return;
                SetAccumulationDaysChargeSubChild( data.EventIdx, subData, child, UpdateRemindAct );
            } break;

            case (int)eActivityFunction.ACT_AccuCharge:
            {
                AccumulationChargeSubData[] subData = DataStore.GetAccumulationChargeTabData( data.EventIdx );
                if(subData == null) return;
                SetAccumulationChargeSubChild( data.EventIdx, subData, child, UpdateRemindAct );
            } break;
            case (int)eActivityFunction.ACT_AccuLogin:
            {
                AccumulationLoginSubData[] subData = DataStore.GetAccumulationLoginTabData( data.EventIdx );
                if(subData == null) return;
                SetAccumulationLoginSubChild( data.EventIdx, subData, child, UpdateRemindAct );
            } break;
            case (int)eActivityFunction.ACT_ChargeAmount:
            {
                ChargeAmountSubData[] subData = DataStore.GetChargeAmountTabData( data.EventIdx );
                if(subData == null) return;
                SetChargeAmountSubChild( data.EventIdx, subData, child, UpdateRemindAct );
            } break;
            case (int)eActivityFunction.ACT_Consume:
            {
                ConsumeSubData[] subData = DataStore.GetConsumeTabData( data.EventIdx );
                if(subData == null) return;
                SetConsumeSubChild( data.EventIdx, subData, child, UpdateRemindAct );
            } break;
        }
    }

    #region LimitedSale

    // 設置限時特惠動態資料
    private void SetLimitSaleRenewInfo( int eventIdx, LimitedSaleSubData data, ActivitiesSaleChildObj saleChild )
    {
        // Remaining = Quota minus what has been exchanged for this row. For example, Quota 3 with
        // 1 used gives 2. When CheckLimitedSaleResetQuota is true, the full Quota is shown
        // instead.
        int remainExchangeNum = data.Quota - repository.GetLimitedSaleExchangeNum( eventIdx, data.Num );
        if( repository.CheckLimitedSaleResetQuota(eventIdx, data.Num, data.Reset > 0) == true )
        {
            remainExchangeNum = data.Quota; // 跨月
        }
        // A positive count enables or disables the button depending on whether the player holds
        // enough of the price currency or item.
        if( remainExchangeNum > 0 )
        {
            // 還可兌換
            if( repository.CheckLimitedExchangeItemEnough( data ) == true )
            {
                // 道具數量足夠兌換
                saleChild.NumInfoLbl.color = Color.cyan;
                saleChild.NumInfoLbl.text = string.Format( GlobalString.Text_ReminderExchangeNum, remainExchangeNum);
                Util.enableButton(saleChild.BtnComp.gameObject, true);
                saleChild.TargetNumLbl.text = GetLimitSaleTargetNumStr( data, true );
            }
            else
            {
                // 道具數量不足
                saleChild.NumInfoLbl.color = Color.cyan;
                saleChild.NumInfoLbl.text = string.Format( GlobalString.Text_ReminderExchangeNum, remainExchangeNum );
                Util.enableButton(saleChild.BtnComp.gameObject, false );
                saleChild.TargetNumLbl.text = GetLimitSaleTargetNumStr( data, false );
                // With too little currency or item the button is disabled and its action is
                // cleared, and the price is drawn in the not-enough format.
                saleChild.BtnAct = null;
            }
        }
        else
        {
            saleChild.NumInfoLbl.color = Color.white;
            // When the quota is used up, the whole label is wrapped in one color tag and the
            // number in another; the price still uses the enough format.
            saleChild.NumInfoLbl.text = string.Format( "[00ffff]{0}[-]", string.Format( GlobalString.Text_ReminderExchangeNum, string.Format( "[ff0000]{0}[-]", remainExchangeNum )));
            Util.enableButton(saleChild.BtnComp.gameObject, false);
            saleChild.TargetNumLbl.text = GetLimitSaleTargetNumStr( data, true );
            saleChild.BtnAct = null;
        }
    }

    /// <summary>
    /// Builds the price text for a sale row. The enough flag only chooses the plain or color-tagged
    /// form.
    /// </summary>
    private string GetLimitSaleTargetNumStr( LimitedSaleSubData data, bool enough )
    {
        // CoinType values below RK_ITEM are currencies and show only the price; from RK_ITEM up
        // the player's own count is shown in front.
        if(data.CoinType < (int)eResourceKind.RK_ITEM)
        {
            if(enough)
            {
                return data.Price.ToString();
            }else
            {
                return string.Format( "[ff0000]{0}[-]", data.Price );
            }
        }

        int n = DataStore.player.GetItemNum(data.CoinType);
        if(enough)
        {
            // Example: the player owns 2 of the item and the price is 5, which gives "2/5"; the
            // not-enough form wraps the same text in a color tag.
            return string.Format("{0}/{1}", n, data.Price);
        }else
        {
            return string.Format("[ff0000]{0}/{1}[-]", n, data.Price);
        }
    }

    // 設置限時特惠類型的子元素
    private void SetLimitSaleSubChild( int eventIdx, LimitedSaleSubData[] subData, ActivitiesListObj child, System.Action UpdateRemindAct )
    {
        // Without a grid no rows are created and the page stays empty.
        if(child.GridComp == null) return;

        // The cell height must be set before rows are created so the grid lays them out at
        // sale-row spacing.
        child.GridComp.cellHeight = GRID_SALE_HEIGHT;
        child.DaysLbl.text = string.Empty;

        // The view creates one row per element of subData and runs this delegate for each with the
        // row's data and GameObject.
        view.CreateSaleSubChild<LimitedSaleSubData>( subData, child, delegate(LimitedSaleSubData data, GameObject obj)
        {
            ActivitiesSaleChildObj saleChild = obj.GetComponent<ActivitiesSaleChildObj>();
            // Each row is named after its Num, which is also its ID and is passed back to BtnAct
            // as the exchange key.
            obj.name = data.Num.ToString();
            saleChild.BgFrameSp.spriteName = "frame_thin";
            // Rows forward horizontal drags to the outer page view and vertical drags to this
            // page's list, so both scroll from inside a row.
            DragTwoWayScrollView dragScrollViewComp =obj.AddComponent<DragTwoWayScrollView>();
            dragScrollViewComp.horizontalScrollView = child.DragScrollViewComp.scrollView;
            dragScrollViewComp.verticalScrollView = child.ScrollViewComp;
            obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);

            saleChild.ID = data.Num;
            saleChild.NameLbl.text = data.Name;
            saleChild.BtnLbl.text = GlobalString.Button_Exchange;

            // The items being sold fill the row's icon slots; slots beyond the item count are
            // hidden.
            SetRewardIcons(data.SaleItem, saleChild.ResIconObj, saleChild.ResIconSp, saleChild.ResNumLbl, saleChild.ResNameLbl, saleChild.ResFrameSp);

            // Stays 0 when CoinType is neither one of the three currencies nor a known item; the
            // target icon hint is then shown for ID 0.
            int targetID = 0;
            // The three currencies use fixed prop icon IDs with their own name labels; any other
            // CoinType is looked up as an item and drawn with its frame.
            switch( (eResourceKind)data.CoinType )
            {
                case eResourceKind.RK_GOLD:
                {
                    targetID = 10011001;
                    ResourceMgr.SetIconTexture(
                        ResourceMgr.IconKind.IK_PROP, targetID, saleChild.TargetIconSp);
                    saleChild.TargetNameLbl.text = GlobalString.GameCoin;
                }break;
                case eResourceKind.RK_STONE:
                {
                    targetID = 10011101;
                    ResourceMgr.SetIconTexture(
                        ResourceMgr.IconKind.IK_PROP, targetID, saleChild.TargetIconSp);
                    saleChild.TargetNameLbl.text = GlobalString.StoreCoin;
                }break;
                case eResourceKind.RK_PIRATECOIN:
                {
                    targetID = 10011201;
                    ResourceMgr.SetIconTexture(
                        ResourceMgr.IconKind.IK_PROP, targetID, saleChild.TargetIconSp);
                    saleChild.TargetNameLbl.text = GlobalString.PirateCoin;
                }break;
                default:
                {
                    ItemData itemData = DataStore.GetItemData(data.CoinType);
                    if(itemData != ItemData.Null)
                    {
                        targetID = data.CoinType;
                        CardDataController.SetItemTextureWithFrame(itemData, saleChild.TargetIconSp, saleChild.TargetFrameSp, saleChild.TargetNameLbl);
                    }
                }break;
            }

            // Sets the row's starting count, color and button state before the click handlers are
            // attached.
            SetLimitSaleRenewInfo( eventIdx, data, saleChild );

            saleChild.TargetIconAct = delegate()
            {
                CardDataController.ShowItemHint( targetID, 1, 0, null );
            };

            saleChild.ResIconAct = delegate(int idx)
            {
                CardDataController.ShowItemHint( data.SaleItem[idx].ID, 1, 0, null );
            };

            // Assigned after SetLimitSaleRenewInfo, so this action is set even on rows where the
            // renew step cleared BtnAct.
            saleChild.BtnAct = delegate (int ID)
            {
                App.playSound(AudioBox.instance.Buy01Sound);

                // The card book is cloned before sending, as in the other reward flows, for the
                // reward animation.
                Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

                repository.Send_LimitedSaleExchange( eventIdx, ID, delegate ()
                {
                    ShowRewardHintUI(checkCardRewardAniData, data.SaleItem);

                    SetLimitSaleRenewInfo( eventIdx, data, saleChild );
                    //刷新提醒GUI小刷新
                    if (UpdateRemindAct != null)
                    {
                        UpdateRemindAct();
                    }

                    // One exchange can change the currency or items that other rows depend on, so
                    // every row is re-evaluated. This pairs children[i] with subData[i], so it
                    // relies on the grid's child order and count matching subData.
                    List<Transform> children = child.GridComp.GetChildList();
                    for( int i=0; i<children.Count; ++i )
                    {
                        ActivitiesSaleChildObj tmpSaleChild = children[i].GetComponent<ActivitiesSaleChildObj>();
                        SetLimitSaleRenewInfo( eventIdx, subData[i], tmpSaleChild );
                    }
                });
            };
        });
    }
    #endregion LimitedSale

    /// <summary>
    /// Fills icon slots from an item group array. The loop is bounded by sprite.Length, so iconObj,
    /// num, name and frame must have at least that many elements.
    /// </summary>
    private void SetRewardIcons( ItemGroup[] itemGroup, GameObject[] iconObj, UITexture[] sprite, UILabel[] num, UILabel[] name, UISprite[] frame )
    {
        ItemData itemData;
        for( int i=0; i<sprite.Length; ++i )
        {
            // Example: 4 slots and 2 items show slots 0 and 1 and hide slots 2 and 3.
            if( i < itemGroup.Length )
            {
                iconObj[i].SetActive(true);
                num[i].text = itemGroup[i].Num.ToString();
                itemData = DataStore.GetItemData( itemGroup[i].ID );
                // An unknown item ID keeps its slot active with the count set but skips the
                // texture, frame and name.
                if(itemData == ItemData.Null) continue;
                CardDataController.SetItemTextureWithFrame(itemData, sprite[i], frame[i], name[i]);
            }else
            {
                iconObj[i].SetActive(false);
            }
        }
    }

    #region AccumulationDays
    // 檢查天數是否足夠 檢查是否可領獎 並設置累計天數獎勵視窗子元素部分內容，回傳是否本次可領取獎勵
    private bool SetAccumulationDaysRenewInfo( int eventIdx, AccumulationDaysChargeSubData data, GiftRewardChild rewardChild )
    {
        // Three outcomes. Not enough days: disabled, reward text. Enough and still claimable:
        // enabled, returns true. Enough and already claimed: disabled, greyed text.
        if( repository.CheckAccumulationDayEnough( eventIdx, data.Days ) == true )
        {
            if( repository.CheckAccumulationDaysReward( eventIdx, data.Days ) == true )
            {
                Util.enableButton(rewardChild.BtnComp.gameObject, true );
                rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
                return true;
            }
            else
            {
                Util.enableButton(rewardChild.BtnComp.gameObject, false );
                rewardChild.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
            }
        }
        else
        {
            Util.enableButton(rewardChild.BtnComp.gameObject, false );
            rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
        }

        return false;
    }
    // 設置累計天數儲值獎勵
    private void SetAccumulationDaysChargeSubChild( int eventIdx, AccumulationDaysChargeSubData[] subData, ActivitiesListObj child, System.Action UpdateRemindAct )
    {
        // Without a grid the method returns before the count label is written or any rows are
        // created.
        if(child.GridComp == null) return;

        child.GridComp.cellHeight = GRID_REWARD_HEIGHT;
        // The header shows the player's accumulated day count for this event.
        child.DaysLbl.text = string.Format(GlobalString.Text_CurAccumulationDays, repository.GetAccumulationDaysNum( eventIdx ) );

        Transform centerOnTrans = null; // 可領取的獎勵要自動移至中間，有時候可領獎勵會分散在卷軸內其他角落

        // Rows are keyed by their required Days value, which is also the ID the Act delegate
        // passes to Send_GetAccumulationDaysReward.
        view.CreateRewardSubChild<AccumulationDaysChargeSubData>(subData, child, delegate(AccumulationDaysChargeSubData data, GameObject obj)
        {
            GiftRewardChild rewardChild = obj.GetComponent<GiftRewardChild>();
            obj.name = data.Days.ToString();
            rewardChild.BgFrameSp.spriteName = "frame_thin";
            DragTwoWayScrollView dragScrollViewComp = obj.AddComponent<DragTwoWayScrollView>();
            dragScrollViewComp.horizontalScrollView = child.DragScrollViewComp.scrollView;
            dragScrollViewComp.verticalScrollView = child.ScrollViewComp;
            obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);

            rewardChild.ID = data.Days;
            rewardChild.Title.text = data.Name;
            rewardChild.NumInfo.text = string.Format(GlobalString.Text_AccumulationDays, data.Days );

            SetRewardIcons(data.Reward, rewardChild.IconObj, rewardChild.IconSp, rewardChild.IconNum, rewardChild.IconName, rewardChild.IconFrame );

            // Only the first claimable row is kept. This works only if the view runs the delegate
            // during CreateRewardSubChild, before SetScrollCenterOn below reads centerOnTrans.
            if( SetAccumulationDaysRenewInfo( eventIdx, data, rewardChild )==true && centerOnTrans == null)
            {
                centerOnTrans = obj.transform;
            }

            rewardChild.HintAct = delegate(int idx)
            {
                CardDataController.ShowItemHint( data.Reward[idx].ID, 1, 0, null );
            };

            // Assigned with =, so only this handler is on Act. After a successful claim, only this
            // row is re-evaluated, because day rewards do not depend on each other.
            rewardChild.Act = delegate(int ID, GiftRewardChild rewardData)
            {
                App.playSound(AudioBox.instance.Take01Sound);

                Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

                repository.Send_GetAccumulationDaysReward( eventIdx, ID, delegate () 
                {
                    ShowRewardHintUI(checkCardRewardAniData, data.Reward);

                    SetAccumulationDaysRenewInfo( eventIdx, data, rewardChild );
                    //刷新提醒GUI小刷新
                    if (UpdateRemindAct != null)
                    {
                        UpdateRemindAct();
                    }
                });
            };
        } );

        // When no row was claimable, centerOnTrans is still null and the list keeps its default
        // position.
        SetScrollCenterOn( child.GridComp.gameObject, centerOnTrans );
    }
    #endregion AccumulationDays

    #region AccumulationCharge
    // 檢查儲值是否足夠，檢查是否可領獎，並設置累計天數獎勵視窗子元素部分內容，回傳是否本次可領取獎勵
    private bool SetAccumulatioChargeRenewInfo( int eventIdx, AccumulationChargeSubData data, GiftRewardChild rewardChild )
    {
        // Same three-state logic as the accumulated-days version, keyed on the charge threshold
        // data.Charge.
        if (repository.CheckAccumulationChargeEnough(eventIdx, data.Charge) == true)
        {
            if (repository.CheckAccumulationChargeReward(eventIdx, data.Charge) == true)
            {
                Util.enableButton(rewardChild.BtnComp.gameObject, true);
                rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
                return true;
            }
            else
            {
                Util.enableButton(rewardChild.BtnComp.gameObject, false );
                rewardChild.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
            }
        }
        else
        {
            Util.enableButton(rewardChild.BtnComp.gameObject, false );
            rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
        }

        return false;
    }
    // 設置累計儲值獎勵
    private void SetAccumulationChargeSubChild( int eventId, AccumulationChargeSubData[] subData, ActivitiesListObj child, System.Action UpdateRemindAct )
    {
        // Same layout as the days list, but the header shows the accumulated charge amount and
        // rows are keyed by data.Charge.
        if(child.GridComp == null) return;

        child.GridComp.cellHeight = GRID_REWARD_HEIGHT;
        child.DaysLbl.text = string.Format(GlobalString.Text_CurAccumulationCharge, repository.GetAccumulationChargeNum( eventId ));

        Transform centerOnTrans = null; // 可領取的獎勵要自動移至中間，有時候可領獎勵會分散在卷軸內其他角落

        view.CreateRewardSubChild<AccumulationChargeSubData>(subData, child, delegate(AccumulationChargeSubData data, GameObject obj)
        {
            GiftRewardChild rewardChild = obj.GetComponent<GiftRewardChild>();
            obj.name = data.Charge.ToString();
            rewardChild.BgFrameSp.spriteName = "frame_thin";
            DragTwoWayScrollView dragScrollViewComp = obj.AddComponent<DragTwoWayScrollView>();
            dragScrollViewComp.horizontalScrollView = child.DragScrollViewComp.scrollView;
            dragScrollViewComp.verticalScrollView = child.ScrollViewComp;
            obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);

            rewardChild.ID = data.Charge;
            rewardChild.Title.text = data.Name;
            rewardChild.NumInfo.text = string.Format(GlobalString.Text_AccumulationCharge, data.Charge );

            SetRewardIcons(data.Reward, rewardChild.IconObj, rewardChild.IconSp, rewardChild.IconNum, rewardChild.IconName, rewardChild.IconFrame);

            // Records the first claimable row for centering, as in the days list.
            if( SetAccumulatioChargeRenewInfo( eventId, data, rewardChild )==true && centerOnTrans == null)
            {
                centerOnTrans = obj.transform;
            }

            rewardChild.HintAct = delegate(int idx)
            {
                CardDataController.ShowItemHint( data.Reward[idx].ID, 1, 0, null );
            };

            // Attached with +=, which adds to any handler already on rewardChild.Act; the days and
            // login lists assign with = instead.
            rewardChild.Act += delegate(int ID, GiftRewardChild rewardData)
            {
                App.playSound(AudioBox.instance.Take01Sound);

                Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

                repository.Send_AccumulationCharge( eventId, ID, delegate ()
                {
                    ShowRewardHintUI(checkCardRewardAniData, data.Reward);

                    // After the claim only this row is refreshed, to show the greyed collected
                    // state.
                    SetAccumulatioChargeRenewInfo( eventId, data, rewardChild );
                    //刷新提醒GUI小刷新
                    if (UpdateRemindAct != null)
                    {
                        UpdateRemindAct();
                    }
                });
            };
        } );

        SetScrollCenterOn( child.GridComp.gameObject, centerOnTrans );
    }
    #endregion AccumulationCharge

    #region AccumulationLogin
    // 檢查登入天數數是否足夠，檢查是否可領獎，並設置累計登入天數獎勵視窗子元素部分內容，回傳是否本次可領取獎勵
    private bool SetAccumulationLoginRenewInfo( int eventid, AccumulationLoginSubData data, GiftRewardChild rewardChild )
    {
        // Same three-state logic, keyed on the required login day count data.Days.
        if (repository.CheckAccumulationLoginEnough(eventid, data.Days) == true)
        {
            if (repository.CheckAccumulationLoginReward(eventid, data.Days) == true)
            {
                Util.enableButton(rewardChild.BtnComp.gameObject, true);
                rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
                return true;
            }
            else
            {
                Util.enableButton(rewardChild.BtnComp.gameObject, false );
                rewardChild.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
            }
        }
        else
        {
            Util.enableButton(rewardChild.BtnComp.gameObject, false );
            rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
        }
        return false;
    }

    // 設置累計登入獎勵
    private void SetAccumulationLoginSubChild( int eventId, AccumulationLoginSubData[] subData, ActivitiesListObj child, System.Action UpdateRemindAct )
    {
        // Rows are keyed by login Days, and the header shows the current login count for this
        // event.
        if(child.GridComp == null) return;

        child.GridComp.cellHeight = GRID_REWARD_HEIGHT;
        child.DaysLbl.text = string.Format(GlobalString.Text_CurAccumulationDays, repository.GetAccumulationLoginNum(eventId));

        Transform centerOnTrans = null; // 可領取的獎勵要自動移至中間，有時候可領獎勵會分散在卷軸內其他角落

        view.CreateRewardSubChild<AccumulationLoginSubData>(subData, child, delegate(AccumulationLoginSubData data, GameObject obj)
        {
            GiftRewardChild rewardChild = obj.GetComponent<GiftRewardChild>();
            obj.name = data.Days.ToString();
            rewardChild.BgFrameSp.spriteName = "frame_thin";
            DragTwoWayScrollView dragScrollViewComp = obj.AddComponent<DragTwoWayScrollView>() as DragTwoWayScrollView;
            dragScrollViewComp.horizontalScrollView = child.DragScrollViewComp.scrollView;
            dragScrollViewComp.verticalScrollView = child.ScrollViewComp;
            obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);

            rewardChild.ID = data.Days;
            rewardChild.Title.text = data.Name;
            rewardChild.NumInfo.text = string.Format(GlobalString.Text_AccumulationDays, data.Days );

            SetRewardIcons(data.Reward, rewardChild.IconObj, rewardChild.IconSp, rewardChild.IconNum, rewardChild.IconName, rewardChild.IconFrame);

            // Same rule: only the first claimable row becomes the centering target.
            if( SetAccumulationLoginRenewInfo( eventId, data, rewardChild )==true && centerOnTrans == null)
            {
                centerOnTrans = obj.transform;
            }

            rewardChild.HintAct = delegate(int idx)
            {
                CardDataController.ShowItemHint( data.Reward[idx].ID, 1, 0, null );
            };

            rewardChild.Act = delegate(int ID, GiftRewardChild rewardData)
            {
                App.playSound(AudioBox.instance.Take01Sound);

                Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

                // Success callback only: it shows the rewards, re-evaluates this row and refreshes
                // reminders.
                repository.Send_AccumulationLogin( eventId, ID, delegate()
                {
                    ShowRewardHintUI(checkCardRewardAniData, data.Reward);

                    SetAccumulationLoginRenewInfo( eventId, data, rewardChild );
                    //刷新提醒GUI小刷新
                    if (UpdateRemindAct != null)
                    {
                        UpdateRemindAct();
                    }
                });
            };
        } );

        SetScrollCenterOn( child.GridComp.gameObject, centerOnTrans );
    }
    #endregion AccumulationLogin

    #region ChargeAmount
    // 檢查是否充值達標，檢查是否已領獎 並設置每日充值達標獎勵視窗子元素部分內容，回傳是否可領取獎勵
    private bool SetChargeAmountRenewInfo( int eventId, GiftRewardChild rewardChild, ChargeAmountSubData data )
    {
        // Remaining = Quota minus times already claimed. The format appends "/{1}", so with Quota
        // 3 and 1 claimed the text shows 2 and then /3.
        int remainExchangeNum = data.Quota - repository.GetChargeAmountGotTimes( eventId, data.Charge );
        rewardChild.NumInfo.text = string.Format( GlobalString.Text_ReminderExchangeNum+"/{1}",remainExchangeNum,data.Quota );
        // Enabled only when both the claim quota and the repository's remaining earned claims are
        // above zero. The label always shows the reward text and never the greyed one.
        if( remainExchangeNum > 0 && repository.GetChargeAmountRemainTimes( eventId, data.Charge ) > 0 )
        {
            Util.enableButton(rewardChild.BtnComp.gameObject, true);
            rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
            return true;
        }
        else
        {
            Util.enableButton(rewardChild.BtnComp.gameObject, false );
            rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
        }
        return false;
    }

    // 設置每日充值達標獎勵
    private void SetChargeAmountSubChild(int eventId, ChargeAmountSubData[] subData, ActivitiesListObj child, System.Action UpdateRemindAct )
    {
        // The header count is cleared; the per-row claim count is written by
        // SetChargeAmountRenewInfo instead of at creation.
        if(child.GridComp == null )return;

        child.GridComp.cellHeight = GRID_REWARD_HEIGHT;
        child.DaysLbl.text = string.Empty;

        Transform centerOnTrans = null; // 可領取的獎勵要自動移至中間，有時候可領獎勵會分散在卷軸內其他角落

        view.CreateRewardSubChild<ChargeAmountSubData>(subData, child, delegate(ChargeAmountSubData data, GameObject obj)
        {
            GiftRewardChild rewardChild = obj.GetComponent<GiftRewardChild>();
            obj.name = data.Charge.ToString();
            rewardChild.BgFrameSp.spriteName = "frame_thin";
            DragTwoWayScrollView dragScrollViewComp = obj.AddComponent<DragTwoWayScrollView>();
            dragScrollViewComp.horizontalScrollView = child.DragScrollViewComp.scrollView;
            dragScrollViewComp.verticalScrollView = child.ScrollViewComp;
            obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);

            rewardChild.ID = data.Charge;
            rewardChild.Title.text = data.Name;

            SetRewardIcons(data.Reward, rewardChild.IconObj, rewardChild.IconSp, rewardChild.IconNum, rewardChild.IconName, rewardChild.IconFrame);

            // The argument order here is (eventId, rewardChild, data), unlike the other RenewInfo
            // methods.
            if( SetChargeAmountRenewInfo( eventId, rewardChild, data ) == true && centerOnTrans == null )
            {
                centerOnTrans = obj.transform;
            }

            rewardChild.HintAct = delegate(int idx)
            {
                CardDataController.ShowItemHint( data.Reward[idx].ID, 1, 0, null );
            };

            rewardChild.Act = delegate(int ID, GiftRewardChild rewardData)
            {
                App.playSound(AudioBox.instance.Take01Sound);

                Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

                // After a claim, this row's remaining-count label and button are recomputed from
                // the repository.
                repository.Send_ChargeAmount( eventId, ID, delegate()
                {
                    ShowRewardHintUI(checkCardRewardAniData, data.Reward);

                    SetChargeAmountRenewInfo( eventId, rewardChild, data );
                    //刷新提醒GUI小刷新
                    if (UpdateRemindAct != null)
                    {
                        UpdateRemindAct();
                    }
                });
            };

        } );

        SetScrollCenterOn( child.GridComp.gameObject, centerOnTrans );
    }
    #endregion ChargeAmount

    #region Consume
    // 檢查消費是否達標，檢查是否已領獎 並設置累計消費獎勵視窗子元素部分內容，回傳是否可領取獎勵
    private bool SetConsumeRenewInfo( int eventId, ConsumeSubData data, GiftRewardChild rewardChild )
    {
        // Same three-state logic, keyed on the consumption threshold data.Consume.
        if( repository.CheckAccumulationConsumeEnough( eventId, data.Consume ) == true )
        {
            if( repository.CheckAccumulationConsumeReward( eventId, data.Consume ) == true )
            {
                Util.enableButton(rewardChild.BtnComp.gameObject, true );
                rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
                return true;
            }else
            {
                Util.enableButton(rewardChild.BtnComp.gameObject, false );
                rewardChild.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
            }
        }else
        {
            Util.enableButton(rewardChild.BtnComp.gameObject, false );
            rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
        }
        return false;
    }
    // 設置累計消費獎勵
    private void SetConsumeSubChild( int eventId, ConsumeSubData[] subData, ActivitiesListObj child, System.Action UpdateRemindAct )
    {
        // The header shows the accumulated consume amount, and rows are keyed by data.Consume.
        if(child.GridComp == null)return;

        child.GridComp.cellHeight = GRID_REWARD_HEIGHT;
        child.DaysLbl.text = string.Format(GlobalString.Text_CurAccumulationConsume, repository.GetAccumulationConsumeNum( eventId ) );

        Transform centerOnTrans = null; // 可領取的獎勵要自動移至中間，有時候可領獎勵會分散在卷軸內其他角落

        view.CreateRewardSubChild<ConsumeSubData>(subData, child, delegate(ConsumeSubData data , GameObject obj)
        {
            GiftRewardChild rewardChild = obj.GetComponent<GiftRewardChild>();
            obj.name = data.Consume.ToString();
            rewardChild.BgFrameSp.spriteName = "frame_thin";
            DragTwoWayScrollView dragScrollViewComp = obj.AddComponent<DragTwoWayScrollView>();
            dragScrollViewComp.horizontalScrollView = child.DragScrollViewComp.scrollView;
            dragScrollViewComp.verticalScrollView = child.ScrollViewComp;
            obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);

            rewardChild.ID = data.Consume;
            rewardChild.Title.text = data.Name;
            rewardChild.NumInfo.text = string.Format(GlobalString.Text_AccumulationComsume, data.Consume );

            SetRewardIcons(data.Reward, rewardChild.IconObj, rewardChild.IconSp, rewardChild.IconNum, rewardChild.IconName, rewardChild.IconFrame);

            if( SetConsumeRenewInfo(eventId, data, rewardChild) == true && centerOnTrans == null )
            {
                centerOnTrans = obj.transform;
            }

            rewardChild.HintAct = delegate(int idx)
            {
                CardDataController.ShowItemHint( data.Reward[idx].ID, 1, 0, null );
            };

            // Attached with +=, as in the charge list; the claim refreshes only this row.
            rewardChild.Act += delegate(int ID, GiftRewardChild rewardData)
            {
                App.playSound(AudioBox.instance.Take01Sound);

                Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

                repository.Send_AccumulationConsume( eventId, ID, delegate()
                {
                    ShowRewardHintUI(checkCardRewardAniData, data.Reward);

                    SetConsumeRenewInfo(eventId, data, rewardChild);
                    //刷新提醒GUI小刷新
                    if (UpdateRemindAct != null)
                    {
                        UpdateRemindAct();
                    }
                });
            };
        } );

        // Centers on the first claimable consume row, if any.
        SetScrollCenterOn( child.GridComp.gameObject, centerOnTrans );
    }
    #endregion Consume

    #region InviteCode

    // 設置邀請碼獎勵
    private void SetInviteCodeSubChild(InviteTabData[] inviteData, ActivitiesInviteCodeObj child, System.Action UpdateReimindAct )
    {
        // Without a grid, no invite reward rows are created.
        if(child.GridComp == null)return;

        // One row per InviteTabData, named by its ID; the row keeps the data in inviteData for
        // later use.
        view.CreateInviteCodeSubChild<InviteTabData>(inviteData, child, delegate(InviteTabData data, GameObject obj)
        {
            InviteCodeChild rewardChild = obj.GetComponent<InviteCodeChild>();
            obj.name = data.ID.ToString();
            DragTwoWayScrollView dragScrollViewComp = obj.AddComponent<DragTwoWayScrollView>();
            dragScrollViewComp.horizontalScrollView = child.DragScrollViewComp.scrollView;
            dragScrollViewComp.verticalScrollView = child.ScrollViewComp;
            obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);

            rewardChild.inviteData = data;
            rewardChild.NameLbl.text = data.Name;
            rewardChild.IconNum.text = data.RewardItemAmount.ToString();
            rewardChild.BtnAct += delegate(InviteTabData invite)
            {
                // Enter-code rewards need a code entered first. Before that, a click opens the
                // entry UI and registers RenewInviteChildData for this row, so CodeOkAct refreshes
                // it after a successful entry.
                if(data.Condition == (int)eInviteCondition.INVITE_ENTER)
                {
                    if(repository.HadEnteredInviteCode() == true)
                    {
                        App.playSound(AudioBox.instance.Btn04Sound);
                        InviteCodeGetReward(data, rewardChild, UpdateReimindAct);
                    }else
                    {
                        App.playSound(AudioBox.instance.Take01Sound);
                        child.SetRenewAct( data, rewardChild, RenewInviteChildData );
                        child.SetSubUIActive(true);
                    }
                }else if(data.Condition == (int)eInviteCondition.INVITE_FRIEND )
                {
                    App.playSound(AudioBox.instance.Take01Sound);
                    InviteCodeGetReward(data, rewardChild, UpdateReimindAct);
                }
            };

            // Only a known reward item gets its icon, name, ItemID and the click listener;
            // otherwise the row keeps its default icon and clicking it does nothing.
            ItemData itemData = DataStore.GetItemData( data.RewardItemID );
            if(itemData != ItemData.Null)
            {
                CardDataController.SetItemTextureWithFrame(itemData, rewardChild.IconSp, rewardChild.FrameSp, null);
                rewardChild.IconName.text = itemData.Name;
                rewardChild.ItemID = itemData.ID;
                UIEventListener.Get(rewardChild.IconObj).onClick = OnItemClick;
            }

            // Sets the button's starting state after the click handler is attached.
            RenewInviteChildData( data, rewardChild );
        } );
    }

    // 領邀請獎勵的動作函式
    private void InviteCodeGetReward(InviteTabData inviteData, InviteCodeChild child, System.Action UpdateReimindAct)
    {
        // The card book is cloned before the request so the reward animation gets the pre-reward
        // collection.
        Dictionary<int, byte> checkCardRewardAniData = DataStore.player.GetCardBookClone();

        repository.Send_InviteGetReward( inviteData, delegate () {
            // The reward shown is built from the table row's item ID and amount, not read from the
            // server response.
            ItemGroup itemInfo = new ItemGroup();
            itemInfo.ID = inviteData.RewardItemID;
            itemInfo.Num = inviteData.RewardItemAmount;
            ShowRewardHintUI(checkCardRewardAniData, itemInfo);
            RenewInviteChildData( inviteData, child );
            //刷新提醒GUI小刷新
            if (UpdateReimindAct != null)
            {
                UpdateReimindAct();
            }
        });
    }

    // 設置邀請獎勵的動態資料
    private void RenewInviteChildData(InviteTabData data, InviteCodeChild child)
    {
        // Enter-code rows have three outcomes: no code yet shows an enabled invitation button,
        // claimable shows an enabled reward button, and claimed shows a disabled greyed button.
        if( data.Condition == (int)eInviteCondition.INVITE_ENTER )
        {
            if( repository.HadEnteredInviteCode() == true )
            {
                // 已輸入過邀請碼
                if( repository.CheckInviteCodeReward( data.ID ) == true )
                {
                    // 已領過獎勵
                    Util.enableButton(child.BtnComp.gameObject, false );
                    child.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
                }
                else
                {
                    Util.enableButton(child.BtnComp.gameObject, true );
                    child.BtnLbl.text = GlobalString.Text_GetReward;
                }
            }else
            {
                // 未輸入過邀請碼
                Util.enableButton(child.BtnComp.gameObject, true );
                child.BtnLbl.text = GlobalString.Text_ReceiveInvitation;
            }
        }
        else if( data.Condition == (int)eInviteCondition.INVITE_FRIEND )
        {
            // 好友獎勵
            if( repository.CheckInviteCodeReward( data.ID ) == true )
            {
                // 已領過獎勵
                Util.enableButton(child.BtnComp.gameObject, false );
                child.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
            }
            else
            {
                // A friend reward unlocks when the current invite count reaches the row's Value.
                // For example, Value 5 with 3 invites keeps it disabled, and 5 or more enables it.
                bool CanGet = data.Value <= repository.GetInviteCodeNum();

                Util.enableButton(child.BtnComp.gameObject, CanGet );
                child.BtnLbl.text = GlobalString.Text_GetReward;
            }
        }
    }


    #endregion InviteCode

    // 獎勵視窗動畫
    private void ShowRewardHintUI( Dictionary<int,byte> checkCardRewardAniData, params ItemGroup[] groupAy)
    {
        // A call with no item groups returns without showing anything.
        if(groupAy.Length == 0) return;

        List<ItemGroup> list = new List<ItemGroup>(groupAy);
        // The card animation runs first, and its completion callback opens RewardHintUI with the
        // same list.
        GetCardAniPanel.Create(list, checkCardRewardAniData, () => RewardHintUI.CreateShowData(list));
    }

    // 顯示獎勵物物品說明視窗
    private void OnItemClick( GameObject g )
    {
        // The listener sits on IconObj, so this reads InviteCodeChild from the clicked object's
        // parent; the icon must be a direct child of the row for the hint to open.
        GameObject lastParent = g.transform.parent.gameObject;
        InviteCodeChild child = lastParent.GetComponent<InviteCodeChild>();
        if( child != null )
        {
            ItemHintView.CreateShowDataByID( child.ItemID, 1, 0, null );
        }
    }

    // 將此子行重設位置於最中間
    private void SetScrollCenterOn( GameObject target, Transform centerOnTrans)
    {
        // A missing grid or no claimable row leaves the scroll position as it is.
        if(target == null || centerOnTrans == null) return;

        // Reuses an existing UICenterOnChild on the grid or adds one, so repeated calls do not
        // stack components.
        UICenterOnChild _Link = target.GetComponent<UICenterOnChild>();
        if (_Link == null)
        {
            _Link = target.AddComponent<UICenterOnChild>();
        }

        // 設置Scrollview 的child
        App.runAtNextFrame(delegate ()
        {
            // Deferred with App.runAtNextFrame so it runs after the rows created this frame are in
            // the grid; Recenter runs first, then CenterOn the chosen row.
            _Link.Recenter();
            _Link.CenterOn(centerOnTrans);
        });
    }
}
