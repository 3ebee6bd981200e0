using System;
using System.Collections.Generic;

/// <summary>
/// Answers whether a badge (the red dot on a button) is due, from the player's state and the
/// tables. It keeps no state: UpdateManager fetches what the answers read. Members are grouped by
/// the screens that ask.
/// </summary>
public class RemindManager : Singleton<RemindManager>
{
    #region shell: main screen and home

    /// <summary>
    /// A mail still waiting in the box, not past its expiry (0 never expires).
    /// </summary>
    public bool CheckMail(List<MailInfo> mails)
    {
        if (mails == null) {
            return false;
        }
        return mails.Exists(mail => mail.Expire <= 0 || mail.Expire > DataStore.serverTime);
    }

    /// <summary>
    /// Today's login gift not yet claimed, or a level gift reached and not yet claimed.
    /// </summary>
    public bool CheckPresent()
    {
        PlayerInfo player = DataStore.player;
        if (player.DailyReward != null && !player.CheckGotLoginReward()) {
            return true;
        }
        foreach (var reward in DataStore.levelRewardTab.Values) {
            if (reward.Level <= player.Level && !player.CheckHadGotLevelReward(reward.Level)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A special offer still on sale (an EndTime of 0 has no end).
    /// </summary>
    public bool CheckRecommendSale()
    {
        return DataStore.player.RecommendSaleList.Exists(info => info.EndTime <= 0 || info.EndTime > DataStore.serverTime);
    }

    /// <summary>
    /// A found island (myst) stage the player hasn't entered yet and that is still open.
    /// </summary>
    public bool CheckTownRemind()
    {
        PlayerInfo player = DataStore.player;
        foreach (int stageId in player.RemindExplore) {
            long foundTime;
            if (player.Explore.Stage.TryGetValue(stageId, out foundTime) && player.CheckExploreStageOpen(foundTime)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A PvP report from another player that hasn't been seen.
    /// </summary>
    public bool CheckPvpRemind()
    {
        return DataStore.player.HasNewPvpReport();
    }

    /// <summary>
    /// A PvP reward that can be taken: a daily score reached and not taken today, or a rank
    /// qualified for and not taken.
    /// </summary>
    public bool CheckPvpRewardRemind()
    {
        foreach (var index in DataStore.pvpDailyScoreReward.Keys) {
            if (PvpRewardInfo.CheckDailyScoreRewardData(index) && !PvpRewardInfo.CheckDailyScoreRewardGotPresent(index)) {
                return true;
            }
        }
        foreach (var index in DataStore.pvpRankReward.Keys) {
            if (PvpRewardInfo.CheckRankRewardData(index) > -1 && PvpRewardInfo.CheckRankRewardDataGotPresent(index) < 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Any event page the events screen lists (not over, and not a hidden one) with something to claim.
    /// </summary>
    public bool CheckAllActivitiesRemind()
    {
        foreach (SaleEventTabData data in new ActivitiesRepository().GetActivitiesKindList()) {
            if (CheckActivityRemind(data)) {
                return true;
            }
        }
        return false;
    }

    private bool CheckActivityRemind(SaleEventTabData data)
    {
        switch (data.Function) {
            case (int)MonthCardKind.MONTH_CARD:
                return CheckMonthCardRemind();
            case (int)MonthCardKind.ACCUMULATION_DAYS:
                return CheckAllAccumulationDaysRemind(data);
            case (int)MonthCardKind.ACCUMULATION_RECHARGE:
                return CheckAllAccumulatioChargeRemind(data);
            case (int)MonthCardKind.CHARGE_AMOUNT:
                return CheckChargeAmountRemind(data);
            case (int)MonthCardKind.ACCUMULATION_CONSUME:
                return CheckAccumulationConsumeRemind(data);
            case (int)MonthCardKind.INVITE:
                return CheckInviteCodeRemind();
            case (int)MonthCardKind.ACCUMULATION_LOGIN:
                return CheckAccumulationLoginRemind(data);
            case (int)MonthCardKind.ADD_ENERGY:
                return CheckAddEnergyRemind();
        }
        return false;
    }

    /// <summary>
    /// A daily mission or achievement done and not yet claimed.
    /// </summary>
    public bool CheckEverydayMissionRemind()
    {
        foreach (EverydayMissionData mission in EverydayMissionView.GetShownMissions()) {
            if (EverydayMissionView.GetState(mission) == EverydayMissionView.MissionState.Done) {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region events screen: the event pages and their remind dots (ActivitiesView, ActivitiesPresenter)
    // Month card: the days left, rounded up, and its state (eMonthCardState).
    public int GetMonthCardReminderDays(MonthCardData data)
    {
        if (data == null || data.expireTime <= DataStore.serverTime) return 0;
        return (int)Math.Ceiling((data.expireTime - DataStore.serverTime) / 86400.0);
    }

    public byte GetMonthCardState(MonthCardData data)
    {
        if (GetMonthCardReminderDays(data) == 0) return (byte)eMonthCardState.Enabel;
        if (Util.equalServerDate(data.lastGotTime)) return (byte)eMonthCardState.GotReward;
        return (byte)eMonthCardState.HasEffect;
    }

    // A held card that ends within the reminder's window (the login then offers its renewal).
    public bool CheckMonthCardEndingSoon(MonthCardData data)
    {
        int days = GetMonthCardReminderDays(data);
        return days > 0 && days <= GlobalConst.MonthCardRemindDays;
    }

    // The dot shows while a card can be bought.
    public bool CheckMonthCardRemind()
    {
        return GetMonthCardState(DataStore.player.SmallMonthCardInfo) == (byte)eMonthCardState.Enabel
            || GetMonthCardState(DataStore.player.HugeMonthCardInfo) == (byte)eMonthCardState.Enabel;
    }

    // Game-coin exchange: the count used today, today's maximum (VIP) and the store coins the next one costs.
    public int GetChargeDailyExchangeNum()
    {
        return Util.equalServerDate(DataStore.player.ActivityDailyChargeLastUpdateTime) ? DataStore.player.ActivityDailyChargeNum : 0;
    }

    public int GetMaxChargeDailyExchangeNum()
    {
        return DataStore.GetVIPFuncNum(0, (int)DataStore.VipFuncType.addActivityExchangeCoinMax);
    }

    public int GetExchangeCoinNum()
    {
        RecoverData recover = DataStore.GetRecoverData(GetChargeDailyExchangeNum() + 1) ?? DataStore.GetRecoverDataMax();
        return recover == null ? 0 : recover.Exchange;
    }

    // Limited sale: exchanges made of offer id, whether the player can pay it, whether its daily quota came back.
    public int GetLimitedSaleExchangeNum(int eventid, int id)
    {
        LimitedSaleInfo info = GetLimitedSaleInfo(eventid, id);
        return info == null ? 0 : info.times;
    }

    public bool CheckLimitedExchangeItemEnough(LimitedSaleSubData data)
    {
        if (data.CoinType < (int)eResourceKind.RK_ITEM) return !DataStore.NotEnoughMoney((CurrencyKind)data.CoinType, data.Price);
        return DataStore.player.GetItemNum(data.CoinType) >= data.Price;
    }

    public bool CheckLimitedSaleResetQuota(int eventid, int id, bool isDailyReset)
    {
        LimitedSaleInfo info = GetLimitedSaleInfo(eventid, id);
        return isDailyReset && info != null && !Util.equalServerDate(info.updateTime);
    }

    LimitedSaleInfo GetLimitedSaleInfo(int eventid, int id)
    {
        Dictionary<int, LimitedSaleInfo> infos = GetEventData(DataStore.player.LimitedSaleExchangeNum, eventid);
        LimitedSaleInfo info = null;
        if (infos != null) infos.TryGetValue(id, out info);
        return info;
    }

    // Accumulated days, charge, consume and login: the progress, whether it reaches a row, and whether that row's reward is still to take.
    public int GetAccumulationDaysNum(int eventId)
    {
        ActivityAccDayData data = GetEventData(DataStore.player.AccumulationDays, eventId);
        return data == null ? 0 : data.Days;
    }

    public bool CheckAccumulationDayEnough(int eventId, int days) { return GetAccumulationDaysNum(eventId) >= days; }

    public bool CheckAccumulationDaysReward(int eventId, int days)
    {
        ActivityAccDayData data = GetEventData(DataStore.player.AccumulationDays, eventId);
        return data == null || !data.GotRewards.Contains(days);
    }

    public int GetAccumulationChargeNum(int eventid)
    {
        ActivityAccChargeData data = GetEventData(DataStore.player.AccumulationChargeNum, eventid);
        return data == null ? 0 : data.Charge;
    }

    public bool CheckAccumulationChargeEnough(int eventid, int charge) { return GetAccumulationChargeNum(eventid) >= charge; }

    public bool CheckAccumulationChargeReward(int eventid, int charge)
    {
        ActivityAccChargeData data = GetEventData(DataStore.player.AccumulationChargeNum, eventid);
        return data == null || !data.GotRewards.Contains(charge);
    }

    public int GetAccumulationConsumeNum(int eventId)
    {
        ActivityAccConsumeData data = GetEventData(DataStore.player.AccumulationConsumeNum, eventId);
        return data == null ? 0 : data.Consume;
    }

    public bool CheckAccumulationConsumeEnough(int eventId, int consume) { return GetAccumulationConsumeNum(eventId) >= consume; }

    public bool CheckAccumulationConsumeReward(int eventId, int consume)
    {
        ActivityAccConsumeData data = GetEventData(DataStore.player.AccumulationConsumeNum, eventId);
        return data == null || !data.GotRewards.Contains(consume);
    }

    public int GetAccumulationLoginNum(int eventid)
    {
        ActivityAccLoginData data = GetEventData(DataStore.player.AccumulationLoginNum, eventid);
        return data == null ? 0 : data.Days;
    }

    public bool CheckAccumulationLoginEnough(int eventid, int days) { return GetAccumulationLoginNum(eventid) >= days; }

    public bool CheckAccumulationLoginReward(int eventid, int days)
    {
        ActivityAccLoginData data = GetEventData(DataStore.player.AccumulationLoginNum, eventid);
        return data == null || !data.GotRewards.Contains(days);
    }

    // Charge amount: today's rewards taken and earned (by charging) for one charge level; both restart each server day.
    public int GetChargeAmountGotTimes(int eventId, int id)
    {
        ChargeAmountInfo info = GetChargeAmountInfo(eventId, id);
        return info == null ? 0 : info.gotTimes;
    }

    public int GetChargeAmountRemainTimes(int eventId, int id)
    {
        ChargeAmountInfo info = GetChargeAmountInfo(eventId, id);
        return info == null ? 0 : info.remainTimes;
    }

    ChargeAmountInfo GetChargeAmountInfo(int eventId, int id)
    {
        ChargeAmountData data = GetEventData(DataStore.player.ChargeAmount, eventId);
        ChargeAmountInfo info = null;
        if (data != null && data.rewards != null && Util.equalServerDate(data.updateTime)) data.rewards.TryGetValue(id, out info);
        return info;
    }

    // Invite codes: the rows, the player's own code (the account id), friends who entered it, whether a code was entered and a row taken.
    public InviteTabData[] GetInviteDataList()
    {
        return DataStore.activityTabs.InviteTab ?? new InviteTabData[0];
    }

    public string GetMyInviteCode() { return DataStore.player.accountID; }

    public int GetInviteCodeNum() { return DataStore.player.InviteCodeNum; }

    public bool HadEnteredInviteCode() { return DataStore.player.EnterInviteCode; }

    public bool CheckInviteCodeReward(int id) { return DataStore.player.inviteCodeReward.Contains(id); }

    // Remind dots of the event pages: a reward that can be taken now.
    public bool CheckAllAccumulationDaysRemind(SaleEventTabData data)
    {
        return AnyRow(DataStore.GetAccumulationDaysChargeTabData(data.EventIdx),
            r => CheckAccumulationDayEnough(data.EventIdx, r.Days) && CheckAccumulationDaysReward(data.EventIdx, r.Days));
    }

    public bool CheckAllAccumulatioChargeRemind(SaleEventTabData data)
    {
        return AnyRow(DataStore.GetAccumulationChargeTabData(data.EventIdx),
            r => CheckAccumulationChargeEnough(data.EventIdx, r.Charge) && CheckAccumulationChargeReward(data.EventIdx, r.Charge));
    }

    public bool CheckChargeAmountRemind(SaleEventTabData data)
    {
        return AnyRow(DataStore.GetChargeAmountTabData(data.EventIdx),
            r => GetChargeAmountGotTimes(data.EventIdx, r.Charge) < r.Quota && GetChargeAmountRemainTimes(data.EventIdx, r.Charge) > 0);
    }

    public bool CheckAccumulationConsumeRemind(SaleEventTabData data)
    {
        return AnyRow(DataStore.GetConsumeTabData(data.EventIdx),
            r => CheckAccumulationConsumeEnough(data.EventIdx, r.Consume) && CheckAccumulationConsumeReward(data.EventIdx, r.Consume));
    }

    public bool CheckAccumulationLoginRemind(SaleEventTabData data)
    {
        return AnyRow(DataStore.GetAccumulationLoginTabData(data.EventIdx),
            r => CheckAccumulationLoginEnough(data.EventIdx, r.Days) && CheckAccumulationLoginReward(data.EventIdx, r.Days));
    }

    public bool CheckInviteCodeRemind()
    {
        return AnyRow(GetInviteDataList(), r => !CheckInviteCodeReward(r.ID)
            && (r.Condition == (int)eInviteCondition.INVITE_ENTER ? HadEnteredInviteCode() : r.Value <= GetInviteCodeNum()));
    }

    public bool CheckAddEnergyRemind()
    {
        return !Util.equalServerDate(DataStore.player.LastGotChickenTime);
    }

    static T GetEventData<T>(Dictionary<int, T> datas, int eventId) where T : class
    {
        T data = null;
        if (datas != null) datas.TryGetValue(eventId, out data);
        return data;
    }

    static bool AnyRow<T>(T[] rows, Predicate<T> claimable)
    {
        return rows != null && Array.Exists(rows, claimable);
    }
    #endregion

    #region cards, equipment and ships: the team menu, the bags, team formation and the ship screen

    /// <summary>
    /// A card that can be broken now: below its rank value limit with a material in the bag (and the
    /// coins for it when checkMoney), or at the limit with the rank-up items.
    /// </summary>
    public bool CheckPartnerRefineRemind(CardInfo card, bool checkMoney)
    {
        if (card == null || card.data == null || card.IsCommonMaterial || card.data.Job == (int)eCardJob.ExpMaterial) {
            return false;
        }
        if (card.RankValue >= CardDataController.RankValueLimit(card.data)) {
            CardRefinePropData prop = DataStore.GetCardReinfeProp(card.data.RankUpItem);
            return prop != null && DataStore.CheckPropEnough(prop);
        }
        if (checkMoney && DataStore.player.GameCoin < DataStore.GetCardRefineCost(card.data.Rank, card.RankValue)) {
            return false;
        }
        return new CardRepository().GetRefineMaterial(card.Serial, -1).Count > 0;
    }

    public bool CheckAllPartnerRefineRemind(bool checkMoney)
    {
        return new PropsRepository().GetCardList(BagFilterSelection.All, 0).Exists(card => CheckPartnerRefineRemind(card, checkMoney));
    }

    /// <summary>
    /// Friendship idx of the card not got yet, while the player owns the card or the equipment that
    /// would give it.
    /// </summary>
    public bool CheckPartnerGetSingleFriendship(CardInfo card, int idx)
    {
        if (card == null || card.friendshipData == null || idx < 0 || idx >= card.friendshipData.Data.Length || card.HasGotFriendship(idx)) {
            return false;
        }
        PlayerInfo player = DataStore.player;
        foreach (CardInfo other in player.Cards.Values) {
            if (other.Serial != card.Serial && other.data != null && card.CheckCardSingleFriendship(other, idx)) {
                return true;
            }
        }
        if (card.friendshipData.Data[idx].Condition == (int)FriendshipConditionType.Equipment) {
            foreach (ItemInfo item in player.Items.Values) {
                if (item.equipmentData != null && item.equipmentData.RankUpBaseID == card.friendshipData.Data[idx].ConditionVal) {
                    return true;
                }
            }
        }
        return false;
    }

    // Fragments with enough pieces to combine, per bag: card, prop and equipment fragments.
    public bool CheckAllPartnerMaterialRemind()
    {
        return CanCombineAny(new PropsRepository().GetCardMaterialList(BagFilterSelection.All, 0));
    }

    public bool CheckAllPropsMaterialRemind()
    {
        return CanCombineAny(new PropsRepository().GetMaterialDataList());
    }

    public bool CheckAllEquipmentMaterialRemind()
    {
        return CanCombineAny(new PropsRepository().GetEquipMaterialList(BagFilterSelection.All, 0));
    }

    static bool CanCombineAny(List<ItemInfo> fragments)
    {
        return fragments.Exists(item => {
            FragmentData data = DataStore.GetFragmentData(item.ID);
            return data != null && DataStore.player.GetItemNum(item.ID) >= data.CombinationNum;
        });
    }

    /// <summary>
    /// A refine material for the equipment: its rank's common material, or an unequipped copy of it
    /// not refined further than it.
    /// </summary>
    public bool CheckEquipmentRefine(ItemInfo info)
    {
        if (info == null || info.equipmentData == null || info.SubData == null) {
            return false;
        }
        int materialID = DataStore.GetEqMaterialData(info.equipmentData.Kind, info.equipmentData.BaseRank);
        foreach (ItemInfo item in DataStore.player.Items.Values) {
            if (item.Serial == info.Serial || item.SubData == null || item.SubData.Holder > 0) {
                continue;
            }
            if (item.ID == materialID || (item.ID == info.ID && item.SubData.RankValue <= info.SubData.RankValue)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Equipment that can be refined now (a material and the coins), or at its limit rank-up items
    /// for the next rank.
    /// </summary>
    public bool CheckEquipmentRefineRemind(ItemInfo info)
    {
        if (info == null || info.equipmentData == null || info.SubData == null || info.equipmentData.Kind == (byte)EquipmentType.Material) {
            return false;
        }
        if (info.SubData.RankValue >= CardDataController.RankValueLimit(info.equipmentData)) {
            return info.equipmentData.RankUpNextID != 0 && DataStore.CheckPropEnough(info.equipmentData.RankUpProp);
        }
        return DataStore.player.GameCoin >= DataStore.GetEquipRefineCost(info.equipmentData.BaseRank, info.SubData.RankValue)
            && CheckEquipmentRefine(info);
    }

    public bool CheckAllEquipmentRefineRemind()
    {
        return new PropsRepository().GetEquipList(BagFilterSelection.All, 0).Exists(CheckEquipmentRefineRemind);
    }

    /// <summary>
    /// Equipment that can take a level: below its own cap and the player's level, with the coins.
    /// </summary>
    public bool CheckEquipmentStrengthen(ItemInfo info)
    {
        if (info == null || info.equipmentData == null || info.SubData == null) {
            return false;
        }
        ushort level = info.SubData.Level;
        return level < info.equipmentData.LimitLv && level < DataStore.player.Level
            && DataStore.player.GameCoin >= DataStore.GetEquipLvUpCost(level, info.equipmentData.BaseRank);
    }

    /// <summary>
    /// An owned ship below level 10, with a repair item (10503003) in the bag when checkItem.
    /// </summary>
    public bool CheckBoatCanUpgrade(ShipInfo ship, bool checkItem)
    {
        if (ship == null || ship.Level >= 10) {
            return false;
        }
        return !checkItem || DataStore.player.GetItemNum(10503003) > 0;
    }

    public bool CheckHasBoatCanUpgrade()
    {
        foreach (ShipInfo ship in DataStore.player.Ships.Values) {
            if (CheckBoatCanUpgrade(ship, true)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The ship button's dot: the ship screen is open (tag 1001 cleared 5 times) and a ship can be
    /// upgraded.
    /// </summary>
    public bool CheckTeamPageBoatRemind()
    {
        PlayerInfo player = DataStore.player;
        bool opened = player.LastClearTagIdx > 1001 || (player.LastClearTagIdx == 1001 && player.LastClearTagNum >= 5);
        return opened && CheckHasBoatCanUpgrade();
    }

    /// <summary>
    /// A card book reward whose points are reached and not yet claimed.
    /// </summary>
    public bool CheckIllustrationsRemind()
    {
        BetterList<IllustrationRewardData> rewards = new IllustrationsRepository().GetRewardData();
        for (int i = 0; i < rewards.size; i++) {
            if (rewards[i].state == IllustrationRewardState.Enough) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Explore points for one dispatch.
    /// </summary>
    public bool CheckExploreAP()
    {
        return DataStore.player.ExploreAP > 0;
    }
    #endregion
}
