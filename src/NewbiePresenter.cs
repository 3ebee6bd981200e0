/*
 * Runs a step-by-step tutorial, where a chapter number and a step number pick the next prompt,
 * pointer or story shown through an INewbieView. The chapter is read lazily from
 * DataStore.player.newbie and reloaded by RenewChapterStep. The step is held only in memory and is
 * moved by NextStep, JumpStepTo or the per-chapter methods. RunCurrentStep hands the pair to Run,
 * which picks one private method per chapter, and each of those switches on the step. Many steps
 * give the view a callback that calls RunCurrentStep again, so progress is a chain of callbacks
 * rather than a loop. CheckUIRunNewbie tells, for a screen kind, whether it takes part in the
 * current chapter and step, and chapter 99 stops all dispatch.
 */
using System;

/// <summary>
/// The only state an instance owns is the view and the chapter and step pair. Everything else it
/// drives goes through static members such as MainUI, HomeUIController, StoryView, ServerProxy and
/// DataStore.
/// </summary>
public class NewbiePresenter
{
    /// <summary>
    /// Receives every prompt. It is set once in the constructor and used by each step method and by
    /// SetAllCloseAct.
    /// </summary>
    private INewbieView view;

    /// <summary>
    /// -1 is a sentinel meaning "not loaded yet". The Chapter getter replaces it with the player's
    /// stored value on first read.
    /// </summary>
    private int _chapter = -1;
    /// <summary>
    /// With _chapter at -1 the getter copies DataStore.player.newbie in, then returns the cached
    /// value on later reads even if the stored value changes. Only RenewChapterStep or the setter
    /// refresh it. If the stored value is itself -1, the getter reads it again on every access. The
    /// setter changes only this cache, never DataStore, so Chapter = 99 lasts until the next
    /// RenewChapterStep.
    /// </summary>
    public int Chapter
    {
        get
        {
            if(_chapter == -1)
            {
                _chapter = DataStore.player.newbie;
            }
            return _chapter;
        }
        set
        {
            _chapter = value;
        }
    }
  
    /// <summary>
    /// Step within the current chapter. It starts at 0 and is not persisted here, so a new
    /// presenter begins at step 0 unless SetBattleInitStep or a jump moves it.
    /// </summary>
    private int _step = 0;
    /// <summary>
    /// A plain wrapper over _step with no range check. A value of -1 is handled by the case -1
    /// branches in ShipSystem_Take, ShipSystem_Enhance and ShipJob.
    /// </summary>
    public int Step
    {
        get
        {
            return _step;
        }
        set
        {
            _step = value;
        }
    }

    /// <summary>
    /// Only stores the view. The chapter is not loaded until Chapter is first read.
    /// </summary>
    public NewbiePresenter(INewbieView view)
    {
        this.view = view;
    }

    /// <summary>
    /// Resyncs with the player record: the chapter is read again from DataStore.player.newbie and
    /// the step returns to 0. It does not run anything, so callers that want the reloaded chapter
    /// to start also call RunCurrentStep. It also replaces a chapter of 99 that was set only in
    /// memory.
    /// </summary>
    public void RenewChapterStep()
    {
        _chapter = DataStore.player.newbie;
        _step = 0;
    }

    /// <summary>
    /// Returns true only when the _chapter field holds 99. Run checks it first, so setting Chapter
    /// = 99 stops every later dispatch.
    /// </summary>
    private bool CheckIsEnd(int chapter)
    {
        return _chapter == 99;
    }
    /// <summary>
    /// Step + 1
    /// </summary>
    public void NextStep()
    {
        // Only moves the counter. Nothing is shown until RunCurrentStep or another caller
        // dispatches again.
        Step++;
    }

    /// <summary>
    /// Step TO X
    /// </summary>
    /// <param name="stepVal"></param>
    public void JumpStepTo(int stepVal)
    {
        // Like NextStep, it sets the step without running it. Battle uses it at step 9 to go to
        // 14, skipping 10 to 13, which have no case.
        Step = stepVal;
    }

    /// <summary>
    /// Tells whether a screen of the given kind takes part in the tutorial for the current Chapter
    /// and Step. Reading Chapter may load it from DataStore. Kinds that are not listed, and listed
    /// kinds whose chapter or step does not match, fall through to the final return false.
    /// </summary>
    public bool CheckUIRunNewbie(NewbieUIKind uikind)
    {
        switch (uikind)
        {
            case NewbieUIKind.MainUI:
            case NewbieUIKind.HomeUI:
                // Main and home screens take part in every chapter except 13 past its first step
                // and the six chapters listed below. Example: Chapter 13, Step 0 gives true;
                // Chapter 13, Step 1 gives false; Chapter 14 gives false at any step.
                if (Chapter == 13 && Step != 0)
                {
                    return false;
                }
                if (Chapter == 14 || Chapter == 20 || Chapter == 21 || Chapter == 25 
                    || Chapter == 26 || Chapter == 27)
                {
                    return false;
                }

                return true;

            // Message boxes, the disassemble screen and the explore screen return true in every
            // chapter and at every step.
            case NewbieUIKind.SimpleMsgBox:
                return true;
            case NewbieUIKind.TeamMenuUI:
                // Step 2 matters only for the eight chapters in this check. Chapters 12, 18, 19
                // and 13 accept the team menu at any step. Example: Chapter 6, Step 2 gives true,
                // but Chapter 6, Step 3 falls through to false.
                if (Step == 2)
                {
                    if (Chapter == 6 || Chapter == 7 || Chapter == 10 || Chapter == 11 || Chapter == 16
                        || Chapter == 17 || Chapter == 22 || Chapter == 23)
                    {
                        return true;
                    }
                }
                if (Chapter == 12 || Chapter == 18 || Chapter == 19)
                {
                    return true;
                }
                if (Chapter == 13)
                {
                    return true;
                }
                break;
            case NewbieUIKind.CardDetailUI:
                // Card detail takes part in the card chapters and chapter 13 at any step. Chapters
                // 22 and 23 take the team menu at step 2 but are not listed here, so they give
                // false.
                if (Chapter == 6 || Chapter == 7 || Chapter == 10 || Chapter == 11 || Chapter == 16
                    || Chapter == 17)
                {
                    return true;
                }
                if (Chapter == 13)
                {
                    return true;
                }
                break;
            case NewbieUIKind.CardList:
                if (Chapter == 6)
                {
                    return true;
                }
                break;
            case NewbieUIKind.CardLvUpUI:
                if (Chapter == 7)
                {
                    return true;
                }
                break;

            case NewbieUIKind.DisassembleUI:
                return true;

            case NewbieUIKind.CardLvUpAniView:
                if (Chapter == 7)
                {
                    return true;
                }
                break;
            // The quest list, quest detail, battle preparation and mercenary screens all use the
            // same three chapters: 9, 15 and 24.
            case NewbieUIKind.QuestView:
            case NewbieUIKind.QuestDetailView:
                if (Chapter == 9 || Chapter == 15 || Chapter == 24)
                {
                    return true;
                }
                break;
            case NewbieUIKind.BattlePrepair:
                if (Chapter == 9 || Chapter == 15 || Chapter == 24)
                {
                    return true;
                }
                break;
            case NewbieUIKind.EquipmentList:
                // The equipment list is gated on specific steps in two chapters: Chapter 10 at
                // step 4 or 6, and Chapter 11 at step 3 or 4. Example: Chapter 10, Step 5 gives
                // false.
                if (Chapter == 10 && (Step == 4 || Step == 6))
                {
                    return true;
                }
                if (Chapter == 11 && (Step == 3 || Step == 4))
                {
                    return true;
                }
                break;
            case NewbieUIKind.EquipemntLvUp:
                if (Chapter == 11)
                {
                    return true;
                }
                break;
            // The store view and the gacha result take part only in chapter 5. The battle scene
            // takes part only in chapter 3.
            case NewbieUIKind.StoreView:
                if (Chapter == 5)
                {
                    return true;
                }
                break;
            case NewbieUIKind.GachaResultMsg:
                if (Chapter == 5)
                {
                    return true;
                }
                break;
            case NewbieUIKind.MercenaryUI:
                if (Chapter == 9 || Chapter == 15 || Chapter == 24)
                {
                    return true;
                }
                break;
            case NewbieUIKind.CardCombineList:
                // The card combine list needs both Chapter 7 and Step 6; any other step of chapter
                // 7 gives false.
                if (Chapter == 7 && Step == 6)
                {
                    return true;
                }
                break;
            case NewbieUIKind.BattleScene:
                if (Chapter == 3)
                {
                    return true;
                }
                break;
            case NewbieUIKind.ShipSystemUI:
                if (Chapter == 12 || Chapter == 18 || Chapter == 19)
                {
                    return true;
                }
                break;
            case NewbieUIKind.CardRefine:
                if (Chapter == 16 || Chapter == 17)
                {
                    return true;
                }
                break;
            case NewbieUIKind.CardRefineAni:
                if (Chapter == 16)
                {
                    return true;
                }
                break;
            case NewbieUIKind.CardRefineSp:
            case NewbieUIKind.CardRefineSpAni:
                if (Chapter == 17)
                {
                    return true;
                }
                break;
            case NewbieUIKind.ExploreUI:
                return true;

            // The bag and gift list screens cover the two gift chapters, 22 and 23.
            case NewbieUIKind.BagCommonUI:
            case NewbieUIKind.GiftListUI:
                if (Chapter == 22 || Chapter == 23)
                {
                    return true;
                }
                break;
            
            // The PVP panel covers chapters 25 and 26, while the result view covers only 26. These
            // are the same chapters that the MainUI and HomeUI case excludes above.
            case NewbieUIKind.PVPPanel:
                if (Chapter == 25 || Chapter == 26)
                {
                    return true;
                }
                break;

            case NewbieUIKind.PVPResultView:
                if (Chapter == 26)
                {
                    return true;
                }
                break;
            
            case NewbieUIKind.TrialPanelUI:
                if (Chapter == 27)
                {
                    return true;
                }
                break;
            default:
                break;
        }

        // Reached from every break above and from default.
        return false;
    }

    /// <summary>
    /// Chooses the starting step of the battle chapter from a flag on the player. On the first call
    /// the flag is false, so the step becomes 1 and the flag is set to true. On any later call the
    /// step becomes 14, the start of Battle's second part. Only _step changes; the chapter is left
    /// alone and nothing is run.
    /// </summary>
    public void SetBattleInitStep()
    {
        if (DataStore.player.HadNewbieFirstBattle == true)
        {
            _step = 14;
        }
        else
        {
            _step = 1;
            //to save the newbie start battle step
            DataStore.player.HadNewbieFirstBattle = true;
        }
    }

    /// <summary>
    /// obj defaults to null, yet most steps read obj.GetObj(n). Callers must pass the NewbieObject
    /// holding the targets for any step that points at something. Steps that only show text or play
    /// a story never touch obj.
    /// </summary>
    public void RunCurrentStep(NewbieObject obj = null)
    {
        Run(Chapter, Step, obj);
    }

    /// <summary>
    /// Dispatches on the Chapter property, and each chapter method reads Step itself. Chapter
    /// values with no case below, such as 1 or 8, fall to default and show nothing.
    /// </summary>
    private void Run(int chapter, int step, NewbieObject obj)
    {
        Util.Log("[NewbieTeachingManager:Run] {0} - {1}", Chapter, Step);

        // Once _chapter is 99 nothing is dispatched, whatever the step.
        if (CheckIsEnd(chapter))
        {
            return;
        }

        // The cases are not in numeric order: 12, 18 and 19 sit together, and 13 follows 19.
        switch (Chapter)
        {
            //initPlayer, base on server create
            case 2:
                CreateRole();
                break;
            case 3:
                Battle(obj);
                break;
            case 4:
                TakeName(obj);
                break;
            case 5:
                DoGacha(obj);
                break;
            case 6:
                DoTeamFormat(obj);
                break;
            case 7:
                DoCardLvUp(obj);
                break;
            case 9:
                DoSelectStage(obj);
                break;
            case 10:
                PutOnEquipment(obj);
                break;
            case 11:
                EquipmentLvUp(obj);
                break;
            case 12:
                ShipSystem_Buy(obj);
                break;
            case 18:
                ShipSystem_Take(obj);
                break;
            case 19:
                ShipSystem_Enhance(obj);
                break;
            case 13:
                ShipJob(obj);
                break;
            case 14:
                TownSystem_Explore(obj);
                break;
            case 20:
                TownSystem_Tavern(obj);
                break;
            case 21:
                TownSystem_Smith(obj);
                break;
            case 15:
                DoSelectStage2(obj);
                break;
            case 16:
                DoCardRefine(obj);
                break;
            case 17:
                DoCardRefineSp(obj);
                break;
            case 22:
                FirstFriendshipGift(obj);
                break;
            case 23:
                SecondFriendshipGift(obj);
                break;
            case 24:
                FriendshipBattle(obj);
                break;
            case 25:
                DoPVPTeaching(obj);
                break;
            case 26:
                DoPVPReward(obj);
                break;
            case 27:
                DoTrialTeaching(obj);
                break;
            default:
                break;

        }
    }

    //2
    private void CreateRole()
    {
        // Hides the main UI before the role creation screen opens. The callback moves to chapter
        // 3, step 0 by writing the fields directly rather than through RenewChapterStep, so
        // DataStore is not read. It then calls NewbieView.RunCurrentStep instead of this
        // instance's method.
        MainUI.instance.gameObject.SetActive(false);
        CreateRoleView.Create(
            delegate()
            {
                _chapter = 3;
                _step = 0; 
                NewbieView.RunCurrentStep(); 
            }
        );
    }

    //3
    //Battle
    private void Battle(NewbieObject obj)
    {
        // Steps 0 to 9 form the first part and 14 to 22 the second; SetBattleInitStep chooses
        // which part starts. Steps that pass a BattleStepStyle give no callback here, so the move
        // to the next step for them comes from outside this method.
        switch (Step)
        {
            // Hides the home and main UI and plays the intro story. When the story ends it builds
            // and enters the first battle through InitFirstBattle. The step is not advanced here.
            case 0:
                HomeUIController.SetUIActive(false);
                MainUI.instance.gameObject.SetActive(false);
                StoryView.PlayStory(100005, delegate()
                {
                    InitFirstBattle();
                });
                break;
            // The callback re-runs with whatever Step holds when it fires. This method does not
            // change Step, so if nothing else has moved it by then, the same step runs again.
            case 1:            // Text_Step_3_2
                view.Run(GlobalString.Text_Step_3_2, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head02);
                break;
            case 2:   //points is for skill icon
                // Pointer steps read their targets from obj by index: 0 here, 2 at step 7, 3 at
                // step 14, 1 at step 17, and 4 at steps 19 and 22. Indexes 0 to 4 are all used
                // across this chapter.
                view.Run(GlobalString.Text_Step_3_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => RunCurrentStep(obj), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 3:            // Text_Step_3_4
                view.Run(GlobalString.Text_Step_3_4, BattleStepStyle.FirstSubIcon, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 4:            // Text_Step_3_5
                view.Run(GlobalString.Text_Step_3_5, BattleStepStyle.SceneRole, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 5:            // Text_Step_3_6
                view.Run(GlobalString.Text_Step_3_6, BattleStepStyle.FirstSkill, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 6:            // Text_Step_3_7
                view.Run(GlobalString.Text_Step_3_7, BattleStepStyle.FirstSubIcon, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 7:   //points is for sheild icon
                // When done it closes every overlay instead of re-running. Steps 19 and 22 end the
                // same way.
                view.Run(GlobalString.Text_Step_3_8, obj.GetObj(2).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 8:            // Text_Step_3_9
                // Re-runs with no obj, so the step dispatched next gets obj null. Step 9 does not
                // read obj.
                view.Run(GlobalString.Text_Step_3_9, true, () => RunCurrentStep(), NewbieTeachingHead.Head02);
                break;
            case 9:
                // Replays the partner animation and moves to step 14 without running it. Steps 10
                // to 13 have no case, so landing on them would show nothing.
                BattleController.ReplayResultPartnerAni();
                JumpStepTo(14);
                break;
            case 14:
                view.Run(GlobalString.Text_Step_3_10, obj.GetObj(3).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => RunCurrentStep(obj), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 15:           // Text_Step_3_11
                view.Run(GlobalString.Text_Step_3_11, BattleStepStyle.HPItem, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 16:            // Text_Step_3_12
                view.Run(GlobalString.Text_Step_3_12, BattleStepStyle.FirstSubIcon, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 17:              //points is for resurrection icon
                // An empty callback, so nothing in this method follows this pointer.
                view.Run(GlobalString.Text_Step_3_13, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 18:            // Text_Step_3_14
                view.Run(GlobalString.Text_Step_3_14, BattleStepStyle.ThirdSkill, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 19:              //points is for hero skill icon
                view.Run(GlobalString.Text_Step_3_15, obj.GetObj(4).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head02);
                break;
            case 20:           // Text_Step_3_16
                view.Run(GlobalString.Text_Step_3_16, BattleStepStyle.MercenaryRole, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 21:            // Text_Step_3_17
                view.Run(GlobalString.Text_Step_3_17, BattleStepStyle.MercenarySkill, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            case 22:  
                view.Run(GlobalString.Text_Step_3_18, obj.GetObj(4).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head02);
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Called from the story callback at Battle step 0. It loads fixed stage data, registers one
    /// mercenary built from literal values, then asks the server to enter that stage.
    /// </summary>
    public void InitFirstBattle()
    {
        //initiate battle stage, mercenary
        MapPlayCommonDefine.StaticDatas.LoadStage(9101001);

        // Every field here is a literal except the leader card ID, which is read through
        // DataStore.GetConstantTabData.
        MercenaryData simple = new MercenaryData()
        {
            accountID = "11111",
            kind = MercenaryData.eMercenaryKind.MK_ADVENTURER,
            lastOnlineTime = new DateTime(2014, 3, 8, 20, 3, 20),
            leaderInfo = new CardInfo() { ID = DataStore.GetConstantTabData(32), Lv = 90, RankValue = 0, Serial = -1 },
            playerName = "H-Man",
        };
        PlayDataMgr.Instance.CreateMercenaryRoleData(simple);

        // Enters the stage whose ID LoadStage just filled in. On any result other than SUCCESS the
        // callback does nothing.
        ServerProxy.enterStage(MapPlayCommonDefine.StaticDatas.questStageData.ID, "0", (result, enterStageData) =>
        {
            if (result == Result.SUCCESS)
            {
                // On success it clears the static mercenary list, stores the server's enter data,
                // then enters the map with a null argument.
                MapPlayCommonDefine.StaticDatas.mercenaryDatas.Clear();
                PlayDataMgr.Instance.SetEnterStageData(enterStageData);
                MapPlayController.enterMap(null);
            }
        });
    }

    //4
    //TakeName
    private void TakeName(NewbieObject obj)
    {
        // Has two steps: a story, then the naming prompt. The prompt has no callback.
        // SendNameToServer is the method here that, once the server accepts a name, reloads the
        // chapter and runs again.
        switch (Step)
        {
            case 0:        // go story 100003
                HomeUIController.SetUIActive(false);
                MainUI.ShowSmallBtn(false);
                // The story callback restores the UI it hid, then advances to step 1 and runs it
                // itself.
                StoryView.PlayStory(100003, delegate()
                {
                    HomeUIController.SetUIActive(true);
                    MainUI.ShowSmallBtn(true);
                    NextStep();
                    RunCurrentStep();
                });
                break;
            case 1:        // Text_Step_4_2   
                MainUI.ChangePage(MainFuncKind.Home);
                view.Run(GlobalString.Text_Step_4_2, null, NewbieTeachingStyle.TakeName);
                break;
            default:
                break;
        }
    }

    //5
    //Gacha
    private void DoGacha(NewbieObject obj)
    {
        // Step 0's callback only puts the main UI into tutorial mode, and step 3 has no callback.
        // Nothing in this method advances past them, so those moves come from calls to NextStep or
        // JumpStepTo made elsewhere.
        switch (Step)
        {
            case 0:        // Text_Step_5_1
                view.Run(GlobalString.Text_Step_5_1, true, () => MainUI.SetNewbie(), NewbieTeachingHead.Head01);
                break;
            case 1:    //points is for store icon
                // Disables the main function buttons after the first store pointer. Step 5 turns
                // them back on before the chapter ends.
                view.Run(GlobalString.Text_Step_5_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => MainUI.SetFuncBtnClick(false), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:    //points is for store icon
                view.Run(GlobalString.Text_Step_5_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => RunCurrentStep(obj), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
            break;
            case 3:    //points is for role icon
                view.Run(GlobalString.Text_Step_5_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 4:    //points is for store icon
                // Switches to the home page, then re-runs with the current Step.
                view.Run(GlobalString.Text_Step_5_7, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { MainUI.ChangePage(MainFuncKind.Home); RunCurrentStep(obj); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 5:             // Text_Step_5_8
                // Ends the chapter: buttons on, chapter reloaded from DataStore with step 0, home
                // page, then SetNewbie. The new chapter is not run from here.
                view.Run(GlobalString.Text_Step_5_8, true, () => 
                { MainUI.SetFuncBtnClick(true); RenewChapterStep(); 
                    MainUI.ChangePage(MainFuncKind.Home); MainUI.SetNewbie(); }, NewbieTeachingHead.Head01);
                break;
            default:
                break;

        }
    }

    //6
    //TeamFormat
    private void DoTeamFormat(NewbieObject obj)
    {
        // Steps 1 to 5 point at targets from obj indexes 0, 1 and 3. Step 1 disables the function
        // buttons and step 6 turns them back on.
        switch (Step)
        {

            case 0:            // Text_Step_6_1
                view.Run(GlobalString.Text_Step_6_1, true, () => 
                {
                    MainUI.ChangePage(MainFuncKind.Home);
                    MainUI.SetNewbie(); 
                }, NewbieTeachingHead.Head01);
                break;
            case 1:            // points is for main func team button
                view.Run(GlobalString.Text_Step_6_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { SetAllCloseAct(); MainUI.SetFuncBtnClick(false); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:            // Text_Step_6_3 , points is for card icon
                view.Run(GlobalString.Text_Step_6_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 3:            // points is for slot4 icon in team
                view.Run(GlobalString.Text_Step_6_4, obj.GetObj(3).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { SetAllCloseAct(); RunCurrentStep(obj); }, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 4:            // points is for card icon
                // If the fourth team slot (index 3) is already filled, the card-picking steps are
                // skipped: Step jumps to 6 and runs at once. Example: Team[3] = 5 leads to step 6,
                // while a null Team or Team[3] = 0 shows the card pointer instead. The null check
                // comes first so the index is never read on a null array.
                if (DataStore.player.Team != null && DataStore.player.Team[3] != 0)
                {
                    JumpStepTo(6);
                    RunCurrentStep(obj);
                }
                else
                {
                    view.Run(GlobalString.Text_Step_6_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                }
                break;
            case 5:            // points is for fellow list
                view.Run(GlobalString.Text_Step_6_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Bottom, NewbieTeachingHead.Head01);
                break;
            case 6:
                // Unlike most chapter endings, this one runs the reloaded chapter straight away
                // with the same obj.
                view.Run(GlobalString.Text_Step_6_7, true, () => 
                {
                    MainUI.SetFuncBtnClick(true);
                    RenewChapterStep();
                    RunCurrentStep(obj); 
                }, NewbieTeachingHead.Head01);
                break;
            default:
                break;

        }
    }
    //7
    //DoCardLvUp
    private void DoCardLvUp(NewbieObject obj)
    {
        // Card level-up chapter. Steps 1, 2 and 4 to 8 point at obj indexes 0 or 1, and step 9
        // ends the chapter.
        switch (Step)
        {
            case 0:            // Text_Step_7_1
                view.Run(GlobalString.Text_Step_7_1, true, () => 
                {
                    // If the card detail screen is already open, steps 1 and 2 are skipped. Trace:
                    // the step 0 callback sets Step to 3 and runs; case 3 calls NextStep, giving
                    // 4, and runs the step 4 pointer. Otherwise overlays close and the home page
                    // is shown, with no step change.
                    if (CardDetail.IsUIExit())
                    {
                        //show team fellow update deck grid action
                        MainUI.SetFuncBtnClick(false);
                        JumpStepTo(3);
                        CardDetail.ResetUpperPosition();
                        RunCurrentStep(obj);
                    }
                    else
                    {
                        SetAllCloseAct();
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }
                }, NewbieTeachingHead.Head01);
                break;

            case 1:            // points is for card2 icon
                view.Run(GlobalString.Text_Step_7_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { SetAllCloseAct(); MainUI.SetFuncBtnClick(false); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:            // Text_Step_7_3 , points is for card icon
                view.Run(GlobalString.Text_Step_7_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 3:
                // A pass-through step reached by the jump above. It moves on to 4 and runs it with
                // the same obj.
                NextStep();
                RunCurrentStep(obj);
                break;

            case 4:            // points is for card2 icon
                view.Run(GlobalString.Text_Step_7_5, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 5:            // points is for plus main card
                view.Run(GlobalString.Text_Step_7_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 6:            // points is for tabsort main card
                view.Run(GlobalString.Text_Step_7_7, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => 
                { 
                    SetAllCloseAct(); 
                    RunCurrentStep(obj); 
                }, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 7:            // points is for card2 icon
                view.Run(GlobalString.Text_Step_7_8, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 8:            // points is for card2 icon
                view.Run(GlobalString.Text_Step_7_9, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 9:
                // The last step has no target. Its callback unlocks the button on the level-up
                // animation view and reloads the chapter without running it.
                view.Run(GlobalString.Text_Step_7_10, null, NewbieTeachingStyle.Dialogue, true, () => 
                { 
                    CardLvUpAniView.SetUnlockBtn();
                    RenewChapterStep();
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sends the AllClose style with no text and no target. Many steps pass this as their callback
    /// to clear overlays.
    /// </summary>
    private void SetAllCloseAct()
    {
        view.Run(string.Empty, null, NewbieTeachingStyle.AllClose);
    }

    private void DoSelectStage(NewbieObject obj)
    {
        // Stage selection, started from the home page. Steps 2 and 3 turn the quest wheel object
        // on and point from the top left; step 4 turns it off again before its pointer.
        switch (Step)
        {
            case 0:          // story ID 100004
                MainUI.ChangePage(MainFuncKind.Home);
                HomeUIController.SetUIActive(false);
                MainUI.ShowSmallBtn(false);
                // After the story the step becomes 1, but control goes to
                // HomeUIController.RunNewbie rather than RunCurrentStep. Function buttons are
                // disabled just before.
                StoryView.PlayStory(100004, delegate()
                {
                    HomeUIController.SetUIActive(true);
                    MainUI.ShowSmallBtn(true);
                    NextStep();
                    MainUI.SetFuncBtnClick(false);
                    HomeUIController.RunNewbie();
                });
                break;
            case 1:            // points is for questmain button
                view.Run(GlobalString.Text_Step_8_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:            // wheel setting command
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_8_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            case 3:            // wheel setting command
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_8_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            case 4:            // wheel setting command
                view.SetQuestStageWheelObj(false);
                view.Run(GlobalString.Text_Step_8_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 5:            // points is for battle prepair button
                view.Run(GlobalString.Text_Step_8_8, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 6:                 // points is for battle prepair button
                // Chapter end: buttons back on and chapter reloaded, with no immediate run.
                view.Run(GlobalString.Text_Step_8_9, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => 
                {
                    MainUI.SetFuncBtnClick(true);
                    RenewChapterStep();
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            default:
                break;

        }
    }
    /// <summary>
    /// Equipment chapter. Steps 1 to 4 point at targets, step 1 disables the function buttons, and
    /// step 5 turns them back on, reloads the chapter and runs it straight away.
    /// </summary>
    private void PutOnEquipment(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:                 // Text_Step_10_1
                view.Run(GlobalString.Text_Step_10_1, true, () => 
                {
                    SetAllCloseAct();
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01);
                break;
            case 1:            // Text_Step_10_2   points is for team btn
                view.Run(GlobalString.Text_Step_10_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { SetAllCloseAct(); MainUI.SetFuncBtnClick(false); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:            // Text_Step_10_3   points is for card1
                view.Run(GlobalString.Text_Step_10_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 3:            // Text_Step_10_4  points is for equip1 in card detail
                view.Run(GlobalString.Text_Step_10_4, obj.GetObj(4).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 4:             // Text_Step_10_5   points is for fellow1 in list
                view.Run(GlobalString.Text_Step_10_5, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 5:                 // Text_Step_10_6
                view.Run(GlobalString.Text_Step_10_6, null, NewbieTeachingStyle.DialogueWithoutMask, true, () => 
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(true);
                    RenewChapterStep(); 
                    RunCurrentStep(obj); 
                });
                break;
            default:
                break;

        }
    }

    private void EquipmentLvUp(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:            // step 11-1
                // The same shortcut as DoCardLvUp step 0: with card detail open, the step jumps to
                // 3, skipping the team button and card pointers. Here SetAllCloseAct runs before
                // either branch.
                view.Run(GlobalString.Text_Step_11_1, true, () =>
                {
                    SetAllCloseAct();
                    if (CardDetail.IsUIExit())
                    {
                        JumpStepTo(3);
                        MainUI.SetFuncBtnClick(false);
                        RunCurrentStep(obj);
                    }
                    else
                    {
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }
                }, NewbieTeachingHead.Head01);
                break;
            case 1:            // Text_Step_11_2   points is for team btn
                view.Run(GlobalString.Text_Step_11_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { SetAllCloseAct(); MainUI.SetFuncBtnClick(false); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:            // Text_Step_11_3   points is for card1
                view.Run(GlobalString.Text_Step_11_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 3:            // Text_Step_11_4  points is for equip1 in card detail
                view.Run(GlobalString.Text_Step_11_4, obj.GetObj(4).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 4:             // Text_Step_11_5   points is for equipemnt in list
                view.Run(GlobalString.Text_Step_11_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 5:                 // Text_Step_11_6   points is for puton button
                view.Run(GlobalString.Text_Step_11_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 6:                 // Text_Step_11_7
                // Goes home and re-runs without obj; step 7 reads none and reloads the chapter
                // without running it.
                view.Run(GlobalString.Text_Step_11_7, null, NewbieTeachingStyle.DialogueWithoutMask, true, () => 
                {
                    SetAllCloseAct();
                    MainUI.ChangePage(MainFuncKind.Home);
                    RunCurrentStep(); 
                });
                break;
            case 7:            // Text_Step_11_8
                view.Run(GlobalString.Text_Step_11_8, null, NewbieTeachingStyle.DialogueWithoutMask, true, () => 
                {
                    MainUI.SetFuncBtnClick(true);
                    RenewChapterStep();
                });
                break;
            default:
                break;

        }
    }
    /// <summary>
    /// Repeats DoSelectStage's steps 1 to 6 with its own texts, but without the opening story.
    /// </summary>
    private void DoSelectStage2(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                // Matches the end of DoSelectStage's story callback: UI on, function buttons off,
                // step 1, then HomeUIController.RunNewbie.
                HomeUIController.SetUIActive(true);
                MainUI.ShowSmallBtn(true);
                MainUI.SetFuncBtnClick(false);
                NextStep();
                HomeUIController.RunNewbie();
                break;
            case 1:            // points is for questmain button
                view.Run(GlobalString.Text_Step_15_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:            // wheel setting command
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_15_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            case 3:            // wheel setting command
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_15_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            case 4:            // wheel setting command
                view.SetQuestStageWheelObj(false);
                view.Run(GlobalString.Text_Step_15_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 5:            // points is for battle prepair button
                // No callback here, unlike step 5 of DoSelectStage.
                view.Run(GlobalString.Text_Step_15_8, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 6:                 // points is for battle prepair button
                view.Run(GlobalString.Text_Step_15_9, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => 
                {
                    SetAllCloseAct();
                    RenewChapterStep();
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Card refine chapter. Steps 3, 5 and 7 are text steps that close overlays and re-run with the
    /// current Step.
    /// </summary>
    private void DoCardRefine(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:            // Text_Step_16_1
                // The same shortcut as DoCardLvUp step 0, but step 3 here shows its own text and
                // re-runs rather than passing straight through.
                view.Run(GlobalString.Text_Step_16_1, true, () => 
                {
                    SetAllCloseAct();
                    if (CardDetail.IsUIExit())
                    {
                        //show team fellow update deck grid action
                        MainUI.SetFuncBtnClick(false);
                        JumpStepTo(3);
                        CardDetail.ResetUpperPosition();
                        RunCurrentStep(obj);
                    }
                    else
                    {
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }
                }, NewbieTeachingHead.Head01);
                break;

            case 1:            // Text_Step_16_2   points is for team btn
                view.Run(GlobalString.Text_Step_16_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { SetAllCloseAct(); MainUI.SetFuncBtnClick(false); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:            // Text_Step_16_3   points is for card1
                view.Run(GlobalString.Text_Step_16_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 3:            // Text_Step_16_4
                view.Run(GlobalString.Text_Step_16_4, true, () => { SetAllCloseAct(); RunCurrentStep(obj); }, NewbieTeachingHead.Head01);
                break;
            case 4:            // Text_Step_16_5
                // Index 6 is the highest obj index read anywhere in this class. DoCardRefineSp
                // step 4 reads it too.
                view.Run(GlobalString.Text_Step_16_5, obj.GetObj(6).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 5:                 // Text_Step_16_6
                view.Run(GlobalString.Text_Step_16_6, null, NewbieTeachingStyle.DialogueWithoutMask, true, () => { SetAllCloseAct(); RunCurrentStep(obj); });
                break;
            case 6:            // select equip
                view.Run(GlobalString.Text_Step_16_7, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct());
                break;
            case 7:                 // Text_Step_16_8
                view.Run(GlobalString.Text_Step_16_8, true, () => { SetAllCloseAct(); RunCurrentStep(obj); }, NewbieTeachingHead.Head01);
                break;
            case 8:            // Text_Step_16_9
                view.Run(GlobalString.Text_Step_16_9, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => 
                { 
                    SetAllCloseAct();
                    // Function buttons come back on at step 8 here, one step before step 9 reloads
                    // the chapter.
                    MainUI.SetFuncBtnClick(true);
                    RunCurrentStep(obj);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 9:            // Text_Step_16_10
                view.Run(GlobalString.Text_Step_16_10, true, () =>
                {
                    RenewChapterStep();
                }, NewbieTeachingHead.Head01);
                break;
            default:
                break;

        }
    }
    /// <summary>
    /// Follows the layout of DoCardRefine with one more step. Step 9 has no callback, so reaching
    /// step 10's closing text needs a step change made elsewhere.
    /// </summary>
    private void DoCardRefineSp(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:            // Text_Step_17_1
                view.Run(GlobalString.Text_Step_17_1, true, () =>
                {
                    SetAllCloseAct();
                    if (CardDetail.IsUIExit())
                    {
                        MainUI.SetFuncBtnClick(false);
                        //show team fellow update deck grid action
                        JumpStepTo(3);
                        CardDetail.ResetUpperPosition();
                        RunCurrentStep(obj);
                    }
                    else
                    {
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }
                }, NewbieTeachingHead.Head01);
                break;
            case 1:            // Text_Step_17_2   points is for team btn
                view.Run(GlobalString.Text_Step_17_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { SetAllCloseAct(); MainUI.SetFuncBtnClick(false); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:            // Text_Step_17_3   points is for card1
                view.Run(GlobalString.Text_Step_17_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 3:                 // Text_Step_17_4
                view.Run(GlobalString.Text_Step_17_4, null, NewbieTeachingStyle.Dialogue, true, () => { SetAllCloseAct(); RunCurrentStep(obj); });
                break;
            case 4:            // Text_Step_17_5
                view.Run(GlobalString.Text_Step_17_5, obj.GetObj(6).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 5:                 // Text_Step_17_6
                view.Run(GlobalString.Text_Step_17_6, null, NewbieTeachingStyle.DialogueWithoutMask, true, () => { SetAllCloseAct(); RunCurrentStep(obj); });
                break;
            case 6:        // Text_Step_17_7, select equip
                view.Run(GlobalString.Text_Step_17_7, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct());
                break;
            case 7:                 // Text_Step_17_8
                view.Run(GlobalString.Text_Step_17_8, null, NewbieTeachingStyle.DialogueWithoutMask, true, () => { SetAllCloseAct(); RunCurrentStep(obj); });
                break;
            case 8:
                view.Run(GlobalString.Text_Step_17_9, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 9:            // Text_Step_17_10
                view.Run(GlobalString.Text_Step_17_10, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 10:            // step Text_Step_17_11
                view.Run(GlobalString.Text_Step_17_11, true, () => 
                {
                    MainUI.ChangePage(MainFuncKind.Home);
                    MainUI.SetFuncBtnClick(true);
                    RenewChapterStep();
                }, NewbieTeachingHead.Head01);
                break;
            default:
                break;

        }
    }
    private void ShipSystem_Buy(NewbieObject obj)
    {
        // Steps 0 and 1 show different texts with the same home-page callback. Step 2 disables the
        // function buttons. No step here reloads the chapter.
        switch (Step)
        {
            case 0:
                    view.Run(GlobalString.Text_Step_12_1, true, () => 
                    {
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }, NewbieTeachingHead.Head01);
                break;
            case 1:
                    view.Run(GlobalString.Text_Step_12_2, true, () => 
                    {
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }, NewbieTeachingHead.Head01);
                break;
            case 2:
                    view.Run(GlobalString.Text_Step_12_3, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => MainUI.SetFuncBtnClick(false), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 3:
                    view.Run(GlobalString.Text_Step_12_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Bottom, NewbieTeachingHead.Head01);
                break;
            case 4:
                    view.Run(GlobalString.Text_Step_12_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => {}, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            default:
                break;
        }
    }

    private void ShipSystem_Take(NewbieObject obj)
    {
        switch (Step)
        {
            // Handles Step -1, such as after ShipSystem_Enhance's last step sets -1 while this
            // chapter is stored. It skips to step 3's pointer at once.
            case -1:
                JumpStepTo(3);
                RunCurrentStep(obj);
                break;
            case 0:
                view.Run(GlobalString.Text_Step_12_2, true, () =>
                {
                    MainUI.ChangePage(MainFuncKind.Home);
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_12_3, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => MainUI.SetFuncBtnClick(false), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_12_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Bottom, NewbieTeachingHead.Head01);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_12_6, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            default:
                break;
        }
    }

    private void ShipSystem_Enhance(NewbieObject obj)
    {
        switch (Step)
        {
            // The same -1 entry as ShipSystem_Take: it jumps to step 3 and runs it with the same
            // obj.
            case -1:
                JumpStepTo(3);
                RunCurrentStep(obj);
                break;
            case 0:
                view.Run(GlobalString.Text_Step_12_2, true, () =>
                {
                    MainUI.ChangePage(MainFuncKind.Home);
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_12_3, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => MainUI.SetFuncBtnClick(false), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_12_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Bottom, NewbieTeachingHead.Head01);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_12_8, obj.GetObj(2).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => RunCurrentStep(obj), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 4:
                // Reloads the chapter, forces Step -1 and runs, so the -1 case of whichever
                // chapter DataStore now holds decides what follows. Trace: a stored 13 plays
                // ShipJob's story; 18 or 19 jump to step 3; a chapter with no -1 case shows
                // nothing.
                view.Run(GlobalString.Text_Step_12_9, true, () => { RenewChapterStep(); JumpStepTo(-1); RunCurrentStep(obj); }, NewbieTeachingHead.Head01);
                break;
            default:
                break;
        }
    }
    private void ShipJob(NewbieObject obj)
    {
        switch (Step)
        {
            // Plays the story, restores the UI, sets step 2 and switches to the team page without
            // running step 2 here.
            case -1:
                HomeUIController.SetUIActive(false);
                MainUI.instance.gameObject.SetActive(false);
                StoryView.PlayStory(101010, delegate()
                {
                    HomeUIController.SetUIActive(true);
                    MainUI.instance.gameObject.SetActive(true);
                    JumpStepTo(2);
                    MainUI.ChangePage(MainFuncKind.Team);
                });

                break;
            // Plays the same story as step -1, but then shows the first text with a home-page
            // callback instead of jumping.
            case 0:
                HomeUIController.SetUIActive(false);
                MainUI.instance.gameObject.SetActive(false);
                StoryView.PlayStory(101010, delegate()
                {
                    HomeUIController.SetUIActive(true);
                    MainUI.instance.gameObject.SetActive(true);
                    view.Run(GlobalString.Text_Step_13_1, true, () =>
                    {
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }, NewbieTeachingHead.Head01);
                });
                break;
            case 1:
                view.Run(GlobalString.Text_Step_12_3, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    MainUI.SetFuncBtnClick(false);
                    // Jumps to step 3 without running it.
                    JumpStepTo(3);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_13_1, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_13_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 4:
                view.Run(GlobalString.Text_Step_13_3, obj.GetObj(5).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => RunCurrentStep(obj), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;

            case 5:
                view.Run(GlobalString.Text_Step_13_4, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;

            case 6:
                view.Run(GlobalString.Text_Step_13_5, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;

            case 7:
                // Reports the chapter finish to the server with the value 1. Buttons are turned
                // back on whatever the result, but the chapter is reloaded and the town prompt is
                // shown only on success.
                ServerProxy.newbieFinishChapter(1, (result) => 
                {
                    MainUI.SetFuncBtnClick(true);
                    
                    if (result == Result.SUCCESS)
                    {
                        RenewChapterStep();
                        // OK goes to the town page and cancel goes to home.
                        SimpleMsgBox.ShowMsg(GlobalString.Msg_GoToTown, () => NewbieGoToTown(), () => NewbieNoGoToTown(), SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
                            string.Empty, GlobalString.Button_GoNow);
                    }
                });
                break;
            default:
                break;
        }
    }

    private void NewbieGoToTown()
    {
        MainUI.ChangePage(MainFuncKind.Town);
    }

    private void NewbieNoGoToTown()
    {
        MainUI.ChangePage(MainFuncKind.Home);
    }

    private void TownSystem_Explore(NewbieObject obj)
    {
        //text_step_14_1
        //click explore btn of town view
        //text_step_14_2
        //click hunt tap button

        switch (Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_14_1, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_14_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_14_3, obj.GetObj(0).transform, NewbieTeachingStyle.ExploreButtonMask, false, null, () => { RunCurrentStep(obj); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            // Closes overlays and advances to 4 without running it, so step 4's pointer appears
            // only on a later RunCurrentStep.
            case 3:
                view.Run(string.Empty, null, NewbieTeachingStyle.AllClose, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                NextStep();
                break;
            case 4:
                // Reloads the chapter, then overrides it with 99 in memory only. This stops Run
                // until the next RenewChapterStep; DataStore is not changed.
                view.Run(GlobalString.Text_Step_14_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, ()=> { RenewChapterStep(); Chapter = 99; } ,
                    NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            default:
                break;
        }
    }


    private void TownSystem_Tavern(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_14_8, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_14_9, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_14_10, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_14_11, true, () =>
                {
                    // The chapter is reloaded only if the server accepts the finish. On failure
                    // the presenter stays at step 3.
                    ServerProxy.newbieFinishChapter(20, (result) =>
                    {
                        if (result == Result.SUCCESS)
                        {
                            RenewChapterStep();
                        }
                    });
                }, NewbieTeachingHead.Head01);
                break;
            default:
                break;
        }
    }

    private void TownSystem_Smith(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                // Re-runs without obj; step 1 reads none.
                view.Run(GlobalString.Text_Step_14_14, true, () => RunCurrentStep(), NewbieTeachingHead.Head01);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_14_15, true, () =>
                {
                    ServerProxy.newbieFinishChapter(21, (result) =>
                    {
                        if (result == Result.SUCCESS)
                        {
                            RenewChapterStep();
                        }
                    });
                }, NewbieTeachingHead.Head01);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Gift chapter. Step 1 disables the function buttons and step 7 turns them back on and reloads
    /// the chapter. Step 5 has no callback.
    /// </summary>
    private void FirstFriendshipGift(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_22_1, true, () => {
                    SetAllCloseAct();
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_22_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { SetAllCloseAct(); MainUI.SetFuncBtnClick(false); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_22_3, obj.GetObj(2).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_22_4, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 4:
                view.Run(GlobalString.Text_Step_22_5, null, NewbieTeachingStyle.DialogueWithoutMask, true, () => { SetAllCloseAct(); RunCurrentStep(obj); });
                break;
            case 5:
                view.Run(GlobalString.Text_Step_22_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 6:
                // Goes home and re-runs without obj; step 7 reads none.
                view.Run(GlobalString.Text_Step_22_7, null, NewbieTeachingStyle.DialogueWithoutMask, true, () => { SetAllCloseAct(); MainUI.ChangePage(MainFuncKind.Home); RunCurrentStep(); });
                break;
            case 7:             // Text_Step_22_8
                view.Run(GlobalString.Text_Step_22_8, null, NewbieTeachingStyle.DialogueWithoutMask, true, () => 
                {
                    MainUI.SetFuncBtnClick(true);
                    RenewChapterStep();
                });
                break;
            default:
                break;

        }
    }

    private void SecondFriendshipGift(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_23_1, true, () => { SetAllCloseAct(); MainUI.SetNewbie(); }, NewbieTeachingHead.Head01);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_23_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { SetAllCloseAct(); MainUI.SetFuncBtnClick(false); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_23_3, obj.GetObj(2).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_23_4, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 4:
                view.Run(GlobalString.Text_Step_23_5, null, NewbieTeachingStyle.DialogueWithoutMask, true, () => { SetAllCloseAct(); RunCurrentStep(obj); });
                break;
            case 5:
                view.Run(GlobalString.Text_Step_23_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 6:
                // The last step has no callback and no reload. Within this method chapter 23 does
                // not reload or end.
                view.Run(GlobalString.Text_Step_23_7, null, NewbieTeachingStyle.DialogueWithoutFinger, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            default:
                break;

        }
    }
    private void FriendshipBattle(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_24_1, true, () => { 
                    SetAllCloseAct();
                    // If a gift list instance exists, steps 1 to 4 are skipped and step 5 runs at
                    // once. Otherwise the home UI is restored, buttons are disabled, and
                    // HomeUIController.RunNewbie takes over, as in the stage chapters.
                    if (GiftList.Instance != null)
                    {
                        JumpStepTo(5);
                        RunCurrentStep(obj);
                    }
                    else
                    {
                        HomeUIController.SetUIActive(true);
                        MainUI.ShowSmallBtn(true);
                        MainUI.SetFuncBtnClick(false);
                        HomeUIController.RunNewbie();
                    }
                }, NewbieTeachingHead.Head01);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_24_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { SetAllCloseAct(); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_24_3, obj.GetObj(3).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 3:
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_24_4, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            case 4:
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_24_5, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            case 5:
                view.SetQuestStageWheelObj(false);
                view.Run(GlobalString.Text_Step_24_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 6:
                view.Run(GlobalString.Text_Step_24_7, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 7:
                view.Run(GlobalString.Text_Step_24_8, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            case 8:
                // Reloads the chapter when the last pointer completes, without running it.
                view.Run(GlobalString.Text_Step_24_9, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () => { RenewChapterStep(); }, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01);
                break;
            default:
                break;

        }
    }

    private void DoPVPTeaching(NewbieObject obj)
    {
        switch (Step)
        {
            // Buttons go off before the story; the story callback closes overlays, advances to 1
            // and runs it.
            case 0:
                MainUI.SetFuncBtnClick(false);
                StoryView.PlayStory(900001, delegate()
                {
                    SetAllCloseAct();
                    NextStep();
                    RunCurrentStep(obj);
                });
                break;
            case 1:
                view.Run(GlobalString.Text_Step_25_1, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head03);
                break;
            case 2:
                // This overload takes two callbacks. Which one fires, and when, is decided by the
                // INewbieView implementation.
                view.Run(GlobalString.Text_Step_25_2, null, NewbieTeachingStyle.DialogueWithoutMask, true, 
                    () => RunCurrentStep(obj), () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head03);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_25_3, null, NewbieTeachingStyle.DialogueWithoutMask, true, 
                    () => RunCurrentStep(obj), () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head03);
                break;
            case 4:
                view.Run(GlobalString.Text_Step_25_4, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, 
                    null, () => { SetAllCloseAct(); }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head03);
                break;

        }
    }

    private void DoPVPReward(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                // Without a main UI instance, only the first text is shown, with no callback, and
                // the switch ends there. With one, buttons are disabled and obj index 1 is pointed
                // at.
                if (MainUI.instance == null)
                {
                    view.Run(GlobalString.Text_Step_26_1, true, null, NewbieTeachingHead.Head03);
                    break;
                }
                MainUI.SetFuncBtnClick(false);
                view.Run(GlobalString.Text_Step_26_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, 
                    null, () => RunCurrentStep(obj), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head03);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_26_3, null, NewbieTeachingStyle.DialogueWithoutMask, true, 
                    () => RunCurrentStep(obj), () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head03);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_26_4, obj.GetObj(2).transform, NewbieTeachingStyle.DialogueFinger, false, 
                    null, () => RunCurrentStep(obj), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head03);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_26_5, null, NewbieTeachingStyle.DialogueWithoutMask, true, 
                    () => RunCurrentStep(obj), () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head03);
                break;
            case 4:
                // Steps 4 to 6 each select a reward tab before their text, in the order score,
                // prestige, rank.
                PvpRewardView.SetTab(PvpRewardKind.Score);
                view.Run(GlobalString.Text_Step_26_6, null, NewbieTeachingStyle.DialogueWithoutMask, true, 
                    () => RunCurrentStep(obj), () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head03);
                break;
            case 5:
                PvpRewardView.SetTab(PvpRewardKind.Prestige);
                view.Run(GlobalString.Text_Step_26_7, null, NewbieTeachingStyle.DialogueWithoutMask, true, 
                    () => RunCurrentStep(obj), () => SetAllCloseAct(), NewbieTeachingDialogue.Center, NewbieTeachingHead.Head03);
                break;
            case 6:
                PvpRewardView.SetTab(PvpRewardKind.Rank);
                view.Run(GlobalString.Text_Step_26_8, null, NewbieTeachingStyle.DialogueWithoutMask, true, 
                    () => RunCurrentStep(obj), null, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head03);
                break;
            case 7:
                // Plays the closing story, then makes the server finish call. Buttons come back on
                // either way, a reward hint shows only for a non-null reward, and the chapter
                // reloads only on success.
                StoryView.PlayStory(900002, delegate()
                {
                    ServerProxy.newbieFinishChapter(26, (result, reward) =>
                    {
                        if (result == Result.SUCCESS)
                        {
                            if(reward == null)
                            {
                                Util.Log("reward is null");
                            }
                            else
                            {
                                RewardHintUI.CreateShowData(reward);
                            }
                            MainUI.SetFuncBtnClick(true);
                            RenewChapterStep();
                        }
                        else
                        {
                            MainUI.SetFuncBtnClick(true);
                        }
                        
                    });
                });
                break;
        }
    }


    private void DoTrialTeaching(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_27_1, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_27_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false,
                    null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_27_3, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_27_4, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;
            case 4:
                view.Run(GlobalString.Text_Step_27_5, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false,
                    null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 5:
                // Pops two views from the view manager and does not re-run, so step 6 must be
                // started by another call.
                view.Run(GlobalString.Text_Step_27_6, true, () => { Singleton<ViewManager>.instance.PopView(); Singleton<ViewManager>.instance.PopView(); },
                    NewbieTeachingHead.Head01);
                break;
            case 6:
                view.Run(GlobalString.Text_Step_27_7, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;
            case 7:
                view.Run(GlobalString.Text_Step_27_8, obj.GetObj(2).transform, NewbieTeachingStyle.DialogueFinger, false,
                    null, () => SetAllCloseAct(), NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01);
                break;
            case 8:
                view.Run(GlobalString.Text_Step_27_9, true, () => RunCurrentStep(obj), NewbieTeachingHead.Head01);
                break;
            case 9:
                // Re-runs with the current Step first, then pops one view.
                view.Run(GlobalString.Text_Step_27_10, true, () => { RunCurrentStep(obj); Singleton<ViewManager>.instance.PopView(); }, NewbieTeachingHead.Head01);
                break;
            case 10:
                // On success it sets Chapter to 99 in memory, which stops Run, and shows any
                // reward. On failure it shows the result in a message box and keeps step 10.
                ServerProxy.newbieFinishChapter(27, (result, reward) =>
                {
                    if (result == Result.SUCCESS)
                    {
                        Chapter = 99;
                        if (reward == null)
                        {
                            Util.Log("reward is null");
                        }
                        else
                        {
                            RewardHintUI.CreateShowData(reward);
                        }
                    }
                    else
                    {
                        SimpleMsgBox.ShowMsg(result);
                    }
                });
                break;
        }
    }

    /// <summary>
    /// Only for server newbie finish
    /// </summary>
    /// <param name="playerName"></param>
    public void SendNameToServer(string playerName)
    {
        if (string.IsNullOrEmpty(GlobalString.Text_TakeNameEmpty))
        {
            return;
        }

        // Sends the name to the server. Nothing changes locally unless the result is SUCCESS.
        ServerProxy.chooseName(playerName, (result) =>
        {
            if (result == Result.SUCCESS)
            {
                DataStore.player.notifyChanged();  // make sure name is updated
                MainUI.ChangePage(MainFuncKind.Home);
                // Reloads and runs at once, so whatever chapter DataStore now holds starts at step
                // 0 with no other trigger.
                RenewChapterStep();
                RunCurrentStep();
            }
        });
    }
}
