/*
 * Drives a team card-detail screen. The constructor hooks presenter handlers to the view's events.
 * Init loads the background and, optionally, team textures, waits for them, builds the upper child
 * list and selects a slot over two frames. The selected slot index mPosIdx is the shared state:
 * OnUpperSetPosIdx and OnDragAct change it and refresh the upper reminder and the lower panel, and
 * SetBelowData derives mCardSerial from it. The action handlers read one of these two values to
 * open other screens, and several first hide this view with SetUIActive(false).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardDetailPresenter {
    private ICardDetail view;
    private ICardDetailRepository repository;
    private IPropsRepository propsRepository;
    private IItemHintRepository itemHintRepository;

    /// <summary>
    /// Index into DataStore.player.Team of the selected slot. It starts at 0 unless the constructor
    /// gets a pos above -1, and Init may override it for certain newbie values.
    /// </summary>
    private int mPosIdx;
    /// <summary>
    /// When true, Init also queues team card, icon and equipment textures before it waits.
    /// </summary>
    private bool isTeamPreload;

    /// <summary>
    /// Uses a new CardDetailRepository, which reads the player's own team and reports non-PvP, and
    /// leaves the starting slot at 0.
    /// </summary>
    public CardDetailPresenter(ICardDetail view, bool isTeamPreload = false)
        : this(view, new CardDetailRepository(), isTeamPreload, -1) {
    }

    /// <summary>
    /// Attaches a presenter handler to each view event. CheckFriendshipRemind and
    /// CheckGotFriendshipData are queries the view calls to get values back. A pos of -1 or below
    /// keeps mPosIdx at 0.
    /// </summary>
    public CardDetailPresenter(ICardDetail view, ICardDetailRepository repository, bool isTeamPreload = false, int pos = -1) {
        this.itemHintRepository = new ItemHintRepository();
        this.propsRepository = new PropsRepository();

        this.view = view;
        this.view.OnShow += OnShow;
        this.view.OnDragAct += OnDragAct;
        this.view.OnUpperSetPosIdx += OnUpperSetPosIdx;
        this.view.OnCardHint += OnCardHint;
        this.view.OnFinishSelect += OnFinishSelect;
        this.view.OnLevelUp += OnLevelUp;
        this.view.OnBreak += OnBreak;
        this.view.OnSource += OnSource;
        this.view.OnFriendshipPoint += OnFriendshipPoint;
        this.view.OnEquipmentHint += OnEquipmentHint;
        this.view.OnSelectEquip += OnSelectEquip;
        this.view.OnGift += OnGift;
        this.view.OnChangeCard += OnChangeCard;

        this.view.CheckFriendshipRemind += CheckFriendshipRemind;
        this.view.CheckGotFriendshipData += CheckGotFriendshipData;
        this.repository = repository;
        this.isTeamPreload = isTeamPreload;

        if (pos > -1) {
            this.mPosIdx = pos;
        }
    }

    /// <summary>
    /// Coroutine, so the caller must drive it before the view holds any children. Every texture
    /// request goes into one CallbackGroup, so a single wait covers all of them.
    /// </summary>
    public IEnumerator Init() {
        CallbackGroup group = new CallbackGroup().add<string, Texture2D>(AssetLoader.loadUiBackground, "BG_for_UI", t => t);

        if (this.isTeamPreload) {
            // Keeps the empty-slot icon queued at most once, however many Team entries are 0 or
            // below.
            bool isPreloadEmpty = false;

            for (int i = 0; i < DataStore.player.Team.Length; i++) {
                if (DataStore.player.Team[i] <= 0) {
                    if (!isPreloadEmpty) {
                        isPreloadEmpty = true;

                        // Icons are queued only when ResourceMgr reports they still need
                        // preloading; the same check guards the character and equipment icons
                        // below.
                        if (ResourceMgr.NeedPreloadIconTexture(ResourceMgr.IconKind.IK_EMPTY, "empty_item")) {
                            string texutrePath = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_EMPTY, "empty_item");
                            group.add<string, string, Texture2D>(AssetLoader.loadTexture, texutrePath, "empty_item"
                                , texture => texture);
                        }
                    }
                }
                else {
                    var cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
                    // A slot whose card or card data is not found is skipped, and nothing is
                    // queued for it.
                    if (cardInfo == null || cardInfo.data == null) {
                        continue;
                    }

                    // For a filled slot the card art is always queued, while the character icon
                    // below is queued only when it still needs preloading.
                    group.add<string, Texture2D>(AssetLoader.loadCardTexture, cardInfo.data.RoleTextureName, texture => texture);

                    if (ResourceMgr.NeedPreloadIconTexture(ResourceMgr.IconKind.IK_CHARACTER, cardInfo.data.RoleTextureName)) {
                        string texturePath = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_CHARACTER, cardInfo.data.RoleTextureName);
                        group.add<string, string, Texture2D>(AssetLoader.loadTexture, texturePath, cardInfo.data.RoleTextureName
                            , texture => texture);
                    }

                    // Each equipment serial is looked up, and items that are not found are
                    // skipped.
                    for (int j = 0; j < cardInfo.Equipment.Length; j++) {
                        var itemInfo = DataStore.player.GetItemInfo(cardInfo.Equipment[j]);

                        if (itemInfo != null && ResourceMgr.NeedPreloadIconTexture(ResourceMgr.IconKind.IK_PROP, itemInfo.itemData.Icon)) {
                            string texturePath = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_PROP, itemInfo.itemData.Icon);
                            group.add<string, string, Texture2D>(AssetLoader.loadTexture, texturePath, itemInfo.itemData.Icon
                                , texture => texture);
                        }
                    }
                }
            }
        }

        // The inner enumerator is stepped by hand so that its yields pass out through this
        // coroutine. Child creation starts only after waitGroupComplete finishes.
        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext()) {
            yield return wait.Current;
        }

        // The lambda is passed to CreateChildObj together with the PvP flag. When invoked, it may
        // move the selection to the main role and then applies the selection.
        List<CardInfo> cards = repository.GetHintAllCardInfo();
        view.CreateChildObj(cards, true, () => {
            // For newbie values 7, 10, 11, 16 and 17, the selection jumps to the slot holding the
            // main role, overriding any pos given to the constructor.
            switch (DataStore.player.newbie) {
                case 7:
                case 10:
                case 11:
                case 16:
                case 17:
                    mPosIdx = GetMainRolePos();
                    break;
            }

            // Selection runs one frame later and SetNewbie a frame after that, so SetNewbie always
            // sees the selected slot's data already applied.
            App.runAtNextFrame(() => {
                OnUpperSetPosIdx(mPosIdx);
                App.runAtNextFrame(() => {
                    view.SetNewbie();
                });
            });
        }, repository.isPvpCardInfo());

        // The background and team power are set as soon as CreateChildObj returns, not inside its
        // callback.
        view.ChangeBackground("BG_for_UI");

        SetTotalBattlePower();
    }

    /// <summary>
    /// Returns the first slot whose card CardDataController marks as the main role, or 0 when Team
    /// is null or no slot matches. For example, with Team = {12, 0, 35} where card 35 is the main
    /// role, it returns 2.
    /// </summary>
    private int GetMainRolePos() {
        if (DataStore.player.Team == null) {
            return 0;
        }

        for (int i = 0; i < DataStore.player.Team.Length; i++) {
            var cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
            if (cardInfo != null && CardDataController.CheckIsMainRole(cardInfo.ID)) {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Rebuilds every upper child, then the lower panel for the current mPosIdx.
    /// </summary>
    public void OnShow() {
        SetUpperData();
        SetBelowData();
    }

    /// <summary>
    /// Sends each team card (null for an empty slot) to the upper child with the same index, then
    /// refreshes the friendship reminder for the selected slot and the team power label. A null
    /// list leaves the view untouched.
    /// </summary>
    public void SetUpperData() {
        var childerInfo = repository.GetHintAllCardInfo();
        if (childerInfo == null) {
            return;
        }

        for (int i = 0; i < childerInfo.Count; i++) {
            view.ResetUpperChildData(i, childerInfo[i], repository.isPvpCardInfo());
        }

        SetUpperFriendshipRemind(mPosIdx);
        SetTotalBattlePower();
    }

    /// <summary>
    /// The formatted power is shown only when it is positive. Zero or a negative value clears the
    /// label, so 0 gives an empty string.
    /// </summary>
    void SetTotalBattlePower() {
        int totalBattlePower = repository.GetTotalBattlePower();
        if (totalBattlePower > 0) {
            view.SetTotalBattleValueLbl(string.Format(GlobalString.Text_TeamBattlePowerValue, totalBattlePower));
        }
        else {
            view.SetTotalBattleValueLbl(string.Empty);
        }
    }

    /// <summary>
    /// Besides filling the lower panel, this keeps mCardSerial in step with mPosIdx: -1 for an
    /// empty slot, otherwise the card's serial. OnSelectEquip, OnGift and the non-PvP branch of
    /// OnEquipmentHint depend on that value being current.
    /// </summary>
    public void SetBelowData() {
        CardInfo info = repository.GetCardInfo(mPosIdx);

        if (info == null) {
            mCardSerial = -1;
            view.SetSingleBattlePower(string.Empty);
        }
        else {
            mCardSerial = info.Serial;

            // A card's own power is shown only when positive. The view calls below still run with
            // a null info for an empty slot.
            int singleBattlePower = repository.GetSingleBattlePower(mPosIdx);
            if (singleBattlePower > 0) {
                view.SetSingleBattlePower(string.Format(GlobalString.Text_BattlePowerValueChange, singleBattlePower));
            }
            else {
                view.SetSingleBattlePower(string.Empty);
            }
        }

        view.SetBelowTexturePic(mPosIdx, info);
        view.SetBelowDetailInfo(mPosIdx, info, repository.GetPlayerName());
        view.SetLeadPageActive(info);
        view.SetFriendshipData(info);
        view.SetEquipmentIconData(info, repository.GetEquipsInfo(info));
        view.SetBreakRemind(info, repository.isPvpCardInfo());
    }

    /// <summary>
    /// Returns the friendship name at idx, coloured by whether the card has already obtained that
    /// friendship. The view reaches it through CheckGotFriendshipData.
    /// </summary>
    private string CheckGotFriendshipData(CardInfo curCardInfo, FriendshipData friendshipData, int idx) {
        return CardDataController.GetFriendshipNameWithColor(friendshipData.Data[idx].Name, curCardInfo.HasGotFriendship(idx));
    }

    private bool CheckFriendshipRemind(CardInfo info, int idx) {
        return repository.CheckFriendshipRemind(info, idx);
    }

    public bool isPvpCardInfo() {
        return repository.isPvpCardInfo();
    }

    /// <summary>
    /// Selects which text GetEquipReindStr returns; None maps to an empty string.
    /// </summary>
    enum EquipRemindKind {
        None = 0,           // 無
        Refine = 1,         // 羯磨提示
        RefineSp = 2,       // 特別羯磨提示
        Friendship = 3,     // 羈絆
    }

    /// <summary>
    /// Picks one reminder string for equipment position posIdx of cardInfo. A null itemInfo means
    /// the position is empty, so only the candidate list is checked.
    /// </summary>
    public string GetEquipmentRemidStr(CardInfo cardInfo, int posIdx, ItemInfo itemInfo) {
        EquipRemindKind remindKind = EquipRemindKind.None;

        if (itemInfo != null) {
            if (RemindManager.instance.CheckEquipmentRefineRemind(itemInfo)) {
                // For example, with a limit of 5, a RankValue of 5 or more gives RefineSp and 4
                // gives Refine.
                remindKind = itemInfo.SubData.RankValue >= CardDataController.RankValueLimit(itemInfo.equipmentData) ? EquipRemindKind.RefineSp : EquipRemindKind.Refine;
            }

            // If the equipped item itself passes the card's friendship check, the result is
            // returned at once, so a refine reminder (or None) stands and the candidate list is
            // never searched.
            if (cardInfo.CheckEquipFrendship(itemInfo)) {
                return GetEquipReindStr(remindKind);
            }
        }

        // Any candidate for this position that passes the friendship check replaces a refine
        // reminder with Friendship. The first match ends the search.
        var equs = this.propsRepository.GetEquipListData(cardInfo, posIdx);
        for (int i = 0; i < equs.Count; i++) {
            if (cardInfo.CheckEquipFrendship(equs[i])) {
                remindKind = EquipRemindKind.Friendship;
                break;
            }
        }

        return GetEquipReindStr(remindKind);
    }

    private string GetEquipReindStr(EquipRemindKind kind) {
        switch (kind) {
            case EquipRemindKind.Friendship:
                return GlobalString.EquipmentRemind_Friendship;
            case EquipRemindKind.RefineSp:
                return GlobalString.EquipmentRemind_RefineSp;
            case EquipRemindKind.Refine:
                return GlobalString.EquipmentRemind_Refine;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Does what OnDragAct does and also centres the lower panel on the slot. It is called by the
    /// view event, by CardDetailHint's position callback and by Init's first selection.
    /// </summary>
    public void OnUpperSetPosIdx(int idx) {
        mPosIdx = idx;

        view.SelectUpperChild(idx);
        SetUpperFriendshipRemind(idx);
        SetBelowData();
        view.BelowCenterOnChild(idx);
    }

    /// <summary>
    /// Changes the selection and refreshes both panels, but does not re-centre the lower panel.
    /// </summary>
    public void OnDragAct(int idx) {
        mPosIdx = idx;

        view.SelectUpperChild(idx);
        SetUpperFriendshipRemind(idx);
        SetBelowData();
    }

    /// <summary>
    /// Friendship reminders apply only to the own team. They are skipped in PvP mode and for an idx
    /// at or beyond Team.Length.
    /// </summary>
    private void SetUpperFriendshipRemind(int idx) {
        if (!isPvpCardInfo()) {
            if (DataStore.player.Team != null && idx < DataStore.player.Team.Length) {
                view.SetUpperChildFriendshipRemind(idx);
            }
        }
    }

    /// <summary>
    /// EquipList receives idx - 1, so a view index of 1 opens equipment position 0 of the current
    /// card serial.
    /// </summary>
    public void OnSelectEquip(int idx) {
        view.SetUIActive(false);
        EquipList.CreateShowData(mCardSerial, idx - 1);
    }

    /// <summary>
    /// Serial of the card in the selected slot, or -1 when the slot is empty. Only SetBelowData
    /// writes it.
    /// </summary>
    private int mCardSerial = -1;

    /// <summary>
    /// Predicate given to CardList alongside GlobalString.AlreadyInTeam. It is false when there is
    /// no team, otherwise it reports whether the serial is already a team member.
    /// </summary>
    private bool CheckFormatEnable(int serial) {
        if (DataStore.player.Team == null) {
            return false;
        }

        return DataStore.player.IsTeamMember(serial);
    }

    /// <summary>
    /// Opens the card list the repository builds for this slot. Picking a serial plays a sound,
    /// records total power and asks the repository to put the card in mPosIdx. Its callback
    /// refreshes both panels and shows the power change; CardDetailRepository runs it only on
    /// success. For example, 1200 before and 1350 after shows 150. The close callback closes this
    /// view.
    /// </summary>
    public void OnChangeCard() {
        CardList.CreateDetailShowData(repository.SetCardListData(mPosIdx)
            , (int serial) => {
                App.playSound(AudioBox.instance.Btn04Sound);

                int oldBattleVal = DataStore.player.TotalFightingPoint;
                repository.Send_ChangeTeam(mPosIdx, serial, () => {
                    this.SetUpperData();
                    this.SetBelowData();

                    int newBattleVal = DataStore.player.TotalFightingPoint;
                    BattlePowerValueUI.ShowMsg(newBattleVal - oldBattleVal);
                    view.SetNewbie();
                });
            }
            , () => {
                view.Close();
            }, true, mPosIdx, CheckFormatEnable, GlobalString.AlreadyInTeam, GlobalString.SetTeamMember);
    }

    /// <summary>
    /// A null card (empty slot) goes to the change-card list instead of the hint view. In PvP mode
    /// the hint also gets the repository's player name and a friendship-name formatter; otherwise
    /// both are null. Both branches re-show this view on close and route a position change through
    /// OnUpperSetPosIdx.
    /// </summary>
    public void OnCardHint(CardInfo cardinfo) {
        if (cardinfo == null) {
            OnChangeCard();
        }
        else {
            view.SetUIActive(false);

            if (repository.isPvpCardInfo()) {
                CardDetailHint.CreateShowData(repository.GetHintAllCardInfo(), repository.GetTeam(), mPosIdx, () => {
                        view.SetUIActive(true);
                    }, (int pos) => {
                        OnUpperSetPosIdx(pos);
                    }, repository.GetPlayerName()
                    , (CardInfo targetInfo, int friendshipIndex, FriendshipData friendshipData) => {
                        return CardDataController.GetFriendshipNameWithColor(friendshipData.Data[friendshipIndex].Name
                            , targetInfo.HasGotFriendship(friendshipIndex));
                    });
            }
            else {
                CardDetailHint.CreateShowData(repository.GetHintAllCardInfo(), repository.GetTeam(), mPosIdx,
                () => {
                    view.SetUIActive(true);
                }, (int pos) => {
                    OnUpperSetPosIdx(pos);
                }, null, null);
            }
        }
    }

    public void OnFinishSelect() {
        view.SetUIActive(false);
        ShipJobUI.CreateShowData();
    }

    /// <summary>
    /// Returns without hiding the view when Team is null, the slot is 0, the card is not found or
    /// CheckCardLvUp refuses.
    /// </summary>
    public void OnLevelUp() {
        if (DataStore.player.Team == null || DataStore.player.Team[mPosIdx] == 0) {
            return;
        }

        CardInfo cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[mPosIdx]);
        if (cardInfo == null) {
            return;
        }

        if (!CardDataController.CheckCardLvUp(cardInfo, true)) {
            return;
        }

        this.view.SetUIActive(false);
        CardLvUp.CreateShowData(DataStore.player.Team[mPosIdx]);
    }

    public void OnBreak() {
        this.view.SetUIActive(false);
        CardRefineView.CreateShowData(DataStore.player.Team[mPosIdx]);
    }

    /// <summary>
    /// Lists where the selected card can be obtained. This view stays active underneath.
    /// </summary>
    private void OnSource() {
        CardInfo info = DataStore.player.GetCardInfo(DataStore.player.Team[mPosIdx]);
        if (info == null) {
            return;
        }

        SourceSubUI.Create(SetSourceData(info));
    }

    /// <summary>
    /// Nothing happens when the selected slot's card is not found.
    /// </summary>
    private void OnFriendshipPoint() {
        CardInfo info = DataStore.player.GetCardInfo(DataStore.player.Team[mPosIdx]);
        if (info == null) {
            return;
        }

        FriendshipPointDetailUI.Create(info.FriendshipPoint);
    }

    /// <summary>
    /// Maps info.data.Resource to entries. 0 gives the no-source entry. 1 gives the listed stages,
    /// or the no-source entry when FragmentStageNo is null. 2 gives an activity link, 3 a tavern
    /// link and 4 the card's own text. Any other value, or missing data, gives an empty list.
    /// </summary>
    private BetterList<sItemHintData> SetSourceData(CardInfo info) {
        BetterList<sItemHintData> list = new BetterList<sItemHintData>();

        if (info.data == null || info.data == CardData.Null) {
            return list;
        }

        switch (info.data.Resource) {
            case 0:
                list.Add(this.SetNoFragmentInfo());
                break;
            case 1:
                if (info.data.FragmentStageNo == null) {
                    list.Add(this.SetNoFragmentInfo());
                }
                else {
                    // Replaces the list rather than appending to it, so an array with no usable
                    // stages gives an empty list, not the no-source entry.
                    list = this.SetStageInfo(info.data.FragmentStageNo);
                }
                break;
            case 2:
                list.Add(this.SetActivityInfo());
                break;
            case 3:
                list.Add(this.SetTavernInfo());
                break;
            case 4:
                list.Add(this.SetFreeTextInfo(info));
                break;
        }

        return list;
    }

    private sItemHintData SetNoFragmentInfo() {
        sItemHintData childInfo = new sItemHintData();
        childInfo.BtnActive = false;
        childInfo.NameStr = GlobalString.NoFragmentSource;

        return childInfo;
    }

    /// <summary>
    /// Switches to the activity page without hiding this view, unlike the tavern entry.
    /// </summary>
    private sItemHintData SetActivityInfo() {
        sItemHintData childInfo = new sItemHintData();
        childInfo.NameStr = GlobalString.FragmentSourceActivity;
        childInfo.Act = () => {
            MainUI.ChangePage(MainFuncKind.Activity);
        };

        return childInfo;
    }

    /// <summary>
    /// Adds one entry for each stage number that is positive and resolves to both a stage and its
    /// tag. The button is enabled only when the player level allows the tag's StageLevel and the
    /// check for that stage kind passes. A kind outside the four cases still adds an entry with
    /// default fields.
    /// </summary>
    private BetterList<sItemHintData> SetStageInfo(int[] fragmentStageNo) {
        BetterList<sItemHintData> list = new BetterList<sItemHintData>();
        for (int i = 0; i < fragmentStageNo.Length; i++) {
            if (fragmentStageNo[i] <= 0) {
                continue;
            }

            // stage is declared inside the loop, so each button's lambda captures its own stage
            // ID.
            QuestStageData stage = DataStore.GetQuestStageData(fragmentStageNo[i]);
            if (stage == null) {
                continue;
            }

            QuestStageTag stageTag = DataStore.GetQuestStageTag(stage.TagID);
            if (stageTag == null) {
                continue;
            }

            sItemHintData data = new sItemHintData();
            // For example, tag "Chapter 1" and stage "Forest" give "Chapter 1 Forest".
            string stageName = string.Format("{0} {1}", stageTag.Name, stage.Name);

            switch (stageTag.Kind) {
                case QuestPageType.Activity: {
                    ActivityStageTagData activityData = DataStore.GetActivityStageTagData(stage.TagID);
                    // Activity stages also need activity tag data that DataStore reports as open.
                    if (itemHintRepository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && activityData != null && DataStore.IsActivityStageOpen(activityData)) {
                        this.SetStageEnableChild(data, stageName, () => {
                            this.ShowStageDetailUI(stage.ID);
                        });
                    }
                    else {
                        this.SetStageDisableChild(data, stageName);
                    }
                }
                break;
                case QuestPageType.Explore: {
                    // time stays 0 when Explore.Stage has no entry for the stage, and
                    // CheckExploreStageOpen decides from that value.
                    long time;
                    DataStore.player.Explore.Stage.TryGetValue(stage.ID, out time);

                    if (itemHintRepository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && DataStore.player.CheckExploreStageOpen(time)) {
                        this.SetStageEnableChild(data, stageName, () => {
                            this.ShowStageDetailUI(stage.ID);
                        });
                    }
                    else {
                        this.SetStageDisableChild(data, stageName);
                    }
                }
                break;
                case QuestPageType.Special: {
                    // Looks up the player's progress record for this tag. For example, curr 3
                    // allows SortIndex up to 4, and a missing record keeps the stage disabled.
                    var special = DataStore.player.SpecialStage.Find(t => {
                        return t.stage == stage.TagID;
                    });

                    if (itemHintRepository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && special != null && stage.SortIndex <= special.curr + 1) {
                        this.SetStageEnableChild(data, stageName, () => {
                            this.ShowStageDetailUI(stage.ID);
                        });
                    }
                    else {
                        this.SetStageDisableChild(data, stageName);
                    }
                }
                break;
                case QuestPageType.Story: {
                    // Story stages leave the unlock rule to CheckCanEnterStage, passing the tag
                    // and the sort index.
                    if (itemHintRepository.CheckPlayerLvCanEnterStage(stageTag.StageLevel) && itemHintRepository.CheckCanEnterStage(stage.TagID, stage.SortIndex)) {
                        this.SetStageEnableChild(data, stageName, () => {
                            this.ShowStageDetailUI(stage.ID);
                        });
                    }
                    else {
                        this.SetStageDisableChild(data, stageName);
                    }
                }
                break;
            }

            list.Add(data);
        }

        return list;
    }

    private void ShowStageDetailUI(int stageID) {
        this.view.SetUIActive(false);
        QuestStageDetailView.Create(stageID);
    }

    private void SetStageEnableChild(sItemHintData data, string name, System.Action act) {
        data.BtnActive = true;
        data.NameStr = name;
        data.BtnEnable = true;
        data.Act = act;
    }

    /// <summary>
    /// A disabled entry keeps its button visible but not enabled, has no Act, and wraps its name in
    /// colour markup.
    /// </summary>
    private void SetStageDisableChild(sItemHintData data, string name) {
        data.BtnActive = true;
        data.NameStr = string.Format("[ff0000]{0}[-]", name);
        data.BtnEnable = false;
    }

    /// <summary>
    /// Unlike the activity entry, this hides the view before opening the tavern.
    /// </summary>
    private sItemHintData SetTavernInfo() {
        sItemHintData childInfo = new sItemHintData();
        childInfo.NameStr = GlobalString.FragmentSourceEquipmentStore;
        childInfo.Act = () => {
            this.view.SetUIActive(false);
            TavernView.Create();
        };
        return childInfo;
    }

    /// <summary>
    /// Shows the card data's ResourceText with the button turned off.
    /// </summary>
    private sItemHintData SetFreeTextInfo(CardInfo info) {
        sItemHintData childInfo = new sItemHintData();
        childInfo.NameStr = info.data.ResourceText;
        childInfo.BtnActive = false;
        return childInfo;
    }

    /// <summary>
    /// In PvP mode the card and items come from the repository, a missing card or an index past the
    /// array is ignored, and the hint is built from ID, level and rank. Otherwise the card is found
    /// by mCardSerial and the hint opens by item serial.
    /// </summary>
    public void OnEquipmentHint(int index) {
        if (this.repository.isPvpCardInfo()) {
            CardInfo card = this.repository.GetCardInfo(this.mPosIdx);
            if (card == null) {
                return;
            }

            ItemInfo[] ary = this.repository.GetEquipsInfo(card);
            if (ary == null || index >= ary.Length) {
                return;
            }

            ItemInfo info = ary[index];
            if (info == null) {
                return;
            }

            ItemHintView.CreateShowDataByID(info.ID, info.SubData.Level, info.SubData.RankValue, null);
        }
        else {
            CardInfo card = DataStore.player.GetCardInfo(this.mCardSerial);
            if (card == null || card.GetEquipItem(index) == null) {
                return;
            }

            ItemHintView.CreateShowData(card.GetEquipItem(index).Serial);
        }
    }

    /// <summary>
    /// Passes mCardSerial, which is -1 when the selected slot is empty.
    /// </summary>
    public void OnGift() {
        this.view.SetUIActive(false);
        GiftList.CreateShowData(this.mCardSerial);
    }
}
